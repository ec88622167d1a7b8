/*
 * A Ribbon subclass that adds nothing beyond its parameterless constructor.
 */
using Elegant.Ui;

namespace BatchPDFPro {
	public class SellanexRibbon : Ribbon {
		public SellanexRibbon() {
		}
	}
}
