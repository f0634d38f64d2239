/*
 * Top-level layer control placed directly in the form editor, adding nothing to its base.
 */
namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 表单主体:最外层的布局控件，直接放在FormEditor中
    /// </summary>
    public class FormEditorBodyControl : FormEditorLayerControl
    {
        public FormEditorBodyControl()
        {
        }
    }
}
