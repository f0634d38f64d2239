/*
 * Caches sequence records and hands out sequence numbers from the database. LoadCache refills the
 * in-memory table under a lock. PickCurrentValue increments the stored value and returns the value
 * before the increment, while GetCurrentValue reads the value without changing it. Both copy the
 * value they read into the cached record through SetCachedValue. The numbers always come from the
 * LPD_Sequence table, filtered by the factory's domain ID, and not from the cache.
 */
using System.Collections;
using System.Data;
using Leopard.Data;
using Leopard.Util;

namespace Leopard.Cache
{
    /// <summary>
    /// 自增序列缓存
    /// </summary>
    public class SequenceCache
    {
        /// <summary>
        /// 自增序列列表(序列代码 -> LPD_Sequence)
        /// </summary>
        private Hashtable m_SequenceList;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SequenceCache()
        {
            m_SequenceList = new Hashtable();
        }

        /// <summary>
        /// 装载缓存
        /// </summary>
        /// <returns></returns>
        public LeopardReturn LoadCache()
        {
            LeopardReturn ret = new LeopardReturn();

            LeopardReturn queryRet = LeopardFactory.GetLeopardImpl().QuerySequences(string.Empty, string.Empty);
            if (queryRet.IsUnSuccess())
                return ret.ReturnError(queryRet, "查询自增序列失败");

            lock (m_SequenceList.SyncRoot)
            {
                // The table is cleared only after the query succeeded, so a failed reload keeps
                // the old entries. The lock shared with SetCachedValue keeps value updates from
                // landing mid-refill.
                m_SequenceList.Clear();
                foreach (DataRow row in queryRet.ReturnTable.Rows)
                {
                    LPD_Sequence lpdSequence = new LPD_Sequence();
                    lpdSequence.x.CopyFrom(row);
                    lpdSequence.x.TrimEntity();

                    if (m_SequenceList.ContainsKey(lpdSequence.SequenceCode))
                    {
                        LeopardLog.Error(string.Format("自增序列[{0:S}]已经存在", lpdSequence.SequenceCode));
                    }
                    m_SequenceList[lpdSequence.SequenceCode] = lpdSequence;
                }
            }

            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 取得自增序列的当前值，并将序列的当前值加一
        /// </summary>
        /// <param name="transactionWork">事务(可为null，为null时自行开启事务)</param>
        /// <param name="SequenceCode">序列代码</param>
        /// <returns>取得的序列值，序列不存在时为-1</returns>
        public int PickCurrentValue(TransactionWork transactionWork, string SequenceCode)
        {
            LeopardReturn r;
            // With no transaction passed, the method opens its own and commits or rolls it back.
            // With a caller's transaction it never commits or rolls back, so on -1 the caller
            // decides whether to undo an increment that may already have been applied.
            bool ownTransaction = (transactionWork == null);
            TransactionWork work = ownTransaction ? DatabaseFactory.GetCurrent().GetTransactionWork() : transactionWork;

            Hashtable oHashtable = new Hashtable();
            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            oHashtable["SequenceCode"] = SequenceCode;

            if (ownTransaction) work.BeginTransition();

            //先加一锁定记录，再读出加一后的值，取得的值为加一前的当前值
            r = work.ExecuteNonQuery("update LPD_Sequence set CurrentValue=CurrentValue+1 where DomainID=@DomainID and SequenceCode=@SequenceCode", oHashtable);
            // A row count other than 1 means there is no row for this domain and code, or there
            // are several, and either is treated as failure.
            if (r.IsUnSuccess() || r.RowCount != 1)
            {
                if (ownTransaction) work.Rollback();
                LeopardLog.Error(string.Format("更新自增序列[{0:S}]失败", SequenceCode));
                return -1;
            }

            r = work.ExecuteScalar("select CurrentValue from LPD_Sequence where DomainID=@DomainID and SequenceCode=@SequenceCode", oHashtable);
            if (r.IsUnSuccess())
            {
                if (ownTransaction) work.Rollback();
                LeopardLog.Error(string.Format("查询自增序列[{0:S}]失败", SequenceCode));
                return -1;
            }

            if (ownTransaction) work.Commit();

            int nextValue = r.GetIntValue();
            SetCachedValue(SequenceCode, nextValue);

            // Example: a stored value of 7 is raised to 8, 8 is read back and cached, and 7 is
            // returned to the caller.
            return nextValue - 1;
        }

        /// <summary>
        /// 取得自增序列的当前值(不改变序列)
        /// </summary>
        /// <param name="SequenceCode">序列代码</param>
        /// <returns>序列的当前值，序列不存在时为0</returns>
        public int GetCurrentValue(string SequenceCode)
        {
            Hashtable oHashtable = new Hashtable();
            oHashtable["DomainID"] = LeopardFactory.GetDomainID();
            oHashtable["SequenceCode"] = SequenceCode;

            LeopardReturn r = DatabaseFactory.GetCurrent().ExecuteScalar("select CurrentValue from LPD_Sequence where DomainID=@DomainID and SequenceCode=@SequenceCode", oHashtable);
            // A missing sequence yields a null scalar and returns 0, whereas PickCurrentValue
            // returns -1, so each method has its own failure value.
            if (r.IsUnSuccess() || r.ReturnValue == null)
            {
                LeopardLog.Error(string.Format("查询自增序列[{0:S}]失败", SequenceCode));
                return 0;
            }

            int currentValue = r.GetIntValue();
            SetCachedValue(SequenceCode, currentValue);

            return currentValue;
        }

        /// <summary>
        /// 同步缓存中序列的当前值
        /// </summary>
        private void SetCachedValue(string SequenceCode, int CurrentValue)
        {
            lock (m_SequenceList.SyncRoot)
            {
                LPD_Sequence lpdSequence = m_SequenceList[SequenceCode] as LPD_Sequence;
                // Codes not present in the loaded cache are ignored; the database remains the
                // source of each value.
                if (lpdSequence != null)
                {
                    lpdSequence.CurrentValue = CurrentValue;
                }
            }
        }
    }
}
