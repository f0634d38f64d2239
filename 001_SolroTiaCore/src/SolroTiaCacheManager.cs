/*
 * A process-wide singleton that keeps a reference to the main form and runs the startup loading
 * steps. Each loader calls a series of platform and SolroTiaFactory caches in a fixed order,
 * checks every LeopardReturn, and logs each success. LoadRequiredCache loads the global configs,
 * the platform entity config and the images. LoadCache then loads devices, the license, class and
 * parameter data, the dictionaries, the entity configs and the product caches for the current
 * domain. Both methods have an IThreadObserver overload that sends progress text before and after
 * each step. The steps are nearly the same in both overloads, but the error handling differs.
 */
using System;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Entity;
using Leopard.Util;
using Leopard.WinForms.Base;
using System.Windows.Forms;

namespace SolroTia.Core
{
    /// <summary>
    /// SolroTia缓存管理器
    /// </summary>
    public class SolroTiaCacheManager
    {
        #region 构造函数与析构函数 + 单一实例
        /// <summary>
        /// SolroTia缓存管理器
        /// </summary>
        public static SolroTiaCacheManager Current
        {
            // Creates the one instance on first read and returns that same object on every later
            // read, so the main frame stored through it is shared by all callers.
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new SolroTiaCacheManager();
                }
                return m_Instance;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        private SolroTiaCacheManager() : base()
        {
        }
        /// <summary>
        /// 静态资源构造函数
        /// </summary>
        static SolroTiaCacheManager()
        {
            // Resets the instance field to null when the type is initialized. The field
            // initializer already does this, so the first read of Current still creates the
            // object.
            m_Instance = null;
        }

        /// <summary>
        /// SolroTia缓存管理器
        /// </summary>
        private static SolroTiaCacheManager m_Instance = null;
        #endregion

        #region 属性
        /// <summary>
        /// 获得主框体
        /// </summary>
        public BaseLeopardForm GetMainFrame()
        {
            // Returns whatever SetMainFrame last stored, or null if it has not been called yet.
            return m_MainFrame;
        }
        #endregion

        #region 公共过程
        /// <summary>
        /// 设置MainFrame
        /// </summary>
        public void SetMainFrame(BaseLeopardForm mainFrame)
        {
            // Only stores the reference; the form is not checked, and passing null clears it.
            m_MainFrame = mainFrame;
        }

        /// <summary>
        /// 载入软件状态。
        /// </summary>
        public LeopardReturn LoadSoftwareState()
        {
            // Nothing is read or loaded here. The method builds a new result and returns it as a
            // success, so the matching step in LoadCache(IThreadObserver) has nothing that can
            // fail.
            LeopardReturn lr = new LeopardReturn();

            return lr.ReturnSuccess();
        }

        /// <summary>
        /// 载入必需的缓存
        /// </summary>
        public LeopardReturn LoadRequiredCache()
        {
            // lr holds the result of each step. ret is this method's own result, and on a failure
            // it is turned into an error that wraps lr and adds the step's message.
            LeopardReturn lr;
            LeopardReturn ret = new LeopardReturn();


            #region 载入Leopard全局状态
            // The steps run strictly in order and the first failure returns at once, so any later
            // steps stay unloaded.
            lr = LeopardConfigs.LoadConfigs();
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "加载Leopard全局状态失败");
            }
            LeopardLog.Info("加载Leopard全局状态成功");
            #endregion

            #region 载入平台实体配置
            // Loads the entity config named "Leopard.Entity" before images and user data are
            // touched.
            lr = LeopardResourceConfigs.LoadEntityConfig("Leopard.Entity");
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "加载平台实体配置失败");
            }
            LeopardLog.Info("加载Leopard实体配置成功");
            #endregion

            #region 载入图片
            lr = LeopardFactory.GetImageCache().Load();
            if (lr.IsUnSuccess())
            {
                return lr.ReturnError(lr, "载入图片失败");
            }
            LeopardLog.Info("加载图片成功");
            #endregion

            #region 载入用户数据
            // User data is loaded only in this overload; the observer overload stops after the
            // images.
            lr = UserDataState.Default.Load();
            if (lr.IsUnSuccess())
            {
                return lr.ReturnError(lr, "载入用户数据失败");
            }
            LeopardLog.Info("加载用户数据成功");
            #endregion

            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 载入必需的缓存
        /// </summary>
        public LeopardReturn LoadRequiredCache(IThreadObserver Observer)
        {
            LeopardReturn lr;
            LeopardReturn ret = new LeopardReturn();

            #region 载入Leopard全局状态
            // Sends control code 1 before the first step. Each step is then bracketed by a notify
            // with true before it and "完成！" with false after it.
            Observer.InvokeSendThreadControl(1, null);
            Observer.InvokeSendThreadNotify("加载Leopard全局状态...", true);
            lr = LeopardConfigs.LoadConfigs();
            if (lr.IsUnSuccess())
            {
                // Both SetError calls go on ret: first the failed result, then the step's message.
                // ret is then sent to the observer with code 9 and returned.
                ret.SetError(lr);
                ret.SetError("加载Leopard全局状态失败");
                Observer.InvokeSendThreadControl(9, ret);
                return ret;
            }
            Observer.InvokeSendThreadNotify("完成！", false);
            LeopardLog.Info("加载Leopard全局状态成功");
            #endregion

            #region 载入平台实体配置
            Observer.InvokeSendThreadNotify("载入平台实体配置...", true);
            lr = LeopardResourceConfigs.LoadEntityConfig("Leopard.Entity");
            if (lr.IsUnSuccess())
            {
                ret.SetError(lr);
                ret.SetError("载入平台实体配置失败");
                Observer.InvokeSendThreadControl(9, ret);
                return ret;
            }
            Observer.InvokeSendThreadNotify("完成！", false);
            LeopardLog.Info("加载Leopard实体配置成功");
            #endregion

            #region 载入图片
            Observer.InvokeSendThreadNotify("载入图片...", true);
            lr = LeopardFactory.GetImageCache().Load();
            if (lr.IsUnSuccess())
            {
                ret.SetError(lr);
                ret.SetError("载入图片失败");
                Observer.InvokeSendThreadControl(9, ret);
                // Of the three steps, only an image failure is also written to the error log.
                LeopardLog.Error(ret.ReturnMessage);
                return ret;
            }
            Observer.InvokeSendThreadNotify("完成！", false);
            LeopardLog.Info("加载图片成功");
            #endregion

            // Code 8 is sent only on the success path and every failure path sends 9 instead, so
            // the observer receives exactly one of the two.
            Observer.InvokeSendThreadControl(8, null);

            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 载入缓存
        /// </summary>
        public LeopardReturn LoadCache()
        {
            // Unlike the observer overload, a device failure here ends the load, and
            // LoadSoftwareState is never called.
            LeopardReturn lr;
            LeopardReturn ret = new LeopardReturn();

            #region 载入设备
            lr = LeopardDevices.InitDevices();
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "初始化设备失败");
            }
            LeopardLog.Info("初始化设备成功");
            #endregion

            #region 载入序列号
            // A license-manager load failure shows a message box but does not stop loading, so
            // CheckLicense still runs right after it.
            lr = LeopardLicenseManager.Current.LoadManager();
            if (lr.IsUnSuccess())
            {
                ret.ReturnError(lr, "载入序列号失败").ShowMessageBox();
            }

            lr = LeopardLicenseManager.Current.CheckLicense();

            if (lr.IsUnSuccess())
            {
                // When CheckLicense fails, ReturnCode "9999" shows the error box and any other
                // code shows the trial-version notice. In both cases loading goes on to the class
                // config step.
                bool isTry = (lr.ReturnCode.Equals("9999"));
                if (isTry)
                {
                    ret.ReturnError(lr, "检查序列号失败").ShowMessageBox();
                }
                else
                {
                    MessageBox.Show("当前版本为试用版！");
                }
            }
            #endregion

            #region 载入平台类封装信息
            // From this step on, every failure returns at once with its own message.
            lr = AssemblyClassConfig.LoadConfig();
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "载入类封装信息失败");
            }

            lr = LeopardFactory.GetParameterCache().LoadCache();
            if (lr.IsUnSuccess())
            {
                return lr.ReturnError(lr, "加载参数缓存失败");
            }
            #endregion

            // Pinyin word keys and sequences are loaded only when the role is Single and the
            // connect mode is ADONET. In any other combination both are skipped, and loading goes
            // on with voucher numbers.
            if (LeopardConfigs.ApplicationRole == EApplicationRole.Single
                && LeopardConfigs.DataConnectMode == EDataConnectMode.ADONET)
            {

                #region 载入拼音
                lr = LeopardFactory.GetWordKeyCache().LoadCache();
                if (lr.IsUnSuccess())
                {
                    return lr.ReturnError(lr, "载入汉字拼音失败");
                }
                #endregion

                #region 载入内次自增序列
                lr = LeopardFactory.GetSequenceCache().LoadCache();
                if (lr.IsUnSuccess())
                {
                    return lr.ReturnError(lr, "载入自增序列失败");
                }
                #endregion
            }

            #region 载入编号
            lr = LeopardFactory.GetVoucherNumberCache().LoadCache();
            if (lr.IsUnSuccess())
            {
                return lr.ReturnError(lr, "载入配置编号失败");
            }
            #endregion


            #region 载入字典
            lr = LeopardFactory.GetDictCache().LoadCache();
            if (lr.IsUnSuccess())
            {
                return lr.ReturnError(lr, "载入字典失败");
            }
            #endregion

            #region 载入实体配置
            // LoadPackages runs before the two named entity configs, and "SolroTia.Entity" is
            // loaded before "PSIF.Entity"; a failure in any of the three returns.
            lr = LeopardResourceConfigs.LoadPackages();
            if (lr.IsUnSuccess())
            {
                return lr.ReturnError(lr, "载入Leopard配置失败");
            }
            lr = LeopardResourceConfigs.LoadEntityConfig("SolroTia.Entity");
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "加载实体配置失败");
            }
            lr = LeopardResourceConfigs.LoadEntityConfig("PSIF.Entity");
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "加载实体配置失败");
            }
            #endregion

            #region 载入机构缓存

            // These SolroTiaFactory getters take no domain ID, so they resolve the current domain.
            // Only that domain's branch, unit and category caches are filled.
            lr = SolroTiaFactory.GetBranchCache().LoadCache();
            if (lr.IsUnSuccess())
            {
                return lr.ReturnError(lr, "载入机构缓存失败");
            }

            #endregion

            #region 载入商品单位缓存

            lr = SolroTiaFactory.GetProductUnitCache().LoadCache();
            if (lr.IsUnSuccess())
            {
                return lr.ReturnError(lr, "载入商品单位缓存失败");
            }

            #endregion

            #region 载入商品类型缓存

            lr = SolroTiaFactory.GetProductCategoryCache().LoadCache();
            if (lr.IsUnSuccess())
            {
                return lr.ReturnError(lr, "载入商品类型失败");
            }

            #endregion

            #region 载入图片

            // Runs last, after the product caches. It calls KeepImageLoad on the image cache, not
            // the Load used in LoadRequiredCache.
            lr = LeopardFactory.GetImageCache().KeepImageLoad();
            if (lr.IsUnSuccess())
            {
                return lr.ReturnError(lr, "确保商品图片载入失败");
            }
            #endregion

            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 载入缓存。
        /// </summary>
        /// <param name="Observer"></param>
        public LeopardReturn LoadCache(IThreadObserver Observer)
        {
            // This overload sends only notify messages and no control codes, so the observer's 1,
            // 8 and 9 signals come only from LoadRequiredCache(IThreadObserver).
            LeopardReturn lr;
            LeopardReturn ret = new LeopardReturn();

            #region 载入设备
            // A device failure records the error on ret and shows it in a message box, but loading
            // continues and the success line is still logged.
            Observer.InvokeSendThreadNotify("初始化设备...", true);
            lr = LeopardDevices.InitDevices();
            if (lr.IsUnSuccess())
            {
                ret.SetError(lr, "初始化设备失败");
                ret.ShowMessageBox();
            }
            Observer.InvokeSendThreadNotify("完成！", false);
            LeopardLog.Info("初始化设备成功");
            #endregion

            #region 载入序列号
            // The license steps follow the same show-and-continue rule as devices, so neither a
            // load failure nor a check failure stops startup here.
            Observer.InvokeSendThreadNotify("载入序列号...", true);
            lr = LeopardLicenseManager.Current.LoadManager();
            if (lr.IsUnSuccess())
            {
                ret.SetError(lr, "载入序列号失败");
                ret.ShowMessageBox();
            }
            Observer.InvokeSendThreadNotify("完成！", false);
            LeopardLog.Info("载入序列号成功");

            Observer.InvokeSendThreadNotify("检查序列号...", true);
            lr = LeopardLicenseManager.Current.CheckLicense();

            if (lr.IsUnSuccess())
            {
                // As in the overload above, code "9999" shows the error box and any other failing
                // code shows the trial notice; "完成！" is sent in either case.
                bool isTry = (lr.ReturnCode.Equals("9999"));
                if (isTry)
                {
                    ret.SetError(lr, "检查序列号失败");
                    ret.ShowMessageBox();
                }
                else
                {
                    MessageBox.Show("当前版本为试用版！");
                }
            }
            Observer.InvokeSendThreadNotify("完成！", false);
            LeopardLog.Info("检查序列号成功");
            #endregion

            #region 载入平台类封装信息
            Observer.InvokeSendThreadNotify("载入类封装信息...", true);
            // From here on, each failure returns ret as an error with the step's message. The
            // observer is not sent a closing notify in that case.
            lr = AssemblyClassConfig.LoadConfig();
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "载入类封装信息失败");
            }
            Observer.InvokeSendThreadNotify("完成！", false);
            LeopardLog.Info("载入类封装信息成功");

            Observer.InvokeSendThreadNotify("加载参数缓存...", true);
            lr = LeopardFactory.GetParameterCache().LoadCache();
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "加载参数缓存失败");
            }
            Observer.InvokeSendThreadNotify("完成！", false);
            LeopardLog.Info("加载参数缓存成功");
            #endregion

            // Uses the same Single plus ADONET condition as the overload above to decide whether
            // pinyin and sequences load.
            if (LeopardConfigs.ApplicationRole == EApplicationRole.Single
                && LeopardConfigs.DataConnectMode == EDataConnectMode.ADONET)
            {
                #region 载入拼音
                Observer.InvokeSendThreadNotify("载入汉字拼音...", true);
                lr = LeopardFactory.GetWordKeyCache().LoadCache();
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "载入汉字拼音失败");
                }
                Observer.InvokeSendThreadNotify("完成！", false);
                LeopardLog.Info("载入汉字拼音成功");
                #endregion

                #region 载入自增序列
                Observer.InvokeSendThreadNotify("载入自增序列...", true);
                lr = LeopardFactory.GetSequenceCache().LoadCache();
                if (lr.IsUnSuccess())
                {
                    return ret.ReturnError(lr, "载入自增序列失败");
                }
                Observer.InvokeSendThreadNotify("完成！", false);
                LeopardLog.Info("载入自增序列成功");
                #endregion
            }

            #region 载入编号
            Observer.InvokeSendThreadNotify("载入配置编号...", true);
            lr = LeopardFactory.GetVoucherNumberCache().LoadCache();
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "载入配置编号失败");
            }
            Observer.InvokeSendThreadNotify("完成！", false);
            LeopardLog.Info("载入配置编号成功");
            #endregion


            #region 载入字典
            Observer.InvokeSendThreadNotify("载入字典...", true);
            lr = LeopardFactory.GetDictCache().LoadCache();
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "载入字典失败");
            }
            Observer.InvokeSendThreadNotify("完成！", false);
            LeopardLog.Info("载入字典成功");
            #endregion

            #region 载入实体配置
            Observer.InvokeSendThreadNotify("载入公共实体配置...", true);
            // The entity configs load in the same order as in the other overload: packages first,
            // then "SolroTia.Entity", then "PSIF.Entity".
            lr = LeopardResourceConfigs.LoadPackages();
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "载入公共实体配置失败");
            }
            Observer.InvokeSendThreadNotify("完成！", false);
            LeopardLog.Info("载入公共实体配置成功");
            Observer.InvokeSendThreadNotify("载入应用程序通用实体配置...", true);
            lr = LeopardResourceConfigs.LoadEntityConfig("SolroTia.Entity");
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "加载应用程序通用实体配置失败");
            }
            Observer.InvokeSendThreadNotify("完成！", false);
            LeopardLog.Info("载入应用程序通用实体配置成功");
            Observer.InvokeSendThreadNotify("载入应用程序实体配置...", true);
            lr = LeopardResourceConfigs.LoadEntityConfig("PSIF.Entity");
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "加载应用程序实体配置失败");
            }
            Observer.InvokeSendThreadNotify("完成！", false);
            LeopardLog.Info("载入应用程序实体配置成功");
            #endregion

            #region 载入机构
            Observer.InvokeSendThreadNotify("载入机构...", true);
            // The branch, unit and category caches are filled for the current domain only, in the
            // same order as the overload above.
            lr = SolroTiaFactory.GetBranchCache().LoadCache();
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "载入机构失败");
            }
            Observer.InvokeSendThreadNotify("完成！", false);
            LeopardLog.Info("载入机构成功");
            #endregion

            #region 载入商品单位
            Observer.InvokeSendThreadNotify("载入商品单位...", true);
            lr = SolroTiaFactory.GetProductUnitCache().LoadCache();
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "载入商品单位失败");
            }
            Observer.InvokeSendThreadNotify("完成！", false);
            LeopardLog.Info("载入商品单位成功");
            #endregion

            #region 载入商品类型
            Observer.InvokeSendThreadNotify("载入商品类型...", true);
            lr = SolroTiaFactory.GetProductCategoryCache().LoadCache();
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "载入商品类型失败");
            }
            Observer.InvokeSendThreadNotify("完成！", false);
            LeopardLog.Info("载入商品类型成功");
            #endregion

            #region 载入软件状态

            Observer.InvokeSendThreadNotify("载入软件状态...", true);
            // LoadSoftwareState is called only in this overload, between the product categories
            // and the image keep-load step.
            lr = LoadSoftwareState();
            if (lr.IsUnSuccess())
            {
                return ret.ReturnError(lr, "载入软件状态失败");
            }
            Observer.InvokeSendThreadNotify("完成！", false);
            LeopardLog.Info("载入软件状态成功");

            #endregion

            #region 载入图片
            Observer.InvokeSendThreadNotify("确保商品图片载入...", true);
            // The final step. On success, ret is returned as a success even if the device or
            // license steps recorded errors on it earlier.
            lr = LeopardFactory.GetImageCache().KeepImageLoad();
            if (lr.IsUnSuccess())
            {
                return lr.ReturnError(lr, "确保商品图片载入失败");
            }
            Observer.InvokeSendThreadNotify("完成！", false);
            LeopardLog.Info("确保商品图片载入成功");
            #endregion


            return ret.ReturnSuccess();
        }
        #endregion

        #region 数据成员
        /// <summary>
        /// 当前主框体。
        /// </summary>
        private BaseLeopardForm m_MainFrame;
        #endregion
    }
}
