/*
 * Reads and writes key=value lines in [section] blocks of a UTF-8 text file. It reloads the whole
 * file on every call and rewrites it on every write. FindKey locates a key's line for both reads
 * and writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SR.Common
{
    /// <summary>
    /// INI 配置文件读写(UTF-8)
    /// </summary>
    public class IniFiles
    {
        private readonly string path;

        public IniFiles(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// 读取值；文件、节或键不存在时返回空串
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, section, key);
            // The value is everything after the first '=', trimmed: "每日上传时间 = 18:00 " gives
            // "18:00".
            return index < 0 ? "" : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// 写入值；节或键不存在时添加
        /// </summary>
        public void IniWriteValue(string section, string key, string value)
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, section, key);
            if (index >= 0)
            {
                // An existing key's line is replaced with key=value, which drops any original
                // spacing around the '='.
                lines[index] = key + "=" + value;
            }
            else
            {
                int start = lines.FindIndex(l => l.Trim() == "[" + section + "]");
                if (start < 0)
                {
                    lines.Add("[" + section + "]");
                    start = lines.Count - 1;
                }
                // A new key goes before the next line that starts with '[', which is the end of
                // its section. A missing section is first appended at the end of the file.
                int end = start + 1;
                while (end < lines.Count && !lines[end].Trim().StartsWith("["))
                {
                    end++;
                }
                lines.Insert(end, key + "=" + value);
            }
            File.WriteAllLines(path, lines.ToArray(), Encoding.UTF8);
        }

        private List<string> ReadLines()
        {
            return File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.UTF8)) : new List<string>();
        }

        private static int FindKey(List<string> lines, string section, string key)
        {
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("["))
                {
                    // Each header line switches the section on or off. Headers and keys must match
                    // exactly, including case, and the first matching line wins.
                    inSection = line == "[" + section + "]";
                }
                else if (inSection && line.Contains("=") && line.Substring(0, line.IndexOf('=')).Trim() == key)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
