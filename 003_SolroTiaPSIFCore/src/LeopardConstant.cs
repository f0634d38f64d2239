namespace SolroTia.PSIF.Core
{
    /// <summary>
    /// 单据常量(状态取值与单据状态一致，凭单类型取值与 EVoucherType 一致)
    /// </summary>
    public class LeopardConstant
    {
        /// <summary>单据状态：暂存(审核不通过后亦回到此状态)</summary>
        public const int BILL_STATUS_INITIAL = 1;
        /// <summary>单据状态：作废</summary>
        public const int BILL_STATUS_CANCEL = 2;
        /// <summary>单据状态：待审核</summary>
        public const int BILL_STATUS_CONFIRM = 3;
        /// <summary>单据状态：已生效(未结清)</summary>
        public const int BILL_STATUS_EFFECTIVE = 6;
        /// <summary>单据状态：已结清</summary>
        public const int BILL_STATUS_FULLEND = 8;
        /// <summary>凭单类型：收款单</summary>
        public const int VOUCHER_TYPE_RECEIPT = 41;
        /// <summary>凭单类型：付款单</summary>
        public const int VOUCHER_TYPE_PAYMENT = 42;
    }
}
