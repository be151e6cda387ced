namespace Common
{
    /// <summary>
    /// What is done with a detected file; the setting ActionOnVirus stores the value.
    /// </summary>
    public enum eVirusActions
    {
        Quarantine,
        Delete
    }
}
