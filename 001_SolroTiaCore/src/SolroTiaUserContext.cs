/*
 * Builds and refreshes the data for a logged-in operator. Create loads the operator first, then
 * uses the IDs it holds to load the branch and the branch's warehouse. It then handles the current
 * work shift at a terminal of type 1, loads the employee and department, and loads role rights.
 * IsLogin is set only after all of these. Any failed required load returns at once. Later,
 * SyncContext reloads one entity by name, using the identity fields that Create filled in.
 */
using System;
using System.Windows.Forms;
using Leopard;
using Leopard.Cache;
using Leopard.Util;
using Leopard.Data;

namespace SolroTia.Core
{
	/// <summary>
    /// SolroTia软件用户上下文类
    /// 
    /// 说明：
    ///     1、在用户登录（LogIn）时，创建用户上下文
    ///     2、用户（如业务员、收银员等）的重要操作变化，需要及时反映到上下文类中。
    ///        采用同步方法SyncContext反映变化
	/// </summary>
    public class SolroTiaUserContext
	{
		/// <summary>
		/// 是否登录
		/// </summary>
		public bool IsLogin;

		/// <summary>
		/// 操作员资料实体
		/// </summary>
		public LPD_Operator Operator;

		/// <summary>
		/// 员工资料实体
		/// </summary>
        public BSC_Employee Employee;

		/// <summary>
		/// 部门资料实体
		/// </summary>
        public BSC_Department Department;

		/// <summary>
		/// 机构资料实体
		/// </summary>
        public BSC_Branch Branch;

		/// <summary>
		/// 仓库资料实体
		/// </summary>
        public BSC_Warehouse Warehouse;

        /// <summary>
        /// 工作班次实体
        /// </summary>
        public BSC_WorkTerm WorkTerm;


		public SolroTiaUserContext()
		{
			// Stays false until Create reaches its last step.
			this.IsLogin = false;
            this.Operator = new LPD_Operator();
            this.Employee = new BSC_Employee();
            this.Department = new BSC_Department();
            this.Branch = new BSC_Branch();
            this.Warehouse = new BSC_Warehouse();
            this.WorkTerm = new BSC_WorkTerm();
		}


        #region Create

		/// <summary>
		/// 构建用户资料
		/// </summary>
		public LeopardReturn Create(int DomainID, int OperatorID)
		{
            LeopardReturn rt = null;
            LeopardReturn Return = new LeopardReturn();

            //=====================
            //操作员信息
            //=====================
            this.Operator.DomainID = DomainID;
            this.Operator.OperatorID = OperatorID;

            // The operator must load first, because the branch, employee and role lookups all read
            // IDs from it.
            rt = this.Operator.x.SelectByIdentity();
            if (rt.IsUnSuccess())
                return Return.ReturnError(rt, "获取操作员信息失败");


			//=====================
			//操作员机构信息
			//=====================
            this.Branch.DomainID = DomainID;
            this.Branch.BranchID = this.Operator.BranchID;

            rt = this.Branch.x.SelectByIdentity();
            if (rt.IsUnSuccess())
                return Return.ReturnError(rt, "获取操作员机构信息失败");

			//=====================
			//登录者仓库信息
			//=====================
			if (this.Branch.WarehouseID > 0)
			{
                // Loaded only when the branch names a warehouse; otherwise Warehouse keeps its
                // default values.
                this.Warehouse.DomainID = DomainID;
                this.Warehouse.WarehouseID = this.Branch.WarehouseID;

                rt = this.Warehouse.x.SelectByIdentity();
                if (rt.IsUnSuccess())
                    return Return.ReturnError(rt, "获取登录者仓库信息失败");
			}

            //==================
            //工作班次信息
            //==================
            if (SolroTiaFactory.GetSolroTiaSoftwareContext().Terminal.TerminalType == 1)
            {
                //业务操作终端不存在
                if (SolroTiaFactory.GetSolroTiaSoftwareContext().Terminal.TerminalID == 0)
                {
                    // An unknown terminal is only reported; login goes on with no work term.
                    string strMsg = string.Format("终端[{0:S}]不存在\n不能操作零售销售！",
                        LeopardConfigs.TerminalCode);

                    if (LeopardConfigs.ApplicationType == EApplicationType.Show)
                    {
                        MessageBox.Show(strMsg);
                    }
                    else
                    {
                        LeopardLog.Info(strMsg);
                    }
                }
                //业务操作终端存在
                else
                {
                    // If this check does not succeed, the work-term step is skipped without an
                    // error.
                    rt = SolroTiaFactory.GetSolroTiaBasicImpl().ExistTerminalOperator(
                        SolroTiaFactory.GetSolroTiaSoftwareContext().Terminal.TerminalID,
                        this.Operator.OperatorID);
                    if (rt.IsSuccess())
                    {
                        // Fills this.WorkTerm in place when a current shift exists.
                        rt = SolroTiaFactory.GetSolroTiaBasicImpl().QueryCurrentWorkTerm(
                            SolroTiaFactory.GetSolroTiaSoftwareContext().Terminal.TerminalID,
                            this.WorkTerm);

                        //查询失败
                        if (rt.IsUnSuccess())
                        {
                            //没有找到记录
                            if (rt.ReturnCode.Equals("0001"))
                            {
                                //营业收银台
                                if (LeopardConfigs.ApplicationRole == EApplicationRole.CashCashier)
                                {
                                    // Only the cash-cashier role is offered to sign in. Declining,
                                    // or any other role, lets login go on without a work term.
                                    if (FormUtil.OpenConfirmWindow("当前班次不存在，是否签到？"))
                                    {
                                        this.WorkTerm.TerminalID = SolroTiaFactory.GetSolroTiaSoftwareContext().Terminal.TerminalID;
                                        this.WorkTerm.OperatorID = this.Operator.OperatorID;

                                        rt = SolroTiaFactory.GetSolroTiaBasicImpl().CreateWorkTerm(this.WorkTerm);
                                        if (rt.IsUnSuccess())
                                            return Return.ReturnError(rt, "新建工作班次失败");
                                    }
                                }
                            }
                            else
                            {
                                // Failures with other codes stop the login.
                                return Return.ReturnError(rt, "获取当前班次失败");
                            }
                        }
                    }
                }
            }
            

			//=====================
			//登录者员工信息
			//=====================
			if (this.Operator.EmployeeID > 0)
			{
                // The department is read only when the employee loads and names one.
                this.Employee.EmployeeID = this.Operator.EmployeeID;
                
                rt = this.Employee.x.SelectByIdentity();
                if (rt.IsUnSuccess())
                    return Return.ReturnError(rt, "获取登录者员工信息失败");
			
				//=====================
			    //登录者部门信息
			    //=====================
			    if (this.Employee.DepartmentID > 0)
			    {
                    this.Department.DepartmentID = this.Employee.DepartmentID;
                    rt = this.Department.x.SelectByIdentity();
                    if (rt.IsUnSuccess())
                        return Return.ReturnError(rt, "获取登录者部门信息失败");
                }
            }

            //==================
            //加载角色权限
            //==================
            rt = LeopardFactory.GetRoleRightCache().LoadCache(this.Operator.RoleCode);
            // Role rights load last, so a failure here still leaves the entities loaded but
            // IsLogin false.
            if(rt.IsUnSuccess())
                return Return.ReturnError(rt, "获取登录者角色权限失败");
            
			this.IsLogin = true;

            return Return.ReturnSuccess();
		}

        /// <summary>
        /// 检查当签人与操作员的情况
        /// </summary>
        public bool CheckOperatorForWorkTerm()
        {
            // True only when a work term with a positive ID exists and it was opened by this
            // operator.
            if ((this.WorkTerm.WorkTermID <= 0) || (this.WorkTerm.OperatorID != this.Operator.OperatorID))
                return false;

            return true;
        }

        #endregion


		#region 实体改变同步

		/// <summary>
		/// 同步来自客户端的上下文信息
		/// </summary>
		/// <param name="ContextCode">上下文标识</param>
		public LeopardReturn SyncContext(string ContextCode)
		{
            LeopardReturn rt = null;
            LeopardReturn Return = new LeopardReturn();

			// Codes are matched exactly, case included. An unrecognised code does nothing and
			// still returns success. Each reload uses the identity fields already set on that
			// entity.
			switch(ContextCode)
			{
				case "Operator":
					//更新操作员信息
					rt = this.Operator.x.SelectByIdentity();
                    if (rt.IsUnSuccess())
                        return Return.ReturnError(rt, "同步操作员信息失败");
					break;
				case "Employee":
                    //更新员工信息
                    rt = this.Employee.x.SelectByIdentity();
                    if (rt.IsUnSuccess())
                        return Return.ReturnError(rt, "同步员工信息失败");
					break;
				case "Department":
					//更新部门信息
                    rt = this.Department.x.SelectByIdentity();
                    if (rt.IsUnSuccess())
                        return Return.ReturnError(rt, "同步部门信息失败");
					break;
				case "Branch":
					//更新机构信息
                    rt = this.Branch.x.SelectByIdentity();
                    if (rt.IsUnSuccess())
                        return Return.ReturnError(rt, "同步机构信息失败");
					break;
				case "Warehouse":
					//更新仓库信息
                    rt = this.Warehouse.x.SelectByIdentity();
                    if (rt.IsUnSuccess())
                        return Return.ReturnError(rt, "同步仓库信息失败");
					break;
                case "WorkTerm":
                    //更新工作班次信息
                    rt = this.WorkTerm.x.SelectByIdentity();
                    if (rt.IsUnSuccess())
                        return Return.ReturnError(rt, "同步工作班次信息失败");
                    break;
			}

            return Return.ReturnSuccess();
		}

		#endregion
	}
}
