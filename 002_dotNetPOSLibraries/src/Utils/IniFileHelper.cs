/*
 * Reads and writes [section] key=value settings by scanning the whole file as text in the system
 * ANSI code page, under one lock shared by both directions. A read returns the first matching key
 * of a matching section; a write rewrites the whole file after replacing that key or inserting it
 * at the end of its section.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.Utils
{
    /// <summary>
    /// 本地参数 ini 文件读写 ([section] key=value), in managed code.
    /// </summary>
    public static class IniFileHelper
    {
        /// <summary>
        /// Serialises reads and writes within this process only; other processes editing the same
        /// file are not held off.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// Reads from RetailGlobal.InitFile.
        /// </summary>
        public static string GetLocalSysParam(string section, string key, string def)
        {
            return GetLocalSysParam(section, key, def, RetailGlobal.InitFile);
        }

        /// <summary>
        /// The value of key in section, or def when the file, the section or the key is missing.
        /// Section and key names are compared ignoring case, as the Windows profile API does.
        /// </summary>
        public static string GetLocalSysParam(string section, string key, string def, string iniFile)
        {
            lock (_lock)
            {
                if (string.IsNullOrEmpty(iniFile) || !File.Exists(iniFile)) return def;
                string current = null;
                foreach (string raw in File.ReadAllLines(iniFile, Encoding.Default))
                {
                    string line = raw.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        // Whitespace inside the brackets is trimmed, so "[ Port ]" counts as
                        // section Port; lines before the first header have a null section and
                        // never match.
                        current = line.Substring(1, line.Length - 2).Trim();
                        continue;
                    }
                    int eq = line.IndexOf('=');
                    // Lines without '=' or starting with it are skipped, and the split is at the
                    // first '=', so "conn=a=b" gives key conn and value "a=b".
                    if (eq <= 0 || !string.Equals(current, section, StringComparison.OrdinalIgnoreCase)) continue;
                    if (string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                        return line.Substring(eq + 1).Trim();
                }
                return def;
            }
        }

        /// <summary>
        /// Writes key=value into section, adding the section or the key when missing and creating
        /// the file when needed.
        /// </summary>
        public static void SetLocalSysParam(string section, string key, string value, string iniFile)
        {
            lock (_lock)
            {
                List<string> lines = File.Exists(iniFile) ? new List<string>(File.ReadAllLines(iniFile, Encoding.Default)) : new List<string>();
                string current = null;
                int sectionEnd = -1;
                for (int i = 0; i < lines.Count; i++)
                {
                    string line = lines[i].Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        current = line.Substring(1, line.Length - 2).Trim();
                        continue;
                    }
                    if (!string.Equals(current, section, StringComparison.OrdinalIgnoreCase)) continue;
                    // Tracks the section's last non-empty line, so an added key lands before the
                    // blank lines that separate it from the next section; with the section
                    // repeated, the last copy wins.
                    if (line.Length > 0) sectionEnd = i;
                    int eq = line.IndexOf('=');
                    if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the first match is replaced, and the line is rebuilt from the given
                        // key, so the file's own key casing and its spacing around '=' are lost.
                        lines[i] = key + "=" + value;
                        File.WriteAllLines(iniFile, lines.ToArray(), Encoding.Default);
                        return;
                    }
                }
                if (sectionEnd < 0)
                {
                    int header = lines.FindIndex(l => string.Equals(l.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase));
                    if (header < 0)
                    {
                        lines.Add("[" + section + "]");
                        header = lines.Count - 1;
                    }
                    sectionEnd = header;
                }
                // Example: lines "[A]", "x=1", "", "[B]" with section A and y=2 give sectionEnd 1,
                // so y=2 is inserted at index 2, before the blank line.
                lines.Insert(sectionEnd + 1, key + "=" + value);
                File.WriteAllLines(iniFile, lines.ToArray(), Encoding.Default);
            }
        }
    }
}
