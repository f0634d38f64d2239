/*
 * Finds types by reflection in two ways: every concrete type assignable to a base type among the
 * loaded assemblies, or one named class inside a named library. GetClassType checks the shared
 * cache first, then scans the loaded assemblies with IsAssemblyOf. If that fails, it asks
 * FindAssemblyFile for a file and loads it with Assembly.LoadFrom. Only successful lookups are
 * cached. Lookup failures come back as an error LeopardReturn with the out type left null.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;

using Leopard.Data;
using Leopard.Cache;

namespace Leopard.Util
{
    /// <summary>
    /// 程序集工具
    /// </summary>
    public class AssemblyUtil
    {
        /// <summary>
        /// 已找到的类型缓存(键: 动态库名|类全名)
        /// </summary>
        private static Hashtable m_ClassTypes = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// 已载入的程序集中某类型的全部非抽象子类(含自身)
        /// </summary>
        /// <param name="baseType">基类</param>
        /// <returns>类型列表</returns>
        public static ArrayList GetLoadedSubclassTypes(Type baseType)
        {
            ArrayList subclassTypes = new ArrayList();
            // Only assemblies already in the current AppDomain are scanned. Nothing is loaded
            // here, so subclasses in libraries not yet loaded are missed.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    // When some types fail to load, the exception still carries the array of
                    // types, with null in the failed slots; the null check below skips those.
                    types = e.Types;
                }
                foreach (Type type in types)
                {
                    // IsAssignableFrom is true for baseType itself and, when baseType is an
                    // interface, for its implementers. IsAbstract drops abstract classes and
                    // interfaces, so an interface base never appears in the list itself.
                    if (type == null || type.IsAbstract || !baseType.IsAssignableFrom(type)) continue;
                    subclassTypes.Add(type);
                }
            }
            return subclassTypes;
        }

        /// <summary>
        /// 获取类的类型:先在已载入的程序集中查找模块名为dllName的程序集,
        /// 找不到时从可执行程序文件夹载入该程序集
        /// </summary>
        /// <param name="dllName">动态库名称(如Leopard.dll)</param>
        /// <param name="nameSpace">命名空间</param>
        /// <param name="className">类名</param>
        /// <param name="type">类的类型</param>
        /// <returns>操作结果</returns>
        public static LeopardReturn GetClassType(string dllName, string nameSpace, string className, out Type type)
        {
            LeopardReturn ret = new LeopardReturn();
            type = null;

            if (string.IsNullOrEmpty(className))
                return ret.ReturnError("类名为空");

            string fullName = string.IsNullOrEmpty(nameSpace) ? className : nameSpace + "." + className;
            // A null dllName becomes an empty prefix, so an any-library lookup such as '|Ns.Cls'
            // is cached separately from the same class tied to a specific library.
            string cacheKey = (dllName ?? string.Empty).ToLower() + "|" + fullName;

            type = m_ClassTypes[cacheKey] as Type;
            if (type != null)
                return ret.ReturnSuccess();

            //1在已载入的程序集中查找
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // With an empty dllName every loaded assembly passes, and the first one holding
                // the class wins.
                if (!IsAssemblyOf(assembly, dllName))
                    continue;

                // The false argument makes GetType return null instead of throwing when the name
                // is absent.
                type = assembly.GetType(fullName, false);
                if (type != null)
                {
                    m_ClassTypes[cacheKey] = type;
                    return ret.ReturnSuccess();
                }
            }

            // Without a library name there is no file to look for, so the search ends after the
            // loaded assemblies.
            if (string.IsNullOrEmpty(dllName))
                return ret.ReturnError(string.Format("类[{0:S}]不存在", fullName));

            //2从文件夹载入程序集
            string assemblyPath = FindAssemblyFile(dllName);
            if (assemblyPath == null)
                return ret.ReturnError(string.Format("动态库[{0:S}]不存在", dllName));

            try
            {
                // LoadFrom leaves the assembly loaded in the AppDomain, so later lookups of other
                // classes in this library are satisfied by the loaded-assembly scan.
                Assembly assembly = Assembly.LoadFrom(assemblyPath);
                type = assembly.GetType(fullName, false);
            }
            catch (Exception e)
            {
                type = null;
                return ret.ReturnError(string.Format("载入动态库[{0:S}]失败,{1:S}", assemblyPath, e.Message));
            }

            if (type == null)
                return ret.ReturnError(string.Format("动态库[{0:S}]中不存在类[{1:S}]", dllName, fullName));

            m_ClassTypes[cacheKey] = type;
            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 判断程序集是否为指定动态库(按模块文件名或程序集名比较,忽略大小写)
        /// </summary>
        private static bool IsAssemblyOf(Assembly assembly, string dllName)
        {
            // An empty name acts as a wildcard, letting GetClassType search every loaded assembly.
            if (string.IsNullOrEmpty(dllName))
                return true;

            try
            {
                // Example: dllName 'leopard.dll' matches the module file 'Leopard.dll' here.
                // dllName 'Leopard' fails this test but matches the bare simple name below.
                if (string.Equals(assembly.ManifestModule.Name, dllName, StringComparison.OrdinalIgnoreCase))
                    return true;

                string simpleName = assembly.GetName().Name;
                return string.Equals(simpleName + ".dll", dllName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(simpleName + ".exe", dllName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(simpleName, dllName, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Any exception while reading the assembly's module or name counts as no match, so
                // the scan goes on.
                return false;
            }
        }

        /// <summary>
        /// 在可执行程序文件夹、应用程序基目录及其bin子目录中查找动态库文件
        /// </summary>
        private static string FindAssemblyFile(string dllName)
        {
            ArrayList folders = new ArrayList();
            string binaryFileFolder = null;
            try
            {
                // Any exception while reading the configured folder just leaves that folder out of
                // the search. Its backslashes are converted so a Windows-style setting works where
                // the separator differs.
                binaryFileFolder = LeopardConfigs.BinaryFileFolder;
            }
            catch (Exception)
            {
                binaryFileFolder = null;
            }
            if (!string.IsNullOrEmpty(binaryFileFolder))
                folders.Add(binaryFileFolder.Replace('\\', Path.DirectorySeparatorChar));

            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            folders.Add(baseDirectory);
            // Both 'bin' and 'Bin' are listed because file names are case-sensitive on some file
            // systems. On case-insensitive ones, the second entry finds the same folder again.
            folders.Add(Path.Combine(baseDirectory, "bin"));
            folders.Add(Path.Combine(baseDirectory, "Bin"));

            // Folders are tried in the order they were added and the first existing file wins, so
            // the configured folder takes priority over the base directory.
            foreach (string folder in folders)
            {
                string path = Path.Combine(folder, dllName);
                if (File.Exists(path))
                    return path;
            }
            return null;
        }
    }
}
