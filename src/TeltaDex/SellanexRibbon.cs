/*
 * A ribbon type whose empty constructor adds nothing to Ribbon.
 */
using System.Windows.Forms;

using Elegant.Ui;

namespace TeltaDex
{
    public class SellanexRibbon : Ribbon
    {
        public SellanexRibbon()
        {
        }
    }
}
