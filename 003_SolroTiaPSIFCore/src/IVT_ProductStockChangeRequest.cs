/*
 * Holds one stock change request as an in-memory entity: the stock, warehouse, product and spec
 * ids it targets, the change and frozen-change types and quantities, the linked voucher, the
 * operator, status, batch, price and cost values. Every property reads and writes its value
 * through the base class's keyed accessors, using the property's own name as the key, so the key
 * string is what ties each getter to its setter. The constructor seeds every property except
 * ProductStockID and Status with zero or an empty string.
 */
using Leopard;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 库存变更请求实体。
    /// </summary>
    public class IVT_ProductStockChangeRequest : LeopardMemoryEntity
    {
        /// <summary>
        /// 获取或设置  商品库存表Id 的属性值。
        /// </summary>
        public int ProductStockID
        {
            get
            {
                // Reads the integer stored under "ProductStockID"; the constructor never assigns
                // this one, so a new request holds whatever the base class yields for a key that
                // was never set.
                return this.GetIntValue("ProductStockID");
            }
            set
            {
                // Writes under the same key string the getter reads; changing one string without
                // the other would split the property across two separate entries.
                this.SetValue("ProductStockID", value);
            }
        }

        /// <summary>
        /// 获取或设置  仓库ID 的属性值。
        /// </summary>
        public int WarehouseID
        {
            get
            {
                return this.GetIntValue("WarehouseID");
            }
            set
            {
                this.SetValue("WarehouseID", value);
            }
        }

        /// <summary>
        /// 获取或设置  商品ID 的属性值。
        /// </summary>
        public int ProductID
        {
            get
            {
                return this.GetIntValue("ProductID");
            }
            set
            {
                this.SetValue("ProductID", value);
            }
        }

        /// <summary>
        /// 获取或设置  商品规格ID 的属性值。
        /// </summary>
        public int ProductSpecID
        {
            get
            {
                return this.GetIntValue("ProductSpecID");
            }
            set
            {
                this.SetValue("ProductSpecID", value);
            }
        }

        /// <summary>
        /// 获取或设置  变更日期 的属性值。
        /// </summary>
        public string ChangeDate
        {
            get
            {
                // The change date is kept as text, so no date parsing or format check happens
                // here; the constructor's default is an empty string.
                return this.GetStringValue("ChangeDate");
            }
            set
            {
                this.SetValue("ChangeDate", value);
            }
        }

        /// <summary>
        /// 获取或设置  库存变更原因 的属性值。
        /// </summary>
        public string ChangeReason
        {
            get
            {
                return this.GetStringValue("ChangeReason");
            }
            set
            {
                this.SetValue("ChangeReason", value);
            }
        }

        /// <summary>
        /// 获取或设置  变更类型 的属性值。
        /// </summary>
        public int ChangeType
        {
            get
            {
                // ChangeType is a plain integer code; this class attaches no meaning or range
                // check to it, and the constructor starts it at zero.
                return this.GetIntValue("ChangeType");
            }
            set
            {
                this.SetValue("ChangeType", value);
            }
        }

        /// <summary>
        /// 获取或设置  变更数量 的属性值。
        /// </summary>
        public double ChangeQuantity
        {
            get
            {
                // Quantities are doubles, so fractional amounts are accepted, and nothing here
                // restricts their sign or size.
                return this.GetDoubleValue("ChangeQuantity");
            }
            set
            {
                this.SetValue("ChangeQuantity", value);
            }
        }

        /// <summary>
        /// 获取或设置  冻结变更类型 的属性值。
        /// </summary>
        public int FrozenChangeType
        {
            get
            {
                // The frozen change type and quantity are stored apart from ChangeType and
                // ChangeQuantity; setting one pair leaves the other untouched.
                return this.GetIntValue("FrozenChangeType");
            }
            set
            {
                this.SetValue("FrozenChangeType", value);
            }
        }

        /// <summary>
        /// 获取或设置  冻结变更数量 的属性值。
        /// </summary>
        public double FrozenChangeQuantity
        {
            get
            {
                return this.GetDoubleValue("FrozenChangeQuantity");
            }
            set
            {
                this.SetValue("FrozenChangeQuantity", value);
            }
        }

        /// <summary>
        /// 获取或设置  关联单据类型 的属性值。
        /// </summary>
        public int AssoVoucherType
        {
            get
            {
                return this.GetIntValue("AssoVoucherType");
            }
            set
            {
                this.SetValue("AssoVoucherType", value);
            }
        }

        /// <summary>
        /// 获取或设置  关联单据编号 的属性值。
        /// </summary>
        public string AssoVoucherNo
        {
            get
            {
                // The voucher number is text while AssoVoucherID and AssoVoucherType are integers;
                // the three are stored independently and nothing checks that they describe the
                // same voucher.
                return this.GetStringValue("AssoVoucherNo");
            }
            set
            {
                this.SetValue("AssoVoucherNo", value);
            }
        }

        /// <summary>
        /// 获取或设置  关联单据Id 的属性值。
        /// </summary>
        public int AssoVoucherID
        {
            get
            {
                return this.GetIntValue("AssoVoucherID");
            }
            set
            {
                this.SetValue("AssoVoucherID", value);
            }
        }

        /// <summary>
        /// 获取或设置  操作员ID 的属性值。
        /// </summary>
        public int OperatorID
        {
            get
            {
                return this.GetIntValue("OperatorID");
            }
            set
            {
                this.SetValue("OperatorID", value);
            }
        }

        /// <summary>
        /// 获取或设置  状态 的属性值。
        /// </summary>
        public int Status
        {
            get
            {
                // Status, like ProductStockID, is not assigned by the constructor, so a caller
                // that needs a defined starting status must set it.
                return this.GetIntValue("Status");
            }
            set
            {
                this.SetValue("Status", value);
            }
        }

        /// <summary>
        /// 获取或设置  新批次号 的属性值。
        /// </summary>
        public string NewBatchNo
        {
            get
            {
                // NewBatchNo defaults to an empty string in the constructor and is stored as
                // given, with no format check.
                return this.GetStringValue("NewBatchNo");
            }
            set
            {
                this.SetValue("NewBatchNo", value);
            }
        }

        /// <summary>
        /// 获取或设置  变更价格 的属性值。
        /// </summary>
        public double ChangePrice
        {
            get
            {
                return this.GetDoubleValue("ChangePrice");
            }
            set
            {
                this.SetValue("ChangePrice", value);
            }
        }

        /// <summary>
        /// 获取或设置  商品库存表明细ID 的属性值。
        /// </summary>
        public int ProductStockDetailID
        {
            get
            {
                // ProductStockDetailID uses its own key, separate from ProductStockID, so both can
                // be set on one request without affecting each other.
                return this.GetIntValue("ProductStockDetailID");
            }
            set
            {
                this.SetValue("ProductStockDetailID", value);
            }
        }

        /// <summary>
        /// 获取或设置  成本价 的属性值。
        /// </summary>
        public double CostPrice
        {
            get
            {
                return this.GetDoubleValue("CostPrice");
            }
            set
            {
                this.SetValue("CostPrice", value);
            }
        }

        /// <summary>
        /// 获取或设置  成本金额 的属性值。
        /// </summary>
        public double CostAmount
        {
            get
            {
                // CostAmount is stored as given; the class does not compute it from CostPrice and
                // a quantity, so keeping the two consistent is up to the caller.
                return this.GetDoubleValue("CostAmount");
            }
            set
            {
                this.SetValue("CostAmount", value);
            }
        }
        #region 构造函数

        /// <summary>
        /// 构造库存变更请求表。
        /// </summary>			
        public IVT_ProductStockChangeRequest()
        {
            // 仓库ID
            this.WarehouseID = 0;
            // 商品ID
            this.ProductID = 0;
            // 商品规格ID
            this.ProductSpecID = 0;
            // 变更日期
            this.ChangeDate = string.Empty;
            // 库存变更原因
            this.ChangeReason = string.Empty;
            // 变更类型
            this.ChangeType = 0;
            // 变更数量
            this.ChangeQuantity = 0;
            // 冻结变更类型
            this.FrozenChangeType = 0;
            // 冻结变更数量
            this.FrozenChangeQuantity = 0;
            // 关联单据类型
            this.AssoVoucherType = 0;
            // 关联单据编号
            this.AssoVoucherNo = string.Empty;
            // 关联单据Id
            this.AssoVoucherID = 0;
            // 操作员ID
            this.OperatorID = 0;
            //新批次号
            this.NewBatchNo = string.Empty;
            //变更价格
            this.ChangePrice = 0;
            //商品库存表明细ID
            this.ProductStockDetailID = 0;
            //变更价格
            this.ChangePrice = 0;
            //成本价
            this.CostPrice = 0;
            //成本金额
            this.CostAmount = 0;
        }
        #endregion
    }
}
