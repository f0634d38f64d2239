/*
 * Reads a layout control's inner spacing on each side as integer styles of the owner. Each side is
 * 0 when not set and is read again on every access.
 */
namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 内边距样式:Left、Top、Right、Bottom，默认0
    /// </summary>
    public class FormEditorPaddingStyle : FormEditorBaseStyle
    {
        public FormEditorPaddingStyle(FormEditorBaseControl Owner) : base(Owner)
        {
        }

        public int Left
        {
            get { return GetIntStyle("Left", 0); }
        }

        public int Top
        {
            get { return GetIntStyle("Top", 0); }
        }

        public int Right
        {
            get { return GetIntStyle("Right", 0); }
        }

        public int Bottom
        {
            get { return GetIntStyle("Bottom", 0); }
        }
    }
}
