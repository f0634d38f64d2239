/*
 * Defines a header entry for the form editor that adds no behavior beyond its base control.
 */
using System.Xml;
using System.Windows.Forms;

using Leopard.Util;

namespace Leopard.WinForms.FormEditor
{
    public class FormEditorHeaderControl : FormEditorBaseControl
    {
        public FormEditorHeaderControl()
        { 
        }

        override public void LoadXml(XmlElement xmlElement)
        {
            base.LoadXml(xmlElement);
        }
    }
}
