/*
 * Event argument types that carry an old and a new value, along with a Values table, for changes
 * to a data item, a named individual value or an editor control. Each constructor creates an empty
 * Values table, so a new instance has a non-null Values table.
 */
using System;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace Leopard.WinForms.FormEditor
{
    public class DataItemValueChangedEventArgs : EventArgs
    {
        public FormEditorBaseDataItem DataItem;
        public object OldValue;
        public object NewValue;
        public System.Collections.Hashtable Values;

        public DataItemValueChangedEventArgs()
        {
            Values = new System.Collections.Hashtable();
        }
    }

    /// <summary>
    /// Identifies the changed value by name only, not by a data item or editor.
    /// </summary>
    public class IndividualValueChangedEventArgs : EventArgs
    {
        public string IndividualName;
        public object OldValue;
        public object NewValue;
        public System.Collections.Hashtable Values;
        public IndividualValueChangedEventArgs()
        {
            Values = new System.Collections.Hashtable();
        }
    }
    /// <summary>
    /// Carries both the editor that changed and its data binding, so handlers can reach the bound
    /// data from the event.
    /// </summary>
    public class EditorControlValueChangedEventArgs : EventArgs
    {
        public FormEditorBaseEditorControl Editor;
        public FormEditorDataBinding DataBinding;

        public object OldValue;
        public object NewValue;
        public System.Collections.Hashtable Values;

        public EditorControlValueChangedEventArgs()
        {
            Values = new System.Collections.Hashtable();
        }
    }

} // namespace Leopard.WinForms.FormEditor
