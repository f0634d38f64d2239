/*
 * Builds a remote call on the client: callers add named argument fields, then Call sends them
 * through the default LeopardRemotingServer instance and collects the response fields. Null
 * argument values are never added. After a reply arrives, every field marked as a reference has
 * its original object overwritten in place from the response field with the same name, so callers
 * holding that object see the server's changes to entities, memory records and lists.
 */
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Leopard.Data;

namespace Leopard.Remoting
{
    /// <summary>
    /// 远程调用请求：客户端把方法参数打包，调用服务端同名服务的同名方法
    /// </summary>
    public class LeopardRemotingRequest
    {
        /// <summary>
        /// 调用的服务
        /// </summary>
        protected LeopardRemotingService m_Service;
        /// <summary>
        /// 请求字段
        /// </summary>
        protected ArrayList m_RequestFields = new ArrayList();
        /// <summary>
        /// 响应字段
        /// </summary>
        protected ArrayList m_ResponseFields = new ArrayList();

        public LeopardRemotingRequest()
        {
        }

        /// <summary>
        /// The service supplies the name used by the parameterless Call; after the default
        /// constructor m_Service is null, so only Call(serviceName, methodName) can be used.
        /// </summary>
        public LeopardRemotingRequest(LeopardRemotingService service)
        {
            m_Service = service;
        }

        /// <summary>
        /// 请求字段
        /// </summary>
        public ArrayList RequestFields
        {
            get { return m_RequestFields; }
        }
        /// <summary>
        /// 响应字段
        /// </summary>
        public ArrayList ResponseFields
        {
            get { return m_ResponseFields; }
        }

        /// <summary>
        /// 增加请求字段
        /// </summary>
        public void AddRequestField(string fieldName, object fieldValue, bool isRefField)
        {
            //空值不传送，服务端取参数默认值
            if (fieldValue == null) return;
            m_RequestFields.Add(new LeopardRemotingField(fieldName, fieldValue, isRefField));
        }
        /// <summary>
        /// 增加非引用请求字段
        /// </summary>
        public void AddNonRefRequestField(string fieldName, object fieldValue)
        {
            AddRequestField(fieldName, fieldValue, false);
        }
        /// <summary>
        /// 增加引用请求字段，调用后以服务端的值更新
        /// </summary>
        public void AddRefRequestField(string fieldName, object fieldValue)
        {
            AddRequestField(fieldName, fieldValue, true);
        }
        /// <summary>
        /// 获取响应字段值
        /// </summary>
        public object GetResponseFieldValue(string fieldName)
        {
            return LeopardRemotingField.GetFieldValue(m_ResponseFields, fieldName);
        }

        /// <summary>
        /// 调用服务的调用者方法(服务名称为服务类名，方法名称为调用本方法的方法名)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LeopardReturn Call()
        {
            // Frame 1 is the method that called Call, and NoInlining keeps Call as its own frame;
            // a proxy method named Save that calls Call() therefore invokes method "Save".
            string methodName = new StackFrame(1).GetMethod().Name;
            return Call(m_Service.ServiceName, methodName);
        }

        /// <summary>
        /// 调用服务方法
        /// </summary>
        public LeopardReturn Call(string serviceName, string methodName)
        {
            LeopardReturn responseReturn;
            ArrayList responseFields;
            LeopardRemotingServer server = LeopardRemotingServer.GetDefaultInstance();
            // The default server is created on first use, so no setup call is needed before the
            // first request.
            if (server == null)
            {
                LeopardRemotingServer.CreateDefaultInstance();
                server = LeopardRemotingServer.GetDefaultInstance();
            }
            LeopardReturn ret = server.Call(serviceName, methodName, m_RequestFields, out responseReturn, out responseFields);
            // The stored list is replaced only when the server sent one back; otherwise the
            // earlier response fields stay.
            if (responseFields != null) m_ResponseFields = responseFields;
            // Without a response return, the server call's own result goes back and reference
            // fields are left untouched.
            if (responseReturn == null) return ret;
            //以响应更新引用字段
            foreach (LeopardRemotingField field in m_RequestFields)
            {
                if (!field.IsRefField) continue;
                // A null response value leaves the caller's object unchanged, because CopyRefField
                // returns early on null.
                CopyRefField(field.FieldValue, GetResponseFieldValue(field.FieldName));
            }
            return responseReturn;
        }

        /// <summary>
        /// 把服务端返回的引用字段值复制到原对象
        /// </summary>
        protected void CopyRefField(object target, object source)
        {
            // Only matching kinds are copied; an entity paired with a list, or any other pairing,
            // falls through and nothing changes.
            if (target == null || source == null) return;
            if (target is BaseEntity && source is BaseEntity)
            {
                ((BaseEntity)target).x.CopyFrom((BaseEntity)source);
                ((BaseEntity)target).x.CommitEntity();
            }
            else if (target is LeopardMemoryEntity && source is LeopardMemoryEntity)
            {
                ((LeopardMemoryEntity)target).CopyFrom(((LeopardMemoryEntity)source).Values);
            }
            else if (target is IList && source is IList)
            {
                ((IList)target).Clear();
                // The caller's list is cleared and refilled rather than replaced, so every
                // reference to it sees the new items.
                foreach (object item in (IList)source) ((IList)target).Add(item);
            }
        }
    }
}
