/*
 * Holds the rights of one role for permission checks. LoadCache queries the LPD_RoleRight rows of
 * a role code and replaces the whole table on success. Loading another role therefore drops the
 * earlier role's rights, while a failed query keeps them. CheckRoleRight only tests whether a
 * right code is present.
 */
using System.Collections;
using Leopard.Data;
using Leopard.Util;

namespace Leopard.Cache
{
    /// <summary>
    /// 角色权限缓存(当前登录角色的权限)
    /// </summary>
    public class RoleRightCache
    {
        /// <summary>
        /// 权限列表(权限代码 -> LPD_RoleRight)
        /// </summary>
        private Hashtable m_RoleRightList;

        /// <summary>
        /// 构造函数
        /// </summary>
        public RoleRightCache()
        {
            m_RoleRightList = new Hashtable();
        }

        /// <summary>
        /// 装载角色的权限
        /// </summary>
        /// <param name="RoleCode">角色代码</param>
        /// <returns></returns>
        public LeopardReturn LoadCache(string RoleCode)
        {
            LeopardReturn ret = new LeopardReturn();

            EntityQueryer queryer = new EntityQueryer("LPD_RoleRight");
            queryer.AddFilter("RoleCode", RoleCode);
            LeopardReturn queryRet = queryer.Query();
            if (queryRet.IsUnSuccess())
                return ret.ReturnError(queryRet, string.Format("查询角色[{0:S}]权限失败", RoleCode));

            Hashtable roleRightList = new Hashtable();
            foreach (LPD_RoleRight lpdRoleRight in queryer.EntityList)
            {
                lpdRoleRight.x.TrimEntity();
                // The entity is trimmed before its right code becomes the key, so lookups must
                // pass the code without padding.
                roleRightList[lpdRoleRight.RightCode] = lpdRoleRight;
            }

            m_RoleRightList = roleRightList;

            return ret.ReturnSuccess();
        }

        /// <summary>
        /// 检查角色是否拥有权限
        /// </summary>
        /// <param name="RightCode">权限代码</param>
        /// <returns>拥有该权限时为true</returns>
        public bool CheckRoleRight(string RightCode)
        {
            if (string.IsNullOrEmpty(RightCode)) return false;

            // Before any successful load the table is empty and every check returns false.
            return m_RoleRightList.ContainsKey(RightCode);
        }
    }
}
