/*
 * Loads every dictionary and its items from the data layer into an in-memory list, then answers
 * lookups from that list: key-to-value and value-to-key translation, and binding of Windows Forms
 * list controls. LoadCache must run before any lookup, because every other method only scans the
 * cached list. Dictionaries are loaded first, and items are then attached to their dictionary by
 * code. The Fill methods bind a control to a copy of a cached item list, and the Add…DefaultItem
 * methods insert a blank-key entry into that bound copy.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;

using Leopard.Data;
using Leopard.Util;

namespace Leopard.Cache
{
    public class DictCache
    {
        /// <summary>
        /// Static, so one list is shared by every instance; each constructor call replaces it with
        /// a new empty list, dropping whatever an earlier LoadCache filled.
        /// </summary>
        private static ArrayList m_DictExtList;

        public DictCache()
        {
            m_DictExtList = new ArrayList();
        }

        /// <summary>
        /// Rebuilds the cache in two passes and returns the first failing query's error; if only
        /// the item query fails, the dictionaries stay loaded but have no items.
        /// </summary>
        public LeopardReturn LoadCache()
        {
            LeopardReturn Return = new LeopardReturn();

            // Clearing first makes a repeated call a full reload rather than an append.
            m_DictExtList.Clear();

            LeopardReturn InnerReturn = LeopardFactory.GetLeopardImpl().QueryDictList(0, string.Empty, string.Empty, 0, 0);
            if (InnerReturn.IsUnSuccess())
            {
                return Return.ReturnError(InnerReturn, "查询字典失败");
            }

            DataTable DictTable = InnerReturn.ReturnTable;

            LPD_DictExt DictExt;
            foreach (DataRow DictRow in DictTable.Rows)
            {
                DictExt = new LPD_DictExt();
                DictExt.Dict.x.CopyFrom(DictRow);
                DictExt.Dict.x.TrimEntity();

                // A duplicate code is only logged and is still added; since GetDictExt returns the
                // first match, the later duplicate is never found by lookups and never receives
                // items.
                if (ExistDict(DictExt.Dict.DictCode))
                {
                    LeopardLog.Error(string.Format("字典[{0:S}]已经存在", DictExt.Dict.DictCode));
                }

                m_DictExtList.Add(DictExt);
            }

            InnerReturn = LeopardFactory.GetLeopardImpl().QueryDictItemList(string.Empty, string.Empty, string.Empty, 0, 0);
            if (InnerReturn.IsUnSuccess())
            {
                return Return.ReturnError(InnerReturn, "查询字典项失败");
            }

            DataTable DictItemTable = InnerReturn.ReturnTable;
            LPD_DictItem DictItem;
            string DictCode;
            foreach (DataRow DictItemRow in DictItemTable.Rows)
            {
                DictItem = new LPD_DictItem();
                DictItem.x.CopyFrom(DictItemRow);
                DictItem.x.TrimEntity();
                DictCode = DictItemRow["DictCode"].ToString().Trim();

                // Items whose code matches no loaded dictionary are dropped without any log entry.
                DictExt = GetDictExt(DictCode);
                if (DictExt != null)
                {
                    DictExt.DictItemList.Add(DictItem);
                }
            }

            return Return.ReturnSuccess();
        }

        /// <summary>
        /// Linear scan returning the first entry whose code equals DictCode by exact,
        /// case-sensitive string equality, or null when none matches or the cache is empty.
        /// </summary>
        public LPD_DictExt GetDictExt(string DictCode)
        {
            foreach (LPD_DictExt DictExt in m_DictExtList)
            {
                if (DictExt.Dict.DictCode == DictCode)
                {
                    return DictExt;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns LPD_Dict records, not the LPD_DictExt wrappers. A DictType of zero or less and a
        /// null or empty DictCode each switch off that filter, so GetDictList(0, null) returns
        /// every cached dictionary in load order.
        /// </summary>
        public ArrayList GetDictList(int DictType, string DictCode)
        {
            ArrayList DictExtList = new ArrayList();

            foreach (LPD_DictExt DictExt in m_DictExtList)
            {
                if (DictType > 0 && (DictExt.Dict.DictType != DictType)) continue;
                if (!string.IsNullOrEmpty(DictCode) && DictExt.Dict.DictCode != DictCode) continue;

                DictExtList.Add(DictExt.Dict);
            }

            return DictExtList;
        }

        public bool ExistDict(string DictCode)
        {
            return GetDict(DictCode) != null ? true : false;
        }

        public LPD_Dict GetDict(string DictCode)
        {
            LPD_DictExt DictExt = GetDictExt(DictCode);
            return DictExt == null ? null : DictExt.Dict;
        }

        /// <summary>
        /// Returns the cached item list itself, not a copy, so a caller that changes it changes the
        /// cache; null for an unknown code.
        /// </summary>
        public ArrayList GetDictItemList(string dictCode)
        {
            LPD_DictExt DictExt = GetDictExt(dictCode);
            if (DictExt != null)
            {
                return DictExt.DictItemList;
            }

            return null;
        }

        /// <summary>
        /// Returns a shallow copy of the item list with a default entry prepended, leaving the
        /// cached list unchanged. The default key follows DataType: with items [A, B] and DataType
        /// 1 the result is [("0", strDefaultValue), A, B]; any other DataType gives an empty key.
        /// </summary>
        public ArrayList GetDictItemList(string dictCode, string strDefaultValue)
        {
            ArrayList DictItemList = GetDictItemList(dictCode);
            if (DictItemList != null)
            {
                LPD_Dict Dict = GetDict(dictCode);
                if (Dict == null) return null;

                LPD_DictItem DefaultItem = new LPD_DictItem();
                if (Dict.DataType == 1)
                {
                    DefaultItem.DictItemKey = "0";
                }
                else
                {
                    DefaultItem.DictItemKey = string.Empty;
                }
                DefaultItem.DictItemValue = strDefaultValue;
                DefaultItem.DictCode = dictCode;

                ArrayList DictItemList2 = (ArrayList)DictItemList.Clone();
                DictItemList2.Insert(0, DefaultItem);

                return DictItemList2;
            }

            return null;
        }

        /// <summary>
        /// Matches on the string form of dictItemKey, so an int 3 and a string "3" find the same
        /// item; a null key always yields null.
        /// </summary>
        public LPD_DictItem GetDictItem(string dictCode, object dictItemKey)
        {
            LPD_DictExt DictExt = GetDictExt(dictCode);
            if (DictExt == null)
            {
                return null;
            }

            foreach (LPD_DictItem DictItem in DictExt.DictItemList)
            {
                if (dictItemKey != null && DictItem.DictItemKey == dictItemKey.ToString())
                {
                    return DictItem;
                }
            }

            return null;
        }

        /// <summary>
        /// DictItemKey must not be null, because ToString is called on it before the lookup; an
        /// unknown code or key yields an empty string rather than null.
        /// </summary>
        public string GetDictItemValue(string DictCode, object DictItemKey)
        {
            ArrayList DictItemList = GetDictItemList(DictCode);
            string sDictItemKey = DictItemKey.ToString();
            if (DictItemList != null)
            {
                foreach (LPD_DictItem DictItem in DictItemList)
                {
                    if (DictItem.DictItemKey == sDictItemKey)
                    {
                        return DictItem.DictItemValue;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Reverse lookup: the first item whose display value equals DictItemValue supplies the
        /// key, typed by the dictionary's DataType. With DataType 1, a key "12" returns a boxed int
        /// via SafeToInt32 with 0 as fallback; DataType 2 returns a string. For any other DataType
        /// a match falls through the switch, the scan continues, and the result is null.
        /// </summary>
        public object GetDictItemKey(string DictCode, string DictItemValue)
        {
            LPD_DictExt DictExt = GetDictExt(DictCode);
            if (DictExt == null) return null;

            int Int32DictItemKey;
            string StringDictItemKey;
            foreach (LPD_DictItem DictItem in DictExt.DictItemList)
            {
                if (DictItem.DictItemValue == DictItemValue)
                {
                    switch (DictExt.Dict.DataType)
                    {
                        case 1:
                            ConvertUtil.SafeToInt32(DictItem.DictItemKey, out Int32DictItemKey, 0);
                            return Int32DictItemKey;
                        case 2:
                            ConvertUtil.SafeToString(DictItem.DictItemKey, out StringDictItemKey, string.Empty);
                            return StringDictItemKey;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Converts an item's stored key to the type its dictionary declares, as the other overload
        /// does, but returns the raw string key for a DataType other than 1 or 2; returns null when
        /// the item's DictCode is not cached.
        /// </summary>
        public object GetDictItemKey(LPD_DictItem DictItem)
        {
            LPD_Dict Dict = GetDict(DictItem.DictCode);
            if (Dict == null) return null;
            int Int32DictItemKey;
            string StringDictItemKey;
            switch (Dict.DataType)
            {
                case 1:
                    ConvertUtil.SafeToInt32(DictItem.DictItemKey, out Int32DictItemKey, 0);
                    return Int32DictItemKey;
                case 2:
                    ConvertUtil.SafeToString(DictItem.DictItemKey, out StringDictItemKey, string.Empty);
                    return StringDictItemKey;
            }

            return DictItem.DictItemKey;
        }

        public void FillComboBox(ComboBox cbxBinder, string dictCode)
        {
            // The members are set before DataSource so the binding uses them. An unknown code
            // leaves the existing DataSource untouched. Binding a clone keeps later inserts into
            // the bound list, such as those from AddComboBoxDefaultItem, out of the cache.
            cbxBinder.DisplayMember = "DictItemValue";
            cbxBinder.ValueMember = "DictItemKey";
            ArrayList DictItemList = GetDictItemList(dictCode);
            if (DictItemList != null) cbxBinder.DataSource = DictItemList.Clone();
        }

        public void FillComboBox(ComboBox cbxBinder, string dictCode, string strDefaultValue)
        {
            cbxBinder.DisplayMember = "DictItemValue";
            cbxBinder.ValueMember = "DictItemKey";
            ArrayList DictItemList = GetDictItemList(dictCode, strDefaultValue);
            if (DictItemList != null) cbxBinder.DataSource = DictItemList.Clone();
        }

        /// <summary>
        /// Requires the control's DataSource to be an ArrayList, as FillComboBox leaves it. The new
        /// entry always gets an empty key, whatever the dictionary's DataType. Refreshing that
        /// list's CurrencyManager makes the control show the inserted row.
        /// </summary>
        public void AddComboBoxDefaultItem(ComboBox cbxBinder, string strDefaultValue)
        {
            LPD_DictItem DictItem = new LPD_DictItem();
            DictItem.DictItemKey = string.Empty;
            DictItem.DictItemValue = strDefaultValue;
            ArrayList DictItemList = (ArrayList)cbxBinder.DataSource;
            DictItemList.Insert(0, DictItem);
            if (cbxBinder.BindingContext != null) ((CurrencyManager)cbxBinder.BindingContext[DictItemList]).Refresh();
        }

        /// <summary>
        /// Same binding as FillComboBox, for a ListBox.
        /// </summary>
        public void FillListBox(ListBox cbxBinder, string dictCode)
        {
            cbxBinder.DisplayMember = "DictItemValue";
            cbxBinder.ValueMember = "DictItemKey";
            ArrayList DictItemList = GetDictItemList(dictCode);
            if (DictItemList != null) cbxBinder.DataSource = DictItemList.Clone();
        }

        public void FillListBox(ListBox cbxBinder, string dictCode, string strDefaultValue)
        {
            cbxBinder.DisplayMember = "DictItemValue";
            cbxBinder.ValueMember = "DictItemKey";
            ArrayList DictItemList = GetDictItemList(dictCode, strDefaultValue);
            if (DictItemList != null) cbxBinder.DataSource = DictItemList.Clone();
        }

        /// <summary>
        /// Same insert-and-refresh as AddComboBoxDefaultItem; DataSource must already be an
        /// ArrayList.
        /// </summary>
        public void AddListBoxDefaultItem(ListBox cbxBinder, string strDefaultValue)
        {
            LPD_DictItem DictItem = new LPD_DictItem();
            DictItem.DictItemKey = string.Empty;
            DictItem.DictItemValue = strDefaultValue;
            ArrayList DictItemList = (ArrayList)cbxBinder.DataSource;
            DictItemList.Insert(0, DictItem);
            if (cbxBinder.BindingContext != null) ((CurrencyManager)cbxBinder.BindingContext[DictItemList]).Refresh();
        }
    }
}
