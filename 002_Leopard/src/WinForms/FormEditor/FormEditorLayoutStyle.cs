namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 布局样式:ControlType(Panel|LeopardPanel|GroupBox)、Position(Flow|Grid)、Title、LineHeight、ColumnCount
    /// </summary>
    public class FormEditorLayoutStyle : FormEditorBaseStyle
    {
        public FormEditorLayoutStyle(FormEditorBaseControl Owner) : base(Owner)
        {
        }

        /// <summary>
        /// 容器控件类型，默认Panel
        /// </summary>
        public string ControlType
        {
            get { return GetStringStyle("ControlType", "Panel"); }
        }

        /// <summary>
        /// 布局方式，默认Flow(流式)，Grid为按列网格
        /// </summary>
        public string Position
        {
            get { return GetStringStyle("Position", "Flow"); }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return GetStringStyle("Title", string.Empty); }
        }

        /// <summary>
        /// 行高，默认20
        /// </summary>
        public int LineHeight
        {
            get { return GetIntStyle("LineHeight", 20); }
        }

        /// <summary>
        /// 网格布局的列数，默认1，至少1
        /// </summary>
        public int ColumnCount
        {
            get
            {
                int count = GetIntStyle("ColumnCount", 1);
                // Zero or negative counts become 1, so a grid layout always has at least one
                // column.
                return count < 1 ? 1 : count;
            }
        }
    }
}
