namespace HOAutoUpdate2
{
    /// <summary>
    /// Result of one prerequisite check of an update
    /// </summary>
    public class CheckResult
    {
        public string Version { get; set; }
        public int Status { get; set; }
        public string StatusDisplay { get; set; }
        public string ReqCode { get; set; }
        public string Requirement { get; set; }
        public string Detail { get; set; }
        public bool ShowButton { get; set; }
        public string KBurl { get; set; }
    }

    /// <summary>
    /// Download sources as saved in the FTPSource setting
    /// </summary>
    public enum FTPSources
    {
        MIRROR1, MIRROR2, MIRROR3, INIFILE
    }
}
