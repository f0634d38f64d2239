/*
 * Form editor input item that places a LeopardSelectorInput in the base panel. InitControl builds
 * the editor, loads the selector named by the SelectorType attribute, passes on the extension
 * attributes, and turns each selection into a value-changed notification. Values, display text,
 * required checks, reset and focus are all delegated to the editor's InputControl. InitControl
 * must run before any other member because it creates m_Editor. When read-only, the item uses the
 * bottom-line style, and a read-only label shows the selector text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Leopard;
using Leopard.Cache;
using Leopard.Util;
using Leopard.Data;
using Leopard.WinForms.Base;
using Leopard.WinForms.Base.Input;
using Leopard.WinForms.Base.Designer;

namespace Leopard.WinForms.FormEditor
{
    //Leopard表单输入项——选择器选项
   public class FormEditorSelectorControl : FormEditorBaseEditorControl
    {
        /// <summary>
        /// Stays null until InitControl runs, so layout, value and read-only calls made earlier
        /// would throw.
        /// </summary>
        public LeopardSelectorInput m_Editor;

        protected FormEditorDataBinding DefaultDataBinding
        {
            get { return GetDataBinding("Default"); }
        }

        private string SelectorType
        {
            get
            {
                // A missing attribute gives "", and that empty name is what LoadSelectorBox
                // receives.
                return m_Attributes.Contains("SelectorType") ? Convert.ToString(m_Attributes["SelectorType"]) : string.Empty;
            }
        }

        public FormEditorSelectorControl()
        {
            
        }

        public override bool InitControl()
        {
            base.InitControl();
           
            //1、 Init GUI
            m_Editor = new LeopardSelectorInput();
            
            // Tab order follows item order shifted by one. For example, ItemIndex 0 gives TabIndex
            // 1.
            this.m_Editor.TabIndex = this.ItemIndex + 1;
            this.m_Editor.InputControl.LoadSelectorBox(this.SelectorType);
            this.m_Editor.InputBackColor = this.IsRequired ? ControlColor.Required : ControlColor.Default;
            // The configured style is compared to the enum name as a string. Any other value keeps
            // the editor's default style.
            if (this.ControlStyle == ELeopardInputControlStyle.TextBox.ToString())
                this.m_Editor.ControlStyle = ELeopardInputControlStyle.TextBox;
            m_Panel.Controls.Add(this.m_Editor);
            

            //2、 Binding Event
            string[] keys = new string[m_ExtensionAttributes.Keys.Count];
            // Copies the keys into an array, then hands each key/value pair to the selector.
            m_ExtensionAttributes.Keys.CopyTo(keys, 0);
            foreach (string key in keys)
            {
                m_Editor.InputControl.SetSelectorAttribute(key, m_ExtensionAttributes[key]);
            }
            // Each selection raises the editor's value-changed notification.
            this.m_Editor.InputControl.SelectBoxEvent += new Leopard.WinForms.Base.SelectorBoxEventHandler(Editor_SelectBoxEvent);
            // Must come after the editor exists, because it sets the editor's ReadOnly flag and
            // picks its style.
            OnReadOnlyChanged();
            
            return true;
        }

        public override LeopardReturn DoLayout()
        {
            base.DoLayout();

            m_Editor.Width = this.EditorStyle.Width;
            m_Editor.Left = this.EditorStyle.Left;
            // Centres the editor vertically. For example, a panel 30 high with an editor 22 high
            // gives Top 4.
            m_Editor.Top = (m_Panel.Height - m_Editor.Height) / 2;

            m_Editor.InputControl.LayoutSelectorBox();

            // The read-only label covers the same area as the editor.
            m_ReadOnlyLabel.Left = this.EditorStyle.Left;
            m_ReadOnlyLabel.Top = 0;
            m_ReadOnlyLabel.Width = this.EditorStyle.Width;
            m_ReadOnlyLabel.Height = m_Editor.Height;

            return LeopardReturn.ReturnNewSccess();
        }

        public void SetSelectorAttribute(string AttributeKey, object AttributeValue)
        {
            m_Editor.InputControl.SetSelectorAttribute(AttributeKey, AttributeValue);
        }

        public object GetSelectorData(string strItemName)
        {
            return m_Editor.InputControl.Selector.GetData(strItemName);
        }

        public BaseLeopardSelector GetSelector()
        {
            return m_Editor.InputControl.Selector;
        }

        public bool IsSelected()
        {
            return m_Editor.InputControl.Selector.IsSelected;
        }

        private void Editor_SelectBoxEvent(object sender, SelectorEventArgs e)
        {
            FireEditorControlValueChanged();
        }

        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();

            m_Editor.ReadOnly = this.ReadOnly;
            if (this.ReadOnly)
            {
                // Read-only forces the bottom-line style whatever style is configured.
                m_Editor.ControlStyle = ELeopardInputControlStyle.BottomLine;
            }
            else
            {
                if (this.ControlStyle == ELeopardInputControlStyle.TextBox.ToString())
                {
                    m_Editor.ControlStyle = ELeopardInputControlStyle.TextBox;
                }
                else
                {
                    m_Editor.ControlStyle = ELeopardInputControlStyle.BottomLine;
                }
            }
        }

        public override void ResetControl()
        {
            m_Editor.InputControl.ResetControl();
        }

        public override object GetControlValue()
        {
            return m_Editor.InputControl.GetSelectorValue();
        }

        public override void SetControlValue(object controlValue)
        {
            m_Editor.InputControl.SetSelectorValue(controlValue);

            // The read-only label is refreshed only here, so its text follows values set through
            // SetControlValue.
            m_ReadOnlyLabel.Text = m_Editor.InputControl.GetSelectorText();
        }

        public override string GetText()
        {
            return m_Editor.InputControl.GetSelectorText();
        }

        public override bool RequiredCheck()
        {
            // The required check passes only when something has been selected.
            return m_Editor.InputControl.HasSelected();
        }

        public override void SetFocus()
        {
            m_Editor.InputControl.Focus();
        }
    }
}
