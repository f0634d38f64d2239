/*
 * Static XML helpers that read typed attribute values with fallbacks, append child elements while
 * logging errors instead of throwing, and read element text by XPath.
 */
using System;
using System.Xml;
using System.Data.SqlClient;

namespace Leopard.Util
{
    public class XmlUtil
    {
        public static string GetAttribute(XmlElement element, string AttributeName, string DefaultValue)
        {
            // Checks whether the attribute exists, so a missing attribute gives DefaultValue while
            // a present but empty one gives "".
            return element.Attributes[AttributeName] == null ? DefaultValue : element.GetAttribute(AttributeName);
        }

        public static bool GetBooleanAttribute(XmlElement element, string AttributeName, bool DefaultValue)
        {
            if (element.Attributes[AttributeName] == null)
                return DefaultValue;
            else
            {
                // The value is trimmed and lower-cased, so " TRUE " gives true. Anything else,
                // such as "yes" or "1", gives DefaultValue.
                string stringValue = element.GetAttribute(AttributeName).Trim().ToLower();
                if (stringValue.Equals("true"))
                {
                    return true;
                }
                else if (stringValue.Equals("false"))
                {
                    return false;
                }
                else
                {
                    return DefaultValue;
                }
            }

        }

        /// <summary>
        ///  获得XmlElement某属性的Int32形式
        /// </summary>
        /// <param name="element">所关联的XmlElement</param>
        /// <param name="AttributeName">所要获得的属性名称</param>
        /// <param name="DefaultValue">默认值</param>
        /// <param name="ReturnValue">出参，返回值</param>
        /// <returns>true 成功，false 失败</returns>
        public static bool GetInt32Attribute(XmlElement element, string AttributeName, int DefaultValue, out int ReturnValue)
        {
            // Presetting the out value means it holds DefaultValue on every path. A missing
            // attribute counts as success. An unparsable value such as "12a", "" or one beyond the
            // Int32 range returns false, with ReturnValue still equal to the default.
            ReturnValue = DefaultValue;
            if (element.Attributes[AttributeName] == null)
            {
                return true;
            }
            else
            {
                try
                {
                    ReturnValue = Convert.ToInt32(element.GetAttribute(AttributeName));
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Any failure returns DefaultValue, so callers cannot tell a bad value from a missing
        /// attribute.
        /// </summary>
        public static int GetInt32Attribute(XmlElement element, string AttributeName, int DefaultValue)
        {
            if (element.Attributes[AttributeName] == null)
            {
                return DefaultValue;
            }
            try
            {
                return Convert.ToInt32(element.GetAttribute(AttributeName));
            }
            catch (Exception)
            {
                return DefaultValue;
            }
        }

        /// <summary>
        /// Returns null and logs the error if creation or appending throws, for example on an
        /// invalid element name or a parent from another document. Callers must check for null.
        /// </summary>
        public static XmlElement AppendChild(XmlDocument xDoc, XmlElement xParentElement, string ElementName)
        {
            XmlElement element = null;
            try
            {
                element = xDoc.CreateElement(ElementName);
                xParentElement.AppendChild(element);
            }
            catch (Exception e)
            {
                element = null;
                LeopardLog.Error(e.Message);
            }
            return element;
        }

        /// <summary>
        /// Same as the overload above, but InnerText is set before the element is attached.
        /// </summary>
        public static XmlElement AppendChild(XmlDocument xDoc, XmlElement xParentElement, string ElementName, string InnerText)
        {
            XmlElement element = null;
            try
            {
                element = xDoc.CreateElement(ElementName);
                element.InnerText = InnerText;
                xParentElement.AppendChild(element);
            }
            catch (Exception e)
            {
                element = null;
                LeopardLog.Error(e.Message);
            }
            return element;
        }

        public static string GetElementValue(XmlDocument xDoc, string xPath)
        {
            // Returns "" when nothing matches. The cast is not guarded, so an XPath that selects a
            // non-element node, such as an attribute, throws InvalidCastException.
            XmlElement element = (XmlElement)xDoc.SelectSingleNode(xPath);

            if (element == null)
            {
                return string.Empty;
            }

            return element.InnerText;
        }

        public static int GetElementIntValue(XmlDocument xDoc, string xPath, int DefaultValue)
        {
            int iElementIntValue;
            // A missing element gives "", which is passed to SafeToInt32 together with
            // DefaultValue.
            string elementValue = GetElementValue(xDoc, xPath);
            ConvertUtil.SafeToInt32(elementValue, out iElementIntValue, DefaultValue);

            return iElementIntValue;
        }
    }
}
