/*
 * Resolves a form control's editor geometry (Left, Width and LineHeight) and lets a value set on
 * an enclosing layer stand in for one the control lacks. FindStyle looks at the control's own
 * styles first. It then walks up the parent chain and returns the nearest FormEditorLayerControl
 * whose EditorStyle owns the name, passing over parents of other kinds. The value is read from
 * that style object, and built-in defaults apply only when nothing in the chain has it.
 */
namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 编辑样式:Left(编辑框左边位置，标题在其左侧)、Width(编辑框宽度)、LineHeight(行高)。
    /// 未设置的样式取上层布局控件的编辑样式
    /// </summary>
    public class FormEditorEditorStyle : FormEditorBaseStyle
    {
        /// <summary>
        /// 默认编辑框左边位置
        /// </summary>
        public const int DefaultLeft = 80;

        public FormEditorEditorStyle(FormEditorBaseControl Owner) : base(Owner)
        {
        }

        /// <summary>
        /// 编辑框左边位置
        /// </summary>
        public int Left
        {
            get { return GetInheritedIntStyle("Left", DefaultLeft); }
        }

        /// <summary>
        /// 编辑框宽度，未设置或不大于0时占满控件的剩余宽度
        /// </summary>
        public int Width
        {
            get
            {
                int width = GetInheritedIntStyle("Width", 0);
                if (width > 0) return width;
                // Fills the rest of the control, e.g. a control width of 300 and a Left of 80 give
                // 216. A negative result is clamped to 0.
                width = m_Owner.Width - Left - 4;
                return width < 0 ? 0 : width;
            }
        }

        /// <summary>
        /// 行高，未设置或不大于0时取控件高度
        /// </summary>
        public int LineHeight
        {
            get
            {
                int height = GetInheritedIntStyle("LineHeight", 0);
                return height > 0 ? height : m_Owner.Height;
            }
        }

        /// <summary>
        /// 本控件或上层布局控件是否设置了该样式
        /// </summary>
        public new bool ExistStyle(string StyleName)
        {
            // Because this member hides the base one with new, a call through a
            // FormEditorBaseStyle reference still checks only the control's own styles.
            return FindStyle(StyleName) != null;
        }

        private FormEditorEditorStyle FindStyle(string StyleName)
        {
            if (base.ExistStyle(StyleName)) return this;
            for (FormEditorBaseControl parent = m_Owner.GetParent(); parent != null; parent = parent.GetParent())
            {
                FormEditorLayerControl layer = parent as FormEditorLayerControl;
                if (layer != null && layer.EditorStyle != null && layer.EditorStyle.OwnStyle(StyleName)) return layer.EditorStyle;
            }
            return null;
        }

        private bool OwnStyle(string StyleName)
        {
            // Checks only this style's own settings, so the loop in FindStyle tests each ancestor
            // on its own instead of starting a new walk from it.
            return base.ExistStyle(StyleName);
        }

        private int GetInheritedIntStyle(string StyleName, int DefaultValue)
        {
            FormEditorEditorStyle style = FindStyle(StyleName);
            return style == null ? DefaultValue : style.GetIntStyle(StyleName, DefaultValue);
        }
    }
}
