/*
 * Holds named UInt16 processor-architecture codes as constants, with 0xFFFF standing for an
 * unknown architecture.
 */
using System;
namespace Common
{
    public static class cProcessorArchitecture
    {
        public const UInt16 PROCESSOR_ARCHITECTURE_INTEL = 0;
        public const UInt16 PROCESSOR_ARCHITECTURE_IA64 = 6;
        public const UInt16 PROCESSOR_ARCHITECTURE_AMD64 = 9;
        public const UInt16 PROCESSOR_ARCHITECTURE_UNKNOWN = 0xFFFF;
    }
}
