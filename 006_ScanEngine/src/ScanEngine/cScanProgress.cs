namespace ScanEngine
{
    /// <summary>
    /// What a ScanProgress event reports: the stage, the last item scanned and the counts.
    /// </summary>
    public class cScanProgress
    {
        public eScanState ScanState;
        public string CurrentFilePath = string.Empty;
        public long CurrentScannedCount;
        public long TotalFileCount;
        public long ScannedFileCount;
        public int InfectedFileCount;
    }

    /// <summary>
    /// One detection of a scan.
    /// </summary>
    public class cVirusInfo
    {
        public string sVirusName = string.Empty;
        public string sFilePath = string.Empty;
    }
}
