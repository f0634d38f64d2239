using System;
using System.Text;
using Leopard.Data;
namespace SolroTia.PSIF.Core
{
	///<summary>
	///账单
	///</summary>
	[System.Serializable]
	public class PCS_Bill : BaseEntity
	{
		/// <summary>
		///属性DomainID,Int32 域ID
		///</summary>
		public int DomainID{
			// The getter and setter share one key literal per property. Renaming a property does
			// not rename its key, so change both literals together.
			get{return x.GetInt32("DomainID");}
			set{x.SetValue("DomainID",value);}
		}
		/// <summary>
		///属性BillID,Int32 账单ID
		///</summary>
		public int BillID{
			get{return x.GetInt32("BillID");}
			set{x.SetValue("BillID",value);}
		}
		/// <summary>
		///属性BillNo,String 账单编号
		///</summary>
		public String BillNo{
			get{return x.GetString("BillNo");}
			set{x.SetValue("BillNo",value);}
		}
		/// <summary>
		///属性BillDate,String 账单日期
		///</summary>
		public String BillDate{
			// BillDate, StockInDate, RecvDate, PaymentExpireDate, BillTime and ClearExpireDate are
			// all strings, while CreateTime and AuditTime are DateTime. No conversion or ordering
			// check between the dates is made here, so a PaymentExpireDate earlier than BillDate
			// is accepted.
			get{return x.GetString("BillDate");}
			set{x.SetValue("BillDate",value);}
		}
		/// <summary>
		///属性StockInDate,String 入库日期
		///</summary>
		public String StockInDate{
			get{return x.GetString("StockInDate");}
			set{x.SetValue("StockInDate",value);}
		}
		/// <summary>
		///属性RecvDate,String 货物返回日期
		///</summary>
		public String RecvDate{
			get{return x.GetString("RecvDate");}
			set{x.SetValue("RecvDate",value);}
		}
		/// <summary>
		///属性PaymentExpireDate,String 账单到期日
		///</summary>
		public String PaymentExpireDate{
			get{return x.GetString("PaymentExpireDate");}
			set{x.SetValue("PaymentExpireDate",value);}
		}
		/// <summary>
		///属性BillTime,String 入账日期
		///</summary>
		public String BillTime{
			get{return x.GetString("BillTime");}
			set{x.SetValue("BillTime",value);}
		}
		/// <summary>
		///属性BillType,Int32 账单类型
		///</summary>
		public int BillType{
			get{return x.GetInt32("BillType");}
			set{x.SetValue("BillType",value);}
		}
		/// <summary>
		///属性WorkTermID,Int32 账期ID
		///</summary>
		public int WorkTermID{
			get{return x.GetInt32("WorkTermID");}
			set{x.SetValue("WorkTermID",value);}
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
		///属性AccountID,Int32 分销商ID
		///</summary>
		public int AccountID{
			get{return x.GetInt32("AccountID");}
			set{x.SetValue("AccountID",value);}
		}
		/// <summary>
		///属性ContactName,String 往来人
		///</summary>
		public String ContactName{
			get{return x.GetString("ContactName");}
			set{x.SetValue("ContactName",value);}
		}
		/// <summary>
		///属性TelPhone,String 电话
		///</summary>
		public String TelPhone{
			get{return x.GetString("TelPhone");}
			set{x.SetValue("TelPhone",value);}
		}
		/// <summary>
		///属性Fax,String 传真
		///</summary>
		public String Fax{
			get{return x.GetString("Fax");}
			set{x.SetValue("Fax",value);}
		}
		/// <summary>
		///属性BuyerID,Int32 采购员ID
		///</summary>
		public int BuyerID{
			get{return x.GetInt32("BuyerID");}
			set{x.SetValue("BuyerID",value);}
		}
		/// <summary>
		///属性DepartmentID,Int32 部门ID
		///</summary>
		public int DepartmentID{
			get{return x.GetInt32("DepartmentID");}
			set{x.SetValue("DepartmentID",value);}
		}
		/// <summary>
		///属性TotalQuantity,Double 总数量
		///</summary>
		public double TotalQuantity{
			// Quantity is a double, so fractional quantities such as 2.5 pass through unchanged.
			get{return x.GetDouble("TotalQuantity");}
			set{x.SetValue("TotalQuantity",value);}
		}
		/// <summary>
		///属性TotalActualAmount,Double 总实际金额
		///</summary>
		public double TotalActualAmount{
			get{return x.GetDouble("TotalActualAmount");}
			set{x.SetValue("TotalActualAmount",value);}
		}
		/// <summary>
		///属性TotalAmount,Double 总计金额
		///</summary>
		public double TotalAmount{
			// Totals are stored independently of each other. Setting TransportFee or OtherFee to
			// 10 leaves TotalAmount and BillAmount as they were, because nothing in this class
			// recomputes them.
			get{return x.GetDouble("TotalAmount");}
			set{x.SetValue("TotalAmount",value);}
		}
		/// <summary>
		///属性CashPayAmount,Double 现付金额
		///</summary>
		public double CashPayAmount{
			get{return x.GetDouble("CashPayAmount");}
			set{x.SetValue("CashPayAmount",value);}
		}
		/// <summary>
		///属性UserBillNo,String 账单引用号
		///</summary>
		public String UserBillNo{
			get{return x.GetString("UserBillNo");}
			set{x.SetValue("UserBillNo",value);}
		}
		/// <summary>
		///属性TransportFee,Double 运输费
		///</summary>
		public double TransportFee{
			get{return x.GetDouble("TransportFee");}
			set{x.SetValue("TransportFee",value);}
		}
		/// <summary>
		///属性OtherFee,Double 其他费用
		///</summary>
		public double OtherFee{
			get{return x.GetDouble("OtherFee");}
			set{x.SetValue("OtherFee",value);}
		}
		/// <summary>
		///属性BillAmount,Double 账单金额
		///</summary>
		public double BillAmount{
			get{return x.GetDouble("BillAmount");}
			set{x.SetValue("BillAmount",value);}
		}
		/// <summary>
		///属性ImprestAmount,Double 核销金额
		///</summary>
		public double ImprestAmount{
			get{return x.GetDouble("ImprestAmount");}
			set{x.SetValue("ImprestAmount",value);}
		}
		/// <summary>
		///属性ImprestBillNo,String 核销单号
		///</summary>
		public String ImprestBillNo{
			get{return x.GetString("ImprestBillNo");}
			set{x.SetValue("ImprestBillNo",value);}
		}
		/// <summary>
		///属性ReductionAmount,Double 扣减金额
		///</summary>
		public double ReductionAmount{
			get{return x.GetDouble("ReductionAmount");}
			set{x.SetValue("ReductionAmount",value);}
		}
		/// <summary>
		///属性RefundAmount,Double 退还金额
		///</summary>
		public double RefundAmount{
			get{return x.GetDouble("RefundAmount");}
			set{x.SetValue("RefundAmount",value);}
		}
		/// <summary>
		///属性OtherClearAmount,Double 其他清账金额
		///</summary>
		public double OtherClearAmount{
			get{return x.GetDouble("OtherClearAmount");}
			set{x.SetValue("OtherClearAmount",value);}
		}
		/// <summary>
		///属性RemainClearAmount,Double 剩余清账金额
		///</summary>
		public double RemainClearAmount{
			// RemainClearAmount is not derived here from BillAmount, ImprestAmount,
			// ReductionAmount, RefundAmount or OtherClearAmount. After one of those changes, it
			// keeps its old value until it is set explicitly.
			get{return x.GetDouble("RemainClearAmount");}
			set{x.SetValue("RemainClearAmount",value);}
		}
		/// <summary>
		///属性ClearExpireDate,String 清账到期日
		///</summary>
		public String ClearExpireDate{
			get{return x.GetString("ClearExpireDate");}
			set{x.SetValue("ClearExpireDate",value);}
		}
		/// <summary>
		///属性ClearStatus,Int32 账单清账状态
		///</summary>
		public int ClearStatus{
			// ClearStatus, Status and AuditStatus are separate fields. Setting one does not touch
			// the others, and any Int32 is accepted for each.
			get{return x.GetInt32("ClearStatus");}
			set{x.SetValue("ClearStatus",value);}
		}
		/// <summary>
		///属性InvoiceType,Int32 开发票类型
		///</summary>
		public int InvoiceType{
			get{return x.GetInt32("InvoiceType");}
			set{x.SetValue("InvoiceType",value);}
		}
		/// <summary>
		///属性OperatorID,Int32 操作员ID
		///</summary>
		public int OperatorID{
			get{return x.GetInt32("OperatorID");}
			set{x.SetValue("OperatorID",value);}
		}
		/// <summary>
		///属性CreateTime,DateTime 创建时间
		///</summary>
		public DateTime CreateTime{
			get{return x.GetDateTime("CreateTime");}
			set{x.SetValue("CreateTime",value);}
		}
		/// <summary>
		///属性Summary,String 摘要
		///</summary>
		public String Summary{
			get{return x.GetString("Summary");}
			set{x.SetValue("Summary",value);}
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
		///属性ProviderID,Int32 供应商ID
		///</summary>
		public int ProviderID{
			// ProviderID and AccountID are independent fields. Nothing here requires that only one
			// of them is set, or that either is non-zero.
			get{return x.GetInt32("ProviderID");}
			set{x.SetValue("ProviderID",value);}
		}
		/// <summary>
		///账单
		///</summary>
		public PCS_Bill(){x.Init("PCS_Bill");}
	}
}
