/*
 * Ribbon subclass with an empty constructor, adding nothing to Ribbon.
 */
using Elegant.Ui;


namespace BatchPDFPro.Controls
{
  public class SellanexRibbon : Ribbon {
    public SellanexRibbon ()
    {
    }
  }
}
