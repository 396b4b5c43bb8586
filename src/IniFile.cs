/*
 * Reads and writes key=value lines of an INI file as UTF-8 and leaves every other line as it is.
 * Both public methods rely on Find_Key, which scans only the first header that exactly matches the
 * section. It reports the key's line and the point just past the section's last non-blank line.
 * With that, Write_Ini can replace a key in place, insert it inside its section, or append a new
 * section at the end. Each write rewrites the whole file without a byte-order mark.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DRALANO
{
    /* ini配置文件读写 (UTF-8) */
    public static class IniFile
    {
        /* 读取键值, 文件、节点或键不存在时返回"" */
        public static string Read_Ini(string section, string key, string path)
        {
            if (!File.Exists(path))
            {
                return "";
            }
            string[] lines = File.ReadAllLines(path, Encoding.UTF8);
            int index = Find_Key(lines, section, key, out _);
            // The value is everything after the first '=', so "name = a=b" gives "a=b". Find_Key
            // only matches lines that have '=' after the first column, so IndexOf never returns -1
            // here.
            return index < 0 ? "" : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }
        /* 写入键值, 节点或文件不存在时添加, 保留其它行 */
        public static void Write_Ini(string section, string key, string value, string path)
        {
            List<string> lines = new List<string>();
            if (File.Exists(path))
            {
                lines.AddRange(File.ReadAllLines(path, Encoding.UTF8));
            }
            int end;
            int index = Find_Key(lines.ToArray(), section, key, out end);
            if (index >= 0)
            {
                lines[index] = key + "=" + value;
            }
            else if (end >= 0)
            {
                // end points just after the section's last non-blank line, so the new key goes
                // before any trailing blank lines and before the next header.
                lines.Insert(end, key + "=" + value);
            }
            else
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            File.WriteAllLines(path, lines, new UTF8Encoding(false));
        }
        /* 查找键所在行; end为节点末尾行号, 节点不存在时为-1 */
        private static int Find_Key(string[] lines, string section, string key, out int end)
        {
            end = -1;
            for (int i = 0; i < lines.Length; i++)
            {
                string text = lines[i].Trim();
                if (text.StartsWith("["))
                {
                    // A second header after the wanted section means the key is not in it. end
                    // keeps the insertion point, and any later section with the same name is never
                    // searched.
                    if (end >= 0)
                    {
                        return -1;
                    }
                    if (text == "[" + section + "]")
                    {
                        // The insertion point starts right after the header, which covers a
                        // section that has no keys yet.
                        end = i + 1;
                    }
                }
                else if (end >= 0)
                {
                    int pos = text.IndexOf('=');
                    // Keys are compared exactly and case-sensitively after trimming. Non-blank
                    // lines without a key still move end forward.
                    if (pos > 0 && text.Substring(0, pos).Trim() == key)
                    {
                        return i;
                    }
                    if (text.Length > 0)
                    {
                        end = i + 1;
                    }
                }
            }
            return -1;
        }
    }
}
