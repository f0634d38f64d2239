/*
 * Builds a voucher number string from the ordered items of one voucher configuration, under a
 * per-instance lock so that concurrent callers for the same configuration are serialized. The four
 * public methods differ only in two things. The first is whether sequence items advance (generate)
 * or are only read (current). The second is whether a caller-supplied Hashtable feeds the VALUE
 * items. Each item yields a text piece, and the pieces are concatenated in list order.
 */
using System.Collections;
using System.Threading;
using Leopard.Data;
using Leopard.Util;

namespace Leopard.Cache
{
    /// <summary>
    /// 凭证编号缓存
    /// </summary>
    public class LPD_VoucherNumberExt
    {
        /// <summary>
        /// 凭证编号
        /// </summary>
        public LPD_VoucherNumber VoucherNumber;

        /// <summary>
        /// 凭证编号项列表
        /// </summary>
        public ArrayList VoucherNumberItemList;

        /// <summary>
        /// 同步锁
        /// </summary>
        private object m_Lock;

        /// <summary>
        /// 构造函数
        /// </summary>
        public LPD_VoucherNumberExt()
        {

            // Both fields start non-null so that the cache loader can copy a row into
            // VoucherNumber and append items without further checks.
            VoucherNumber = new LPD_VoucherNumber();
            VoucherNumberItemList = new ArrayList();
            m_Lock = new object();
        }

        /// <summary>
        /// 生成凭证编号
        /// </summary>
        /// <returns>凭证编号</returns>
        public string GenerateVoucherNumber()
        {
            // Passes true, so sequence items go through PickCurrentValue rather than
            // GetCurrentValue.
            return GetCurrentVoucherNumber(true, null);
        }

        /// <summary>
        /// 生成凭证编号
        /// </summary>
        /// <param name="Values">值集合</param>
        /// <returns></returns>
        public string GenerateVoucherNumber(Hashtable Values)
        {
            return GetCurrentVoucherNumber(true, Values);
        }

        /// <summary>
        /// 当前凭证编号
        /// </summary>
        /// <returns>当前凭证编号</returns>
        public string GetCurrentVoucherNumber()
        {
            return GetCurrentVoucherNumber(false, null);
        }

        /// <summary>
        /// 当前凭证编号
        /// </summary>
        /// <param name="Values">值集合</param>
        /// <returns></returns>
        public string GetCurrentVoucherNumber(Hashtable Values)
        {
            return GetCurrentVoucherNumber(false, Values);
        }

        /// <summary>
        /// 获取当前凭证编号
        /// </summary>
        /// <param name="NextFlag">是否返回下一个</param>
        /// <param name="Values">值集合</param>
        /// <returns>当前凭证编号</returns>
        private string GetCurrentVoucherNumber(bool NextFlag, Hashtable Values)
        {
            // Enter is called before the try, so the finally Exit only runs once the lock is
            // actually held. The lock is released on the early null return too.
            Monitor.Enter(m_Lock);
            try
            {
                LeopardReturn ret;
                string voucherNumber = string.Empty;
                string voucherText = string.Empty;

                //格式化每个凭证项
                foreach (LPD_VoucherNumberItem voucherNumberItem in VoucherNumberItemList)
                {
                    switch (voucherNumberItem.VoucherNumberItemType)
                    {
                        case "FIX": //固定
                            voucherText = voucherNumberItem.Text;
                            break;
                        case "SEQUENCE": //序列
                            int value = 0;
                            if (NextFlag)
                                ret = LeopardFactory.GetLeopardImpl().PickCurrentValue(null, voucherNumberItem.SequenceCode);
                            else
                                ret = LeopardFactory.GetLeopardImpl().GetCurrentValue(voucherNumberItem.SequenceCode);
                            // If any sequence call fails, the whole result is null instead of a
                            // partial number. Callers treat null as failure.
                            if (ret.IsUnSuccess())
                                return null;

                            value = ret.GetIntValue();

                            // The item Length sets the zero-padded width. For example, Length 6
                            // with value 42 gives "{0:D6}", which yields "000042". D only pads, so
                            // a value longer than Length is not cut.
                            string formatter = "{0:D" + voucherNumberItem.Length + "}";
                            voucherText = string.Format(formatter, value);

                            break;
                        case "DATE": //日期
                            // Uses local time at the moment of the call, formatted with the item's
                            // TextFormat.
                            voucherText = System.DateTime.Now.ToString(voucherNumberItem.TextFormat);
                            break;
                        case "VALUE": //值
                            if (Values != null)
                            {
                                // Text is used as the key into Values. A missing key or a null
                                // Values gives an empty piece.
                                if (Values.Contains(voucherNumberItem.Text))
                                    voucherText = Values[voucherNumberItem.Text].ToString();
                                else
                                    voucherText = string.Empty;
                            }
                            else
                                voucherText = string.Empty;
                            break;
                    }

                    // An empty piece is replaced by Length copies of the first
                    // DefaultFillCharacter character. For example, "X" with Length 3 gives "XXX".
                    // With Length 0 the piece stays empty.
                    if (voucherText == string.Empty && voucherNumberItem.DefaultFillCharacter != string.Empty)
                    {
                        //填充默认字符
                        for (int i = 0; i < voucherNumberItem.Length; i++)
                            voucherText += voucherNumberItem.DefaultFillCharacter[0];
                    }

                    voucherNumber += voucherText;
                }

                return voucherNumber;
            }
            finally
            {
                Monitor.Exit(m_Lock);
            }
        }
    }
}
