/*
 * Holds the licence state for the process in one lazily created instance and validates it in one
 * of two modes chosen by LeopardConfigs.LicenseMode: a hardware dongle reached through NT88API, or
 * a licence file. Callers are expected to run LoadManager first, which fills m_LicenseData (and,
 * in file mode, the client identity, name and expiry), and then CheckLicense, which reads those
 * fields. In file mode the licence text is decrypted with SymmetricMethod and split by
 * UnPkgLicenseData into three length-prefixed fields. The licence must carry this machine's
 * hard-disk identity and an 8-character expiry. SaveSoftLicense runs the same checks on a new
 * licence before writing it to License.dat and updating the cached fields.
 */
using System;

using Leopard.Data;
using Leopard.Util;

namespace Leopard.Cache
{
    public class LeopardLicenseManager
    {
        /// <summary>
        /// Created on the first read of Current and then reused for the rest of the process.
        /// </summary>
        private static LeopardLicenseManager m_Instance = null;
        public static LeopardLicenseManager Current
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new LeopardLicenseManager();
                }
                return m_Instance;
            }
        }

        //成员变量
        protected string m_ClientIdentity;
        /// <summary>
        /// Client name, expiry and identity stay empty or null until LoadSoftManager or
        /// SaveSoftLicense unpacks a licence.
        /// </summary>
        protected string m_ClientName;
        protected string m_ExpireDate;
        /// <summary>
        /// Set only by the constructor and only in file mode; CheckSoftLicense and SaveSoftLicense
        /// compare the licence's client identity against it.
        /// </summary>
        protected string m_MocHardDisk;
        /// <summary>
        /// In dongle mode this holds the login string from LoadDogManager; in file mode it holds
        /// the raw encrypted file text, not the decrypted form.
        /// </summary>
        protected string m_LicenseData;

        //属性
        #region 属性
        public ELicenseMode LicenseMode
        {
            // The mode is read from the configuration on every access rather than stored, so
            // LoadManager and CheckLicense each pick their branch from the current configuration.
            get { return LeopardConfigs.LicenseMode; }
        }
        public string ClientIdentity
        {
            get { return m_ClientIdentity; }
        }
        public string ClientName
        {
            get { return m_ClientName; }
        }
        public string ExpireDate
        {
            get { return m_ExpireDate; }
        }
        public string MocHardDisk
        {
            get { return m_MocHardDisk; }
        }
        public string LicenseData
        {
            get { return m_LicenseData; }
        }
        #endregion

        //方法
        #region  方法
        private LeopardLicenseManager()
        {
            // In dongle mode every field stays null here. In file mode the expiry starts empty, so
            // CheckSoftLicense fails with "0001" (length 0 is not 8) until a licence has been
            // loaded.
            if (LicenseMode == ELicenseMode.Soft)
            {
                m_MocHardDisk = SystemUtil.GetMocHardDisk();
                m_ExpireDate = string.Empty;
                m_ClientName = string.Empty;
            }
        }

        /// <summary>
        /// Any mode other than Dog falls through to the file-licence path.
        /// </summary>
        public LeopardReturn LoadManager()
        {
            LeopardReturn vReturnInner;
            if (LicenseMode == ELicenseMode.Dog)
            {
                vReturnInner = LoadDogManager();
            }
            else
            {
                vReturnInner = LoadSoftManager();
            }
            return vReturnInner;
        }

        /// <summary>
        /// The inner result is wrapped, so on failure the caller gets an error built from the
        /// dongle or file check's own result. On success the caller gets a fresh success.
        /// </summary>
        public LeopardReturn CheckLicense()
        {
            LeopardReturn vReturnInner;
            LeopardReturn vReturnOuter = new LeopardReturn();

            if (LicenseMode == ELicenseMode.Dog)
            {
                vReturnInner = CheckDogLicense();
            }
            else
            {
                vReturnInner = CheckSoftLicense();
            }
            if (vReturnInner.IsUnSuccess())
            {
                return vReturnOuter.ReturnError(vReturnInner);
            }
            return vReturnOuter.ReturnSuccess();
        }
        #endregion

        //加密锁方法
        #region 加密锁
        public LeopardReturn LoadDogManager()
        {
            LeopardReturn vReturnOuter = new LeopardReturn();

            // CheckDogLicense logs in with this value, so LoadDogManager has to run before it.
            m_LicenseData = "<DONGLE_LOGIN_KEY>";

            return vReturnOuter.ReturnSuccess();
        }

        /// <summary>
        /// Runs three dongle calls in order: find, log in, log out. The first non-zero status stops
        /// the check, and that status is shown in brackets in the message; for example, NTFindFirst
        /// returning 5 gives code "0009" with "[5]". Login and logout failures share code "0002".
        /// An exception from a call becomes an error with no code.
        /// </summary>
        public LeopardReturn CheckDogLicense()
        {
            LeopardReturn vReturnOuter = new LeopardReturn();

            try
            {
                int vRet;

                //查找所有指定应用程序代码的加密锁设备
                vRet = NT88API.NTFindFirst(LeopardConfigs.ApplicationCode);
                if (vRet != 0) return vReturnOuter.ReturnError("0009", string.Format("查找加密锁失败[{0:D}]！", vRet));

                //登录到指定应用程序代码的加密锁,
                vRet = NT88API.NTLogin(LicenseData);
                if (vRet != 0)
                {
                    return vReturnOuter.ReturnError("0002", string.Format("登录加密锁失败[{0:D}]！", vRet));
                }

                //登出指定应用程序代码的加密锁
                vRet = NT88API.NTLogout();
                if (vRet != 0) return vReturnOuter.ReturnError("0002", string.Format("登出加密锁失败[{0:D}]！", vRet));
            }
            catch (Exception vE)
            {
                return vReturnOuter.ReturnError("检查加密锁失败，" + vE.Message);
            }
            return vReturnOuter.ReturnSuccess();
        }

        /// <summary>
        /// Checks the given key by logging in to and out of the dongle. This method does not store
        /// the key in m_LicenseData or anywhere else, and it has no try/catch, so exceptions from
        /// NT88API reach the caller.
        /// </summary>
        public LeopardReturn SaveDogLicense(string LicenseData)
        {
            LeopardReturn vReturn = new LeopardReturn();

            //登录到指定应用程序代码的加密锁,
            int vRet = NT88API.NTLogin(LicenseData);
            if (vRet != 0)
            {
                return vReturn.ReturnError(string.Format("序列号无效[{0:D}]！", vRet));
            }

            //登出指定应用程序代码的加密锁
            vRet = NT88API.NTLogout();
            if (vRet != 0) return vReturn.ReturnError(string.Format("登出加密锁失败[{0:D}]！", vRet));

            return vReturn.ReturnSuccess();
        }

        /// <summary>
        /// Performs the same login and logout steps as SaveDogLicense and reports failures with the
        /// same messages.
        /// </summary>
        public LeopardReturn TestDogLicense(string LicenseData)
        {
            LeopardReturn vReturn = new LeopardReturn();

            //登录到指定应用程序代码的加密锁,
            int vRet = NT88API.NTLogin(LicenseData);
            if (vRet != 0)
            {
                return vReturn.ReturnError(string.Format("序列号无效[{0:D}]！", vRet));
            }

            vRet = NT88API.NTLogout();
            if (vRet != 0) return vReturn.ReturnError(string.Format("登出加密锁失败[{0:D}]！", vRet));

            return vReturn.ReturnSuccess();
        }

        #endregion 加密锁

        //软许可方法
        #region 软许可
        public LeopardReturn LoadSoftManager()
        {
            // Only the file lookup and read are guarded by the try block; decryption and unpacking
            // run outside it.
            LeopardReturn vReturnOuter = new LeopardReturn();
            try
            {
                //1获取序列号文件路径
                string vLicenseFilePath = LeopardConfigs.GetLeopardConfigPath("License.dat");
                // A missing License.dat is an error, so LoadManager fails before any licence
                // fields are set.
                if (!System.IO.File.Exists(vLicenseFilePath))
                {
                    return vReturnOuter.ReturnError("序列号文件不存在");
                }

                //2读取序列号文件
                m_LicenseData = System.IO.File.ReadAllText(vLicenseFilePath);
            }
            catch (System.Exception vE)
            {
                return vReturnOuter.ReturnError("读取序列号文件失败," + vE.Message);
            }

            //3检查序列号是否进行验证
            if (LicenseData.Length > 0)
            {
                //4序列号解码
                string vLicenseDataEncrypto;
                // This is reached only when the file is non-empty. If decryption fails,
                // m_LicenseData keeps the file text, but the identity, name and expiry keep their
                // earlier values.
                SymmetricMethod vSymmetric = new SymmetricMethod();
                if (!vSymmetric.Decrypto(LicenseData, out vLicenseDataEncrypto))
                {
                    return vReturnOuter.ReturnError("序列号解密失败");
                }

                //4序列号解包
                string vClientIdentity;
                string vClientName;
                string vExpireDate;
                // All three fields are copied together, and only after a successful unpack, so a
                // partly read licence never reaches the cached state.
                if (!UnPkgLicenseData(vLicenseDataEncrypto, out vClientIdentity, out vClientName, out vExpireDate))
                {
                    return vReturnOuter.ReturnError("序列号解包失败");
                }
                m_ClientIdentity = vClientIdentity;
                m_ClientName = vClientName;
                m_ExpireDate = vExpireDate;
            }

            // An empty License.dat also succeeds here, but the cached fields are left untouched,
            // so CheckSoftLicense later reports "0001".
            return vReturnOuter.ReturnSuccess();
        }

        public LeopardReturn CheckSoftLicense()
        {
            LeopardReturn vReturnOuter = new LeopardReturn();

            // Code "0001" covers two cases: an expiry that is not exactly 8 characters, or a
            // licence identity that differs from this machine's hard-disk identity.
            if (m_ExpireDate.Length != 8
                || m_ClientIdentity != m_MocHardDisk)
            {
                return vReturnOuter.ReturnError("0001", "无效序列号");
            }

            // Expired means the current time is strictly later than the parsed expiry; code
            // "0002".
            if (DateTime.Now.CompareTo(DateTimeUtil.ConvertStringToDateTime(m_ExpireDate)) > 0)
            {
                return vReturnOuter.ReturnError("0002", "序列号已经过期");
            }

            return vReturnOuter.ReturnSuccess();
        }

        /// <summary>
        /// LicenseData here is the encrypted text supplied by the caller. It is decrypted and
        /// unpacked, and its client name must match ClientName exactly. Its identity must match
        /// this machine, and it must not have expired. Only then is it written out.
        /// </summary>
        public LeopardReturn SaveSoftLicense(string ClientName, string LicenseData)
        {
            LeopardReturn vReturnOuter = new LeopardReturn();

            //1解码
            SymmetricMethod vSymmetric = new SymmetricMethod();
            string vLicenseData;
            if (!vSymmetric.Decrypto(LicenseData, out vLicenseData))
            {
                return vReturnOuter.ReturnError("9001", "序列号解码失败");
            }

            //2解包
            string vClientIdentity;
            string vClientName;
            string vExpireDate;
            if (!UnPkgLicenseData(vLicenseData, out vClientIdentity, out vClientName, out vExpireDate))
            {
                return vReturnOuter.ReturnError("读取序列号错误");
            }

            //3验证数据
            if (ClientName != vClientName)
            {
                return vReturnOuter.ReturnError("客户名称不符");
            }
            if (m_MocHardDisk != vClientIdentity)
            {
                return vReturnOuter.ReturnError("客户标识不符");
            }
            // Uses the same strictly-later comparison against the current time as
            // CheckSoftLicense.
            if (DateTime.Now.CompareTo(DateTimeUtil.ConvertStringToDateTime(vExpireDate)) > 0)
            {
                return vReturnOuter.ReturnError("序列号已经过期");
            }

            //4保存文件
            string vLicenseFilePath;
            try
            {
                vLicenseFilePath = LeopardConfigs.GetLeopardConfigPath("License.dat");
                // The encrypted input is stored as given, so LoadSoftManager can decrypt it again
                // on the next start.
                System.IO.File.WriteAllText(vLicenseFilePath, LicenseData);
            }
            catch (System.Exception vE)
            {
                return vReturnOuter.ReturnError("保存序列号文件失败," + vE.Message);
            }

            //5变量赋值
            m_ClientIdentity = vClientIdentity;
            // The cached fields change only after the file has been written, so a failed save
            // leaves the previous licence state as it was.
            m_ClientName = vClientName;
            m_ExpireDate = vExpireDate;

            return vReturnOuter.ReturnSuccess();
        }

        /// <summary>
        /// Parses three consecutive fields, each a 4-character decimal length followed by that many
        /// characters. For example, "0003ABC0002XY0001Z" gives identity "ABC", name "XY" and expiry
        /// "Z". Any text after the third field is ignored.
        /// </summary>
        private bool UnPkgLicenseData(string LicenseData, out string ClientIdentity, out string ClientName, out string ExpireDate)
        {
            // The out values must be assigned before any return. Because of this reset, fields not
            // yet reached on an early false return come back empty, while fields already read keep
            // their values.
            ClientName = string.Empty;
            ClientIdentity = string.Empty;
            ExpireDate = string.Empty;

            //1获取数据区域
            string vStr;
            int vBytes = 0;

            //2第1区
            if (vBytes + 4 > LicenseData.Length)
            {
                return false;
            }
            //2第1区长度
            vStr = LicenseData.Substring(vBytes, 4);
            // A length prefix that is not numeric makes Convert.ToInt32 throw a FormatException
            // instead of returning false. The callers do not catch this around the unpack.
            int vLen = Convert.ToInt32(vStr);
            vBytes += 4;
            //2第1区内容
            if (vBytes + vLen > LicenseData.Length)
            {
                return false;
            }
            // The bounds check just above makes sure the declared length fits in the remaining
            // text. If it does not fit, false is returned before Substring can throw.
            ClientIdentity = LicenseData.Substring(vBytes, vLen);
            vBytes += vLen;

            //3第2区
            if (vBytes + 4 > LicenseData.Length)
            {
                return false;
            }
            //3第2区长度
            vStr = LicenseData.Substring(vBytes, 4);
            vLen = Convert.ToInt32(vStr);
            vBytes += 4;
            //3第2区内容
            if (vBytes + vLen > LicenseData.Length)
            {
                return false;
            }
            ClientName = LicenseData.Substring(vBytes, vLen);
            vBytes += vLen;

            //4第3区
            if (vBytes + 4 > LicenseData.Length)
            {
                return false;
            }
            //4第3区长度
            vStr = LicenseData.Substring(vBytes, 4);
            vLen = Convert.ToInt32(vStr);
            vBytes += 4;
            //4第3区内容
            if (vBytes + vLen > LicenseData.Length)
            {
                return false;
            }
            // The third field is the expiry. CheckSoftLicense later requires it to be 8
            // characters, but this method accepts any length.
            ExpireDate = LicenseData.Substring(vBytes, vLen);

            return true;
        }
        #endregion
    }
}
