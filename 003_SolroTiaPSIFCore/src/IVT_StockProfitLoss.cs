using System;
using System.Text;
using Leopard.Data;
namespace SolroTia.PSIF.Core
{
	///<summary>
	///报溢报损表
	///</summary>
	[System.Serializable]
	public class IVT_StockProfitLoss : BaseEntity
	{
		/// <summary>
		///属性DomainID,Int32 域ID
		///</summary>
		public int DomainID{
			// Each getter and its setter repeat the same key literal. Renaming the property leaves
			// the key unchanged, so both literals must be edited together or reads and writes will
			// use different keys.
			get{return x.GetInt32("DomainID");}
			set{x.SetValue("DomainID",value);}
		}
		/// <summary>
		///属性StockProfitLossID,Int32 报溢报损ID
		///</summary>
		public int StockProfitLossID{
			get{return x.GetInt32("StockProfitLossID");}
			set{x.SetValue("StockProfitLossID",value);}
		}
		/// <summary>
		///属性StockProfitLossNo,String 报溢损号
		///</summary>
		public String StockProfitLossNo{
			get{return x.GetString("StockProfitLossNo");}
			set{x.SetValue("StockProfitLossNo",value);}
		}
		/// <summary>
		///属性StockProfitLossDate,String 报溢损日期
		///</summary>
		public String StockProfitLossDate{
			// The date is kept as text, unlike CreateTime and AuditTime, which are DateTime. No
			// parsing or format check happens here, so any string is accepted.
			get{return x.GetString("StockProfitLossDate");}
			set{x.SetValue("StockProfitLossDate",value);}
		}
		/// <summary>
		///属性BranchID,Int32 分支机构ID
		///</summary>
		public int BranchID{
			get{return x.GetInt32("BranchID");}
			set{x.SetValue("BranchID",value);}
		}
		/// <summary>
		///属性WarehouseID,Int32 仓库ID
		///</summary>
		public int WarehouseID{
			get{return x.GetInt32("WarehouseID");}
			set{x.SetValue("WarehouseID",value);}
		}
		/// <summary>
		///属性StockProfitLossType,Int32 报溢损类型
		///</summary>
		public int StockProfitLossType{
			// Any Int32 is accepted for the type code. No range or value check is made here.
			get{return x.GetInt32("StockProfitLossType");}
			set{x.SetValue("StockProfitLossType",value);}
		}
		/// <summary>
		///属性StockProfitLossReason,String 报溢损原因
		///</summary>
		public String StockProfitLossReason{
			get{return x.GetString("StockProfitLossReason");}
			set{x.SetValue("StockProfitLossReason",value);}
		}
		/// <summary>
		///属性CreateTime,DateTime 创建时间
		///</summary>
		public DateTime CreateTime{
			get{return x.GetDateTime("CreateTime");}
			set{x.SetValue("CreateTime",value);}
		}
		/// <summary>
		///属性OperatorID,Int32 操作员ID
		///</summary>
		public int OperatorID{
			get{return x.GetInt32("OperatorID");}
			set{x.SetValue("OperatorID",value);}
		}
		/// <summary>
		///属性Remark,String 备注
		///</summary>
		public String Remark{
			get{return x.GetString("Remark");}
			set{x.SetValue("Remark",value);}
		}
		/// <summary>
		///属性Status,Int32 状态
		///</summary>
		public int Status{
			// Status and AuditStatus are separate fields, and setting one leaves the other
			// unchanged.
			get{return x.GetInt32("Status");}
			set{x.SetValue("Status",value);}
		}
		/// <summary>
		///属性AuditorID,Int32 审核人
		///</summary>
		public int AuditorID{
			get{return x.GetInt32("AuditorID");}
			set{x.SetValue("AuditorID",value);}
		}
		/// <summary>
		///属性AuditTime,DateTime 审核时间
		///</summary>
		public DateTime AuditTime{
			get{return x.GetDateTime("AuditTime");}
			set{x.SetValue("AuditTime",value);}
		}
		/// <summary>
		///属性AuditStatus,Int32 审核状态
		///</summary>
		public int AuditStatus{
			get{return x.GetInt32("AuditStatus");}
			set{x.SetValue("AuditStatus",value);}
		}
		/// <summary>
		///报溢报损表
		///</summary>
		public IVT_StockProfitLoss(){x.Init("IVT_StockProfitLoss");}
	}
}
