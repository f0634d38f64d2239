/*
 * Reads and writes key=value items in bracketed sections by loading the whole file as lines and,
 * for writes, rewriting it. Both public methods load lines through ReadLines under one static
 * lock, so every instance in the process serializes its file access, whichever file it points to.
 * Section and key names match case-insensitively after trimming, and lines starting with ';' or
 * '#' are comments. Writes save UTF-8 without a byte order mark and log failures instead of
 * throwing, while reads let I/O exceptions propagate.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Leopard.Util
{
    /// <summary>
    /// INI配置文件(纯托管实现,不依赖kernel32)
    /// </summary>
    public class IniFile
    {
        /// <summary>
        /// 文件读写锁
        /// </summary>
        private static readonly object m_FileLock = new object();

        /// <summary>
        /// 文件路径
        /// </summary>
        private string m_FilePath;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="filePath">INI文件路径(可用'\'分隔)</param>
        public IniFile(string filePath)
        {
            m_FilePath = filePath ?? string.Empty;
            // Backslashes are rewritten only where the platform separator differs, so a path like
            // 'a\b.ini' opens on Unix-like systems and stays unchanged on Windows.
            if (Path.DirectorySeparatorChar != '\\')
            {
                m_FilePath = m_FilePath.Replace('\\', Path.DirectorySeparatorChar);
            }
        }

        /// <summary>
        /// 读取某节名下的一个项内容,不存在时返回空字符串
        /// </summary>
        /// <param name="section">节名</param>
        /// <param name="key">项名</param>
        /// <returns>项内容</returns>
        public string IniReadValue(string section, string key)
        {
            lock (m_FileLock)
            {
                List<string> lines = ReadLines();
                string currentSection = null;
                // Every line is scanned, and a later header with the same section name resumes
                // matching. The first matching key in file order wins.
                foreach (string rawLine in lines)
                {
                    string line = rawLine.Trim();
                    if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                        continue;

                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        currentSection = line.Substring(1, line.Length - 2).Trim();
                        continue;
                    }

                    // Lines before the first header never match because currentSection is still
                    // null.
                    if (currentSection == null || !string.Equals(currentSection, section, StringComparison.OrdinalIgnoreCase))
                        continue;

                    int idx = line.IndexOf('=');
                    // idx <= 0 skips lines with no '=' and lines starting with '=', which have no
                    // key name.
                    if (idx <= 0)
                        continue;

                    if (string.Equals(line.Substring(0, idx).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the first '=' splits the line, so 'a=b=c' yields 'b=c', trimmed.
                        return line.Substring(idx + 1).Trim();
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 写入某节名下的一个项内容(节或项不存在时新增)
        /// </summary>
        /// <param name="section">节名</param>
        /// <param name="key">项名</param>
        /// <param name="value">项内容</param>
        public void IniWriteValue(string section, string key, string value)
        {
            lock (m_FileLock)
            {
                try
                {
                    List<string> lines = ReadLines();
                    string newLine = string.Format("{0:S}={1:S}", key, value ?? string.Empty);

                    int sectionIndex = -1;      //节所在行
                    int lastKeyIndex = -1;      //节内最后一个有效行
                    int keyIndex = -1;          //项所在行
                    // The scan stops at the next header after the target section, so only the
                    // first occurrence of a section is ever updated. lastKeyIndex tracks that
                    // section's last non-blank line, comment lines included.
                    for (int i = 0; i < lines.Count; i++)
                    {
                        string line = lines[i].Trim();
                        if (line.StartsWith("[") && line.EndsWith("]"))
                        {
                            if (sectionIndex >= 0)
                                break;          //已离开目标节
                            if (string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase))
                            {
                                sectionIndex = i;
                                lastKeyIndex = i;
                            }
                            continue;
                        }

                        if (sectionIndex < 0 || line.Length == 0)
                            continue;

                        lastKeyIndex = i;
                        if (line.StartsWith(";") || line.StartsWith("#"))
                            continue;

                        int idx = line.IndexOf('=');
                        if (idx > 0 && string.Equals(line.Substring(0, idx).Trim(), key, StringComparison.OrdinalIgnoreCase))
                        {
                            keyIndex = i;
                            break;
                        }
                    }

                    // Example: for the lines '[A]', 'x=1', '', '[B]', writing A/y=2 finds no y and
                    // leaves lastKeyIndex on 'x=1'. It then inserts 'y=2' right after that line,
                    // ahead of the blank line.
                    if (keyIndex >= 0)
                    {
                        string oldLine = lines[keyIndex].Trim();
                        // The existing line is rebuilt from its trimmed key and the new value.
                        // Indentation and spaces around '=' are dropped, but the key keeps its
                        // original case.
                        lines[keyIndex] = string.Format("{0:S}={1:S}", oldLine.Substring(0, oldLine.IndexOf('=')).Trim(), value ?? string.Empty);
                    }
                    else if (sectionIndex >= 0)
                    {
                        lines.Insert(lastKeyIndex + 1, newLine);
                    }
                    else
                    {
                        // A section that is missing is appended at the end of the file together
                        // with the new item.
                        lines.Add(string.Format("[{0:S}]", section));
                        lines.Add(newLine);
                    }

                    // File.WriteAllLines creates the file if needed but not a missing directory;
                    // that case throws and is logged below.
                    File.WriteAllLines(m_FilePath, lines.ToArray(), new UTF8Encoding(false));
                }
                catch (Exception e)
                {
                    LeopardLog.Error(string.Format("写入配置文件[{0:S}]失败,{1:S}", m_FilePath, e.Message));
                }
            }
        }

        /// <summary>
        /// 读取文件全部行,文件不存在时为空
        /// </summary>
        private List<string> ReadLines()
        {
            List<string> lines = new List<string>();
            if (!File.Exists(m_FilePath))
                return lines;

            // Reading as UTF-8 still honours a byte order mark if the file has one.
            lines.AddRange(File.ReadAllLines(m_FilePath, Encoding.UTF8));
            return lines;
        }
    }
}
