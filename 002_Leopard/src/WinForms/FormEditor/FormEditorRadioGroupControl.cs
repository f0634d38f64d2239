/*
 * Edits a value by offering one radio button per item of a dictionary taken from the dictionary
 * cache, with an optional default item placed first. InitControl creates the m_Editor panel, fills
 * it and applies the read-only state, and DoLayout then wraps the buttons into rows and shrinks
 * the panel around them. Each button's Tag holds its dictionary item, and the cache turns that
 * item into the key used by GetControlValue and SetControlValue. Changing the DictCode attribute
 * rebuilds the buttons.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Leopard.Util;
using Leopard.Cache;
using Leopard.Data;

namespace Leopard.WinForms.FormEditor
{
    /// <summary>
    /// 选择框组
    /// </summary>
    public class FormEditorRadioGroupControl : FormEditorBaseEditorControl
    {
        #region 公共控件(继承于EditorControl 可直接使用)

        //编辑框
        public Panel m_Editor;
        #endregion

        #region 属性

        /// <summary>
        /// 字典编码
        /// </summary>
        public string DictCode
        {
            get
            {
                return GetAttributeStringValue("DictCode", string.Empty);
            }
            set
            {
                SetAttributeValue("DictCode", value);
            }
        }

        /// <summary>
        /// 默认字典项
        /// </summary>
        public string DefaultItem
        {
            get
            {
                // This reads and writes m_Attributes directly, so changing it does not rebuild the
                // buttons itself. It takes effect on the next FillRadioGroup, for example after
                // DictCode changes.
                return (m_Attributes.Contains("DefaultItem") ? (string)m_Attributes["DefaultItem"] : string.Empty);
            }
            set
            {
                m_Attributes["DefaultItem"] = value;
            }
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        protected FormEditorDataBinding DefaultDataBinding
        {
            get
            {
                return GetDataBinding("Default");
            }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public FormEditorRadioGroupControl()
        {
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        public override bool InitControl()
        {
            base.InitControl();

            // m_Editor must exist before FillRadioGroup, which returns early while it is null.
            m_Editor = new Panel();
            m_Panel.Controls.Add(m_Editor);

            FillRadioGroup();
            OnReadOnlyChanged();

            return true;
        }

        #endregion

        #region DoLayout

        /// <summary>
        /// 根据当前属性布置控件
        /// </summary>
        public override LeopardReturn DoLayout()
        {
            LeopardReturn hr;

            hr = base.DoLayout();

            // The width is first set to the space left before the tail, and the wrapping below
            // uses it. FitEditorChildren then shrinks the panel to the buttons' actual extent.
            m_Editor.Left = EditorStyle.Left;
            m_Editor.Top = PaddingStyle.Top;
            m_Editor.Width = Width - m_Editor.Left - m_Tail.Width;
            m_Editor.Height = m_Panel.Height;

            //根据编辑控件的宽度，将的编辑控件每行都显示出来
            int x = 0;
            int y = 0;
            foreach (RadioButton rbt in m_Editor.Controls)
            {
                // Buttons wrap onto 20-pixel rows with a 5-pixel gap between them. With width 200
                // and three 80-pixel buttons, they land at x 0 and 85, and the third wraps to x 0,
                // y 20 because 170 + 80 exceeds 200.
                if (x + rbt.PreferredSize.Width > m_Editor.Width)
                {
                    x = 0;
                    y += 20;
                }
                rbt.Top = y;
                rbt.Left = x;
                //根据的编辑控件实际长度向前移动
                x += rbt.PreferredSize.Width + 5;
            }
            //用编辑控件缩放编辑框
            FitEditorChildren();

            // The tail follows the fitted editor, so it sits 3 pixels after the last button column
            // rather than at the far edge.
            m_Tail.Left = m_Editor.Right + 3;

            //==============================================================
            //设置只读标签
            //==============================================================
            m_ReadOnlyLabel.Left = EditorStyle.Left;
            m_ReadOnlyLabel.Top = 0;
            m_ReadOnlyLabel.Width = EditorStyle.Width;
            m_ReadOnlyLabel.Height = Height;

            return LeopardReturn.ReturnNewSccess();
        }

        /// <summary>
        /// 根据编辑控件缩放编辑框
        /// </summary>
        public void FitEditorChildren()
        {
            // The editor is sized to the farthest right and bottom edges of its children. With no
            // buttons, both width and height become 0.
            int x = 0;
            int y = 0;

            //获得内部编辑控制的大小
            foreach (Control ctrl in m_Editor.Controls)
            {
                if (ctrl.Right > x)
                {
                    x = ctrl.Right;
                }
                if (ctrl.Bottom > y)
                {
                    y = ctrl.Bottom;
                }
            }

            //根据编辑控制的长度缩放编辑框
            m_Editor.Width = x;
            m_Editor.Height = y;

            //如果编辑框的高度大于编辑控件，那么就放到框的最顶端
            if (m_Editor.Height > Height - PaddingStyle.Top - PaddingStyle.Bottom)
            {
                m_Editor.Top = PaddingStyle.Top;
            }
            else
            {
                m_Editor.Top = (Height - m_Editor.Height) / 2;
            }
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 填充选则框
        /// </summary>
        public void FillRadioGroup()
        {
            // An empty DictCode and a missing dictionary both leave the existing buttons in place.
            // Only the missing dictionary is logged.
            if (DictCode == string.Empty) return;
            if (m_Editor == null) return;

            LPD_DictExt dictExt = LeopardFactory.GetDictCache().GetDictExt(DictCode);
            if (dictExt == null)
            {
                LeopardLog.Error(string.Format("字典[{0:S}]不存在", DictCode));
                return;
            }

            m_Editor.Controls.Clear();
            LPD_DictItem dictItem;

            //判断默认选择框是否需要显示
            if (DefaultItem != string.Empty)
            {
                dictItem = new LPD_DictItem();
                dictItem.DictItemKey = dictExt.Dict.DefaultValue;
                dictItem.DictItemValue = DefaultItem;
                dictItem.DictCode = dictExt.Dict.DictCode;

                AddRadioButton(dictItem);
            }

            foreach (object obj in dictExt.DictItemList)
            {
                dictItem = (LPD_DictItem)obj;
                AddRadioButton(dictItem);
            }
        }

        /// <summary>
        /// 增加一个选择框
        /// </summary>
        /// <param name="DictItem">字典项目</param>
        private void AddRadioButton(LPD_DictItem DictItem)
        {
            RadioButton rbt = new RadioButton();
            // The name combines the control name with the item key, so buttons from different
            // editors on one form get different names.
            rbt.Name = string.Format("RadioButton_{0:S}_{1:S}", Name, DictItem.DictItemKey);
            rbt.Text = DictItem.DictItemValue.Trim();
            // Tag is the only link from a button back to its dictionary item. Value lookup and the
            // read-only text depend on it.
            rbt.Tag = DictItem;
            rbt.Size = rbt.PreferredSize;
            rbt.CheckedChanged += new EventHandler(rbtDictItem_CheckedChanged);

            m_Editor.Controls.Add(rbt);
        }

        /// <summary>
        /// RadioButtons in one container uncheck each other, so a single user selection raises this
        /// once for the button being unchecked and once for the one being checked.
        /// </summary>
        private void rbtDictItem_CheckedChanged(object sender, EventArgs e)
        {
            //属性改变，触发值改变事件
            FireEditorControlValueChanged();
        }

        protected override void OnAtrributeValueChanged(string AttributeName)
        {
            switch (AttributeName)
            {
                // Only DictCode rebuilds the buttons. Every other attribute falls through to the
                // base handling.
                case "DictCode":
                    FillRadioGroup();
                    break;
                default:
                    base.OnAtrributeValueChanged(AttributeName);
                    break;
            }
        }

        protected override void OnReadOnlyChanged()
        {
            // When the whole form editor is read-only, the value is shown as a label. Otherwise
            // the control's own ReadOnly flag only disables the buttons, which stay visible.
            if (m_FormEditor.ReadOnly)
            {
                m_Editor.Hide();
                m_ReadOnlyLabel.Show();
            }
            else
            {
                m_Editor.Show();
                m_ReadOnlyLabel.Hide();

                foreach (RadioButton rbt in m_Editor.Controls)
                {
                    rbt.Enabled = !ReadOnly;
                }
            }
        }
        #endregion

        #region IControlOperate 成员

        /// <summary>
        /// 重置控制
        /// </summary>
        public override void ResetControl()
        {
            // Checking an already checked button raises no CheckedChanged, so the change is
            // signalled by hand to make a reset always notify listeners.
            if (m_Editor.Controls.Count > 0)
            {
                RadioButton rbt = m_Editor.Controls[0] as RadioButton;
                if (rbt.Checked)
                {
                    FireEditorControlValueChanged();
                }
                else
                {
                    rbt.Checked = true;
                }
            }
        }

        /// <summary>
        /// 设置摸块是否可编辑状态
        /// </summary>
        /// <param name="bEnabled">是否可编辑状态</param>
        public override void SetEnabled(bool bEnabled)
        {
            // Disabling the panel disables all of its radio buttons with it.
            m_Editor.Enabled = bEnabled;
        }

        /// <summary>
        /// 获得控件的值
        /// </summary>
        /// <returns>返回控件的值，没有选中项时返回null</returns>
        public override object GetControlValue()
        {
            object obj = null;

            // The key comes from the first checked button, and null means no button is checked.
            foreach (RadioButton rbt in m_Editor.Controls)
            {
                if (rbt.Checked)
                {
                    obj = LeopardFactory.GetDictCache().GetDictItemKey(rbt.Tag as LPD_DictItem);
                    break;
                }
            }

            return obj;
        }

        /// <summary>
        /// 设置控件的值
        /// </summary>
        /// <param name="controlValue">Item值</param>
        public override void SetControlValue(object controlValue)
        {
            // A null value leaves the current selection unchanged, as does a value that matches no
            // key.
            if (controlValue == null)
            {
                return;
            }

            LPD_DictItem dictItem;
            object objItem;

            foreach (RadioButton rbt in m_Editor.Controls)
            {
                dictItem = rbt.Tag as LPD_DictItem;
                objItem = LeopardFactory.GetDictCache().GetDictItemKey(dictItem);
                if (objItem.Equals(controlValue))
                {
                    rbt.Checked = true;
                    // The read-only label shows the item's text, so the read-only view follows
                    // values set through this method.
                    m_ReadOnlyLabel.Text = dictItem.DictItemValue;
                    break;
                }
            }
        }

        /// <summary>
        /// 获得文本
        /// </summary>
        /// <returns>文本</returns>
        public override string GetText()
        {
            foreach (RadioButton rbt in m_Editor.Controls)
            {
                if (rbt.Checked)
                {
                    return rbt.Text;
                }
            }
            // When no button is checked, the text falls back to the panel's own Text.
            return m_Editor.Text;
        }

        /// <summary>
        /// 设置焦点
        /// </summary>
        public override void SetFocus()
        {
            m_Editor.Focus();
        }
        #endregion
    }
}
