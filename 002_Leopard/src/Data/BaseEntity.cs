/*
 * Base class for table entities. Each instance creates a BaseEntityEx helper bound to itself, and
 * every data-access and copy method here only forwards to that helper. Derived classes call x.Init
 * with their table name in their constructors and expose columns as properties over x. Because the
 * base constructor runs first, the helper always exists by then. Each operation also has an
 * overload taking a TransactionWork, so the same call can run inside a transaction the caller
 * already holds.
 */
using System;
using System.Collections;
using System.Data;

namespace Leopard.Data
{
    /// <summary>
    /// 实体基类
    /// </summary>
    [Serializable]
    public class BaseEntity
    {
        /// <summary>
        /// 增强读写管理器
        /// </summary>
        public BaseEntityEx x;

        /// <summary>
        /// 构造方法
        /// </summary>
        public BaseEntity()
        {
            // The helper receives this entity as its owner, and x is public so derived property
            // accessors and outside callers can use its richer API directly.
            x = new BaseEntityEx(this);
        }

        #region 基础访问接口(转给增强读写管理器)
        public LeopardReturn Select()
        {
            return x.Select();
        }
        /// <summary>
        /// Passing a TransactionWork runs the query on that unit of work instead of the default
        /// connection; the other paired overloads below follow the same pattern.
        /// </summary>
        public LeopardReturn Select(TransactionWork transactionWork)
        {
            return x.Select(transactionWork);
        }
        public LeopardReturn SelectByIdentity()
        {
            return x.SelectByIdentity();
        }
        public LeopardReturn SelectByIdentity(TransactionWork transactionWork)
        {
            return x.SelectByIdentity(transactionWork);
        }
        public LeopardReturn Update()
        {
            return x.Update();
        }
        public LeopardReturn Update(TransactionWork transactionWork)
        {
            return x.Update(transactionWork);
        }
        public LeopardReturn UpdateByIdentity()
        {
            return x.UpdateByIdentity();
        }
        public LeopardReturn UpdateByIdentity(TransactionWork transactionWork)
        {
            return x.UpdateByIdentity(transactionWork);
        }
        public LeopardReturn Delete()
        {
            return x.Delete();
        }
        public LeopardReturn Delete(TransactionWork transactionWork)
        {
            return x.Delete(transactionWork);
        }
        public LeopardReturn DeleteByIdentity()
        {
            return x.DeleteByIdentity();
        }
        public LeopardReturn DeleteByIdentity(TransactionWork transactionWork)
        {
            return x.DeleteByIdentity(transactionWork);
        }
        public LeopardReturn Insert()
        {
            return x.Insert();
        }
        public LeopardReturn Insert(TransactionWork transactionWork)
        {
            return x.Insert(transactionWork);
        }
        /// <summary>
        /// Exist returns a plain bool rather than a LeopardReturn, so callers get no error message
        /// from it.
        /// </summary>
        public bool Exist()
        {
            return x.Exist();
        }
        public bool Exist(TransactionWork transactionWork)
        {
            return x.Exist(transactionWork);
        }
        /// <summary>
        /// The three overloads take another entity, a DataRow or a Hashtable as the source;
        /// BaseEntityEx decides how source fields are matched.
        /// </summary>
        public void CopyFrom(BaseEntity FromEntity)
        {
            x.CopyFrom(FromEntity);
        }
        public void CopyFrom(DataRow FromRow)
        {
            x.CopyFrom(FromRow);
        }
        public void CopyFrom(Hashtable FromHashTable)
        {
            x.CopyFrom(FromHashTable);
        }
        #endregion
    }
}
