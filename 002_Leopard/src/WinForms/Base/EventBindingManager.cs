/*
 * Keeps a table of EventBindingItem objects keyed by binding name, and every one of them is
 * created against the single target given to the constructor. Key presses reach every item through
 * ProcessCmdKey, and items can be looked up, enabled or disabled by name.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace Leopard.WinForms.Base
{
	public class EventBindingManager
	{
		protected Hashtable m_Items;
		protected Object m_BindingTarget;
		public EventBindingManager(Object BindingTarget)
		{
			m_Items = new Hashtable();
			m_BindingTarget = BindingTarget;
		}
		/// <summary>
		/// Registers an item with no shortcut key and uses BindingName as the method name as well;
		/// a later item with the same name replaces this one.
		/// </summary>
		public void AddItem(string BindingName, Object BindingObject)
		{
			EventBindingItem item = new EventBindingItem(m_BindingTarget, BindingName, Keys.None, BindingObject, BindingName);
			m_Items[BindingName] = item;
		}

		public void AddItem(string BindingName, Keys FastKey, Object BindingObject)
		{
			EventBindingItem item = new EventBindingItem(m_BindingTarget, BindingName, FastKey, BindingObject, BindingName);
			m_Items[BindingName] = item;
		}

		public void AddItem(string BindingName, Keys FastKey, Object BindingObject, string MethodName)
		{
			EventBindingItem item = new EventBindingItem(m_BindingTarget, BindingName, FastKey, BindingObject, MethodName);
			m_Items[BindingName] = item;
		}

		public void ProcessCmdKey(ref Message msg, Keys keyData)
		{
			EventBindingItem item;
			// Every item sees the key, in Hashtable order rather than insertion order, and the
			// loop does not stop early when one item handles it.
			foreach (String key in m_Items.Keys)
			{
				item = (m_Items[key] as EventBindingItem);
				item.ProcessCmdKey(ref msg, keyData);
			}
		}

		public bool SetItemEnabled(string BindingName, bool Enabled)
		{
			EventBindingItem item = GetItem(BindingName);
			// Returns false for an unknown name instead of throwing.
			if (item == null)
				return false;
			else
			{
				item.Enabled = Enabled;
				return true;
			}
		}
		
		public EventBindingItem GetItem(string BindingName)
		{
			if (m_Items.Contains(BindingName))
				return (m_Items[BindingName] as EventBindingItem);
			else
				return null;
		}
	}
}
