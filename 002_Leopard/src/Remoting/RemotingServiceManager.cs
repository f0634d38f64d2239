/*
 * Dispatches remote calls on the server. LoadConfig registers service classes by short class name
 * and must run before Call can find any of them. Process unpacks an XML or JSON request, runs Call
 * with the session for SessionID set as the current session, and packs the result and the response
 * fields back in the same format. Call picks a public method by name and by the request field
 * names, converts argument values to the parameter types, invokes the method on a new service
 * instance, and returns by-ref and reference-marked arguments as response fields. The name
 * "Database" goes to DatabaseRemotingService instead of the table.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using Leopard.Data;
using Leopard.Util;

namespace Leopard.Remoting
{
    /// <summary>
    /// 远程服务管理器：按服务名称(类名)找到服务，按请求字段调用同名方法
    /// </summary>
    public class RemotingServiceManager
    {
        /// <summary>
        /// 当前远程服务管理器
        /// </summary>
        public static readonly RemotingServiceManager Current = new RemotingServiceManager();
        /// <summary>
        /// 服务类型(按服务名称)
        /// </summary>
        protected Hashtable m_ServiceTypes = new Hashtable();

        /// <summary>
        /// 载入已加载程序集中的全部远程服务(实体除外)
        /// </summary>
        public LeopardReturn LoadConfig()
        {
            LeopardReturn ret = new LeopardReturn();
            //网站中先载入bin下的全部程序集
            if (System.Web.Hosting.HostingEnvironment.IsHosted) System.Web.Compilation.BuildManager.GetReferencedAssemblies();
            foreach (Type type in AssemblyUtil.GetLoadedSubclassTypes(typeof(LeopardRemotingService)))
            {
                // Types without a public parameterless constructor are skipped because Call
                // creates each instance with Activator.CreateInstance; entity types deriving from
                // BaseEntityEx are skipped as well.
                if (typeof(BaseEntityEx).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null) continue;
                // Two classes with the same short name overwrite each other here, and the table is
                // never cleared, so a second load adds to it or replaces entries.
                m_ServiceTypes[type.Name] = type;
            }
            LeopardLog.Info(string.Format("载入远程服务[{0:D}]个", m_ServiceTypes.Count));
            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 调用服务方法，引用/输出参数和引用请求字段放入响应字段
        /// </summary>
        public LeopardReturn Call(string ServiceName, string MethodName, ArrayList RequestFields, ArrayList ResponseFields)
        {
            // This check comes before the table lookup, so a registered class named Database is
            // never reached.
            if (ServiceName == "Database")
            {
                return DatabaseRemotingService.Call(MethodName, RequestFields, ResponseFields);
            }
            Type serviceType = m_ServiceTypes[ServiceName] as Type;
            if (serviceType == null)
            {
                return LeopardReturn.ReturnNewError(string.Format("服务名称[{0:S}]未定义", ServiceName));
            }
            MethodInfo method = FindMethod(serviceType, MethodName, RequestFields);
            if (method == null)
            {
                return LeopardReturn.ReturnNewError(string.Format("方法名称[{0:S}.{1:S}]未定义", ServiceName, MethodName));
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; ++i)
            {
                // By-ref types such as Int32& are unwrapped to Int32, so the conversion and the
                // default value use the element type.
                Type parameterType = parameters[i].ParameterType.IsByRef ? parameters[i].ParameterType.GetElementType() : parameters[i].ParameterType;
                object value = LeopardRemotingField.GetFieldValue(RequestFields, parameters[i].Name);
                // Only a value of the wrong type that implements IConvertible is converted, so the
                // string "5" becomes 5 for an Int32 parameter; other mismatched values are passed
                // unchanged.
                if (value != null && !parameterType.IsInstanceOfType(value) && value is IConvertible)
                {
                    try
                    {
                        value = Convert.ChangeType(value, parameterType);
                    }
                    catch (Exception e)
                    {
                        return LeopardReturn.ReturnNewError(string.Format("调用[{0:S}.{1:S}]参数[{2:S}]转换失败:{3:S}", ServiceName, MethodName, parameters[i].Name, e.Message));
                    }
                }
                // A parameter with no field gets its type's default when it is a value type, such
                // as 0 for Int32 or false for bool; reference-type parameters stay null.
                if (value == null && parameterType.IsValueType)
                {
                    value = Activator.CreateInstance(parameterType);
                }
                args[i] = value;
            }
            object result;
            try
            {
                // A new instance for each call means services keep no state between calls.
                // Exceptions thrown inside the method arrive wrapped in TargetInvocationException;
                // the inner one is logged and its message is returned.
                result = method.Invoke(Activator.CreateInstance(serviceType), args);
            }
            catch (TargetInvocationException e)
            {
                LeopardLog.Error(e.InnerException.ToString());
                return LeopardReturn.ReturnNewError(string.Format("调用[{0:S}.{1:S}]失败:{2:S}", ServiceName, MethodName, e.InnerException.Message));
            }
            for (int i = 0; i < parameters.Length; ++i)
            {
                LeopardRemotingField field = FindField(RequestFields, parameters[i].Name);
                // Invoke writes out and ref results back into args, so those values are returned;
                // for a reference-marked field on a plain parameter, args[i] is the object that
                // was passed in, so changes to its contents come back. Null values are not sent.
                if ((parameters[i].ParameterType.IsByRef || (field != null && field.IsRefField)) && args[i] != null)
                {
                    ResponseFields.Add(new LeopardRemotingField(parameters[i].Name, args[i], true));
                }
            }
            // FindMethod only accepts methods returning LeopardReturn, so this is null only when
            // the method itself returned null, which Process turns into an error.
            return result as LeopardReturn;
        }

        /// <summary>
        /// 处理一个请求报文：解包、以会话调用服务、打包响应报文
        /// </summary>
        public string Process(ELeopardRemotingCallFormatType FormatType, string SessionID, Encoding ContentEncoding, string RequestContent)
        {
            string ServiceName, MethodName, ResponseContent;
            LeopardReturn UnpackReturn, Return;
            ArrayList RequestFields;
            ArrayList ResponseFields = new ArrayList();
            if (FormatType == ELeopardRemotingCallFormatType.Xml)
                Return = LeopardRemotingXmlPacker.UnpackXml(RequestContent, out ServiceName, out MethodName, out UnpackReturn, out RequestFields);
            else
                Return = LeopardRemotingJsonPacker.UnpackJson(RequestContent, out ServiceName, out MethodName, out UnpackReturn, out RequestFields);
            // When unpacking fails, no call is made and the unpack failure itself is packed as the
            // reply.
            if (Return.IsSuccess())
            {
                // An unknown or empty SessionID gives a null session, and the call still runs
                // without one.
                LeopardRemotingSession.CurrentThreadSession = LeopardRemotingSessionManager.Singleton.GetSession(SessionID);
                try
                {
                    Return = Call(ServiceName, MethodName, RequestFields, ResponseFields);
                }
                finally
                {
                    // Clearing in finally keeps a reused thread from carrying this session into
                    // its next request, even after an exception.
                    LeopardRemotingSession.CurrentThreadSession = null;
                }
                if (Return == null) Return = LeopardReturn.ReturnNewError("服务方法没有返回结果");
            }
            if (FormatType == ELeopardRemotingCallFormatType.Xml)
                LeopardRemotingXmlPacker.PackXml(ContentEncoding, ServiceName, MethodName, Return, ResponseFields, out ResponseContent);
            else
                LeopardRemotingJsonPacker.PackJson(ContentEncoding, ServiceName, MethodName, Return, ResponseFields, out ResponseContent);
            return ResponseContent;
        }

        /// <summary>
        /// 找到全部请求字段都是其参数的同名方法，未匹配参数最少者优先
        /// </summary>
        protected MethodInfo FindMethod(Type serviceType, string MethodName, ArrayList RequestFields)
        {
            // A method qualifies only if it returns LeopardReturn and every request field names
            // one of its parameters. Among those, the one with the fewest parameters left without
            // a field wins, and ties keep the first one found. With fields a and b, Save(a, b) has
            // 0 unmatched and beats Save(a, b, c) with 1, while Save(a) is ruled out.
            MethodInfo found = null;
            int foundUnmatched = int.MaxValue;
            foreach (MethodInfo method in serviceType.GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (method.Name != MethodName || method.ReturnType != typeof(LeopardReturn)) continue;
                ParameterInfo[] parameters = method.GetParameters();
                int matched = 0;
                //事务参数不能远程传送，调用时为null(如PickCurrentValue，方法自行开启事务)
                foreach (ParameterInfo parameter in parameters)
                {
                    if (FindField(RequestFields, parameter.Name) != null) ++matched;
                }
                if (matched < RequestFields.Count) continue;
                if (parameters.Length - matched < foundUnmatched)
                {
                    found = method;
                    foundUnmatched = parameters.Length - matched;
                }
            }
            return found;
        }

        /// <summary>
        /// 查找请求字段
        /// </summary>
        protected static LeopardRemotingField FindField(ArrayList Fields, string FieldName)
        {
            // Names are compared with exact case, and the first field with a matching name wins.
            foreach (LeopardRemotingField field in Fields)
            {
                if (field.FieldName == FieldName) return field;
            }
            return null;
        }
    }
}
