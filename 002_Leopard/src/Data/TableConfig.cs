using System;
using System.Collections;

namespace Leopard.Data
{
    /// <summary>
    /// 数据表配置
    /// </summary>
    [Serializable]
    public class TableConfig
    {
        /// <summary>
        /// 数据表名称
        /// </summary>
        public string TableName;
        /// <summary>
        /// 数据表描述
        /// </summary>
        public string TableText;
        /// <summary>
        /// 实体所在程序集文件
        /// </summary>
        public string DllName;
        /// <summary>
        /// 实体所在命名空间
        /// </summary>
        public string NameSpace;
        /// <summary>
        /// 是否启用域管理
        /// </summary>
        public bool DomainEnabled;
        /// <summary>
        /// 是否启用自增序列
        /// </summary>
        public bool SequenceEnabled;
        /// <summary>
        /// 字段配置集合
        /// </summary>
        public ArrayList FieldConfigs = new ArrayList();
        /// <summary>
        /// 主键字段配置集合
        /// </summary>
        public ArrayList PrimaryKeyConfigs = new ArrayList();
        /// <summary>
        /// 标识字段配置
        /// </summary>
        public FieldConfig IdentityFieldConfig;

        /// <summary>
        /// 增加字段配置
        /// </summary>
        public void AddFieldConfig(FieldConfig fieldConfig)
        {
            FieldConfigs.Add(fieldConfig);
            if (fieldConfig.IsIdentity) IdentityFieldConfig = fieldConfig;
            if (fieldConfig.IsPrimaryKey) PrimaryKeyConfigs.Add(fieldConfig);
        }
        /// <summary>
        /// 获取字段配置
        /// </summary>
        public FieldConfig GetFieldConfig(string fieldName)
        {
            foreach (FieldConfig fieldConfig in FieldConfigs)
            {
                if (fieldConfig.FieldName == fieldName) return fieldConfig;
            }
            return null;
        }
    }
}
