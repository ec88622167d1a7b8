namespace BatchPDFPro.Actors
{
	/// <summary>
	/// Processing state of one batch item.
	/// </summary>
	public enum ItemStatus
	{
		Idle,
		Processing,
		Done,
		Error,
		Cancelled
	}
}

namespace BatchPDFPro
{
	public enum ImageExportType
	{
		ExportImagesInThePdf,
		ExportPagesAsImages
	}

}
