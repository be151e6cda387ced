namespace Communication
{
    /// <summary>
    /// What delProgress reports about an update download.
    /// </summary>
    public class cUpdateProgress
    {
        public eProgressState ProgressState = eProgressState.eNotStarted;
    }
}
