using System;
using System.Collections.Generic;
using System.IO;

namespace TalviVel
{
    /// <summary>
    /// Reads an INI file as the Windows profile functions do: a missing file, section or key gives
    /// the default, section and key names match whatever their case, values are trimmed (and one pair
    /// of enclosing quotes removed), and lines starting with ';' are comments. The file is read on the
    /// first lookup; Dispose drops what was read, and a later lookup reads the file again.
    /// </summary>
    public class GetIniFile : IDisposable
    {
        private readonly string m_sFileName;
        private Dictionary<string, Dictionary<string, string>> m_dicSections;

        public GetIniFile(string sFileName)
        {
            m_sFileName = sFileName;
        }

        public string GetStrValue(string sSection, string sKey, string sDefault)
        {
            if (m_dicSections == null)
                m_dicSections = Load(m_sFileName);
            Dictionary<string, string> dicKeys;
            string sValue;
            // A key line without '=' has no value and gives the default, as does a missing key.
            if (m_dicSections.TryGetValue(sSection ?? "", out dicKeys) && dicKeys.TryGetValue(sKey ?? "", out sValue) && sValue != null)
                return sValue;
            return sDefault ?? string.Empty;
        }

        /// <summary>
        /// An empty or missing value gives the default; otherwise the leading signed decimal digits
        /// are read, and a value without any gives 0.
        /// </summary>
        public int GetIntValue(string sSection, string sKey, int nDefault)
        {
            string sValue = GetStrValue(sSection, sKey, string.Empty);
            if (sValue.Length == 0)
                return nDefault;
            int i = (sValue[0] == '-' || sValue[0] == '+') ? 1 : 0;
            int nValue = 0;
            for (; i < sValue.Length && sValue[i] >= '0' && sValue[i] <= '9'; i++)
                nValue = unchecked(nValue * 10 + (sValue[i] - '0'));
            return sValue[0] == '-' ? -nValue : nValue;
        }

        public void Dispose()
        {
            m_dicSections = null;
        }

        private static Dictionary<string, Dictionary<string, string>> Load(string sFileName)
        {
            var dicSections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(sFileName))
                return dicSections;
            Dictionary<string, string> dicKeys = null;
            foreach (string sRawLine in File.ReadAllLines(sFileName))
            {
                string sLine = sRawLine.Trim();
                if (sLine.Length == 0 || sLine[0] == ';')
                    continue;
                if (sLine[0] == '[')
                {
                    // The name runs to ']' (or the line's end) and may hold spaces; a repeated
                    // section adds to the first one.
                    int nEnd = sLine.IndexOf(']');
                    string sName = (nEnd < 0 ? sLine.Substring(1) : sLine.Substring(1, nEnd - 1)).Trim();
                    if (!dicSections.TryGetValue(sName, out dicKeys))
                        dicSections[sName] = dicKeys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    continue;
                }
                // Lines before the first section are ignored; the first of repeated keys counts.
                if (dicKeys == null)
                    continue;
                int nEq = sLine.IndexOf('=');
                string sKey = nEq < 0 ? sLine : sLine.Substring(0, nEq).TrimEnd();
                if (!dicKeys.ContainsKey(sKey))
                    dicKeys[sKey] = nEq < 0 ? null : Unquote(sLine.Substring(nEq + 1).TrimStart());
            }
            return dicSections;
        }

        private static string Unquote(string sValue)
        {
            if (sValue.Length >= 2 && (sValue[0] == '"' || sValue[0] == '\'') && sValue[sValue.Length - 1] == sValue[0])
                return sValue.Substring(1, sValue.Length - 2);
            return sValue;
        }
    }
}
