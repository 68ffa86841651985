using System;
using System.IO;

namespace inicls
{
    public class IniControl
    {
        /// <summary>
        /// Reads key from [section] of an INI file, as the Windows profile call does with an empty
        /// default: the value is trimmed, and a missing file, section or key gives "". Section and
        /// key names match without regard to case, and a backslash in the path is a folder
        /// separator.
        /// </summary>
        public static string getIni(string file, string section, string key)
        {
            string path = file.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(path)) { return ""; }
            bool in_section = false;
            foreach (string line in File.ReadAllLines(path))
            {
                string s = line.Trim();
                if (s.StartsWith("[") && s.EndsWith("]"))
                {
                    in_section = string.Equals(s.Substring(1, s.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int eq = s.IndexOf('=');
                if (in_section && eq > 0 && string.Equals(s.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return s.Substring(eq + 1).Trim();
                }
            }
            return "";
        }
    }
}
