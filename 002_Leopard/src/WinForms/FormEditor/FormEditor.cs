/*
 * User control that builds an edit form from an XML layout. OpenFormEditor reads the file named by
 * the form code and hands its text to LoadFormEditor. LoadFormEditor resets both managers, has the
 * control manager create controls, applies the read-only flag, lays the controls out and then
 * pushes data item values to them. The two managers are created once and reused across loads.
 * m_Loaded gates read-only propagation and layout, so neither touches controls until a load
 * succeeds.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Leopard.Cache;
using Leopard.Data;

namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 表单编辑器:按布局文件(Leopard/FormEditor/编码.xml)生成编辑控件，并把控件和数据项双向绑定
    /// </summary>
    [Designer(typeof(Leopard.WinForms.FormEditor.Designer.FormEditorDesigner))]
    public class FormEditor : UserControl
    {
        private string m_FormEditorCode = string.Empty;
        private bool m_ReadOnly = false;
        /// <summary>
        /// False from the start of each load until controls are built; a failed load leaves it
        /// false.
        /// </summary>
        private bool m_Loaded = false;
        /// <summary>
        /// Width used by the last layout, so resizes that change only the height skip relayout.
        /// </summary>
        private int m_LayoutWidth = 0;
        private FormEditorDataManager m_DataManager;
        private FormEditorControlManager m_ControlManager;

        public FormEditor()
        {
            m_DataManager = new FormEditorDataManager(this);
            m_ControlManager = new FormEditorControlManager(this);
        }

        /// <summary>
        /// 表单编码，即布局文件名(不含扩展名)
        /// </summary>
        [Category("Behavior"), Description("表单编码"), DefaultValue("")]
        public string FormEditorCode
        {
            get { return m_FormEditorCode; }
            set { m_FormEditorCode = value == null ? string.Empty : value; }
        }

        /// <summary>
        /// 是否只读
        /// </summary>
        [Category("Behavior"), Description("是否只读"), DefaultValue(false)]
        public bool ReadOnly
        {
            get { return m_ReadOnly; }
            set
            {
                m_ReadOnly = value;
                // Before a successful load the value is only stored; LoadFormEditor applies it
                // once controls exist.
                if (m_Loaded) m_ControlManager.ReadOnly = value;
            }
        }

        /// <summary>
        /// 控件管理器
        /// </summary>
        public FormEditorControlManager GetControlManager()
        {
            return m_ControlManager;
        }

        /// <summary>
        /// 数据管理器
        /// </summary>
        public FormEditorDataManager GetDataManager()
        {
            return m_DataManager;
        }

        /// <summary>
        /// 按表单编码打开布局文件
        /// </summary>
        public LeopardReturn OpenFormEditor()
        {
            LeopardReturn ret = new LeopardReturn();

            // The layout file is resolved from the form code plus .xml through the configured form
            // editor path.
            string fileName = LeopardConfigs.GetLeopardFormEditorPath(m_FormEditorCode + ".xml");
            if (!File.Exists(fileName))
            {
                return ret.ReturnError(string.Format("表单布局文件[{0:S}]不存在", fileName));
            }

            return LoadFormEditor(File.ReadAllText(fileName, Encoding.UTF8));
        }

        /// <summary>
        /// 按布局内容生成控件、布局并把数据项的值显示到控件
        /// </summary>
        public LeopardReturn LoadFormEditor(string XmlContent)
        {
            LeopardReturn ret = new LeopardReturn();

            // Layout stays suspended for the whole rebuild and is resumed in finally, even when
            // loading fails or throws.
            SuspendLayout();
            try
            {
                m_Loaded = false;
                m_DataManager.ResetDataManager();
                m_ControlManager.ResetControlManager();

                LeopardReturn loadRet = m_ControlManager.LoadControls(XmlContent);
                if (loadRet.IsUnSuccess()) return ret.ReturnError(loadRet, "载入表单控件失败");

                m_Loaded = true;
                // Order matters: read-only and layout need built controls, and RefreshDataItems
                // comes last because it activates the data manager, so values reach controls only
                // after they are laid out.
                m_ControlManager.ReadOnly = m_ReadOnly;
                DoFormLayout();
                m_DataManager.RefreshDataItems();
            }
            finally
            {
                ResumeLayout();
            }

            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 按当前宽度重新布局
        /// </summary>
        public void DoFormLayout()
        {
            if (!m_Loaded) return;
            m_LayoutWidth = Width;
            m_ControlManager.Layout();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Relayout only when the width differs from the last layout width; before a load
            // nothing happens.
            if (m_Loaded && Width != m_LayoutWidth) DoFormLayout();
        }
    }
}
