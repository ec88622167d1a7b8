namespace BatchPDFPro.SellanexRibbonPages
{
	public enum PositionUnit
	{
		Point,
		Percentage,
		Inch
	}

	/// <summary>
	/// Pages that Marker puts a mark on.
	/// </summary>
	public enum MarkOnPage
	{
		AllPages,
		FirstPage,
		OddPages,
		EvenPages,
		LastPage
	}

	/// <summary>
	/// Overlay draws the mark above the page content; Underlay draws it beneath.
	/// </summary>
	public enum MarkEmbeddingLayer
	{
		Overlay,
		Underlay
	}
}
