/*
 * Holds the inputs of one member point change as named values in the LeopardMemoryEntity base.
 * Every property forwards to a typed getter or to SetValue under a key that matches its own name,
 * so this class keeps no fields. A caller fills the properties and a consumer reads them back
 * through the same keys; no value is checked or computed here.
 */
using Leopard.Data;

namespace SolroTia.Core
{
    /// <summary>
    /// 会员积分变动请求参数
    /// </summary>
    public class MemberPointChangeRequestParameter : LeopardMemoryEntity
    {
        /// <summary>
        /// 会员ID
        /// </summary>
        public int MemberID
        {
            get
            {
                // Getter and setter must use the same key string; changing only one of them would
                // store and read two different entries.
                return this.GetIntValue("MemberID");
            }
            set
            {
                this.SetValue("MemberID", value);
            }
        }

        /// <summary>
        /// 变动类型
        /// </summary>
        public int ChangeType
        {
            get
            {
                return this.GetIntValue("ChangeType");
            }
            set
            {
                this.SetValue("ChangeType", value);
            }
        }

        /// <summary>
        /// 变动积分值
        /// </summary>
        public double ChangePointValue
        {
            get
            {
                // The amount is kept as a double, so a fractional point value is stored as given
                // rather than rounded to an integer.
                return this.GetDoubleValue("ChangePointValue");
            }
            set
            {
                this.SetValue("ChangePointValue", value);
            }
        }

        /// <summary>
        /// 变动日期(为空取当天)
        /// </summary>
        public string ChangeDate
        {
            get
            {
                // Returns the stored text as is; this property does no date parsing and gives an
                // empty value no default.
                return this.GetStringValue("ChangeDate");
            }
            set
            {
                this.SetValue("ChangeDate", value);
            }
        }

        /// <summary>
        /// 变动原因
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
        /// 关联凭单类型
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
        /// 关联凭单号
        /// </summary>
        public string AssoVoucherNo
        {
            get
            {
                return this.GetStringValue("AssoVoucherNo");
            }
            set
            {
                this.SetValue("AssoVoucherNo", value);
            }
        }

        /// <summary>
        /// 关联凭单ID
        /// </summary>
        public int AssoVoucherID
        {
            get
            {
                // The associated voucher is described by a type, a text number and this integer ID
                // under three separate keys, and setting one never fills the others.
                return this.GetIntValue("AssoVoucherID");
            }
            set
            {
                this.SetValue("AssoVoucherID", value);
            }
        }
    }
}
