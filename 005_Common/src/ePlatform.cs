/*
 * Enumerates the platforms X86 and X64, plus Unknown.
 */
namespace Common
{
    public enum ePlatform
    {
        X86,
        X64,
        Unknown
    }
}
