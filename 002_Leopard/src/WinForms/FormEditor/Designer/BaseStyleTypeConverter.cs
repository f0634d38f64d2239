/*
 * Keeps a set of named style values as strings and turns them to and from a single
 * "name:value;name:value" text that the property grid shows as one expandable object. Derived
 * classes expose typed properties that go through SetStyle and the GetStyle, GetIntStyle,
 * GetDoubleStyle and GetBooleanStyle readers. After each write, m_Value is rebuilt from the table,
 * so the text and the table stay in step. Only SetStyle raises StyleChanged; parsing text and
 * silent writes do not.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace Leopard.WinForms.FormEditor.Designer
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable()]
    public class BaseStyleTypeConverter
    {
        /// <summary>
        /// Passed to StyleChanged listeners so they can tell which kind of style raised the event;
        /// derived constructors set it.
        /// </summary>
        protected string m_StyleCategory;
        public event StyleChangedEventHandler StyleChanged;
        /// <summary>
        /// Style name to string value; lookups are case-sensitive and keys are not kept in
        /// insertion order.
        /// </summary>
        protected Hashtable m_Styles;
        [System.ComponentModel.Browsable(false), System.Xml.Serialization.XmlIgnore()]
        public string Value
        {
            get { return m_Value; }
            // When parsing fails the raw text is not stored, but any entries parsed before the bad
            // one have already been written to the table and m_Value.
            set
            {
                if (this.SetStyleString(value))
                {
                    m_Value = value;
                }
            }
        }
        protected string m_Value = string.Empty;

        public BaseStyleTypeConverter()
        {
            m_Styles = new Hashtable();
        }
        /// <summary>
        /// Merges into the existing table rather than replacing it, so names absent from
        /// styleString keep their old values. An empty string, a trailing ";" or a value containing
        /// ":" gives a piece that does not split into exactly two parts and returns false; for
        /// example "A:1;B" stores A=1, then fails on "B".
        /// </summary>
        public bool SetStyleString(string styleString)
        {
            string[] attrs = styleString.Split(';');
            if (attrs == null || attrs.Length == 0) return true;
            for (int i = 0; i < attrs.Length; i++)
            {
                string onestyle = attrs[i];
                string[] kvs = onestyle.Split(':');
                if (kvs == null || kvs.Length != 2) return false;


                this.SetStyleSilent(kvs[0], kvs[1]);
            }
            return true;
        }

        public string GetStyleString()
        {
            string str = string.Empty;
            // Output order follows the Hashtable, so "A:1;B:2" may come back as "B:2;A:1".
            foreach (string key in m_Styles.Keys)
            {
                if (str != string.Empty) str = str + ";";
                str = str + string.Format("{0}:{1}", key, this.GetStyle(key));
            }
            return str;
        }
        protected void SetStyleSilent(string name, string value)
        {
            m_Styles[name] = value;
            m_Value = GetStyleString();
        }
        protected void SetStyle(string name, string value)
        {
            this.SetStyleSilent(name, value);
            this.OnStyleChanged(name);
        }

        protected string GetStyle(string name)
        {
            // A missing name reads as an empty string, which the typed readers below turn into 0
            // or false.
            return (m_Styles.Contains(name)) ? m_Styles[name].ToString() : string.Empty;
        }
        protected string GetStyle(string name, string defaultValue)
        {
            return (this.ExistStyle(name)) ? this.GetStyle(name) : defaultValue;
        }

        protected int GetIntStyle(string name)
        {
            string v = this.GetStyle(name);
            try
            {
                return Convert.ToInt32(v);
            }
            catch (Exception)
            {
                // Both a missing name (empty text) and text that is not an integer end here.
                return 0;
            }
        }
        /// <summary>
        /// The default applies only when the name is absent; a stored value that fails to parse
        /// still yields 0, e.g. "abc" gives 0, not defaultValue.
        /// </summary>
        protected int GetIntStyle(string name, int defaultValue)
        {
            return (this.ExistStyle(name)) ? this.GetIntStyle(name) : defaultValue;
        }

        protected double GetDoubleStyle(string name)
        {
            string v = this.GetStyle(name);
            try
            {
                return Convert.ToDouble(v);
            }
            catch (Exception)
            {
                return 0;
            }
        }
        protected double GetDoubleStyle(string name, double defaultValue)
        {
            return (this.ExistStyle(name)) ? this.GetDoubleStyle(name) : defaultValue;
        }
        protected bool GetBooleanStyle(string name)
        {
            string v = this.GetStyle(name);
            try
            {
                return Convert.ToBoolean(v);
            }
            catch (Exception)
            {
                return false;
            }
        }
        protected bool GetBooleanStyle(string name, bool defaultValue)
        {
            return (this.ExistStyle(name)) ? this.GetBooleanStyle(name) : defaultValue;
        }

        protected bool ExistStyle(string name)
        {
            return m_Styles.Contains(name);
        }

        protected void OnStyleChanged(string StyleName)
        {
            if (StyleChanged != null)
            {
                StyleChangedEventArgs e = new StyleChangedEventArgs();
                e.StyleCategory = m_StyleCategory;
                e.StyleName = StyleName;
                StyleChanged(this, e);
            }
        }
    }
}
