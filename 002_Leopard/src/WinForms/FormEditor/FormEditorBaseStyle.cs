/*
 * Holds a control's style settings, parsed from a semicolon-separated name:value string into a
 * table. Subclasses get typed reads that fall back to a default when a style is missing or fails
 * to convert.
 */
using System.Collections;

using Leopard.Util;

namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 表单控件样式基类:样式串格式为"名称:值;名称:值"
    /// </summary>
    public class FormEditorBaseStyle
    {
        /// <summary>
        /// 样式所属控件
        /// </summary>
        protected FormEditorBaseControl m_Owner;
        /// <summary>
        /// 样式集合
        /// </summary>
        protected Hashtable m_Styles;

        public FormEditorBaseStyle(FormEditorBaseControl Owner)
        {
            m_Owner = Owner;
            m_Styles = new Hashtable();
        }

        /// <summary>
        /// 解析样式串，不合格式的段落被忽略
        /// </summary>
        public void Parse(string StyleString)
        {
            // Clearing first makes every Parse replace the whole set; a null or empty string
            // leaves it empty.
            m_Styles.Clear();
            if (string.IsNullOrEmpty(StyleString)) return;
            foreach (string part in StyleString.Split(';'))
            {
                int index = part.IndexOf(':');
                // Skips parts with no colon or a leading colon, such as ":5"; only the first colon
                // splits, so "Font:a:b" stores "a:b" under Font.
                if (index <= 0) continue;
                string name = part.Substring(0, index).Trim();
                if (name.Length == 0) continue;
                // A later duplicate overwrites an earlier one, so "Left:1;Left:2" keeps 2; keys
                // are compared case-sensitively.
                m_Styles[name] = part.Substring(index + 1).Trim();
            }
        }

        /// <summary>
        /// 样式集合(与控件的样式组共用)
        /// </summary>
        public Hashtable GetStyles()
        {
            // Returns the live table rather than a copy, so changes made by callers affect later
            // reads.
            return m_Styles;
        }

        /// <summary>
        /// 是否设置了该样式
        /// </summary>
        public bool ExistStyle(string StyleName)
        {
            return m_Styles.Contains(StyleName);
        }

        /// <summary>
        /// 获取字符串样式
        /// </summary>
        protected string GetStringStyle(string StyleName, string DefaultValue)
        {
            string result;
            if (!ExistStyle(StyleName) || !ConvertUtil.SafeToString(m_Styles[StyleName], out result)) return DefaultValue;
            return result;
        }

        /// <summary>
        /// 获取整数样式
        /// </summary>
        protected int GetIntStyle(string StyleName, int DefaultValue)
        {
            int result;
            if (!ExistStyle(StyleName) || !ConvertUtil.SafeToInt32(m_Styles[StyleName], out result)) return DefaultValue;
            return result;
        }
    }
}
