namespace BatchPDFPro
{
    /// <summary>
    /// Receives the files or folders picked in a selector dialog.
    /// </summary>
    public delegate void SelectedCallback(string[] items);
}
