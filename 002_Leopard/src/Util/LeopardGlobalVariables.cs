namespace Leopard.Util
{
    /// <summary>
    /// Leopard全局变量
    /// </summary>
    public class LeopardGlobalVariables
    {
        /// <summary>
        /// 是否检查VS设计模式(服务端启动时置为false)
        /// </summary>
        public static bool CheckVsDesignMode = true;
    }
}
