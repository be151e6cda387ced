/*
 * Enumerates when something is scheduled: once, daily, weekly, at boot, or at logon.
 */
namespace Common
{
    public enum eScheduleType
    {
        Once,
        Daily,
        Weekly,
        Boot,
        Logon
    }
}
