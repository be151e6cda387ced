namespace ScanEngine
{
    /// <summary>
    /// Raised to report scan progress; the data travels in cScanProgress.
    /// </summary>
    public delegate void delScanProgress(object sender, cScanProgress oScanProgress);

    /// <summary>
    /// Stages of a scan; startup entries are their own stage between memory and registry.
    /// </summary>
    public enum eScanState
    {
        ePreScan,
        eMemory,
        eStartup,
        eRegistry,
        eFileSystem
    }

    /// <summary>
    /// Kinds of messages sent to the scan service; None means no message.
    /// </summary>
    public enum eMessageType
    {
        None,
        InitScanner,
        ScanFile,
        LoadConfigSettings,
        ReLoadDatabase,
        ShutDownProduct,
        StartRealTimeProtection,
        StopRealTimeProtection,
        ScanNotifyDevice
    }
}
