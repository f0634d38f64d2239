using Leopard;
using Leopard.Util;
using Leopard.Cache;
using Leopard.Data;

namespace SolroTia.Core
{
    //===========================================
    //EDCFlag 借贷方字符
    //===========================================
    public class EDCFlag
    {
        //借方
        public const string Debit = "D";

        //贷方
        public const string Credit = "C";
    }

    //===========================================
    //ESubjectNo 会计科目代码
    //===========================================
    public class ESubjectNo
    {
        //库存现金
        public const string Cash = "100100";

        //银行存款
        public const string BankDeposit = "100200";

        //库存商品
        public const string ProductStock = "140500";

        //应收账款
        public const string AccountReceivable = "112200";

        //应付账款
        public const string AccountPayable = "220200";
    }

}
