using System;

namespace Leopard.Data
{
    /// <summary>
    /// 字段配置
    /// </summary>
    [Serializable]
    public class FieldConfig
    {
        /// <summary>
        /// 字段名称
        /// </summary>
        public string FieldName;
        /// <summary>
        /// 字段类型(int,float,datetime,string)
        /// </summary>
        public string FieldType;
        /// <summary>
        /// 是否标识字段
        /// </summary>
        public bool IsIdentity;
        /// <summary>
        /// 是否主键字段
        /// </summary>
        public bool IsPrimaryKey;
        /// <summary>
        /// 是否延迟加载
        /// </summary>
        public bool IsLazyLoad;
        /// <summary>
        /// 自增序列代码
        /// </summary>
        public string SequenceCode;
    }
}
