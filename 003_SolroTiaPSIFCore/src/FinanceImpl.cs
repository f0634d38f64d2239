/*
 * Records receipts that settle sales outbound bills (SLS_Bill) and payments that settle purchase
 * inbound bills (PCS_Bill), and runs reconciliation and running-account reports over those tables.
 * All public methods except the FinishReceipt and FinishPayment overloads first test
 * LeopardConfigs.IsRemotingConnectMode and, if it is set, forward their arguments by name to the
 * remote service. Locally, a document goes from draft (INITIAL) to pending audit (CONFIRM) to
 * EFFECTIVE, and Cancel moves an EFFECTIVE or FULLEND one to CANCEL. Settling lowers each bill's
 * RemainClearAmount and posts account changes keyed by voucher type and document number, which
 * Cancel reverses by that same key.
 */
using System;
using System.Collections;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Remoting;
using SolroTia.Core;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 财务模块实现类. 
	/// </summary>
	public  class FinanceImpl : LeopardRemotingService
	{
		/// <summary>
		/// 财务模块实现类初始化
		/// </summary>
		public FinanceImpl()
		{
		}
		#region 收款管理
		/// <summary>
		/// 提交收款单(按系统设置自动进入审核或者执行) 
		/// </summary>
		/// <param name="Receipt">收款单对象</param>
		/// <param name="ReceiptItemList">收款单明细列表</param>
		/// <returns>影响记录数为1表示成功，错误信息列表中可能含有一个或多个错误信息</returns>
		public LeopardReturn SubmitReceipt(FNC_Receipt Receipt,ArrayList ReceiptItemList)
		{	
			// In remoting mode each argument is added to the request under its parameter name, and
			// the remote result is returned as it comes back. The local branch runs only when the
			// flag is off. Every public method below opens with this same split, except the Finish
			// overloads.
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("Receipt",Receipt);
				lr.AddNonRefRequestField("ReceiptItemList",ReceiptItemList);
				return lr.Call();
			}
			else
			{
				LeopardReturn rtn=new LeopardReturn();
				// The EnableBillAuditMode switch in the System parameter group picks the path.
				// When it is on, the receipt waits for AuditReceipt. When it is off, the bills are
				// settled and the accounts posted at once.
				bool status=LeopardFactory.GetParameterCache().GetParameterBooleanValue("System","EnableBillAuditMode");
				if(status==true)
				{
					// Saved with CONFIRM status, so the receipt is stored with its items but no
					// bill balance or account changes yet. AuditReceipt accepts only this status.
					Receipt.Status=LeopardConstant.BILL_STATUS_CONFIRM;
					return this.SaveReceipt(Receipt,ReceiptItemList);
				} 
				else
				{
					// Going straight to EFFECTIVE, FinishReceipt with InsertFlag true inserts the
					// header and items and settles the bills, all inside the transaction it opens.
					Receipt.Status=LeopardConstant.BILL_STATUS_EFFECTIVE;
					return this.FinishReceipt(true, Receipt,ReceiptItemList);
				}
			}
		}
		/// <summary>
		/// 保存收款单
		/// </summary>
		/// <param name="Receipt">收款单对象</param>
		/// <param name="ReceiptItemList">收款单明细列表</param>
		/// <returns>影响记录数为1表示成功，错误信息列表中可能含有一个或多个错误信息</returns>
		public LeopardReturn SaveReceipt(FNC_Receipt Receipt,ArrayList ReceiptItemList)
		{	
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("Receipt",Receipt);
				lr.AddNonRefRequestField("ReceiptItemList",ReceiptItemList);
				return lr.Call();
			}
			else
			{
				// For ReceiptType 3 an empty or null item list is rejected before any database
				// work starts. Other types may be saved with no items, and the item loop further
				// down is skipped for a null list.
				if(Receipt.ReceiptType == 3)
				{
					if(ReceiptItemList == null || ReceiptItemList.Count==0)
					{
						return LeopardReturn.ReturnNewError("没有收款单明细纪录");
					}
				}

				LeopardReturn rtn=new LeopardReturn();
				LeopardReturn wrtn;
				// The user context is needed only to give a BranchID to a receipt that arrives
				// with BranchID 0. Without a context the save stops before a transaction is
				// opened.
				SolroTiaUserContext gc=SolroTiaFactory.GetSolroTiaUserContext();
				if(gc==null)
				{
					return rtn.ReturnError("用户上下文不存在");
				}
				else
				{
					// The transaction is attached to rtn before any statement runs, and every exit
					// after this point returns through rtn.ReturnError or rtn.ReturnSuccess. The
					// delete, the header insert and the item inserts therefore share one
					// transaction.
					TransactionWork transactionWork=DatabaseFactory.GetCurrent().GetTransactionWork();
					rtn.SetTransactionWork(transactionWork);
					transactionWork.BeginTransition();

					string sql;
					// Looks for a draft (INITIAL) receipt in the current domain with the same
					// ReceiptNo. A null number is treated as an empty string, and single quotes
					// are doubled so a number such as A'1 becomes A''1 inside the literal.
					sql=string.Format("select ReceiptID from FNC_Receipt where DomainID={0:D} and ReceiptNo='{1:S}' and Status={2:D}",
						LeopardFactory.GetDomainID(),(Receipt.ReceiptNo ?? string.Empty).Replace("'","''"),LeopardConstant.BILL_STATUS_INITIAL);
					wrtn=transactionWork.ExecuteScalar(sql);
					if(wrtn.IsUnSuccess()) return rtn.ReturnError(wrtn,"查询保存状态收款单失败");
					int receiptID=wrtn.GetIntValue();
					// A positive ID means such a draft exists. Its header and items are deleted so
					// that the insert below replaces it rather than adding a second row with the
					// same number. Saving draft R001 twice therefore leaves one copy. Receipts in
					// any other status are not matched.
					if(receiptID > 0)
					{
						sql=string.Format("delete from FNC_Receipt where DomainID={0:D} and ReceiptID={1:D}",LeopardFactory.GetDomainID(),receiptID);
						wrtn=transactionWork.ExecuteNonQuery(sql);
						if(wrtn.IsUnSuccess()) return rtn.ReturnError(wrtn,"删除暂存收款单失败");

						sql=string.Format("delete from FNC_ReceiptItem where DomainID={0:D} and ReceiptID={1:D}",LeopardFactory.GetDomainID(),receiptID);
						wrtn=transactionWork.ExecuteNonQuery(sql);
						if(wrtn.IsUnSuccess()) return rtn.ReturnError(wrtn,"删除暂存收款单明细失败");
					}

					// A zero BranchID is filled with the branch of the current user. A non-zero
					// value from the caller is kept.
					if(Receipt.BranchID == 0)Receipt.BranchID=gc.Branch.BranchID;
					wrtn=Receipt.x.Insert(transactionWork);
					if(wrtn.IsUnSuccess()) return rtn.ReturnError(wrtn,"插入收款单记录失败");

					if(ReceiptItemList!=null)
					{
						foreach(FNC_ReceiptItem ReceiptItem in ReceiptItemList)
						{
							// Each item takes its foreign key from Receipt.ReceiptID as it stands
							// after the header insert. The header must therefore be inserted
							// first, or the items would carry the caller's original ID.
							ReceiptItem.ReceiptID=Receipt.ReceiptID;			
							wrtn=ReceiptItem.x.Insert(transactionWork);
							if(wrtn.IsUnSuccess()) return rtn.ReturnError(wrtn,"插入收款单明细记录失败");
						}
					}

					return rtn.ReturnSuccess();
				}
			}
		}
		/// <summary>
		/// 审核收款单
		/// </summary>
		/// <param name="ReceiptID">收款单ID</param>
		/// <param name="AuditorID">审核人ID</param>
		/// <param name="AuditResult">审核结果</param>
		/// <returns>影响记录数为1表示成功，错误信息列表中可能含有一个或多个错误信息</returns>
		public LeopardReturn AuditReceipt(int ReceiptID,int AuditorID,bool AuditResult)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("ReceiptID",ReceiptID);
				lr.AddNonRefRequestField("AuditorID",AuditorID);
				lr.AddNonRefRequestField("AuditResult",AuditResult);
				return lr.Call();
			}
			else
			{
				LeopardReturn rtn;
				LeopardReturn wrtn=new LeopardReturn();
				FNC_Receipt Receipt=new FNC_Receipt();
				Receipt.ReceiptID=ReceiptID;
				// The receipt is read by its identity without a transaction. Its status and fields
				// come from the database, not from the caller.
				rtn=Receipt.x.SelectByIdentity();
				if(rtn.IsUnSuccess())
				{
					return wrtn.ReturnError(rtn,"查询收款单失败");
				}

				// Only a receipt in CONFIRM status can be audited. A draft, effective or cancelled
				// one is refused, so approving the same receipt twice fails the second time.
				if(Receipt.Status!=LeopardConstant.BILL_STATUS_CONFIRM)
				{
					return wrtn.ReturnError("收款单不是待审核状态");
				}

				// The auditor and the audit time are stamped on both outcomes, so a rejected
				// receipt also records who rejected it and when.
				Receipt.AuditorID=AuditorID;
				Receipt.AuditTime=DateTime.Now;

				if(AuditResult==true)
				{
					// On approval the status is set to EFFECTIVE before FinishReceipt runs, so
					// that the header update there writes the new status together with the
					// settlement.
					Receipt.Status=LeopardConstant.BILL_STATUS_EFFECTIVE;

					// The items are loaded from FNC_ReceiptItem by ReceiptID, so the stored items
					// are settled and not anything the caller holds. EntityList is then passed as
					// the item list.
					EntityQueryer eq=new EntityQueryer("FNC_ReceiptItem");
					eq.AddFilter("ReceiptID",ReceiptID);
					rtn=eq.Query();
					if(rtn.IsUnSuccess())
					{
						return wrtn.ReturnError(rtn,"查询收款单明细失败");
					}

					// InsertFlag false makes FinishReceipt update the existing header instead of
					// replacing a draft. It then applies the items to the bills and posts the
					// account changes in a transaction of its own.
					rtn=this.FinishReceipt(false,Receipt,eq.EntityList);
					if(rtn.IsUnSuccess())
					{
						return wrtn.ReturnError(rtn,"提交收款单失败");
					}
				}
				else
				{
					// A rejection returns the receipt to INITIAL (draft) with no settlement. A
					// later SaveReceipt or SubmitReceipt with the same ReceiptNo then deletes it
					// and writes the new version.
					Receipt.Status=LeopardConstant.BILL_STATUS_INITIAL;
					rtn=Receipt.x.UpdateByIdentity();
					if(rtn.IsUnSuccess())
					{
						return rtn.ReturnError(rtn,"更新收款单状态失败");
					}
				}

				return wrtn.ReturnSuccess();
			}			
		}

		/// <summary>
		/// Wraps the transactional overload below. It opens a new transaction, attaches it to rtn,
		/// and lets the overload do all inserts, updates and postings. Any failure is folded into
		/// rtn's error, so the whole settlement either returns success or an error through the same
		/// transaction-bound result. SubmitReceipt and AuditReceipt call this form. It runs locally
		/// even in remoting mode, because it has no remoting check.
		/// </summary>
		public LeopardReturn FinishReceipt(bool InsertFlag, FNC_Receipt Receipt,ArrayList ReceiptItemList)
		{
			LeopardReturn rtn=new LeopardReturn();
			TransactionWork transactionWork=DatabaseFactory.GetCurrent().GetTransactionWork();
			rtn.SetTransactionWork(transactionWork);
			transactionWork.BeginTransition();

			LeopardReturn wrtn=this.FinishReceipt(transactionWork,InsertFlag,Receipt,ReceiptItemList);
			
			if(wrtn.IsUnSuccess())
			{
				return rtn.ReturnError(wrtn);
			}
			return rtn.ReturnSuccess();
		}

		/// <summary>
		/// Does the settlement inside a transaction owned by the caller, so it can be joined to a
		/// larger unit of work. With InsertFlag true it replaces any matching draft and inserts the
		/// header and items. With false it only updates the header. In both cases it then lowers
		/// each referenced bill's outstanding amount and posts one CRM account change and one
		/// finance account change for the header Amount.
		/// </summary>
		public LeopardReturn FinishReceipt(TransactionWork transactionWork,bool InsertFlag, FNC_Receipt Receipt,ArrayList ReceiptItemList)
		{
			string sql;
			LeopardReturn rtn=new LeopardReturn();
			LeopardReturn wrtn;
			SolroTiaUserContext gc=SolroTiaFactory.GetSolroTiaUserContext();
			if(gc==null)
			{
				return rtn.ReturnError("用户上下文不存在");
			}

			if(InsertFlag==true)
			{
				// The draft is matched by ReceiptID or by ReceiptNo, in INITIAL status only. The
				// ID column is wrapped in the null-substitution function named by
				// SqlKeyword.IsNull, so a null value becomes 0 and fails the greater-than-zero
				// test below.
				sql=string.Format("select {0:S}(ReceiptID,0) from FNC_Receipt where DomainID={1:D} and (ReceiptID={2:D} or ReceiptNo='{3:S}') and Status={4:D}",
					SqlKeyword.IsNull,LeopardFactory.GetDomainID(),Receipt.ReceiptID,(Receipt.ReceiptNo ?? string.Empty).Replace("'","''"),LeopardConstant.BILL_STATUS_INITIAL);
				wrtn=transactionWork.ExecuteScalar(sql);
				if(wrtn.IsUnSuccess()) return rtn.ReturnError(wrtn,"查询暂存状态的销售单记录失败");
				int receiptID=wrtn.GetIntValue();
				// When a draft is found, its header and items are deleted before the insert. A
				// draft saved earlier under the same number is then completed, not duplicated.
				if(receiptID > 0)
				{
					sql=string.Format("delete from FNC_Receipt where DomainID={0:D} and ReceiptID={1:D}",LeopardFactory.GetDomainID(),receiptID);
					wrtn=transactionWork.ExecuteNonQuery(sql);
					if(wrtn.IsUnSuccess()) return rtn.ReturnError(wrtn,"删除暂存销售出库单失败");

					sql=string.Format("delete from FNC_ReceiptItem where DomainID={0:D} and ReceiptID={1:D}",LeopardFactory.GetDomainID(),receiptID);
					wrtn=transactionWork.ExecuteNonQuery(sql);
					if(wrtn.IsUnSuccess()) return rtn.ReturnError(wrtn,"删除暂存销售出库单明细失败");					
				}
				
				// As in SaveReceipt, a zero BranchID falls back to the branch of the current user,
				// which is why a missing user context is refused above.
				if(Receipt.BranchID==0)Receipt.BranchID=gc.Branch.BranchID;
				wrtn=Receipt.x.Insert(transactionWork);
				if(wrtn.IsUnSuccess())
				{
					return rtn.ReturnError(wrtn,"插入收款单记录失败");
				}
				
				if(ReceiptItemList!=null)
				{
					foreach(FNC_ReceiptItem ReceiptItem in ReceiptItemList)
					{
						ReceiptItem.ReceiptID=Receipt.ReceiptID;
						wrtn=ReceiptItem.x.Insert(transactionWork);
						if(wrtn.IsUnSuccess())
						{
							return rtn.ReturnError(wrtn,"插入收款单记录失败");
						}
					}
				}
			}
			else
			{
				// The update path writes every identity-matched field of the Receipt object,
				// including the status and audit stamps that AuditReceipt set beforehand.
				wrtn=Receipt.x.UpdateByIdentity(transactionWork);
				if(wrtn.IsUnSuccess())
				{
					return rtn.ReturnError(wrtn,"更新收款单失败");
				}
			}

			// Each item is applied to its sales bill, in list order. The bill is re-read through
			// the same transaction for each item, so two items on one bill see each other's
			// changes. Example: RemainClearAmount 500 and items of 200 and 300 give 300, then 0.
			if(ReceiptItemList!=null)
			{
				foreach(FNC_ReceiptItem ReceiptItem in ReceiptItemList)
				{
					//更新销售出库单金额
					SLS_Bill Bill=new SLS_Bill();
					Bill.BillID=ReceiptItem.BillID;
					wrtn=Bill.x.SelectByIdentity(transactionWork);
					if(wrtn.IsUnSuccess())
					{
						return rtn.ReturnError(wrtn,"查询销售出库单失败");
					}

					// An item larger than the bill's outstanding amount fails the whole call.
					// Example: Amount 600 against RemainClearAmount 500 returns the message with
					// both values formatted to two decimals, and no bill is changed by that item.
					if(ReceiptItem.Amount>Bill.RemainClearAmount)
					{
						string strErr=string.Format("收款金额[{0:F2}]大于销售出库单未付金额[{1:F2}]",ReceiptItem.Amount,Bill.RemainClearAmount);
						return rtn.ReturnError(strErr);
					}

					// The amount moves from the outstanding column to OtherClearAmount, so their
					// sum for the bill stays the same. CancelReceipt reverses exactly these two
					// adjustments.
					Bill.RemainClearAmount -=ReceiptItem.Amount;
					Bill.OtherClearAmount +=ReceiptItem.Amount;
					// FULLEND is set only when the remainder is exactly zero. A bill left with any
					// outstanding amount keeps its current status.
					if(Bill.RemainClearAmount==0)
					{
						Bill.Status=LeopardConstant.BILL_STATUS_FULLEND;
					}
					wrtn=Bill.x.UpdateByIdentity(transactionWork);
					if(wrtn.IsUnSuccess())
					{
						return rtn.ReturnError(wrtn,"更新销售出库单金额失败");
					}
				}
			}

			//更新账户金额
			CRM_AccountChange am=new CRM_AccountChange();
			// The CRM account change is tagged with the receipt voucher type and ReceiptNo.
			// CancelReceipt finds it again by that pair, so the number must not change once the
			// receipt is finished.
			am.AssoVoucherType=LeopardConstant.VOUCHER_TYPE_RECEIPT;
			am.AssoVoucherNo=Receipt.ReceiptNo;
			am.AccountID=Receipt.AccountID;
			am.ChangeCategory=(int)EAccountChangeCategory.AccountChangeCategory_Receivable;
			am.ChangeType=2;
			// The posted amount is the header Amount and not the sum of the items. A receipt with
			// no items still posts both account changes.
			am.ChangeAmount=Receipt.Amount;
			am.EmployeeID=Receipt.EmployeeID;
			am.OperatorID=Receipt.OperatorID;
			wrtn=SolroTiaFactory.GetCRMImpl().SubmitAccountChange(transactionWork,am);
			if(wrtn.IsUnSuccess())
			{
				return rtn.ReturnError(wrtn,"提交账户变动失败");
			}

			//更新财务账户账户金额
			FNC_FinanceAccountChange ca=new FNC_FinanceAccountChange();
			// A second posting goes to the finance account named on the receipt, with ChangeType 1
			// and the same amount and voucher key. It is submitted through the same transaction as
			// the bill updates.
			ca.AssoVoucherType=LeopardConstant.VOUCHER_TYPE_RECEIPT;
			ca.AssoVoucherNo=Receipt.ReceiptNo;
			ca.FinanceAccountID=Receipt.FinanceAccountID;
			ca.ChangeType=1;
			ca.ChangeAmount=Receipt.Amount;
			ca.EmployeeID=Receipt.EmployeeID;
			ca.OperatorID=Receipt.OperatorID;
			wrtn=SolroTiaFactory.GetSolroTiaFinanceImpl().SubmitFinanceAccountChange(transactionWork,ca);
			if(wrtn.IsUnSuccess())
			{
				return rtn.ReturnError(wrtn,"提交财务账务变动失败");
			}

			return rtn.ReturnSuccess();
		}		
		/// <summary>
		/// 撤销收款单
		/// </summary>
		/// <param name="ReceiptID">收款单ID</param>
		/// <returns>影响记录数为1表示成功，错误信息列表中可能含有一个或多个错误信息</returns>
		public LeopardReturn CancelReceipt(int ReceiptID)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("ReceiptID",ReceiptID);
				return lr.Call();
			}
			else
			{
				LeopardReturn rtn=new LeopardReturn();
				// The result object is created bound to the transaction before BeginTransition,
				// and every exit below returns through wrtn. The bill reversals, the status change
				// and both account reversals share one transaction.
				TransactionWork transactionWork=DatabaseFactory.GetCurrent().GetTransactionWork();
				LeopardReturn wrtn=new LeopardReturn(transactionWork);
				transactionWork.BeginTransition();
				//查询收款单
				FNC_Receipt Receipt=new FNC_Receipt();
				Receipt.ReceiptID=ReceiptID;
				// The receipt is read inside the transaction, so its status check and the later
				// updates see the same state.
				rtn=Receipt.x.SelectByIdentity(transactionWork);
				if(rtn.IsUnSuccess())
				{
					return wrtn.ReturnError(rtn,"查询收款单失败");
				}

				// Only receipts that were settled, EFFECTIVE or FULLEND, can be cancelled. A draft
				// or pending receipt never touched the bills or the accounts, and a cancelled one
				// was already reversed.
				if(Receipt.Status!=LeopardConstant.BILL_STATUS_EFFECTIVE && Receipt.Status!=LeopardConstant.BILL_STATUS_FULLEND)
				{
					return wrtn.ReturnError("收款单不是有效状态");
				}

				EntityQueryer eq=new EntityQueryer("FNC_ReceiptItem");
				eq.AddFilter("ReceiptID",ReceiptID);
				rtn=eq.Query(transactionWork);
				if(rtn.IsUnSuccess())
				{
					return wrtn.ReturnError(rtn,"查询收款单明细失败");
				}

				// Each stored item is added back to its bill's RemainClearAmount and taken off
				// OtherClearAmount. Example: a bill at remainder 0 and status FULLEND with a 200
				// item goes back to remainder 200 and status EFFECTIVE.
				foreach(FNC_ReceiptItem ReceiptItem in eq.EntityList)
				{
					//更新销售出库单金额
					SLS_Bill Bill=new SLS_Bill();
					Bill.BillID=ReceiptItem.BillID;
					rtn=Bill.x.SelectByIdentity(transactionWork);
					if(rtn.IsUnSuccess())
					{
						return wrtn.ReturnError(rtn,"查询销售出库单失败");
					}

					Bill.RemainClearAmount +=ReceiptItem.Amount;
					Bill.OtherClearAmount -=ReceiptItem.Amount;

					// Only FULLEND is reset to EFFECTIVE. A bill in any other status keeps it,
					// since the settlement moved bills only into FULLEND.
					if(Bill.Status==LeopardConstant.BILL_STATUS_FULLEND)
					{
						Bill.Status=LeopardConstant.BILL_STATUS_EFFECTIVE;
					}

					rtn=Bill.x.UpdateByIdentity(transactionWork);
					if(rtn.IsUnSuccess())
					{
						return wrtn.ReturnError(rtn,"更新销售出库单金额失败");
					}
				}

				// The receipt is marked CANCEL only after all of its bills are restored, so a
				// failed bill update leaves the status unchanged in the returned error.
				Receipt.Status=LeopardConstant.BILL_STATUS_CANCEL;
				rtn=Receipt.x.UpdateByIdentity(transactionWork);
				if(rtn.IsUnSuccess())
				{
					return wrtn.ReturnError(rtn,"更新收款单状态失败");
				}

				//减少账户金额
				rtn=SolroTiaFactory.GetCRMImpl().CancelAccountChange(transactionWork,LeopardConstant.VOUCHER_TYPE_RECEIPT,Receipt.ReceiptNo);
				// The CRM account change is reversed by voucher type and ReceiptNo, the same key
				// FinishReceipt used when it posted it.
				if(rtn.IsUnSuccess())
				{
					return wrtn.ReturnError(rtn,"撤销账户变动失败");
				}

				//减少账户金额
				rtn=SolroTiaFactory.GetSolroTiaFinanceImpl().CancelFinanceAccountChange(transactionWork,LeopardConstant.VOUCHER_TYPE_RECEIPT,Receipt.ReceiptNo);
				// The finance account change is reversed by the same voucher key, which undoes the
				// second posting made in FinishReceipt.
				if(rtn.IsUnSuccess())
				{
					return wrtn.ReturnError(rtn,"撤销财务账户变动失败");
				}

				return wrtn.ReturnSuccess();
			}
		}
		/// <summary>
		/// 查询收款单统计结果
		/// </summary>
		/// <param name="ReceiptID">收款单ID(为0或者负值表示不按收款单ID查询)</param>
		/// <param name="ReceiptNo">收款单号(为空表示不按收款单号查询)</param>
		/// <param name="BranchID">机构ID(为0或者负值表示不按机构ID查询)</param>
		/// <param name="AccountID">客户ID(为0或者负值表示不按客户ID查询)</param>
		/// <param name="FinanceAccountID">财务账户ID(为0或者负值表示不按财务账户ID查询)</param>
		/// <param name="EmployeeID">经办人ID(为0或者负值表示不按经办人ID查询)</param>
		/// <param name="FromDate">从收款单日期(为空表示不按从收款单日期查询,格式yyyy-MM-dd)</param>
		/// <param name="ToDate">到收款单日期(为空表示不按到收款单日期查询,格式yyyy-MM-dd)</param>
		/// <param name="Status">状态(为0或者负值表示不按状态查询 ,1暂存,6有效,2作废)</param>
		/// <returns>影响记录数为1表示成功，错误信息列表中可能含有一个或多个错误信息</returns>
		public LeopardReturn QueryReceiptSummary(int ReceiptID,string ReceiptNo,int BranchID,int AccountID,int FinanceAccountID,int EmployeeID,string FromDate,string ToDate,int Status)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("ReceiptID",ReceiptID);
				lr.AddNonRefRequestField("ReceiptNo",ReceiptNo);
				lr.AddNonRefRequestField("BranchID",BranchID);
				lr.AddNonRefRequestField("AccountID",AccountID);
				lr.AddNonRefRequestField("FinanceAccountID",FinanceAccountID);
				lr.AddNonRefRequestField("EmployeeID",EmployeeID);
				lr.AddNonRefRequestField("FromDate",FromDate);
				lr.AddNonRefRequestField("ToDate",ToDate);
				lr.AddNonRefRequestField("Status",Status);
				return lr.Call();
			}
			else
			{
				// Every filter is put into the parameter table whether it is used or not. The
				// where clause below refers only to the ones that pass their test, so unused
				// values are ignored.
				Hashtable conds=new Hashtable();
				conds["DomainID"]=LeopardFactory.GetDomainID();
				conds["ReceiptID"]=ReceiptID;
				// The number is wrapped for a substring match: R01 becomes %R01%. The clause is
				// added only for a non-empty number, so a null number is never used.
				conds["ReceiptNo"]="%"+ReceiptNo+"%";
				conds["BranchID"]=BranchID;
				conds["AccountID"]=AccountID;
				conds["FinanceAccountID"]=FinanceAccountID;
				conds["EmployeeID"]=EmployeeID;
				conds["FromDate"]=FromDate;
				conds["ToDate"]=ToDate;
				conds["Status"]=Status;

				// Numeric filters count only when positive and text filters only when non-empty.
				// With all defaults the query reduces to the domain test and the branch filter.
				// Dates are passed as strings and compared with ReceiptDate.
				string wherestr=" a.DomainID=@DomainID ";
				if(ReceiptID >0) wherestr = wherestr + " and a.ReceiptID=@ReceiptID";
				if(!string.IsNullOrEmpty(ReceiptNo)) wherestr= wherestr +" and a.ReceiptNo like @ReceiptNo";
				if(AccountID>0) wherestr = wherestr + " and a.AccountID=@AccountID";
				if(FinanceAccountID >0) wherestr = wherestr +" and a.FinanceAccountID=@FinanceAccountID";
				if(EmployeeID>0) wherestr = wherestr +" and a.EmployeeID=@EmployeeID";
				if(!string.IsNullOrEmpty(FromDate)) wherestr = wherestr +" and a.ReceiptDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate)) wherestr = wherestr +" and a.ReceiptDate<=@ToDate";
				if(Status>0) wherestr = wherestr +" and a.Status=@Status";
				if(BranchID>0) wherestr= wherestr +" and a.BranchID=@BranchID ";
				
				SolroTiaUserContext gc=SolroTiaFactory.GetSolroTiaUserContext();
				// The branch cache supplies a filter fragment for the user's branch that refers to
				// alias h, which is why the count query joins BSC_Branch as h. Without a user
				// context no branch filter is added.
				if(null!=gc)wherestr = wherestr +  SolroTiaFactory.GetBranchCache().GetFilterSql(gc.Branch.BranchID,"h");
				
				// This counts the same rows that QueryReceiptList pages through, so the two where
				// clauses must be kept in step or the total will not match the pages.
				string sql="select count(*) as TotalCount from FNC_Receipt a " + 
					" left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " + 
					" where "+wherestr;

				return DatabaseFactory.GetCurrent().ExecuteMultiScalar(sql,conds);
			}	
		}
		/// <summary>
		/// 查询收款单 
		/// </summary>
		/// <param name="ReceiptID">收款单ID(为0或者负值表示不按收款单ID查询)</param>
		/// <param name="ReceiptNo">收款单号(为空表示不按收款单号查询)</param>
		/// <param name="BranchID">机构ID(为0或者负值表示不按机构ID查询)</param>
		/// <param name="AccountID">客户ID(为0或者负值表示不按客户ID查询)</param>
		/// <param name="FinanceAccountID">财务账户ID(为0或者负值表示不按财务账户ID查询)</param>
		/// <param name="EmployeeID">经办人ID(为0或者负值表示不按经办人ID查询)</param>
		/// <param name="FromDate">从收款单日期(为空表示不按从收款单日期查询,格式yyyy-MM-dd)</param>
		/// <param name="ToDate">到收款单日期(为空表示不按到收款单日期查询,格式yyyy-MM-dd)</param>
		/// <param name="Status">状态(为0或者负值表示不按状态查询 ,1暂存,3待审核,6有效,2作废)</param>
		/// <param name="StartIndex">翻页起始位置(为0或者负值表示不翻页)</param>
		/// <param name="MaxCount">每页最大记录数(为0或者负值表示最大记录数不限制,等同于不翻页。)</param>
		/// <returns>影响记录数为1表示成功，错误信息列表中可能含有一个或多个错误信息</returns>
		public LeopardReturn QueryReceiptList(int ReceiptID,string ReceiptNo,int BranchID,int AccountID,int FinanceAccountID,int EmployeeID,string FromDate,string ToDate,int Status,int StartIndex,int MaxCount)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("ReceiptID",ReceiptID);
				lr.AddNonRefRequestField("ReceiptNo",ReceiptNo);
				lr.AddNonRefRequestField("BranchID",BranchID);
				lr.AddNonRefRequestField("AccountID",AccountID);
				lr.AddNonRefRequestField("FinanceAccountID",FinanceAccountID);
				lr.AddNonRefRequestField("EmployeeID",EmployeeID);
				lr.AddNonRefRequestField("FromDate",FromDate);
				lr.AddNonRefRequestField("ToDate",ToDate);
				lr.AddNonRefRequestField("Status",Status);
				lr.AddNonRefRequestField("StartIndex",StartIndex);
				lr.AddNonRefRequestField("MaxCount",MaxCount);
				return lr.Call();
			}
			else
			{
				Hashtable conds=new Hashtable();
				conds["DomainID"]=LeopardFactory.GetDomainID();
				conds["ReceiptID"]=ReceiptID;
				conds["ReceiptNo"]="%"+ReceiptNo+"%";
				conds["BranchID"]=BranchID;
				conds["AccountID"]=AccountID;
				conds["FinanceAccountID"]=FinanceAccountID;
				conds["EmployeeID"]=EmployeeID;
				conds["FromDate"]=FromDate;
				conds["ToDate"]=ToDate;
				conds["Status"]=Status;

				// The filter rules are the same as in QueryReceiptSummary: positive numbers,
				// non-empty strings, and the branch fragment on alias h.
				string wherestr=" a.DomainID=@DomainID ";
				if(ReceiptID >0) wherestr = wherestr + " and a.ReceiptID=@ReceiptID";
				if(!string.IsNullOrEmpty(ReceiptNo)) wherestr= wherestr +" and a.ReceiptNo like @ReceiptNo";
				if(AccountID>0) wherestr = wherestr + " and a.AccountID=@AccountID";
				if(FinanceAccountID >0) wherestr = wherestr +" and a.FinanceAccountID=@FinanceAccountID";
				if(EmployeeID>0) wherestr = wherestr +" and a.EmployeeID=@EmployeeID";
				if(!string.IsNullOrEmpty(FromDate)) wherestr = wherestr +" and a.ReceiptDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate)) wherestr = wherestr +" and a.ReceiptDate<=@ToDate";
				if(Status>0) wherestr = wherestr +" and a.Status=@Status";
				if(BranchID>0) wherestr= wherestr +" and a.BranchID=@BranchID ";

				SolroTiaUserContext gc=SolroTiaFactory.GetSolroTiaUserContext();
				if(null!=gc)wherestr = wherestr +  SolroTiaFactory.GetBranchCache().GetFilterSql(gc.Branch.BranchID,"h");

				// Left joins add the display names for account, finance account, department,
				// employee, operator and branch. A receipt whose referenced row is missing is
				// still listed, with a null name.
				string sql="select a.*,b.AccountName,c.FinanceAccountName,d.DepartmentName,e.EmployeeName,f.OperatorName,h.BranchName from FNC_Receipt a " + 
					" left join CRM_Account b on a.DomainID=b.DomainID and a.AccountID=b.AccountID " + 
					" left join FNC_FinanceAccount c on a.DomainID=c.DomainID and a.FinanceAccountID=c.FinanceAccountID " + 
					" left join BSC_Department d on a.DomainID=d.DomainID and a.DepartmentID=d.DepartmentID " + 
					" left join BSC_Employee e on a.DomainID=e.DomainID and a.EmployeeID=e.EmployeeID " + 
					" left join LPD_Operator f on a.DomainID=f.DomainID and a.OperatorID=f.OperatorID " + 
                    " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " + 
					" where "+ wherestr + " order by CreateTime desc";

				// The newest receipts by CreateTime come first. StartIndex and MaxCount select the
				// page, and per the parameter notes values of zero or less turn paging off.
				return DatabaseFactory.GetCurrent().GetDataTable(sql,conds,StartIndex,MaxCount);
			}
		}
		/// <summary>
		/// 按收款单号查询明细
		/// </summary>	
		/// <param name="ReceiptID">收款单ID</param>
		/// <returns>影响记录数为1表示成功，错误信息列表中可能含有一个或多个错误信息</returns>
		public LeopardReturn QueryReceiptItemList(int ReceiptID)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("ReceiptID",ReceiptID);
				return lr.Call();
			}
			else
			{
				// PayedAmount is derived as BillAmount minus RemainClearAmount. Example: a bill of
				// 1000 with 300 outstanding shows 700 paid. It covers every way the bill was
				// settled, not only this receipt.
				string sql="select a.*,b.ReceiptNo,c.BillNo,c.BillDate,c.BillType,c.BillAmount,c.ImprestAmount,c.ReductionAmount,c.OtherClearAmount," +
					"c.RemainClearAmount,(c.BillAmount-c.RemainClearAmount) as PayedAmount " +
					" from FNC_ReceiptItem a " + 
					" left join FNC_Receipt b on a.DomainID=b.DomainID and a.ReceiptID=b.ReceiptID " + 
					" left join SLS_Bill c on a.DomainID=c.DomainID and a.BillID=c.BillID " + 
					" where a.DomainID={0:D} and a.ReceiptID={1:D} order by c.BillNo";
				// Both values are integers formatted with D, so only digits go into the SQL text.
				sql=string.Format(sql,LeopardFactory.GetDomainID(),ReceiptID);
				return DatabaseFactory.GetCurrent().GetDataTable(sql);
			}
		}
		#endregion

		#region 付款管理
		/// <summary>
		/// 提交付款单(按系统设置自动进入审核或者执行) 
		/// </summary>
		/// <param name="Payment">付款单对象</param>
		/// <param name="PaymentItemList">付款单明细列表</param>
		/// <returns>影响记录数为1表示成功，错误信息列表中可能含有一个或多个错误信息</returns>
		public LeopardReturn SubmitPayment(FNC_Payment Payment,ArrayList PaymentItemList)
		{	
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("Payment",Payment);
				lr.AddNonRefRequestField("PaymentItemList",PaymentItemList);
				return lr.Call();
			}
			else
			{
				LeopardReturn rtn=new LeopardReturn();
				// The same audit switch as in SubmitReceipt chooses between a pending save and
				// immediate settlement for payments.
				bool status=LeopardFactory.GetParameterCache().GetParameterBooleanValue("System","EnableBillAuditMode");
				if(status==true)
				{
					// With audit on, the payment is stored as CONFIRM and waits for AuditPayment
					// before any purchase bill or account is touched.
					Payment.Status=LeopardConstant.BILL_STATUS_CONFIRM;
					return this.SavePayment(Payment,PaymentItemList);
				} 
				else
				{
					// With audit off, FinishPayment inserts the payment as EFFECTIVE and settles
					// its bills straight away.
					Payment.Status=LeopardConstant.BILL_STATUS_EFFECTIVE;
					return this.FinishPayment(true, Payment,PaymentItemList);
				}
			}
		}
		/// <summary>
		/// 保存付款单
		/// </summary>
		/// <param name="Payment">付款单对象</param>
		/// <param name="PaymentItemList">付款单明细列表</param>
		/// <returns>影响记录数为1表示成功，错误信息列表中可能含有一个或多个错误信息</returns>
		public LeopardReturn SavePayment(FNC_Payment Payment,ArrayList PaymentItemList)
		{	
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("Payment",Payment);
				lr.AddNonRefRequestField("PaymentItemList",PaymentItemList);
				return lr.Call();
			}
			else
			{
				// For PaymentType 3 an empty or null item list is refused before a transaction is
				// opened.
				if(Payment.PaymentType == 3)
				{
					if(PaymentItemList == null || PaymentItemList.Count==0)
					{
						return LeopardReturn.ReturnNewError("没有付款单明细纪录");
					}
				}

				LeopardReturn rtn=new LeopardReturn();
				LeopardReturn wrtn;
				SolroTiaUserContext gc=SolroTiaFactory.GetSolroTiaUserContext();
				if(gc==null)
				{
					return rtn.ReturnError("用户上下文不存在");
				}
				else
				{
					// The transaction is attached to rtn first, so the draft delete, the header
					// insert and the item inserts all run in it and every exit goes through rtn.
					TransactionWork transactionWork=DatabaseFactory.GetCurrent().GetTransactionWork();
					rtn.SetTransactionWork(transactionWork);
					transactionWork.BeginTransition();

					string sql;
					// Finds an INITIAL payment with the same PaymentNo in the domain. Quotes are
					// doubled and a null number is treated as empty text.
					sql=string.Format("select PaymentID from FNC_Payment where DomainID={0:D} and PaymentNo='{1:S}' and Status={2:D}",LeopardFactory.GetDomainID(),
						(Payment.PaymentNo ?? string.Empty).Replace("'","''"),LeopardConstant.BILL_STATUS_INITIAL);
					wrtn=transactionWork.ExecuteScalar(sql);
					if(wrtn.IsUnSuccess()) return rtn.ReturnError(wrtn,"查询保存状态付款单失败");
					int paymentID=wrtn.GetIntValue();
					// A matching draft is deleted with its items, so saving again under the same
					// number replaces the draft instead of duplicating it.
					if(paymentID > 0)
					{
						sql=string.Format("delete from FNC_Payment where DomainID={0:D} and PaymentID={1:D}",LeopardFactory.GetDomainID(),paymentID);
						wrtn=transactionWork.ExecuteNonQuery(sql);
						if(wrtn.IsUnSuccess()) return rtn.ReturnError(wrtn,"删除暂存付款单失败");

						sql=string.Format("delete from FNC_PaymentItem where DomainID={0:D} and PaymentID={1:D}",LeopardFactory.GetDomainID(),paymentID);
						wrtn=transactionWork.ExecuteNonQuery(sql);
						if(wrtn.IsUnSuccess()) return rtn.ReturnError(wrtn,"删除暂存付款单明细失败");
					}

					// A zero BranchID takes the current user's branch.
					if(Payment.BranchID==0)Payment.BranchID=gc.Branch.BranchID;
					wrtn=Payment.x.Insert(transactionWork);
					if(wrtn.IsUnSuccess())
					{
						return rtn.ReturnError(wrtn,"插入付款单记录失败");
					}

					if(PaymentItemList!=null)
					{
						foreach(FNC_PaymentItem PaymentItem in PaymentItemList)
						{
							// The item key is copied from the header after its insert, so the
							// header must be written before the items.
							PaymentItem.PaymentID=Payment.PaymentID;						
							wrtn=PaymentItem.x.Insert(transactionWork);
							if(wrtn.IsUnSuccess())
							{
								return rtn.ReturnError(wrtn,"插入付款单明细记录失败");
							}
						}
					}

					return rtn.ReturnSuccess();
				}
			}
		}
		/// <summary>
		/// 审核付款单
		/// </summary>
		/// <param name="PaymentID">付款单ID</param>
		/// <param name="AuditorID">审核人ID</param>
		/// <param name="AuditResult">审核结果</param>
		/// <returns>影响记录数为1表示成功，错误信息列表中可能含有一个或多个错误信息</returns>
		public LeopardReturn AuditPayment(int PaymentID,int AuditorID,bool AuditResult)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("PaymentID",PaymentID);
				lr.AddNonRefRequestField("AuditorID",AuditorID);
				lr.AddNonRefRequestField("AuditResult",AuditResult);
				return lr.Call();
			}
			else
			{
				LeopardReturn rtn;
				LeopardReturn wrtn=new LeopardReturn();
				FNC_Payment Payment=new FNC_Payment();
				Payment.PaymentID=PaymentID;
				// The payment is read by identity without a transaction, and its stored status
				// decides whether the audit may go on.
				rtn=Payment.x.SelectByIdentity();
				if(rtn.IsUnSuccess())
				{
					return wrtn.ReturnError(rtn,"查询付款单失败");
				}

				// Only CONFIRM payments can be audited, so a second audit of the same payment is
				// refused.
				if(Payment.Status!=LeopardConstant.BILL_STATUS_CONFIRM)
				{
					return wrtn.ReturnError("付款单不是待审核状态");
				}

				Payment.AuditorID=AuditorID;
				Payment.AuditTime=DateTime.Now;

				if(AuditResult==true)
				{
					// On approval the status is EFFECTIVE, and FinishPayment with InsertFlag false
					// writes it through a header update after loading the stored items.
					Payment.Status=LeopardConstant.BILL_STATUS_EFFECTIVE;

					EntityQueryer eq=new EntityQueryer("FNC_PaymentItem");
					eq.AddFilter("PaymentID",PaymentID);
					rtn=eq.Query();
					if(rtn.IsUnSuccess())
					{
						return wrtn.ReturnError(rtn,"查询付款单明细失败");
					}

					rtn=this.FinishPayment(false,Payment,eq.EntityList);
					if(rtn.IsUnSuccess())
					{
						return wrtn.ReturnError(rtn,"提交付款单失败");
					}
				}
				else
				{
					// A rejection returns the payment to draft with the auditor stamp. A later
					// save with the same PaymentNo then replaces it.
					Payment.Status=LeopardConstant.BILL_STATUS_INITIAL;
					rtn=Payment.x.UpdateByIdentity();
					if(rtn.IsUnSuccess())
					{
						return rtn.ReturnError(rtn,"更新付款单状态失败");
					}
				}

				return wrtn.ReturnSuccess();
			}			
		}

		/// <summary>
		/// Unlike FinishReceipt there is a single overload. It checks the user context, then opens
		/// and owns its own transaction, so it cannot join a caller's transaction. InsertFlag true
		/// replaces a matching draft and inserts the header and items, and false updates the
		/// header. It then settles each item against its purchase bill and posts the account
		/// changes. Like FinishReceipt, it runs locally even in remoting mode.
		/// </summary>
		public LeopardReturn FinishPayment(bool InsertFlag, FNC_Payment Payment,ArrayList PaymentItemList)
		{
			string sql;
			LeopardReturn rtn=new LeopardReturn();
			LeopardReturn wrtn;
			SolroTiaUserContext gc=SolroTiaFactory.GetSolroTiaUserContext();
			if(gc==null)
			{
				return rtn.ReturnError("用户上下文不存在");
			}
			// The transaction starts only after the user context check, so a missing context
			// returns before any database work.
			TransactionWork transactionWork=DatabaseFactory.GetCurrent().GetTransactionWork();
			rtn.SetTransactionWork(transactionWork);
			transactionWork.BeginTransition();

			if(InsertFlag==true)
			{
				// The draft is matched by PaymentID or PaymentNo in INITIAL status. The
				// null-substituted ID makes the greater-than-zero test the sign that a draft
				// exists.
				sql=string.Format("select {0:S}(PaymentID,0) from FNC_Payment where DomainID={1:D} and (PaymentID={2:D} or PaymentNo='{3:S}') and Status={4:D}",
					SqlKeyword.IsNull,LeopardFactory.GetDomainID(),Payment.PaymentID,(Payment.PaymentNo ?? string.Empty).Replace("'","''"),LeopardConstant.BILL_STATUS_INITIAL);
				wrtn=transactionWork.ExecuteScalar(sql);
				if(wrtn.IsUnSuccess()) return rtn.ReturnError(wrtn,"查询暂存状态的采购单记录失败");
				int paymentID=wrtn.GetIntValue();
				// When a draft is found, it and its items are removed before the new insert, so
				// the completed payment replaces the draft.
				if(paymentID > 0)
				{
					sql=string.Format("delete from FNC_Payment where DomainID={0:D} and PaymentID={1:D}",LeopardFactory.GetDomainID(),paymentID);
					wrtn=transactionWork.ExecuteNonQuery(sql);
					if(wrtn.IsUnSuccess()) return rtn.ReturnError(wrtn,"删除暂存采购入库单失败");

					sql=string.Format("delete from FNC_PaymentItem where DomainID={0:D} and PaymentID={1:D}",LeopardFactory.GetDomainID(),paymentID);
					wrtn=transactionWork.ExecuteNonQuery(sql);
					if(wrtn.IsUnSuccess()) return rtn.ReturnError(wrtn,"删除暂存采购入库单明细失败");					
				}

				if(Payment.BranchID==0)Payment.BranchID=gc.Branch.BranchID;
				wrtn=Payment.x.Insert(transactionWork);
				if(wrtn.IsUnSuccess())
				{
					return rtn.ReturnError(wrtn,"插入付款单记录失败");
				}
				
				if(PaymentItemList!=null)
				{
					foreach(FNC_PaymentItem PaymentItem in PaymentItemList)
					{
						PaymentItem.PaymentID=Payment.PaymentID;
						wrtn=PaymentItem.x.Insert(transactionWork);
						if(wrtn.IsUnSuccess())
						{
							return rtn.ReturnError(wrtn,"插入付款单记录失败");
						}
					}
				}
			}
			else
			{
				// The update path writes the header as the caller holds it, including the
				// EFFECTIVE status and audit stamp set by AuditPayment.
				wrtn=Payment.x.UpdateByIdentity(transactionWork);
				if(wrtn.IsUnSuccess())
				{
					return rtn.ReturnError(wrtn,"更新付款单失败");
				}
			}

			// Each item is applied to its purchase bill in order, re-reading the bill through the
			// transaction each time. Example: RemainClearAmount 800 with an item of 800 leaves 0,
			// and the bill becomes FULLEND.
			if(PaymentItemList!=null)
			{
				foreach(FNC_PaymentItem PaymentItem in PaymentItemList)
				{
					//更新采购入库单金额
					PCS_Bill Bill=new PCS_Bill();
					Bill.BillID=PaymentItem.BillID;
					wrtn=Bill.x.SelectByIdentity(transactionWork);
					if(wrtn.IsUnSuccess())
					{
						return rtn.ReturnError(wrtn,"查询采购入库单失败");
					}

					// Paying more than a bill's outstanding amount fails the whole call. Example:
					// 900 against 800 outstanding returns the two amounts formatted to two
					// decimals.
					if(PaymentItem.Amount>Bill.RemainClearAmount)
					{
						string strErr=string.Format("付款金额[{0:F2}]大于采购入库单未付金额[{1:F2}]",PaymentItem.Amount,Bill.RemainClearAmount);
						return rtn.ReturnError(strErr);
					}
					// The item amount moves from RemainClearAmount to OtherClearAmount.
					// CancelPayment applies the opposite adjustment.
					Bill.RemainClearAmount -=PaymentItem.Amount;
					Bill.OtherClearAmount +=PaymentItem.Amount;
					if(Bill.RemainClearAmount==0)
					{
						Bill.Status=LeopardConstant.BILL_STATUS_FULLEND;
					}
					wrtn=Bill.x.UpdateByIdentity(transactionWork);
					if(wrtn.IsUnSuccess())
					{
						return rtn.ReturnError(wrtn,"更新采购入库单金额失败");
					}
				}
			}

			//更新账户金额
			CRM_AccountChange am=new CRM_AccountChange();
			// The CRM change is keyed by the payment voucher type and PaymentNo, which
			// CancelPayment uses to reverse it. ChangeCategory and ChangeType here are set as
			// literal 2.
			am.AssoVoucherType=LeopardConstant.VOUCHER_TYPE_PAYMENT;
			am.AssoVoucherNo=Payment.PaymentNo;
			am.AccountID=Payment.AccountID;
			am.ChangeCategory=2;
			am.ChangeType=2;
			// The header Amount is posted whatever the items sum to, and it is posted even when
			// there are no items.
			am.ChangeAmount=Payment.Amount;
			am.EmployeeID=Payment.EmployeeID;
			am.OperatorID=Payment.OperatorID;
			wrtn=SolroTiaFactory.GetCRMImpl().SubmitAccountChange(transactionWork,am);
			if(wrtn.IsUnSuccess())
			{
				return rtn.ReturnError(wrtn,"提交账户变动失败");
			}

			//更新财务账户账户金额
			FNC_FinanceAccountChange ca=new FNC_FinanceAccountChange();
			ca.AssoVoucherType=LeopardConstant.VOUCHER_TYPE_PAYMENT;
			ca.AssoVoucherNo=Payment.PaymentNo;
			ca.FinanceAccountID=Payment.FinanceAccountID;
			// The finance account change uses ChangeType 2, where the receipt posting uses 1, with
			// the same amount and voucher key as the CRM change.
			ca.ChangeType=2;
			ca.ChangeAmount=Payment.Amount;
			ca.EmployeeID=Payment.EmployeeID;
			ca.OperatorID=Payment.OperatorID;
			wrtn=SolroTiaFactory.GetSolroTiaFinanceImpl().SubmitFinanceAccountChange(transactionWork,ca);
			if(wrtn.IsUnSuccess())
			{
				return rtn.ReturnError(wrtn,"提交财务账务变动失败");
			}

			return rtn.ReturnSuccess();
		}
		/// <summary>
		/// 撤销付款单
		/// </summary>
		/// <param name="PaymentID">付款单ID</param>
		/// <returns>影响记录数为1表示成功，错误信息列表中可能含有一个或多个错误信息</returns>
		public LeopardReturn CancelPayment(int PaymentID)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("PaymentID",PaymentID);
				return lr.Call();
			}
			else
			{
				LeopardReturn rtn=new LeopardReturn();
				TransactionWork transactionWork=DatabaseFactory.GetCurrent().GetTransactionWork();
				// The result is bound to the transaction before it begins, and every exit returns
				// through wrtn, so all reversals share one transaction.
				LeopardReturn wrtn=new LeopardReturn(transactionWork);
				transactionWork.BeginTransition();
				//查询付款单
				FNC_Payment Payment=new FNC_Payment();
				Payment.PaymentID=PaymentID;
				rtn=Payment.x.SelectByIdentity(transactionWork);
				if(rtn.IsUnSuccess())
				{
					return wrtn.ReturnError(rtn,"查询付款单失败");
				}

				// Only EFFECTIVE or FULLEND payments, the ones that were settled, can be
				// cancelled.
				if(Payment.Status!=LeopardConstant.BILL_STATUS_EFFECTIVE && Payment.Status!=LeopardConstant.BILL_STATUS_FULLEND)
				{
					return wrtn.ReturnError("付款单不是有效状态");
				}

				EntityQueryer eq=new EntityQueryer("FNC_PaymentItem");
				eq.AddFilter("PaymentID",PaymentID);
				rtn=eq.Query(transactionWork);
				if(rtn.IsUnSuccess())
				{
					return wrtn.ReturnError(rtn,"查询付款单明细失败");
				}

				// Each stored item is added back to its purchase bill's remainder and taken off
				// OtherClearAmount. Example: remainder 0 and a 800 item gives 800, and a FULLEND
				// bill returns to EFFECTIVE.
				foreach(FNC_PaymentItem PaymentItem in eq.EntityList)
				{
					//更新采购入库单金额
					PCS_Bill Bill=new PCS_Bill();
					Bill.BillID=PaymentItem.BillID;
					rtn=Bill.x.SelectByIdentity(transactionWork);
					if(rtn.IsUnSuccess())
					{
						return wrtn.ReturnError(rtn,"采购入库单管理失败");
					}

					Bill.RemainClearAmount +=PaymentItem.Amount;
					Bill.OtherClearAmount -=PaymentItem.Amount;
					if(Bill.Status==LeopardConstant.BILL_STATUS_FULLEND)
					{
						Bill.Status=LeopardConstant.BILL_STATUS_EFFECTIVE;
					}

					rtn=Bill.x.UpdateByIdentity(transactionWork);
					if(rtn.IsUnSuccess())
					{
						return wrtn.ReturnError(rtn,"更新采购入库单金额失败");
					}
				}

				// The payment is marked CANCEL after every bill is restored, before the two
				// account reversals.
				Payment.Status=LeopardConstant.BILL_STATUS_CANCEL;
				rtn=Payment.x.UpdateByIdentity(transactionWork);
				if(rtn.IsUnSuccess())
				{
					return wrtn.ReturnError(rtn,"更新付款单状态失败");
				}

				//减少账户金额
				rtn=SolroTiaFactory.GetCRMImpl().CancelAccountChange(transactionWork,LeopardConstant.VOUCHER_TYPE_PAYMENT,Payment.PaymentNo);
				// The CRM change is reversed by the payment voucher type and PaymentNo posted in
				// FinishPayment.
				if(rtn.IsUnSuccess())
				{
					return wrtn.ReturnError(rtn,"撤销账户变动失败");
				}

				//减少账户金额
				rtn=SolroTiaFactory.GetSolroTiaFinanceImpl().CancelFinanceAccountChange(transactionWork,LeopardConstant.VOUCHER_TYPE_PAYMENT,Payment.PaymentNo);
				// The finance account change is reversed by the same voucher key.
				if(rtn.IsUnSuccess())
				{
					return wrtn.ReturnError(rtn,"撤销财务账户变动失败");
				}

				return wrtn.ReturnSuccess();
			}
		}
		/// <summary>
		/// 查询付款单统计结果
		/// </summary>
		/// <param name="PaymentID">付款单ID(为0或者负值表示不按付款单ID查询)</param>
		/// <param name="PaymentNo">付款单号(为空表示不按付款单号查询)</param>
		/// <param name="BranchID">机构ID(为0或者负值表示不按机构ID查询)</param>
		/// <param name="AccountID">客户ID(为0或者负值表示不按供应商ID查询)</param>
		/// <param name="FinanceAccountID">财务账户ID(为0或者负值表示不按财务账户ID查询)</param>
		/// <param name="EmployeeID">经办人ID(为0或者负值表示不按经办人ID查询)</param>
		/// <param name="FromDate">从付款单日期(为空表示不按从付款单日期查询,格式yyyy-MM-dd)</param>
		/// <param name="ToDate">到付款单日期(为空表示不按到付款单日期查询,格式yyyy-MM-dd)</param>
		/// <param name="Status">状态(为0或者负值表示不按状态查询 ,1暂存,6有效,2作废)</param>
		/// <returns>影响记录数为1表示成功，错误信息列表中可能含有一个或多个错误信息</returns>
		public LeopardReturn QueryPaymentSummary(int PaymentID,string PaymentNo,int BranchID,int AccountID,int FinanceAccountID,int EmployeeID,string FromDate,string ToDate,int Status)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("PaymentID",PaymentID);
				lr.AddNonRefRequestField("PaymentNo",PaymentNo);
				lr.AddNonRefRequestField("BranchID",BranchID);
				lr.AddNonRefRequestField("AccountID",AccountID);
				lr.AddNonRefRequestField("FinanceAccountID",FinanceAccountID);
				lr.AddNonRefRequestField("EmployeeID",EmployeeID);
				lr.AddNonRefRequestField("FromDate",FromDate);
				lr.AddNonRefRequestField("ToDate",ToDate);
				lr.AddNonRefRequestField("Status",Status);
				return lr.Call();
			}
			else
			{
				// Every filter is stored in the parameter table. Only those that pass their test
				// below appear in the where clause.
				Hashtable conds=new Hashtable();
				conds["DomainID"]=LeopardFactory.GetDomainID();
				conds["PaymentID"]=PaymentID;
				// A non-empty number matches as a substring: P9 becomes %P9%.
				conds["PaymentNo"]="%"+PaymentNo+"%";
				conds["BranchID"]=BranchID;
				conds["AccountID"]=AccountID;
				conds["FinanceAccountID"]=FinanceAccountID;
				conds["EmployeeID"]=EmployeeID;
				conds["FromDate"]=FromDate;
				conds["ToDate"]=ToDate;
				conds["Status"]=Status;

				// Positive numbers and non-empty strings add clauses, and the dates are compared
				// with PaymentDate. This must stay in step with QueryPaymentList so the count
				// matches the pages.
				string wherestr=" a.DomainID=@DomainID ";
				if(PaymentID >0) wherestr = wherestr + " and a.PaymentID=@PaymentID";
				if(!string.IsNullOrEmpty(PaymentNo)) wherestr= wherestr +" and a.PaymentNo like @PaymentNo";
				if(AccountID>0) wherestr = wherestr + " and a.AccountID=@AccountID";
				if(FinanceAccountID >0) wherestr = wherestr +" and a.FinanceAccountID=@FinanceAccountID";
				if(EmployeeID>0) wherestr = wherestr +" and a.EmployeeID=@EmployeeID";
				if(!string.IsNullOrEmpty(FromDate)) wherestr = wherestr +" and a.PaymentDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate)) wherestr = wherestr +" and a.PaymentDate<=@ToDate";
				if(Status>0) wherestr = wherestr +" and a.Status=@Status";
				if(BranchID>0) wherestr= wherestr +" and a.BranchID=@BranchID ";

				SolroTiaUserContext gc=SolroTiaFactory.GetSolroTiaUserContext();
				// The branch fragment for the user's branch refers to alias h, which the count
				// query supplies by joining BSC_Branch.
				if(null!=gc)wherestr = wherestr +  SolroTiaFactory.GetBranchCache().GetFilterSql(gc.Branch.BranchID,"h");

				// Returns the number of payments matching the filters, as TotalCount.
				string sql="select count(*) as TotalCount from FNC_Payment a " + 
					" left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " + 
					" where "+wherestr;

				return DatabaseFactory.GetCurrent().ExecuteMultiScalar(sql,conds);
			}	
		}
		/// <summary>
		/// 查询付款单 
		/// </summary>
		/// <param name="PaymentID">付款单ID(为0或者负值表示不按付款单ID查询)</param>
		/// <param name="PaymentNo">付款单号(为空表示不按付款单号查询)</param>
		/// <param name="BranchID">机构ID(为0或者负值表示不按机构ID查询)</param>
		/// <param name="AccountID">客户ID(为0或者负值表示不按供应商ID查询)</param>
		/// <param name="FinanceAccountID">财务账户ID(为0或者负值表示不按财务账户ID查询)</param>
		/// <param name="EmployeeID">经办人ID(为0或者负值表示不按经办人ID查询)</param>
		/// <param name="FromDate">从付款单日期(为空表示不按从付款单日期查询,格式yyyy-MM-dd)</param>
		/// <param name="ToDate">到付款单日期(为空表示不按到付款单日期查询,格式yyyy-MM-dd)</param>
		/// <param name="Status">状态(为0或者负值表示不按状态查询 ,1暂存,3待审核,6有效,2作废)</param>
		/// <param name="StartIndex">翻页起始位置(为0或者负值表示不翻页)</param>
		/// <param name="MaxCount">每页最大记录数(为0或者负值表示最大记录数不限制,等同于不翻页。)</param>
		/// <returns>影响记录数为1表示成功，错误信息列表中可能含有一个或多个错误信息</returns>
		public LeopardReturn QueryPaymentList(int PaymentID,string PaymentNo,int BranchID,int AccountID,int FinanceAccountID,int EmployeeID,string FromDate,string ToDate,int Status,int StartIndex,int MaxCount)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("PaymentID",PaymentID);
				lr.AddNonRefRequestField("PaymentNo",PaymentNo);
				lr.AddNonRefRequestField("BranchID",BranchID);
				lr.AddNonRefRequestField("AccountID",AccountID);
				lr.AddNonRefRequestField("FinanceAccountID",FinanceAccountID);
				lr.AddNonRefRequestField("EmployeeID",EmployeeID);
				lr.AddNonRefRequestField("FromDate",FromDate);
				lr.AddNonRefRequestField("ToDate",ToDate);
				lr.AddNonRefRequestField("StartIndex",StartIndex);
				lr.AddNonRefRequestField("MaxCount",MaxCount);
				lr.AddNonRefRequestField("Status",Status);
				return lr.Call();
			}
			else
			{
				Hashtable conds=new Hashtable();
				conds["DomainID"]=LeopardFactory.GetDomainID();
				conds["PaymentID"]=PaymentID;
				conds["PaymentNo"]="%"+PaymentNo+"%";
				conds["BranchID"]=BranchID;
				conds["AccountID"]=AccountID;
				conds["FinanceAccountID"]=FinanceAccountID;
				conds["EmployeeID"]=EmployeeID;
				conds["FromDate"]=FromDate;
				conds["ToDate"]=ToDate;
				conds["Status"]=Status;

				// The filter rules are identical to QueryPaymentSummary.
				string wherestr=" a.DomainID=@DomainID ";
				if(PaymentID >0) wherestr = wherestr + " and a.PaymentID=@PaymentID";
				if(!string.IsNullOrEmpty(PaymentNo)) wherestr= wherestr +" and a.PaymentNo like @PaymentNo";
				if(AccountID>0) wherestr = wherestr + " and a.AccountID=@AccountID";
				if(FinanceAccountID >0) wherestr = wherestr +" and a.FinanceAccountID=@FinanceAccountID";
				if(EmployeeID>0) wherestr = wherestr +" and a.EmployeeID=@EmployeeID";
				if(!string.IsNullOrEmpty(FromDate)) wherestr = wherestr +" and a.PaymentDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate)) wherestr = wherestr +" and a.PaymentDate<=@ToDate";
				if(Status>0) wherestr = wherestr +" and a.Status=@Status";
				if(BranchID>0) wherestr= wherestr +" and a.BranchID=@BranchID ";

				SolroTiaUserContext gc=SolroTiaFactory.GetSolroTiaUserContext();
				if(null!=gc)wherestr = wherestr +  SolroTiaFactory.GetBranchCache().GetFilterSql(gc.Branch.BranchID,"h");

				// The where clause goes in through placeholder {0:S}. Since the argument is a
				// string, the S specifier has no effect and the text is inserted as it is.
				string sql="select a.*,b.AccountName,c.FinanceAccountName,d.DepartmentName,e.EmployeeName,f.OperatorName,h.BranchName from FNC_Payment a " + 
					" left join CRM_Account b on a.DomainID=b.DomainID and a.AccountID=b.AccountID " + 
					" left join FNC_FinanceAccount c on a.DomainID=c.DomainID and a.FinanceAccountID=c.FinanceAccountID " + 
					" left join BSC_Department d on a.DomainID=d.DomainID and a.DepartmentID=d.DepartmentID " + 
					" left join BSC_Employee e on a.DomainID=e.DomainID and a.EmployeeID=e.EmployeeID " + 
					" left join LPD_Operator f on a.DomainID=f.DomainID and a.OperatorID=f.OperatorID " + 
                    " left join BSC_Branch h on a.DomainID=h.DomainID and a.BranchID=h.BranchID " + 
					" where {0:S} order by CreateTime desc";
				sql=string.Format(sql,wherestr);

				// Newest payments come first by CreateTime, and StartIndex and MaxCount choose the
				// page as in QueryReceiptList.
				return DatabaseFactory.GetCurrent().GetDataTable(sql,conds,StartIndex,MaxCount);
			}
		}
		/// <summary>
		/// 按付款单号查询明细
		/// </summary>	
		/// <param name="PaymentID">付款单ID</param>
		/// <returns>影响记录数为1表示成功，错误信息列表中可能含有一个或多个错误信息</returns>
		public LeopardReturn QueryPaymentItemList(int PaymentID)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("PaymentID",PaymentID);
				return lr.Call();
			}
			else
			{
				// The same join as QueryReceiptItemList, but against PCS_Bill and without the
				// derived PayedAmount column. The raw clear amounts are returned for the caller.
				string sql="select a.*,b.PaymentNo,c.BillNo,c.BillDate,c.BillType,c.BillAmount,c.ImprestAmount,c.ReductionAmount,c.OtherClearAmount," +
					"c.RemainClearAmount " +
					" from FNC_PaymentItem a " + 
					" left join FNC_Payment b on a.DomainID=b.DomainID and a.PaymentID=b.PaymentID " + 
					" left join PCS_Bill c on a.DomainID=c.DomainID and a.BillID=c.BillID " + 
					" where a.DomainID={0:D} and a.PaymentID={1:D} order by c.BillNo";
				sql=string.Format(sql,LeopardFactory.GetDomainID(),PaymentID);
				return DatabaseFactory.GetCurrent().GetDataTable(sql);
			}
		}
		#endregion

		#region 统计报表
		/// <summary>
		/// 查询客户对账单记录数
		/// </summary>
		/// <param name="CustomerID">客户ID</param>
		/// <param name="FromDate">从开始日期(格式yyyy-MM-DD)</param>
		/// <param name="ToDate">到结束日期(格式yyyy-MM-DD)</param>
		/// <returns>查询结果</returns>
		public LeopardReturn QueryCustomerCheckCount(int CustomerID,string FromDate,string ToDate)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("CustomerID",CustomerID);
				lr.AddNonRefRequestField("FromDate",FromDate);
				lr.AddNonRefRequestField("ToDate",ToDate);
				return lr.Call();
			}
			else
			{
				// Both dates are always used in the where clause, so this count and its report
				// need a full range. The customer is matched on the bill's AccountID.
				Hashtable conds=new Hashtable();
				conds["DomainID"]=LeopardFactory.GetDomainID();
				conds["CustomerID"]=CustomerID;
				conds["FromDate"]=FromDate;
				conds["ToDate"]=ToDate;

				string sql;
				LeopardReturn rtn=new LeopardReturn();
				// Counts sales bill lines, not bills. A bill with three lines adds three. Only
				// bills in EFFECTIVE or FULLEND status count, so drafts, pending and cancelled
				// bills are left out. Because the where clause tests columns of b, item rows with
				// no matching bill drop out despite the left join.
				sql="select count(*) " +
					" from SLS_BillItem a "+
					" left join SLS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID " + 
					" where a.DomainID=@DomainID and b.AccountID=@CustomerID and b.BillDate>=@FromDate and b.BillDate<=@ToDate"+
					string.Format(" and b.Status in ({0:D},{1:D})",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND);

				// This is the total for the pages that QueryCustomerCheckReport returns with the
				// same filter.
				return DatabaseFactory.GetCurrent().ExecuteScalar(sql,conds);
			}
		}
		/// <summary>
		/// 查询客户对账单
		/// </summary>
		/// <param name="CustomerID">客户ID</param>
		/// <param name="FromDate">从开始日期(格式yyyy-MM-DD)</param>
		/// <param name="ToDate">到结束日期(格式yyyy-MM-DD)</param>
		/// <param name="StartIndex">翻页起始位置(为0或者负值表示不翻页)</param>
		/// <param name="MaxCount">每页最大记录数(为0或者负值表示最大记录数不限制,等同于不翻页。)</param>
		/// <returns>查询结果</returns>
		public LeopardReturn QueryCustomerCheckReport(int CustomerID,string FromDate,string ToDate,int StartIndex,int MaxCount)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("CustomerID",CustomerID);
				lr.AddNonRefRequestField("FromDate",FromDate);
				lr.AddNonRefRequestField("ToDate",ToDate);
				lr.AddNonRefRequestField("StartIndex",StartIndex);
				lr.AddNonRefRequestField("MaxCount",MaxCount);
				return lr.Call();
			}
			else
			{
				Hashtable conds=new Hashtable();
				conds["DomainID"]=LeopardFactory.GetDomainID();
				conds["CustomerID"]=CustomerID;
				conds["FromDate"]=FromDate;
				conds["ToDate"]=ToDate;

				string sql;
				LeopardReturn rtn=new LeopardReturn();
				// Each sales bill line is listed with its bill number and date and the product's
				// number, name, unit and spec text. Lines are ordered by BillDate then BillTime.
				sql="select a.*,b.BillNo,b.BillDate,c.ProductNo,c.ProductName,c.ProductUnit,d.ProductSpecText " +
					" from SLS_BillItem a "+
					" left join SLS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID "+
					" left join BSC_Product c on a.DomainID=c.DomainID and a.ProductID=c.ProductID " +
					" left join BSC_ProductSpec d on a.DomainID=d.DomainID and a.ProductSpecID=d.ProductSpecID " +
					" where a.DomainID=@DomainID and b.AccountID=@CustomerID and b.BillDate>=@FromDate and b.BillDate<=@ToDate"+
					string.Format(" and b.Status in ({0:D},{1:D})",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND)+
					" order by b.BillDate,b.BillTime";

				// The same where clause as QueryCustomerCheckCount, so the count and the pages
				// agree.
				return DatabaseFactory.GetCurrent().GetDataTable(sql,conds,StartIndex,MaxCount);
			}
		}
		/// <summary>
		/// 查询供应商对账单记录数
		/// </summary>
		/// <param name="ProviderID">供应商ID</param>
		/// <param name="FromDate">从开始日期(格式yyyy-MM-DD)</param>
		/// <param name="ToDate">到结束日期(格式yyyy-MM-DD)</param>
		/// <returns>查询结果</returns>
		public LeopardReturn QueryProviderCheckCount(int ProviderID,string FromDate,string ToDate)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("ProviderID",ProviderID);
				lr.AddNonRefRequestField("FromDate",FromDate);
				lr.AddNonRefRequestField("ToDate",ToDate);
				return lr.Call();
			}
			else
			{
				Hashtable conds=new Hashtable();
				conds["DomainID"]=LeopardFactory.GetDomainID();
				conds["ProviderID"]=ProviderID;
				conds["FromDate"]=FromDate;
				conds["ToDate"]=ToDate;

				string sql;
				LeopardReturn rtn=new LeopardReturn();
				// Counts purchase bill lines of settled-status bills for one provider within the
				// required date range, mirroring the customer version on PCS tables.
				sql="select count(*) " +
					" from PCS_BillItem a "+
					" left join PCS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID " + 
					" where a.DomainID=@DomainID and b.AccountID=@ProviderID and b.BillDate>=@FromDate and b.BillDate<=@ToDate"+
					string.Format(" and b.Status in ({0:D},{1:D})",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND);

				return DatabaseFactory.GetCurrent().ExecuteScalar(sql,conds);
			}
		}
		/// <summary>
		/// 查询供应商对账单
		/// </summary>
		/// <param name="ProviderID">供应商ID</param>
		/// <param name="FromDate">从开始日期(格式yyyy-MM-DD)</param>
		/// <param name="ToDate">到结束日期(格式yyyy-MM-DD)</param>
		/// <param name="StartIndex">翻页起始位置(为0或者负值表示不翻页)</param>
		/// <param name="MaxCount">每页最大记录数(为0或者负值表示最大记录数不限制,等同于不翻页。)</param>
		/// <returns>查询结果</returns>
		public LeopardReturn QueryProviderCheckReport(int ProviderID,string FromDate,string ToDate,int StartIndex,int MaxCount)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("ProviderID",ProviderID);
				lr.AddNonRefRequestField("FromDate",FromDate);
				lr.AddNonRefRequestField("ToDate",ToDate);
				lr.AddNonRefRequestField("StartIndex",StartIndex);
				lr.AddNonRefRequestField("MaxCount",MaxCount);
				return lr.Call();
			}
			else
			{
				Hashtable conds=new Hashtable();
				conds["DomainID"]=LeopardFactory.GetDomainID();
				conds["ProviderID"]=ProviderID;
				conds["FromDate"]=FromDate;
				conds["ToDate"]=ToDate;

				string sql;
				LeopardReturn rtn=new LeopardReturn();
				// Lists the purchase lines behind that count, with product details, ordered by
				// bill date and time.
				sql="select a.*,b.BillNo,b.BillDate,c.ProductNo,c.ProductName,c.ProductUnit,d.ProductSpecText " +
					" from PCS_BillItem a "+
					" left join PCS_Bill b on a.DomainID=b.DomainID and a.BillID=b.BillID "+
					" left join BSC_Product c on a.DomainID=c.DomainID and a.ProductID=c.ProductID " +
					" left join BSC_ProductSpec d on a.DomainID=d.DomainID and a.ProductSpecID=d.ProductSpecID " +
					" where a.DomainID=@DomainID and b.AccountID=@ProviderID and b.BillDate>=@FromDate and b.BillDate<=@ToDate"+
					string.Format(" and b.Status in ({0:D},{1:D})",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND)+
					" order by b.BillDate,b.BillTime";

				return DatabaseFactory.GetCurrent().GetDataTable(sql,conds,StartIndex,MaxCount);
			}
		}
		/// <summary>
		/// 查询客商往来账记录数
		/// </summary>
		/// <param name="ProviderID">供应商ID(小于等于0为所有客商)</param>
		/// <param name="FromDate">从开始日期(格式yyyy-MM-DD)(为空表示从最早时间开始)</param>
		/// <param name="ToDate">到结束日期(格式yyyy-MM-DD)(为空表示从最晚时间结束)</param>
		/// <returns>查询结果</returns>
		public LeopardReturn QueryPayableAccountCount(int ProviderID,string FromDate,string ToDate)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("ProviderID",ProviderID);
				lr.AddNonRefRequestField("FromDate",FromDate);
				lr.AddNonRefRequestField("ToDate",ToDate);
				return lr.Call();
			}
			else
			{
				Hashtable conds=new Hashtable();
				conds["DomainID"]=LeopardFactory.GetDomainID();
				conds["ProviderID"]=ProviderID;
				conds["FromDate"]=FromDate;
				conds["ToDate"]=ToDate;

				string sheet1, sheet2;
				// The bill side filters PCS_Bill on BillDate, and the payment side filters
				// FNC_Payment on PaymentDate. Both keep only EFFECTIVE or FULLEND rows. ProviderID
				// of zero or less, or empty dates, drop the matching clause.
				sheet1=" a.DomainID=@DomainID ";			
				sheet1 = sheet1 + string.Format(" and a.Status in ({0:D},{1:D})",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND);
				if(ProviderID>0) sheet1 = sheet1 + " and a.AccountID=@ProviderID" ;
				if(!string.IsNullOrEmpty(FromDate)) sheet1 = sheet1 +" and a.BillDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate))sheet1 = sheet1 +" and a.BillDate<=@ToDate";

				sheet2=" b.DomainID=@DomainID";
				sheet2 = sheet2 + string.Format(" and b.Status in ({0:D},{1:D})",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND);
				if(ProviderID>0) sheet2 = sheet2 + " and b.AccountID=@ProviderID";
				if(!string.IsNullOrEmpty(FromDate)) sheet2 = sheet2 +" and b.PaymentDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate))sheet2 = sheet2 +" and b.PaymentDate<=@ToDate";		

				// The inner union all stacks bill rows and payment rows, then groups them per
				// provider, so the count is the number of providers, not documents. union all
				// keeps identical rows, which the sums need.
				string sql="select count(*) from  " + 
					" (select c.ProviderID,sum(c.BillAmount) as TotalBillAmount,sum(c.PayedAmount) as TotalPayedAmount,sum(c.ReductionAmount) as TotalReductionAmount,sum(c.RemainClearAmount) as TotalRemainClearAmount from " + 
					"       (select a.AccountID as ProviderID,a.BillAmount,(ImprestAmount+CashPayAmount+OtherClearAmount) as PayedAmount,ReductionAmount,RemainClearAmount from PCS_Bill a where " +
					sheet1 + 
					"       union all "+ 
					"       select b.AccountID as ProviderID,0 as BillAmount,b.Balance as PayedAmount,0 as ReductionAmount, (0-b.Balance) as RemainClearAmount from FNC_Payment b where " + 
					sheet2+ 
					" ) c group by c.ProviderID "+
					"   ) d ";

				// This provider count pairs with the paged QueryPayableAccountReport.
				return DatabaseFactory.GetCurrent().ExecuteScalar(sql,conds);
			}
		}
		/// <summary>
		/// 查询客商往来账
		/// </summary>
		/// <param name="ProviderID">供应商ID(小于等于0为所有客商)</param>
		/// <param name="FromDate">从开始日期(格式yyyy-MM-DD)(为空表示从最早时间开始)</param>
		/// <param name="ToDate">到结束日期(格式yyyy-MM-DD)(为空表示从最晚时间结束)</param>
		/// <param name="StartIndex">翻页起始位置(为0或者负值表示不翻页)</param>
		/// <param name="MaxCount">每页最大记录数(为0或者负值表示最大记录数不限制,等同于不翻页。)</param>
		/// <returns>查询结果</returns>
		public LeopardReturn QueryPayableAccountReport(int ProviderID,string FromDate,string ToDate,int StartIndex,int MaxCount)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("ProviderID",ProviderID);
				lr.AddNonRefRequestField("FromDate",FromDate);
				lr.AddNonRefRequestField("ToDate",ToDate);
				lr.AddNonRefRequestField("StartIndex",StartIndex);
				lr.AddNonRefRequestField("MaxCount",MaxCount);
				return lr.Call();
			}
			else
			{
				Hashtable conds=new Hashtable();
				conds["DomainID"]=LeopardFactory.GetDomainID();
				conds["ProviderID"]=ProviderID;
				conds["FromDate"]=FromDate;
				conds["ToDate"]=ToDate;

				// The filters are built the same way as in QueryPayableAccountCount, so the report
				// rows match that count.
				string sheet1, sheet2;
				sheet1=" a.DomainID=@DomainID ";			
				sheet1 = sheet1 + string.Format(" and a.Status in ({0:D},{1:D})",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND);
				if(ProviderID>0) sheet1 = sheet1 + " and a.AccountID=@ProviderID" ;
				if(!string.IsNullOrEmpty(FromDate)) sheet1 = sheet1 +" and a.BillDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate))sheet1 = sheet1 +" and a.BillDate<=@ToDate";

				sheet2=" b.DomainID=@DomainID";
				sheet2 = sheet2 + string.Format(" and b.Status in ({0:D},{1:D})",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND);
				if(ProviderID>0) sheet2 = sheet2 + " and b.AccountID=@ProviderID";
				if(!string.IsNullOrEmpty(FromDate)) sheet2 = sheet2 +" and b.PaymentDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate))sheet2 = sheet2 +" and b.PaymentDate<=@ToDate";		

				// Bill rows give paid as ImprestAmount plus CashPayAmount plus OtherClearAmount.
				// Payment rows add their Balance as paid and subtract it from the remainder.
				// Example: bill 1000, paid 100+200+300, remainder 400, plus a payment Balance 50,
				// gives paid 650 and remainder 350.
				string sql="select d.*,e.AccountName as ProviderName from  " + 
					" (select c.ProviderID,sum(c.BillAmount) as TotalBillAmount,sum(c.PayedAmount) as TotalPayedAmount,sum(c.ReductionAmount) as TotalReductionAmount,sum(c.RemainClearAmount) as TotalRemainClearAmount from " + 
					"       (select a.AccountID as ProviderID,a.BillAmount,(ImprestAmount+CashPayAmount+OtherClearAmount) as PayedAmount,ReductionAmount,RemainClearAmount from PCS_Bill a where " +
					sheet1 + 
					"       union all "+ 
					"       select b.AccountID as ProviderID,0 as BillAmount,b.Balance as PayedAmount,0 as ReductionAmount, (0-b.Balance) as RemainClearAmount from FNC_Payment b where " + 
					sheet2+ 
					" ) c group by c.ProviderID "+
					"   ) d left join CRM_Account e on e.DomainID=@DomainID and d.ProviderID=e.AccountID";

				// The provider name comes from CRM_Account by a left join, so a provider with no
				// account row still appears with a null name.
				return DatabaseFactory.GetCurrent().GetDataTable(sql,conds,StartIndex,MaxCount);
			}
		}
		/// <summary>
		/// 查询客户往来账记录数
		/// </summary>
		/// <param name="CustomerID">客户ID(小于等于0为所有客户)</param>
		/// <param name="FromDate">从开始日期(格式yyyy-MM-DD)(为空表示从最早时间开始)</param>
		/// <param name="ToDate">到结束日期(格式yyyy-MM-DD)(为空表示从最晚时间结束)</param>
		/// <returns>查询结果</returns>
		public LeopardReturn QueryReceivableAccountCount(int CustomerID,string FromDate,string ToDate)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("CustomerID",CustomerID);
				lr.AddNonRefRequestField("FromDate",FromDate);
				lr.AddNonRefRequestField("ToDate",ToDate);
				return lr.Call();
			}
			else
			{
				Hashtable conds=new Hashtable();
				conds["DomainID"]=LeopardFactory.GetDomainID();
				conds["CustomerID"]=CustomerID;
				conds["FromDate"]=FromDate;
				conds["ToDate"]=ToDate;

				// The customer version of the running account reads SLS_Bill filtered on BillDate
				// and FNC_Receipt filtered on ReceiptDate, keeping only EFFECTIVE or FULLEND rows.
				string sheet1, sheet2;
				sheet1=" a.DomainID=@DomainID ";			

				sheet1 = sheet1 + string.Format(" and a.Status in ({0:D},{1:D}) ",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND);
				if(CustomerID>0) sheet1 = sheet1 + " and a.AccountID=@CustomerID";
				if(!string.IsNullOrEmpty(FromDate)) sheet1 = sheet1 +" and a.BillDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate)) sheet1 = sheet1 +" and a.BillDate<=@ToDate";

				sheet2=" b.DomainID=@DomainID";
				sheet2 = sheet2 + string.Format(" and b.Status in ({0:D},{1:D})",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND);
				if(CustomerID>0) sheet2 = sheet2 + " and b.AccountID=@CustomerID";
				if(!string.IsNullOrEmpty(FromDate)) sheet2 = sheet2 +" and b.ReceiptDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate))sheet2 = sheet2 +" and b.ReceiptDate<=@ToDate";		

				// Sales bills and receipts are stacked with union all and grouped per customer, so
				// the count is the number of customers with activity in the range.
				string sql="select count(*) from   " + 
					" (select c.CustomerID,sum(c.BillAmount) as TotalBillAmount,sum(c.RecvAmount) as TotalRecvAmount,sum(c.ReductionAmount) as TotalReductionAmount,sum(c.RemainClearAmount) as TotalRemainClearAmount from " + 
					"       (select a.AccountID as CustomerID,a.BillAmount,(ImprestAmount+CashPayAmount+OtherClearAmount) as RecvAmount,ReductionAmount,RemainClearAmount from SLS_Bill a where " +
					sheet1 + 
					"       union all "+ 
					"       select b.AccountID as CustomerID,0 as BillAmount,b.Balance as RecvAmount,0 as ReductionAmount, (0-b.Balance) as RemainClearAmount from FNC_Receipt b where " + 
					sheet2+ 
					" ) c group by c.CustomerID "+
					"   ) d";

				return DatabaseFactory.GetCurrent().ExecuteScalar(sql,conds);
			}
		}
		/// <summary>
		/// 查询客户往来账
		/// </summary>
		/// <param name="CustomerID">客户ID(小于等于0为所有客户)</param>
		/// <param name="FromDate">从开始日期(格式yyyy-MM-DD)(为空表示从最早时间开始)</param>
		/// <param name="ToDate">到结束日期(格式yyyy-MM-DD)(为空表示从最晚时间结束)</param>
		/// <param name="StartIndex">翻页起始位置(为0或者负值表示不翻页)</param>
		/// <param name="MaxCount">每页最大记录数(为0或者负值表示最大记录数不限制,等同于不翻页。)</param>
		/// <returns>查询结果</returns>
		public LeopardReturn QueryReceivableAccountReport(int CustomerID,string FromDate,string ToDate,int StartIndex,int MaxCount)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("CustomerID",CustomerID);
				lr.AddNonRefRequestField("FromDate",FromDate);
				lr.AddNonRefRequestField("ToDate",ToDate);
				lr.AddNonRefRequestField("StartIndex",StartIndex);
				lr.AddNonRefRequestField("MaxCount",MaxCount);
				return lr.Call();
			}
			else
			{
				Hashtable conds=new Hashtable();
				conds["DomainID"]=LeopardFactory.GetDomainID();
				conds["CustomerID"]=CustomerID;
				conds["FromDate"]=FromDate;
				conds["ToDate"]=ToDate;

				// The filters match QueryReceivableAccountCount exactly, which keeps the report
				// and its count aligned.
				string sheet1, sheet2;
				sheet1=" a.DomainID=@DomainID ";			
				sheet1 = sheet1 + string.Format(" and a.Status in ({0:D},{1:D}) ",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND);
				if(CustomerID>0) sheet1 = sheet1 + " and a.AccountID=@CustomerID";
				if(!string.IsNullOrEmpty(FromDate)) sheet1 = sheet1 +" and a.BillDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate)) sheet1 = sheet1 +" and a.BillDate<=@ToDate";

				sheet2=" b.DomainID=@DomainID";
				sheet2 = sheet2 + string.Format(" and b.Status in ({0:D},{1:D})",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND);
				if(CustomerID>0) sheet2 = sheet2 + " and b.AccountID=@CustomerID";
				if(!string.IsNullOrEmpty(FromDate)) sheet2 = sheet2 +" and b.ReceiptDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate))sheet2 = sheet2 +" and b.ReceiptDate<=@ToDate";		

				// Receipt rows add their Balance to TotalRecvAmount and subtract it from
				// TotalRemainClearAmount. Example: bill remainder 400 and receipt Balance 150 give
				// 250. The customer name comes from a left join on CRM_Account.
				string sql="select d.*,e.AccountName as CustomerName from  " + 
					" (select c.CustomerID,sum(c.BillAmount) as TotalBillAmount,sum(c.RecvAmount) as TotalRecvAmount,sum(c.ReductionAmount) as TotalReductionAmount,sum(c.RemainClearAmount) as TotalRemainClearAmount from " + 
					"       (select a.AccountID as CustomerID,a.BillAmount,(ImprestAmount+CashPayAmount+OtherClearAmount) as RecvAmount,ReductionAmount,RemainClearAmount from SLS_Bill a where " +
					sheet1 + 
					"       union all "+ 
					"       select b.AccountID as CustomerID,0 as BillAmount,b.Balance as RecvAmount,0 as ReductionAmount, (0-b.Balance) as RemainClearAmount from FNC_Receipt b where " + 
					sheet2+ 
					" ) c group by c.CustomerID "+
					"   ) d left join CRM_Account e on e.DomainID=@DomainID and d.CustomerID=e.AccountID";

				return DatabaseFactory.GetCurrent().GetDataTable(sql,conds,StartIndex,MaxCount);
			}
		}
		/// <summary>
		/// 查询客户往来明细记录数
		/// </summary>
		/// <param name="CustomerID">客户ID(小于等于0为所有客户)</param>
		/// <param name="FromDate">从开始日期(格式yyyy-MM-DD)(为空表示从最早时间开始)</param>
		/// <param name="ToDate">到结束日期(格式yyyy-MM-DD)(为空表示从最晚时间结束)</param>
		/// <returns>查询结果</returns>
		public LeopardReturn QueryCustomerAccountDealingCount(int CustomerID,string FromDate,string ToDate)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("CustomerID",CustomerID);
				lr.AddNonRefRequestField("FromDate",FromDate);
				lr.AddNonRefRequestField("ToDate",ToDate);
				return lr.Call();
			}
			else
			{
				Hashtable conds=new Hashtable();
				conds["DomainID"]=LeopardFactory.GetDomainID();
				conds["CustomerID"]=CustomerID;
				conds["FromDate"]=FromDate;
				conds["ToDate"]=ToDate;

				// This ledger uses the same filters as the receivable summary, but lists documents
				// instead of per-customer totals.
				string sheet1, sheet2;
				sheet1=" a.DomainID=@DomainID ";			

				sheet1 = sheet1 + string.Format(" and a.Status in ({0:D},{1:D}) ",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND);
				if(CustomerID>0) sheet1 = sheet1 + " and a.AccountID=@CustomerID";
				if(!string.IsNullOrEmpty(FromDate)) sheet1 = sheet1 +" and a.BillDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate)) sheet1 = sheet1 +" and a.BillDate<=@ToDate";

				sheet2=" b.DomainID=@DomainID";
				sheet2 = sheet2 + string.Format(" and b.Status in ({0:D},{1:D})",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND);
				if(CustomerID>0) sheet2 = sheet2 + " and b.AccountID=@CustomerID";
				if(!string.IsNullOrEmpty(FromDate)) sheet2 = sheet2 +" and b.ReceiptDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate))sheet2 = sheet2 +" and b.ReceiptDate<=@ToDate";		

				// Sales bills and receipts go into one list with a type label column. Receipts
				// contribute their Amount as the received figure and zero bill and remainder
				// amounts. Plain union drops exactly identical rows, and the outer count is taken
				// over what remains.
				string sql="select count(*) from  " + 
					" (       select a.AccountID as CustomerID,a.BillNo,a.BillDate,'销售出库' as BillType,a.BillAmount,(ImprestAmount+CashPayAmount+OtherClearAmount) as RecvAmount,a.ReductionAmount,a.RemainClearAmount,a.OperatorID,a.AuditorID,a.Remark "+
					" from SLS_Bill a where " +
					sheet1 + 
					"       union "+
					"       select b.AccountID as CustomerID,b.ReceiptNo as BillNo,b.ReceiptDate as BillDate,'客户收款' as BillType,0 as BillAmount,b.Amount as RecvAmount,0 as ReductionAmount,0 as RemainClearAmount,"+
					"         b.OperatorID,b.AuditorID,b.Remark "+
					"       from FNC_Receipt b where " + 
					sheet2+ 
					"   ) c";

				return DatabaseFactory.GetCurrent().ExecuteScalar(sql,conds);
			}
		}
		/// <summary>
		/// 查询客户往来明细
		/// </summary>
		/// <param name="CustomerID">客户ID(小于等于0为所有客户)</param>
		/// <param name="FromDate">从开始日期(格式yyyy-MM-DD)(为空表示从最早时间开始)</param>
		/// <param name="ToDate">到结束日期(格式yyyy-MM-DD)(为空表示从最晚时间结束)</param>
		/// <param name="StartIndex">翻页起始位置(为0或者负值表示不翻页)</param>
		/// <param name="MaxCount">每页最大记录数(为0或者负值表示最大记录数不限制,等同于不翻页。)</param>
		/// <returns>查询结果</returns>
		public LeopardReturn QueryCustomerAccountDealingList(int CustomerID,string FromDate,string ToDate,int StartIndex,int MaxCount)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("CustomerID",CustomerID);
				lr.AddNonRefRequestField("FromDate",FromDate);
				lr.AddNonRefRequestField("ToDate",ToDate);
				lr.AddNonRefRequestField("StartIndex",StartIndex);
				lr.AddNonRefRequestField("MaxCount",MaxCount);
				return lr.Call();
			}
			else
			{			
				Hashtable conds=new Hashtable();
				conds["DomainID"]=LeopardFactory.GetDomainID();
				conds["CustomerID"]=CustomerID;
				conds["FromDate"]=FromDate;
				conds["ToDate"]=ToDate;

				// The filters are identical to QueryCustomerAccountDealingCount.
				string sheet1, sheet2;
				sheet1=" a.DomainID=@DomainID ";			
				sheet1 = sheet1 + string.Format(" and a.Status in ({0:D},{1:D}) ",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND);
				if(CustomerID>0) sheet1 = sheet1 + " and a.AccountID=@CustomerID";
				if(!string.IsNullOrEmpty(FromDate)) sheet1 = sheet1 +" and a.BillDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate)) sheet1 = sheet1 +" and a.BillDate<=@ToDate";

				sheet2=" b.DomainID=@DomainID";
				sheet2 = sheet2 + string.Format(" and b.Status in ({0:D},{1:D})",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND);
				if(CustomerID>0) sheet2 = sheet2 + " and b.AccountID=@CustomerID";
				if(!string.IsNullOrEmpty(FromDate)) sheet2 = sheet2 +" and b.ReceiptDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate))sheet2 = sheet2 +" and b.ReceiptDate<=@ToDate";		

				// The inner union also carries BranchID so the branch name can be joined. The
				// outer left joins add the customer name, the operator name, and the auditor name
				// from a second join on LPD_Operator.
				string sql="select c.*,d.AccountName as CustomerName,e.OperatorName,f.OperatorName as AuditorName,h.BranchName from  "+
					" (       select a.AccountID as CustomerID,a.BillNo,a.BillDate,'销售出库' as BillType,a.BillAmount,(ImprestAmount+CashPayAmount+OtherClearAmount) as RecvAmount,a.ReductionAmount,a.RemainClearAmount,a.OperatorID,a.BranchID,a.AuditorID,a.Remark "+
					" from SLS_Bill a where " +
					sheet1 + 
					"       union "+
					"       select b.AccountID as CustomerID,b.ReceiptNo as BillNo,b.ReceiptDate as BillDate,'客户收款' as BillType,0 as BillAmount,b.Amount as RecvAmount,0 as ReductionAmount,0 as RemainClearAmount,"+
					"         b.OperatorID,b.BranchID,b.AuditorID,b.Remark "+
					"       from FNC_Receipt b where " + 
					sheet2+ 
					"   ) c left join CRM_Account d on d.DomainID=@DomainID and c.CustomerID=d.AccountID left join LPD_Operator e on e.DomainID=@DomainID and c.OperatorID=e.OperatorID left join LPD_Operator f on f.DomainID=@DomainID and c.AuditorID=f.OperatorID " +
					" left join BSC_Branch h on h.DomainID=@DomainID and c.BranchID=h.BranchID ";

				// StartIndex and MaxCount page the combined ledger.
				return DatabaseFactory.GetCurrent().GetDataTable(sql,conds,StartIndex,MaxCount);
			}
		}
		/// <summary>
		/// 查询供应商往来明细记录数
		/// </summary>
		/// <param name="ProviderID">供应商ID(小于等于0为所有供应商)</param>
		/// <param name="FromDate">从开始日期(格式yyyy-MM-DD)(为空表示从最早时间开始)</param>
		/// <param name="ToDate">到结束日期(格式yyyy-MM-DD)(为空表示从最晚时间结束)</param>
		/// <returns>查询结果</returns>
		public LeopardReturn QueryProviderAccountDealingCount(int ProviderID,string FromDate,string ToDate)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("ProviderID",ProviderID);
				lr.AddNonRefRequestField("FromDate",FromDate);
				lr.AddNonRefRequestField("ToDate",ToDate);
				return lr.Call();
			}
			else
			{
				Hashtable conds=new Hashtable();
				conds["DomainID"]=LeopardFactory.GetDomainID();
				conds["ProviderID"]=ProviderID;
				conds["FromDate"]=FromDate;
				conds["ToDate"]=ToDate;

				// The provider ledger filters PCS_Bill on BillDate and FNC_Payment on PaymentDate,
				// in EFFECTIVE or FULLEND status only.
				string sheet1, sheet2;
				sheet1=" a.DomainID=@DomainID ";			

				sheet1 = sheet1 + string.Format(" and a.Status in ({0:D},{1:D}) ",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND);
				if(ProviderID>0) sheet1 = sheet1 + " and a.AccountID=@ProviderID";
				if(!string.IsNullOrEmpty(FromDate)) sheet1 = sheet1 +" and a.BillDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate)) sheet1 = sheet1 +" and a.BillDate<=@ToDate";

				sheet2=" b.DomainID=@DomainID";
				sheet2 = sheet2 + string.Format(" and b.Status in ({0:D},{1:D})",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND);
				if(ProviderID>0) sheet2 = sheet2 + " and b.AccountID=@ProviderID";
				if(!string.IsNullOrEmpty(FromDate)) sheet2 = sheet2 +" and b.PaymentDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate))sheet2 = sheet2 +" and b.PaymentDate<=@ToDate";		

				// Purchase bills and payments go into one list. The payment Amount is reported in
				// the column named RecvAmount, the same column the bills use for their paid total,
				// so both sides line up under one name. The union drops identical rows before
				// counting.
				string sql="select count(*) from  " + 
					" (       select a.AccountID as ProviderID,a.BillNo,a.BillDate,'采购入库' as BillType,a.BillAmount,(ImprestAmount+CashPayAmount+OtherClearAmount) as RecvAmount,a.ReductionAmount,a.RemainClearAmount,a.OperatorID,a.AuditorID,a.Remark "+
					" from PCS_Bill a where " +
					sheet1 + 
					"       union "+
					"       select b.AccountID as ProviderID,b.PaymentNo as BillNo,b.PaymentDate as BillDate,'供应商付款' as BillType,0 as BillAmount,b.Amount as RecvAmount,0 as ReductionAmount, "+
					" 0 as RemainClearAmount,b.OperatorID,b.AuditorID,b.Remark "+
					"       from FNC_Payment b where " + 
					sheet2+ 
					"   ) c";

				return DatabaseFactory.GetCurrent().ExecuteScalar(sql,conds);
			}
		}
		/// <summary>
		/// 查询供应商往来明细
		/// </summary>
		/// <param name="ProviderID">供应商ID(小于等于0为所有供应商)</param>
		/// <param name="FromDate">从开始日期(格式yyyy-MM-DD)(为空表示从最早时间开始)</param>
		/// <param name="ToDate">到结束日期(格式yyyy-MM-DD)(为空表示从最晚时间结束)</param>
		/// <param name="StartIndex">翻页起始位置(为0或者负值表示不翻页)</param>
		/// <param name="MaxCount">每页最大记录数(为0或者负值表示最大记录数不限制,等同于不翻页。)</param>
		/// <returns>查询结果</returns>
		public LeopardReturn QueryProviderAccountDealingList(int ProviderID,string FromDate,string ToDate,int StartIndex,int MaxCount)
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				lr.AddNonRefRequestField("ProviderID",ProviderID);
				lr.AddNonRefRequestField("FromDate",FromDate);
				lr.AddNonRefRequestField("ToDate",ToDate);
				lr.AddNonRefRequestField("StartIndex",StartIndex);
				lr.AddNonRefRequestField("MaxCount",MaxCount);
				return lr.Call();
			}
			else
			{
				Hashtable conds=new Hashtable();
				conds["DomainID"]=LeopardFactory.GetDomainID();
				conds["ProviderID"]=ProviderID;
				conds["FromDate"]=FromDate;
				conds["ToDate"]=ToDate;

				// The filters are identical to QueryProviderAccountDealingCount, so the pages
				// match the count.
				string sheet1, sheet2;
				sheet1=" a.DomainID=@DomainID ";			
				sheet1 = sheet1 + string.Format(" and a.Status in ({0:D},{1:D}) ",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND);
				if(ProviderID>0) sheet1 = sheet1 + " and a.AccountID=@ProviderID";
				if(!string.IsNullOrEmpty(FromDate)) sheet1 = sheet1 +" and a.BillDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate)) sheet1 = sheet1 +" and a.BillDate<=@ToDate";

				sheet2=" b.DomainID=@DomainID";
				sheet2 = sheet2 + string.Format(" and b.Status in ({0:D},{1:D})",LeopardConstant.BILL_STATUS_EFFECTIVE,LeopardConstant.BILL_STATUS_FULLEND);
				if(ProviderID>0) sheet2 = sheet2 + " and b.AccountID=@ProviderID";
				if(!string.IsNullOrEmpty(FromDate)) sheet2 = sheet2 +" and b.PaymentDate>=@FromDate";
				if(!string.IsNullOrEmpty(ToDate))sheet2 = sheet2 +" and b.PaymentDate<=@ToDate";		

				// BranchID is carried through the union so the branch name can be joined, and the
				// operator and auditor names both come from LPD_Operator under different aliases.
				string sql="select c.*,d.AccountName as ProviderName,e.OperatorName,f.OperatorName as AuditorName,h.BranchName from  "+
					" (       select a.AccountID as ProviderID,a.BillNo,a.BillDate,'采购入库' as BillType,a.BillAmount,(ImprestAmount+CashPayAmount+OtherClearAmount) as RecvAmount,a.ReductionAmount,a.RemainClearAmount,a.BranchID,"+
					" a.OperatorID,a.AuditorID,a.Remark from PCS_Bill a where " +
					sheet1 + 
					"       union "+
					"       select b.AccountID as ProviderID,b.PaymentNo as BillNo,b.PaymentDate as BillDate,'供应商付款' as BillType,0 as BillAmount,b.Amount as RecvAmount,0 as ReductionAmount, "+
					" 0 as RemainClearAmount,b.BranchID,b.OperatorID,b.AuditorID,b.Remark "+
					"       from FNC_Payment b where " + 
					sheet2+ 
					"   ) c left join CRM_Account d on d.DomainID=@DomainID and c.ProviderID=d.AccountID left join LPD_Operator e on e.DomainID=@DomainID and c.OperatorID=e.OperatorID left join LPD_Operator f on f.DomainID=@DomainID and c.AuditorID=f.OperatorID " +
					" left join BSC_Branch h on h.DomainID=@DomainID and c.BranchID=h.BranchID ";

				return DatabaseFactory.GetCurrent().GetDataTable(sql,conds,StartIndex,MaxCount);
			}
		}


		/// <summary>
		/// Counts receipts and payments in the current domain that are waiting for audit (CONFIRM).
		/// Both numbers are returned on one result under the keys WaitAuditReceiptCount and
		/// WaitAuditPaymentCount. If the receipt count fails, the payment count is not run.
		/// </summary>
		public LeopardReturn QueryFinanceSummary()
		{
			if(LeopardConfigs.IsRemotingConnectMode)
			{
				LeopardRemotingRequest lr=new LeopardRemotingRequest(this);
				return lr.Call();
			}
			else
			{
				LeopardReturn val=new LeopardReturn();
				string sql;
				LeopardReturn rtn;
				sql=string.Format("select count(*) from FNC_Receipt where DomainID={0:D} and Status={1:D}",LeopardFactory.GetDomainID(),LeopardConstant.BILL_STATUS_CONFIRM);
				rtn=DatabaseFactory.GetCurrent().ExecuteScalar(sql);
				if(rtn.IsUnSuccess())
				{
					return val.ReturnError(rtn,"统计待审核收款单数量失败");
				}
				// The raw scalar from the count query is stored as it is, under a key the caller
				// reads by name.
				val.SetValue("WaitAuditReceiptCount",rtn.ReturnValue);

				sql=string.Format("select count(*) from FNC_Payment where DomainID={0:D} and Status={1:D}",LeopardFactory.GetDomainID(),LeopardConstant.BILL_STATUS_CONFIRM);
				rtn=DatabaseFactory.GetCurrent().ExecuteScalar(sql);
				if(rtn.IsUnSuccess())
				{
					return val.ReturnError(rtn,"统计待审核付款单数量失败");
				}
				// This is set only after the first count succeeded, so a success result always
				// carries both values.
				val.SetValue("WaitAuditPaymentCount",rtn.ReturnValue);

				return val.ReturnSuccess();
			}
		}
		#endregion
	}
}
