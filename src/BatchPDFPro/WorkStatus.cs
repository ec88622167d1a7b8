namespace BatchPDFPro
{
    /// <summary>
    /// Whether the main window is running a page's action.
    /// </summary>
    public enum WorkStatus
    {
        Idle,
        Busy
    }

    /// <summary>
    /// What Helper.CheckFileStatus finds at a path.
    /// </summary>
    public enum FileStatus
    {
        NotExist,
        Normal,
        InUse
    }
}
