/*
 * Adds no behaviour to the layer container; flow layout stretches it to the client width.
 */
using System.Web;

using Leopard.Data;
using Leopard.Util;

namespace Leopard.WinForms.FormEditor
{
    public class FormEditorDivControl : FormEditorLayerControl
    {
        public FormEditorDivControl()
            :
            base()
        {
        }
    }
}
