/*
 * Creates a selector form from a type name by searching the types that
 * AssemblyUtil.GetLoadedSubclassTypes returns for BaseLeopardSelector and instantiating the match.
 */
using System;

using Leopard.Util;

namespace Leopard.WinForms.Base
{
    /// <summary>
    /// 按类名创建程序集中的界面类实例
    /// </summary>
    public class AssemblyClassFactory
    {
        /// <summary>
        /// 按类名(完整名或简单名)在已加载的程序集中查找选择器类并创建实例
        /// </summary>
        /// <param name="SelectorType">选择器类名</param>
        /// <returns>选择器，找不到时返回null</returns>
        public static BaseLeopardSelector CreateSelector(string SelectorType)
        {
            Type type = FindType(SelectorType, typeof(BaseLeopardSelector));
            if (type == null)
            {
                LeopardLog.Error(string.Format("选择器类[{0:S}]不存在", SelectorType));
                return null;
            }
            // Requires a public parameterless constructor; an exception it throws is not caught
            // here.
            return (BaseLeopardSelector)Activator.CreateInstance(type);
        }

        private static Type FindType(string TypeName, Type BaseType)
        {
            if (string.IsNullOrEmpty(TypeName)) return null;
            foreach (Type type in AssemblyUtil.GetLoadedSubclassTypes(BaseType))
            {
                // Either the full name or the simple name matches. The first match in enumeration
                // order is used, so types with the same name in different namespaces need the full
                // name.
                if (type.FullName == TypeName || type.Name == TypeName) return type;
            }
            return null;
        }
    }
}
