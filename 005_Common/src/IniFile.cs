using System;
using System.IO;

namespace Common
{
    /// <summary>
    /// Reads "key=value" lines of an ini file. With no section the key is looked up in every
    /// section; a missing file or key reads as an empty string.
    /// </summary>
    public class IniFile
    {
        private string m_sPath;

        public IniFile(string sPath)
        {
            m_sPath = sPath;
        }

        public string Read(string sKey, string sSection)
        {
            string sCurrentSection = string.Empty;
            if (!File.Exists(m_sPath))
            {
                return string.Empty;
            }
            foreach (string sRawLine in File.ReadAllLines(m_sPath))
            {
                string sLine = sRawLine.Trim();
                if (sLine.StartsWith("[") && sLine.EndsWith("]"))
                {
                    sCurrentSection = sLine.Substring(1, sLine.Length - 2).Trim();
                }
                else if (sLine.Contains("=") && !sLine.StartsWith(";") &&
                    (sSection == null || string.Equals(sSection, sCurrentSection, StringComparison.OrdinalIgnoreCase)) &&
                    string.Equals(sLine.Substring(0, sLine.IndexOf('=')).Trim(), sKey, StringComparison.OrdinalIgnoreCase))
                {
                    return sLine.Substring(sLine.IndexOf('=') + 1).Trim();
                }
            }
            return string.Empty;
        }
    }
}
