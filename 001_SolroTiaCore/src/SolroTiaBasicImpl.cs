/*
 * Service methods for the basic master data: login, warehouses, projects, branches, terminals and
 * their operators, departments, employees, work terms, product brands, unit groups and product
 * categories. Each public method without a TransactionWork parameter, apart from the constructor,
 * first checks LeopardConfigs.IsRemotingConnectMode. If it is set, the method packs its arguments
 * into a LeopardRemotingRequest and returns the result of Call. Otherwise it runs the work against
 * DatabaseFactory.GetCurrent() itself. The overloads that take a TransactionWork have no remote
 * branch; they run inside a transaction the caller has already begun, as SaveBranch, DeleteBranch,
 * SaveProductCategory and DeleteProductCategory do when they maintain their trees through the
 * full-path, IsLeaf and sibling-renumbering helpers.
 */
using System;
using System.Collections;
using System.Data.Common;
using System.Web;
using Leopard.Cache;
using Leopard.Data;
using Leopard.Remoting;
using Leopard.Util;

namespace SolroTia.Core
{
	/// <summary>
	/// SolroTiaImpl
	/// </summary>
	public class SolroTiaBasicImpl : LeopardRemotingService
	{
		/// <summary>
		/// The class has no fields, so the constructor sets nothing up. Each call depends only on
		/// its arguments, LeopardConfigs, the current database and the domain from
		/// LeopardFactory.GetDomainID().
		/// </summary>
		public SolroTiaBasicImpl ()
		{
		}

		/// <summary>
		/// 登录
		/// </summary>
        public LeopardReturn Login(SolroTiaLoginParameter Parameter)
		{
			// In remoting mode the whole parameter object is sent to the remote side and its
			// LeopardReturn is passed back unchanged. None of the local steps below run in this
			// process, including session or user-context creation.
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("Parameter",Parameter);
			return LeopardRequest.Call();}
			else{
			// TargetReturn is the result that goes back to the caller. Parameter is stored on it
			// first, then OperatorID and, outside Single role, SessionID. Return is reused for
			// each intermediate step, and its errors are wrapped into TargetReturn.
			LeopardReturn Return, TargetReturn = new LeopardReturn();
			TargetReturn.SetValue("Parameter",Parameter);
			// 获取操作员ID
			String SqlString;
			// Domain, operator number and password are matched with named parameters.
			// LoginPassword is compared exactly as supplied; this method does not transform it
			// before the query.
			SqlString = "select OperatorID from LPD_Operator where DomainID=@DomainID and OperatorNo=@OperatorNo and Password=@Password";
			Hashtable Parameters = new Hashtable();
			Parameters["DomainID"] = Parameter.DomainID;
			Parameters["OperatorNo"] = Parameter.LoginName;
			Parameters["Password"] = Parameter.LoginPassword;
            Return = DatabaseFactory.GetCurrent().GetDataTable(SqlString, Parameters);
			// A failed query and a query with no match are reported differently. A failed query
			// wraps the inner error. No match returns code 0001 with its own message, so a caller
			// can tell a wrong account or password from a database failure.
			if(Return.IsUnSuccess())
				return TargetReturn.ReturnError(Return,"获取操作员失败");
			if(Return.ReturnTable.Rows.Count <= 0)
				return TargetReturn.ReturnError("0001","帐号或者密码不正确");
			int OperatorID;
			// Only the first row is read. If several operators in one domain shared the same
			// number and password, whichever row the database returns first decides OperatorID.
			OperatorID = Convert.ToInt32(Return.ReturnTable.Rows[0]["OperatorID"]);
			// OperatorID is written back into Parameter before session creation because
			// CreateSession receives the whole parameter object. Moving this line below that call
			// would hand it a parameter without the operator.
			Parameter.OperatorID = OperatorID;
			TargetReturn.SetValue("OperatorID",OperatorID);
			// 根据执行角色设定会话ID
			if(LeopardConfigs.ApplicationRole!=EApplicationRole.Single){
				// Web applications use the ASP.NET session ID as the SessionID, so this path must
				// run inside a request that has session state. Other application types use the
				// operator ID, so two logins of the same operator on non-web clients get the same
				// SessionID.
				if(LeopardConfigs.ApplicationType==EApplicationType.Web){
					// WEB客户端使用 Session的SessionID作为会话ID
                    TargetReturn.SetValue("SessionID", HttpContext.Current.Session.SessionID);
				}else{
					// Windows客户端使用 OperatorID 作为会话ID
					TargetReturn.SetValue("SessionID",OperatorID);
				}
				// 创建会话及其软件、用户上下文
				Return = SolroTiaSession.CreateSession(Parameter);
				// CreateContext runs only after CreateSession succeeded. If either step fails,
				// Return keeps the failing result and reaches the shared check below.
				if(Return.IsSuccess())
					Return = SolroTiaSession.CreateContext();
			}else{
				// 单机方式：创建用户上下文
				Return = SolroTiaFactory.GetSolroTiaUserContext().Create(Parameter.DomainID, OperatorID);
			}
			// This check covers all three context paths: session plus context, context only, and
			// the single-mode user context. It turns any of their failures into one error wrapped
			// with the same message.
			if(Return.IsUnSuccess())
				return TargetReturn.ReturnError(Return,"创建用户上下文失败");
			return TargetReturn.ReturnSuccess();}
		}

		/// <summary>
		/// 查询仓库数量
		/// </summary>
		public LeopardReturn QueryWarehouseCount(String WarehouseNo, String WarehouseName)
		{
			// The count uses the same filter as QueryWarehouseList, so a pager can pair this total
			// with that method's pages.
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("WarehouseNo",WarehouseNo);
			LeopardRequest.AddNonRefRequestField("WarehouseName",WarehouseName);
			return LeopardRequest.Call();}
			else{

			String SqlString;
			Hashtable Parameters = new Hashtable();
			Parameters["DomainID"] = LeopardFactory.GetDomainID();
            // Both patterns are always put into the parameter table, even when unused. WarehouseNo
            // "A1" becomes "%A1%" and matches any number that contains A1. With a null or empty
            // value the pattern is "%%", but the clause below is then not appended, so no filter
            // applies.
            Parameters["WarehouseNo"] = "%" + WarehouseNo + "%";
            Parameters["WarehouseName"] = "%" + WarehouseName + "%";

			SqlString = "select count(*) from BSC_Warehouse a where ";
			SqlString += "a.DomainID=@DomainID";
			if(!String.IsNullOrEmpty(WarehouseNo))
				SqlString += " and a.WarehouseNo like @WarehouseNo"; ;
			if(!String.IsNullOrEmpty(WarehouseName))
				SqlString += " and a.WarehouseName like @WarehouseName"; ;
			// The count comes back inside a LeopardReturn rather than as a plain number, the same
			// kind of result DeleteBranch reads through ReturnValue.
			return DatabaseFactory.GetCurrent().ExecuteScalar(SqlString,Parameters);
		}}
		/// <summary>
		/// 查询仓库列表
		/// </summary>
		public LeopardReturn QueryWarehouseList(String WarehouseNo, String WarehouseName, int StartIndex, int MaxCount)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("WarehouseNo",WarehouseNo);
			LeopardRequest.AddNonRefRequestField("WarehouseName",WarehouseName);
			LeopardRequest.AddNonRefRequestField("StartIndex",StartIndex);
			LeopardRequest.AddNonRefRequestField("MaxCount",MaxCount);
			return LeopardRequest.Call();}
			else{

			String SqlString;
			Hashtable Parameters = new Hashtable();
			Parameters["DomainID"] = LeopardFactory.GetDomainID();
            Parameters["WarehouseNo"] = "%" + WarehouseNo + "%";
            Parameters["WarehouseName"] = "%" + WarehouseName + "%";

            // ManagerName comes through a left join on ManagerID, so a warehouse with no matching
            // employee still appears, with a null ManagerName.
            SqlString = "select a.*,b.EmployeeName as ManagerName from BSC_Warehouse a ";
            SqlString += " left join BSC_Employee b on a.DomainID=b.DomainID and a.ManagerID=b.EmployeeID ";
            SqlString += " where a.DomainID=@DomainID";
			if(!String.IsNullOrEmpty(WarehouseNo))
				SqlString += " and a.WarehouseNo like @WarehouseNo"; ;
			if(!String.IsNullOrEmpty(WarehouseName))
				SqlString += " and a.WarehouseName like @WarehouseName"; ;
			// StartIndex and MaxCount are passed to GetDataTable for paging. The SQL has no order
			// by, so which rows fall on a page follows the order the database returns.
			return DatabaseFactory.GetCurrent().GetDataTable(SqlString,Parameters,StartIndex,MaxCount);
		}}
		/// <summary>
		/// 保存仓库
		/// </summary>
		public LeopardReturn SaveWarehouse(BSC_Warehouse Warehouse)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddRefRequestField("Warehouse",Warehouse);
			return LeopardRequest.Call();}
			else{
			// WordKey is recomputed from WarehouseName on every save, before the insert-or-update
			// choice, so it always follows the name being saved. The digest comes from the shared
			// word-key cache.
			Warehouse.WordKey = LeopardFactory.GetWordKeyCache().GetWordKeyDigest(Warehouse.WarehouseName);
			// WarehouseID 0 marks a new record and leads to Insert. Any other ID is treated as an
			// existing row and goes to UpdateByIdentity.
			if(Warehouse.WarehouseID == 0){
				return Warehouse.x.Insert();
			}
			else{
				return Warehouse.x.UpdateByIdentity();}}
		}
		/// <summary>
		/// 删除仓库
		/// </summary>
		public LeopardReturn DeleteWarehouse(int WarehouseID)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("WarehouseID",WarehouseID);
			return LeopardRequest.Call();}
			else{
			// Return holds the detector's result. TargetReturn exists only to carry an error back
			// when a reference is found.
			LeopardReturn Return, TargetReturn = new LeopardReturn();

			// 检查记录是否存在
			ConjunctionDetector Detector = new ConjunctionDetector();
			Detector.AddSourceField("WarehouseID",WarehouseID);
			Detector.AddTargetItem("LPD_Operator", "WarehouseID");
			Detector.AddTargetItem("SLS_Order", "WarehouseID");
			Detector.AddTargetItem("SLS_Bill", "WarehouseID");
			Detector.AddTargetItem("PCS_Order", "WarehouseID");
			Detector.AddTargetItem("PCS_Bill", "WarehouseID");
			Detector.AddTargetItem("IVT_ProductStock", "WarehouseID");
			Detector.AddTargetItem("IVT_StockCheck", "WarehouseID");
			Detector.AddTargetItem("IVT_StockIn", "WarehouseID");
			Detector.AddTargetItem("IVT_StockOut", "WarehouseID");
			Detector.AddTargetItem("IVT_StockShift", "WarehouseInID");
			Detector.AddTargetItem("IVT_StockShift", "WarehouseOutID");
			Detector.AddTargetItem("IVT_ProductSplit", "WarehouseID");
			Detector.AddTargetItem("IVT_ProductCombine", "WarehouseID");
			Detector.AddTargetItem("IVT_StockProfitLoss", "WarehouseID");
			// Any unsuccessful Run result stops the delete. SetError copies that result onto
			// TargetReturn so its details reach the caller.
			Return = Detector.Run();
			if(Return.IsUnSuccess()){
				TargetReturn.SetError(Return);
				return TargetReturn;
			}
			// A fresh entity with only WarehouseID set is all that DeleteByIdentity is given; no
			// other fields are loaded before the delete.
			BSC_Warehouse Warehouse = new BSC_Warehouse();
			Warehouse.WarehouseID = WarehouseID;
			return Warehouse.x.DeleteByIdentity();}
		}

		/// <summary>
		/// 查询项目列表
		/// </summary>
		public LeopardReturn QueryProjectList(String ProjectNo, String ProjectName)
		{
			// Unlike the warehouse methods there is no else block here. The early return is what
			// keeps the rest of the method local-only.
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("ProjectNo",ProjectNo);
			LeopardRequest.AddNonRefRequestField("ProjectName",ProjectName);
			return LeopardRequest.Call();}
			
			String SqlString;
			Hashtable Parameters = new Hashtable();
			Parameters["DomainID"] = LeopardFactory.GetDomainID();
			// Project filters are prefix matches rather than the contains matches used elsewhere.
			// ProjectNo "P01" becomes "P01%", so "P012" matches but "XP01" does not.
			Parameters["ProjectNo"] = ProjectNo + "%";
			Parameters["ProjectName"] = ProjectName + "%";
			// Left joins supply the display names. The manager comes from BSC_Employee. The
			// customer and the contact both come from CRM_Account, joined twice under the aliases
			// c and d through CustomerID and ContactID.
			SqlString = "select a.*,b.EmployeeName as ManagerName,c.AccountName as CustomerName,d.AccountName as ContactName from BSC_Project a ";
            SqlString += " left join BSC_Employee b on a.DomainID=b.DomainID and a.ManagerID=b.EmployeeID ";
            SqlString += " left join CRM_Account c on a.DomainID=c.DomainID and a.CustomerID=c.AccountID ";
            SqlString += " left join CRM_Account d on a.DomainID=d.DomainID and a.ContactID=d.AccountID ";
            SqlString += " where a.DomainID=@DomainID";
			if(!String.IsNullOrEmpty(ProjectNo))
				SqlString += " and a.ProjectNo like @ProjectNo";
			if(!String.IsNullOrEmpty(ProjectName))
				SqlString += " and a.ProjectName like @ProjectName";
			// This query has no paging arguments, so all matching projects come back in one table.
			return DatabaseFactory.GetCurrent().GetDataTable(SqlString, Parameters);
		}
		/// <summary>
		/// 保存项目
		/// </summary>
		public LeopardReturn SaveProject(int EditMode, BSC_Project Project)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("EditMode",EditMode);
			LeopardRequest.AddRefRequestField("Project",Project);
			return LeopardRequest.Call();}
			// Here the caller picks insert or update through EditMode instead of an ID of 0. Any
			// value other than EEditMode.Insert leads to Update, not UpdateByIdentity as in the
			// warehouse and terminal saves.
			if(EditMode==(int)EEditMode.Insert){
				return Project.x.Insert();
			}
			else{
				return Project.x.Update();}
		}
		/// <summary>
		/// 删除项目
		/// </summary>
		public LeopardReturn DeleteProject(int ProjectID)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("ProjectID",ProjectID);
			return LeopardRequest.Call();}
			// Project deletion goes straight to DeleteByIdentity with the ID set; there is no
			// ConjunctionDetector step as there is for warehouses, departments and employees.
			BSC_Project Project = new BSC_Project();
			Project.ProjectID = ProjectID;
			return Project.x.DeleteByIdentity();
		}

		/// <summary>
		/// 查询机构数量
		/// </summary>
		public LeopardReturn QueryBranchCount(int BranchID, String BranchName, int ParentID, int NodeLevel)
		{
            // The numeric filters treat 0 or less as not set. BranchID, ParentID and NodeLevel add
            // a clause only when greater than zero, so ParentID 0 cannot be used here to pick out
            // root branches.
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
                LeopardRequest.AddNonRefRequestField("BranchID", BranchID);
                LeopardRequest.AddNonRefRequestField("BranchName", BranchName);
                LeopardRequest.AddNonRefRequestField("ParentID", ParentID);
                LeopardRequest.AddNonRefRequestField("NodeLevel", NodeLevel);
                return LeopardRequest.Call();
            }
            else
            {

                // 查询数据库
                String SqlString;
                Hashtable Parameters = new Hashtable();
                Parameters["DomainID"] = LeopardFactory.GetDomainID();
                Parameters["BranchID"] = BranchID;
                Parameters["BranchName"] = "%" + BranchName + "%";
                Parameters["ParentID"] = ParentID;
                Parameters["NodeLevel"] = NodeLevel;
                SqlString = "select count(*) from BSC_Branch a ";
                SqlString += " where a.DomainID=@DomainID";
                if (BranchID > 0)
                    SqlString += " and a.BranchID=@BranchID";
                if (!String.IsNullOrEmpty(BranchName))
                    SqlString += " and a.BranchName like @BranchName";
                if (ParentID > 0)
                    SqlString += " and a.ParentID=@ParentID";
                if (NodeLevel > 0)
                    SqlString += " and a.NodeLevel=@NodeLevel";
                // The count builds the same conditions as QueryBranchList, so this count matches
                // the number of rows that method would return.
                return DatabaseFactory.GetCurrent().ExecuteScalar(SqlString, Parameters);
            }

        }

		/// <summary>
		/// 查询机构列表
		/// </summary>
		public LeopardReturn QueryBranchList(int BranchID, String BranchName, int ParentID, int NodeLevel, int StartIndex, int MaxCount)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("BranchID",BranchID);
			LeopardRequest.AddNonRefRequestField("BranchName",BranchName);
			LeopardRequest.AddNonRefRequestField("ParentID",ParentID);
			LeopardRequest.AddNonRefRequestField("NodeLevel",NodeLevel);
			LeopardRequest.AddNonRefRequestField("StartIndex",StartIndex);
			LeopardRequest.AddNonRefRequestField("MaxCount",MaxCount);
			return LeopardRequest.Call();}
			else{

			// 查询数据库
			String SqlString, Filter;
			Hashtable Parameters = new Hashtable();
			Parameters["DomainID"] = LeopardFactory.GetDomainID();
			Parameters["BranchID"] = BranchID;
            Parameters["BranchName"] = "%" + BranchName + "%";
			Parameters["ParentID"] = ParentID;
			Parameters["NodeLevel"] = NodeLevel;
			Filter = " a.DomainID=@DomainID";
			if(BranchID > 0)
				Filter += " and a.BranchID=@BranchID";
			if(!String.IsNullOrEmpty(BranchName))
				Filter += " and a.BranchName like @BranchName";
			if(ParentID > 0)
				Filter += " and a.ParentID=@ParentID";
			if(NodeLevel > 0)
				Filter += " and a.NodeLevel=@NodeLevel"; 
			// ParentName comes from a self-join of BSC_Branch on ParentID, so root branches with
			// ParentID 0 find no parent and get a null ParentName. Finance account and warehouse
			// names are joined the same way.
			SqlString = "select a.*,b.BranchName as ParentName,c.FinanceAccountName,d.WarehouseName from BSC_Branch a ";
            SqlString += " left join BSC_Branch b on a.DomainID=b.DomainID and a.ParentID=b.BranchID";
            SqlString += " left join FNC_FinanceAccount c on a.DomainID=c.DomainID and c.FinanceAccountID=a.FinanceAccountID";
            SqlString += " left join BSC_Warehouse d on a.DomainID=d.DomainID and d.WarehouseID=a.WarehouseID";
            SqlString += " where {0:S} ";
            // Rows are ordered by depth first, then by OrderNo. SaveBranch, DeleteBranch and
            // MoveBranchPosition keep OrderNo at 2, 4, 6 and so on within each parent.
            SqlString += " order by a.NodeLevel,OrderNo";
            SqlString = string.Format(SqlString, Filter);

            return DatabaseFactory.GetCurrent().GetDataTable(SqlString, Parameters, StartIndex, MaxCount);
		}}

		/// <summary>
		/// 查询根节点机构
		/// </summary>
		public LeopardReturn QueryRootBranch(BSC_Branch RootBranch)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddRefRequestField("RootBranch",RootBranch);
			return LeopardRequest.Call();}
			else{
			// The root is looked up with EntityQueryer by ParentID 0 and NodeLevel 1. Exactly one
			// match is required: none and more than one both return errors.
			LeopardReturn LeopardReturn, TargetReturn = new LeopardReturn();
			EntityQueryer Queryer = new EntityQueryer("BSC_Branch");
			Queryer.AddFilter("ParentID",0);
			Queryer.AddFilter("NodeLevel",1);
			LeopardReturn = Queryer.Query();
			if(LeopardReturn.IsUnSuccess())
				return TargetReturn.ReturnError(LeopardReturn, "查询机构失败");
			if(Queryer.EntityCount == 0)
				return TargetReturn.ReturnError("机构不存在");
			if(Queryer.EntityCount > 1)
				return TargetReturn.ReturnError("存在多个根节点机构");
			// The found entity is copied into the caller's RootBranch object, not into
			// TargetReturn, which carries only success. The remote branch sends RootBranch with
			// AddRefRequestField.
			RootBranch.x.CopyFrom(Queryer.GetEntity(0));
			return TargetReturn.ReturnSuccess();}
		}

		/// <summary>
		/// 保存机构
		/// </summary>
		public LeopardReturn SaveBranch(BSC_Branch Branch)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddRefRequestField("Branch",Branch);
			return LeopardRequest.Call();}
			else{
			// Every step runs on one TransactionWork attached to TargetReturn through
			// SetTransactionWork. This method calls neither Commit nor Rollback, and each early
			// error return hands back TargetReturn still holding that transaction.
			LeopardReturn Return, TargetReturn = new LeopardReturn();
			TransactionWork Transaction = DatabaseFactory.GetCurrent().GetTransactionWork();
			TargetReturn.SetTransactionWork(Transaction);
			Transaction.BeginTransition();
			// BranchID 0 means insert. An existing branch only has its name changed in the else
			// path, so its parent, level and order stay as stored.
			if(Branch.BranchID == 0){
                // 增加机构
				Branch.IsLeaf = 1;
				// An OrderNo of 0 becomes 9999. When ResetOrderNo later sorts siblings by OrderNo,
				// the new branch lands after siblings numbered below 9999: siblings 2, 4, 6 plus
				// 9999 are renumbered 2, 4, 6, 8.
				if(Branch.OrderNo == 0){
					Branch.OrderNo = 9999;
				}
				if (Branch.ParentID == 0){
                    // 直名根节点
                    Branch.NodeLevel = 1;
				}else{
                    // 非直属根节点，确定其父节点是否存在
                    BSC_Branch ParentBranch = new BSC_Branch();
					ParentBranch.BranchID = Branch.ParentID;
					// The parent is read inside the same transaction. Any failure is reported as a
					// missing parent, and the inner error is not passed on.
					Return = ParentBranch.x.SelectByIdentity(Transaction);
					if(Return.IsUnSuccess()){
						return TargetReturn.ReturnError("查询父机构不存在");
					}
					// Depth is the parent's depth plus one, so a child of a level-2 branch is
					// stored as level 3. Root branches with ParentID 0 get level 1 above.
					Branch.NodeLevel = ParentBranch.NodeLevel+1;
				}
				// The insert must come before the path step, because GetBranchFullPath starts from
				// Branch.BranchID and so relies on Insert having filled that ID.
				Return = Branch.x.Insert(Transaction);
				if (Return.IsUnSuccess()){
					return TargetReturn.ReturnError(Return,"插入机构记录失败");
				}
                // 获取机构全路径
				String FullPath;
				// The path lists IDs from the root down. Inserting branch 12 under branch 5, whose
				// parent is root 1, gives FullPath "#1#5#12".
				Return = this.GetBranchFullPath(Transaction, Branch.BranchID, out FullPath);
				if(Return.IsUnSuccess()){
					return TargetReturn.ReturnError(Return, "获取机构全路径失败");
				}
				// 更新机构全路径
				Branch.FullPath = FullPath;
				// A second write stores the path, since the path could not be computed before the
				// new ID existed.
				Return = Branch.x.UpdateByIdentity(Transaction);
				if(Return.IsUnSuccess()){
					return TargetReturn.ReturnError(Return);
				}
				// 更新父机构是否叶子节点
				Return = this.UpdateBranchIsLeaf(Transaction,Branch.ParentID);
				if(Return.IsUnSuccess()){
					return TargetReturn.ReturnError(Return, "更新父节点是否叶子节点失败");
				}
                // 重置机构序列，将以2*n的形式重置序列
				Return = this.ResetOrderNo(Transaction, Branch.ParentID);
				if(Return.IsUnSuccess()){
					return TargetReturn.ReturnError(Return, "重置机构序号失败");
				}

			}else{
                // 修改机构
                BSC_Branch CurrentBranch = new BSC_Branch();
				CurrentBranch.BranchID = Branch.BranchID;
				Return = CurrentBranch.x.SelectByIdentity(Transaction);
				if (Return.IsUnSuccess()){
					return TargetReturn.ReturnError(Return, "查询当前机构无记录");
				}
				CurrentBranch.BranchName = Branch.BranchName;
				Return = CurrentBranch.x.UpdateByIdentity(Transaction);
				if (Return.IsUnSuccess()){
					return TargetReturn.ReturnError(Return, "更新机构记录失败");
				}
			}
			return TargetReturn.ReturnSuccess();}
		}
		/// <summary>
		/// 删除机构
		/// </summary>
		public LeopardReturn DeleteBranch(int BranchID)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("BranchID",BranchID);
			return LeopardRequest.Call();}
			else{
			LeopardReturn Return, TargetReturn = new LeopardReturn();
			// The transaction is created here but begun only after the checks. The reads and the
			// child count before that point run outside it.
			TransactionWork Transaction = DatabaseFactory.GetCurrent().GetTransactionWork();
            // 查询当前机构记录
			BSC_Branch CurrentBranch = new BSC_Branch();
			CurrentBranch.BranchID = BranchID;
			// This SelectByIdentity call takes no transaction. If it fails, for example because no
			// such branch exists, its error is returned and nothing is deleted.
			Return = CurrentBranch.x.SelectByIdentity();
			if(Return.IsUnSuccess()){
				return TargetReturn.ReturnError(Return);
			}
            // 检查当前机构是否有后续下级，有不能删除
			if(CurrentBranch.IsLeaf==0)
			  return TargetReturn.ReturnError("该机构非叶子节点，不能删除");

			// 检查是否非叶子节点, 如果还有下级机构不能删除
			String SqlString = @"select count(*) from BSC_Branch where DomainID={0:D} and ParentID={1:D}";
			// Besides the stored IsLeaf flag, the children are also counted directly. Domain and
			// branch IDs are put into the text as integers through {0:D} and {1:D}, not as
			// parameters. A count above zero blocks the delete.
			SqlString = string.Format(SqlString, LeopardFactory.GetDomainID(), BranchID);
			Return = DatabaseFactory.GetCurrent().ExecuteScalar(SqlString);
			
			// The count arrives as an object in ReturnValue. Convert.ToInt32 turns whatever
			// numeric type the provider gives into an int, so a long 3 becomes 3.
			int ChildBranchCount=Convert.ToInt32(Return.ReturnValue);
			if(ChildBranchCount>0) return TargetReturn.ReturnError("该机构非叶子节点，不能删除");
			
			//删除机构
			TargetReturn.SetTransactionWork(Transaction);
			Transaction.BeginTransition();  
	        // ParentID is kept before the delete because the parent still needs its IsLeaf flag
	        // and its children's order refreshed afterwards.
	        int ParentBranchID=CurrentBranch.ParentID;
			Return = CurrentBranch.x.DeleteByIdentity(Transaction);
			if(Return.IsUnSuccess()){
				return TargetReturn.ReturnError(Return);
			}
			// 更新父机构是否叶子节点
			Return = this.UpdateBranchIsLeaf(Transaction, ParentBranchID);
			if(Return.IsUnSuccess()){
				return TargetReturn.ReturnError(Return);
			}
			// 重置机构序列，将以2*n的形式重置序列
			Return = this.ResetOrderNo(Transaction, ParentBranchID);
			if(Return.IsUnSuccess()){
				return TargetReturn.ReturnError(Return, "重置机构序号失败");
			}
			
			return TargetReturn.ReturnSuccess();}
		}
		/// <summary>
		/// 获取机构全路径
		/// </summary>
		public LeopardReturn GetBranchFullPath(TransactionWork transactionWork, int BranchID, out String FullPath)
		{
			// The method walks from the given branch up through ParentID until the ID is 0 or
			// less, reading each branch on the caller's transaction. A starting ID of 0 or less
			// returns success with an empty path.
			LeopardReturn Return, TargetReturn = new LeopardReturn();
			FullPath = String.Empty;
			while (BranchID > 0)
			{
				BSC_Branch Branch = new BSC_Branch();
				Branch.BranchID = BranchID;
				// Reading on the caller's transaction is what lets SaveBranch see the row it has
				// just inserted in that same transaction.
				Return = Branch.x.SelectByIdentity(transactionWork);
				if (Return.IsUnSuccess())
				{
					return TargetReturn.ReturnError(Return, "查询机构失败");
				}
				// Each ID is put in front of the path built so far. Branch 12 with parent 5, then
				// 5 with parent 1, then root 1 give "#12", then "#5#12", then "#1#5#12".
				FullPath = string.Format("#{0:D}{1:S}",Branch.BranchID, FullPath);
				BranchID = Branch.ParentID;
			}
			return TargetReturn.ReturnSuccess();
		}
		/// <summary>
		/// 移动机构位置
		/// </summary>
		public LeopardReturn MoveBranchPosition(int BranchID, int MoveOffset)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("BranchID",BranchID);
			LeopardRequest.AddNonRefRequestField("MoveOffset",MoveOffset);
			return LeopardRequest.Call();}
			else{
			// A move works by shifting OrderNo and then letting ResetOrderNo sort and renumber the
			// siblings. After a reset, siblings are 2 apart, so MoveOffset is in those same units.
			LeopardReturn Return, TargetReturn = new LeopardReturn();
			TransactionWork Transaction = DatabaseFactory.GetCurrent().GetTransactionWork();
			
			TargetReturn.SetTransactionWork(Transaction);
			Transaction.BeginTransition();
			BSC_Branch Branch = new BSC_Branch();
			Branch.BranchID = BranchID;
			Return = Branch.x.SelectByIdentity(Transaction);
			if (Return.IsUnSuccess()){
				return TargetReturn.ReturnError(Return,"查询机构失败");
			}
			// With siblings at 2, 4 and 6, an offset of -3 on the one at 6 gives 3. Sorting gives
			// 2, 3, 4, which is renumbered 2, 4, 6, so it swaps with the middle sibling. An offset
			// of -2 gives 4, a tie, and the result then follows the order in which the query
			// returns equal values.
			Branch.OrderNo += MoveOffset;
			Return = Branch.x.UpdateByIdentity(Transaction);
			if (Return.IsUnSuccess()){
				return TargetReturn.ReturnError(Return,"更新机构序号失败");
			}
			Return = this.ResetOrderNo(Transaction, Branch.ParentID);
			if(Return.IsUnSuccess()){
				return TargetReturn.ReturnError(Return, "重置机构序号失败");
			}
			return TargetReturn.ReturnSuccess();}
		}
		/// <summary>
		/// 重置机构序列的序号
		/// </summary>
		public LeopardReturn ResetOrderNo(int ParentProductCateogoryID)
		{
			// This wrapper can be called remotely. Locally it opens and begins a transaction and
			// passes ParentProductCateogoryID to the transactional overload as its ParentBranchID.
			// The transaction is attached to TargetReturn rather than committed here.
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("ParentProductCateogoryID",ParentProductCateogoryID);
			return LeopardRequest.Call();}
			else{
			LeopardReturn Return, TargetReturn = new LeopardReturn();
			TransactionWork Transaction = DatabaseFactory.GetCurrent().GetTransactionWork();

			TargetReturn.SetTransactionWork(Transaction);
			Transaction.BeginTransition();
			Return = this.ResetOrderNo(Transaction, ParentProductCateogoryID);
			if (Return.IsUnSuccess()){
				return TargetReturn.ReturnError(Return,"重置机构序号失败");
			}
			return TargetReturn.ReturnSuccess();}
		}

		/// <summary>
		/// 重置机构序列的序号
		/// </summary>
		public LeopardReturn ResetOrderNo(TransactionWork transactionWork, int ParentBranchID)
		{
			LeopardReturn Return, TargetReturn = new LeopardReturn();
			// All children of ParentBranchID are loaded in ascending OrderNo order on the caller's
			// transaction, then renumbered 2, 4, 6 and so on.
			EntityQueryer Queryer = new EntityQueryer("BSC_Branch");
			Queryer.AddFilter("ParentID", ParentBranchID);
			Queryer.OrderBy = "OrderNo ASC";
			Return = Queryer.Query(transactionWork);
			if (Return.IsUnSuccess()){
				return TargetReturn.ReturnError(Return, "查询机构列表失败");
			}
			// With no children the loop is skipped and success is returned. This happens, for
			// example, after the last child of a parent has been deleted.
			if (Queryer.EntityCount > 0){
				int NewOrderNo = 2;
				foreach (BSC_Branch Branch in Queryer.EntityList)
				{
					// Only rows whose number changes are written, so children already at 2, 4, 6
					// cost no updates. NewOrderNo still advances by 2 for every child.
					if(Branch.OrderNo != NewOrderNo){
						Branch.OrderNo = NewOrderNo;
						Return = Branch.x.UpdateByIdentity(transactionWork);
						if (Return.IsUnSuccess()){
							return TargetReturn.ReturnError(Return, "更新机构序号失败");
						}
					}
					NewOrderNo = NewOrderNo + 2;
				}
			}
			return TargetReturn.ReturnSuccess();
		}

		/// <summary>
		/// 更新机构是否叶子节点
		/// </summary>
		public LeopardReturn UpdateBranchIsLeaf(TransactionWork transaction, int BranchID)
		{
			String SqlString;
			LeopardReturn Return, TargetReturn = new LeopardReturn();
			int IsLeaf;

			// ID 0 stands for the parent of root branches and has no row of its own, so there is
			// nothing to update and success is returned.
			if(BranchID == 0){
				return TargetReturn.ReturnSuccess();
			}

			BSC_Branch CurOrgBranch = new BSC_Branch();
			CurOrgBranch.BranchID = BranchID;
			// The current row is read first so that its stored IsLeaf can be compared and the
			// whole record written back on a change. A missing branch returns the read error.
			Return = CurOrgBranch.x.SelectByIdentity(transaction);
			if(Return.IsUnSuccess()){
				return TargetReturn.ReturnError(Return);
			}

			SqlString = @"select count(*) from BSC_Branch where DomainID={0:D} and ParentID={1:D}";
			SqlString = string.Format(SqlString, LeopardFactory.GetDomainID(), BranchID);
			// The child count runs on the caller's transaction, so it sees the insert or delete
			// made earlier in that same transaction.
			Return = transaction.ExecuteScalar(SqlString);
			int ChildBranchCount=Convert.ToInt32(Return.ReturnValue);

			// IsLeaf becomes 1 when the count is 0 and 0 otherwise. The row is written only when
			// the stored flag differs, so repeated calls without changes do no update.
			IsLeaf = ChildBranchCount == 0 ? IsLeaf = 1 : IsLeaf = 0;
			if(CurOrgBranch.IsLeaf != IsLeaf){
				CurOrgBranch.IsLeaf = IsLeaf;
				Return = CurOrgBranch.x.UpdateByIdentity(transaction);
				if(Return.IsUnSuccess()){
					return TargetReturn.ReturnError(Return);
				}
			}
			
			return TargetReturn.ReturnSuccess();
		}

		/// <summary>
		/// 查询终端列表
		/// </summary>
		public LeopardReturn QueryTerminalList(String TerminalName, int BranchID)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("TerminalName",TerminalName);
			LeopardRequest.AddNonRefRequestField("BranchID",BranchID);
			return LeopardRequest.Call();}
			else{

			// 查询数据库
			String SqlString, Filter;
			Hashtable Parameters = new Hashtable();
			Parameters["DomainID"] = LeopardFactory.GetDomainID();
            // The terminal name becomes a contains pattern such as "%POS%". Like the other
            // searches, the clause is added only when the name is non-empty.
            Parameters["TerminalName"] = "%" + TerminalName + "%";
			Parameters["BranchID"] = BranchID;
			
			Filter = " a.DomainID=@DomainID";
			if(!String.IsNullOrEmpty(TerminalName))
				Filter += " and a.TerminalName like @TerminalName";
			// BranchID filters only when greater than 0, so passing 0 lists terminals of every
			// branch in the domain.
			if(BranchID > 0)
				Filter += " and a.BranchID = @BranchID";

			SqlString = "select a.*,b.BranchName,c.FinanceAccountName,d.WarehouseName from BSC_Terminal a";
			SqlString += " left join BSC_Branch b on a.DomainID=b.DomainID and b.BranchID=a.BranchID";
			SqlString += " left join FNC_FinanceAccount c on a.DomainID=c.DomainID and c.FinanceAccountID=a.FinanceAccountID";
			SqlString += " left join BSC_Warehouse d on a.DomainID=d.DomainID and d.WarehouseID=a.WarehouseID";
			// Rows are sorted by the joined branch name and then by terminal name, which groups
			// the terminals under each branch.
			SqlString += " where {0:S} order by b.BranchName,a.TerminalName";
            SqlString = string.Format(SqlString, Filter);
			return DatabaseFactory.GetCurrent().GetDataTable(SqlString,Parameters);}
		}

		
		/// <summary>
		/// 保存终端
		/// </summary>
		public LeopardReturn SaveTerminal(BSC_Terminal Terminal)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddRefRequestField("Terminal",Terminal);
			return LeopardRequest.Call();}
			else{
			// TerminalID 0 means insert. Any other ID updates the existing row by identity, the
			// same rule SaveWarehouse follows.
			if(Terminal.TerminalID == 0){
				return Terminal.x.Insert();
			}
			else{
				return Terminal.x.UpdateByIdentity();}}
		}
		/// <summary>
		/// 删除终端
		/// </summary>
		public LeopardReturn DeleteTerminal(int TerminalID)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("TerminalID",TerminalID);
			return LeopardRequest.Call();}
			else{
			// The terminal is deleted by ID with no reference check, so links in
			// BSC_TerminalOperator are not examined here.
			BSC_Terminal Terminal = new BSC_Terminal();
			Terminal.TerminalID = TerminalID;
			return Terminal.x.DeleteByIdentity();}
		}

		/// <summary>
		/// 查询终端操作员列表
		/// </summary>
		public LeopardReturn QueryTerminalOperatorList(int TerminalID, int OperatorID)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("TerminalID",TerminalID);
			LeopardRequest.AddNonRefRequestField("OperatorID",OperatorID);
			return LeopardRequest.Call();}
			else{

			// 查询数据库
			String SqlString, Filter;
			Hashtable Parameters = new Hashtable();
			Parameters["DomainID"] = LeopardFactory.GetDomainID();
			Parameters["TerminalID"] = TerminalID;
			Parameters["OperatorID"] = OperatorID;
			
			// Either ID may be 0 to leave it unfiltered. Passing 0 for both lists every
			// terminal-operator pair in the domain, ordered by terminal name and then operator
			// name.
			Filter = " a.DomainID=@DomainID";
			if(TerminalID > 0)
				Filter += " and a.TerminalID = @TerminalID";
			if(OperatorID > 0)
				Filter += " and a.OperatorID = @OperatorID";

			SqlString = "select a.*,b.TerminalName,c.OperatorName from BSC_TerminalOperator a";
			SqlString += " left join BSC_Terminal b on a.DomainID=b.DomainID and b.TerminalID=a.TerminalID";
			SqlString += " left join LPD_Operator c on a.DomainID=c.DomainID and c.OperatorID=a.OperatorID";
			SqlString += " where {0:S} order by b.TerminalName,c.OperatorName";
            SqlString = string.Format(SqlString, Filter);

            return DatabaseFactory.GetCurrent().GetDataTable(SqlString, Parameters);
		}}

		/// <summary>
		/// 保存终端操作员
		/// </summary>
		public LeopardReturn SaveTerminalOperator(BSC_TerminalOperator TerminalOperator)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddRefRequestField("TerminalOperator",TerminalOperator);
			return LeopardRequest.Call();}
			else{

			// A pair can only be inserted; there is no update path. Exist is checked first, so
			// saving a pair that is already present returns an error instead of adding it again.
			LeopardReturn Return = new LeopardReturn();
			if(TerminalOperator.x.Exist()){
				return Return.ReturnError("这个终端操作员已经存在");
			}
			return TerminalOperator.x.Insert();}
		}
		/// <summary>
		/// 删除终端操作员
		/// </summary>
		public LeopardReturn DeleteTerminalOperator(int TerminalID, int OperatorID)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("TerminalID",TerminalID);
			LeopardRequest.AddNonRefRequestField("OperatorID",OperatorID);
			return LeopardRequest.Call();}
			else{
			// The row is identified by both TerminalID and OperatorID, and Delete is called here
			// rather than DeleteByIdentity.
			BSC_TerminalOperator TerminalOperator = new BSC_TerminalOperator();
			TerminalOperator.TerminalID = TerminalID;
			TerminalOperator.OperatorID = OperatorID;
			return TerminalOperator.x.Delete();}
		}
		/// <summary>
		/// 是否存在终端操作员
		/// </summary>
		public LeopardReturn ExistTerminalOperator(int TerminalID, int OperatorID)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("TerminalID",TerminalID);
			LeopardRequest.AddNonRefRequestField("OperatorID",OperatorID);
			return LeopardRequest.Call();}
			else{
			LeopardReturn Return = new LeopardReturn();
			BSC_TerminalOperator TerminalOperator = new BSC_TerminalOperator();
			TerminalOperator.TerminalID = TerminalID;
			TerminalOperator.OperatorID = OperatorID;
			// Existence is reported as success or error rather than as a boolean value, so callers
			// test IsSuccess on the result.
			return TerminalOperator.x.Exist() ? Return.ReturnSuccess() : Return.ReturnError("终端操作员不存在");}
		}

		/// <summary>
		/// 查询部门数量
		/// </summary>
		public LeopardReturn QueryDepartmentCount(String DepartmentName)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("DepartmentName",DepartmentName);
			return LeopardRequest.Call();}
			else{

			String SqlString;
			Hashtable Parameters = new Hashtable();
			Parameters["DomainID"] = LeopardFactory.GetDomainID();
            // The department name becomes a contains pattern. With an empty name only the DomainID
            // condition applies, so every department in the domain is counted.
            Parameters["DepartmentName"] = "%" + DepartmentName + "%";

			SqlString = "select count(*) from BSC_Department a";
			SqlString += " where a.DomainID=@DomainID";
			if(!String.IsNullOrEmpty(DepartmentName))
				SqlString += " and a.DepartmentName like @DepartmentName"; ;
			return DatabaseFactory.GetCurrent().ExecuteScalar(SqlString,Parameters);
		}}
		/// <summary>
		/// 查询部门列表
		/// </summary>
		public LeopardReturn QueryDepartmentList(String DepartmentName, int StartIndex, int MaxCount)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("DepartmentName",DepartmentName);
			LeopardRequest.AddNonRefRequestField("StartIndex",StartIndex);
			LeopardRequest.AddNonRefRequestField("MaxCount",MaxCount);
			return LeopardRequest.Call();}
			else{

			String SqlString;
			Hashtable Parameters = new Hashtable();
			Parameters["DomainID"] = LeopardFactory.GetDomainID();
            Parameters["DepartmentName"] = "%" + DepartmentName + "%";

            // Only department columns are returned, with no joins. Paging comes from StartIndex
            // and MaxCount, and the filter is the same as in QueryDepartmentCount.
            SqlString = "select a.* from BSC_Department a";
            SqlString += " where a.DomainID=@DomainID";
			if(!String.IsNullOrEmpty(DepartmentName))
				SqlString += " and a.DepartmentName like @DepartmentName"; ;
			return DatabaseFactory.GetCurrent().GetDataTable(SqlString,Parameters,StartIndex,MaxCount);
		}}
		/// <summary>
		/// 保存部门
		/// </summary>
		public LeopardReturn SaveDepartment(BSC_Department Department)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddRefRequestField("Department",Department);
			return LeopardRequest.Call();}
			else{
			// DepartmentID 0 means insert. Any other ID updates the existing row by identity.
			if(Department.DepartmentID == 0){
				return Department.x.Insert();
			}
			else{
				return Department.x.UpdateByIdentity();
			}
		}}
		/// <summary>
		/// 删除部门
		/// </summary>
		public LeopardReturn DeleteDepartment(int DepartmentID)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("DepartmentID",DepartmentID);
			return LeopardRequest.Call();}
			else{
			LeopardReturn Return, TargetReturn = new LeopardReturn();

			// 检查记录是否存在
			ConjunctionDetector Detector = new ConjunctionDetector();
			// A department is checked for references in employees, receipts, payments, and
			// purchase orders and bills. Any unsuccessful detector result stops the delete.
			Detector.AddSourceField("DepartmentID",DepartmentID);
			Detector.AddTargetItem("BSC_Employee", "DepartmentID");
			Detector.AddTargetItem("FNC_Receipt", "DepartmentID");
			Detector.AddTargetItem("FNC_Payment", "DepartmentID");
			Detector.AddTargetItem("PCS_Order", "DepartmentID");
			Detector.AddTargetItem("PCS_Bill", "DepartmentID");
			Return = Detector.Run();
			if(Return.IsUnSuccess()){
				TargetReturn.SetError(Return);
				return TargetReturn;
			}
			BSC_Department Department = new BSC_Department();
			Department.DepartmentID = DepartmentID;
			return Department.x.DeleteByIdentity();}
		}

		/// <summary>
		/// 查询人员档案数量
		/// </summary>
		public LeopardReturn QueryEmployeeCount(String EmployeeNo, String EmployeeName, int DepartmentID)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("EmployeeNo",EmployeeNo);
			LeopardRequest.AddNonRefRequestField("EmployeeName",EmployeeName);
			LeopardRequest.AddNonRefRequestField("DepartmentID",DepartmentID);
			return LeopardRequest.Call();}
			else{

			String SqlString;
			Hashtable Parameters = new Hashtable();
			Parameters["DomainID"] = LeopardFactory.GetDomainID();
            // Number and name become contains patterns. DepartmentID filters whenever it is not 0,
            // negative values included, unlike the branch queries, which need a value above zero.
            Parameters["EmployeeNo"] = "%" + EmployeeNo + "%";
            Parameters["EmployeeName"] = "%" + EmployeeName + "%";
			Parameters["DepartmentID"] = DepartmentID;

			SqlString = "select count(*) from BSC_Employee a ";
			SqlString += " where a.DomainID=@DomainID";
			if(!String.IsNullOrEmpty(EmployeeNo))
				SqlString += " and a.EmployeeNo like @EmployeeNo"; ;
			if(!String.IsNullOrEmpty(EmployeeName))
				SqlString += " and a.EmployeeName like @EmployeeName"; ;
			if(DepartmentID != 0)
				SqlString += " and a.DepartmentID = @DepartmentID"; ;
			return DatabaseFactory.GetCurrent().ExecuteScalar(SqlString,Parameters);
		}}
		/// <summary>
		/// 查询人员档案列表
		/// </summary>
		public LeopardReturn QueryEmployeeList(String EmployeeNo, String EmployeeName, int DepartmentID, int StartIndex, int MaxCount)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("EmployeeNo",EmployeeNo);
			LeopardRequest.AddNonRefRequestField("EmployeeName",EmployeeName);
			LeopardRequest.AddNonRefRequestField("DepartmentID",DepartmentID);
			LeopardRequest.AddNonRefRequestField("StartIndex",StartIndex);
			LeopardRequest.AddNonRefRequestField("MaxCount",MaxCount);
			return LeopardRequest.Call();}
			else{

			String SqlString;
			Hashtable Parameters = new Hashtable();
			Parameters["DomainID"] = LeopardFactory.GetDomainID();
            Parameters["EmployeeNo"] = "%" + EmployeeNo + "%";
            Parameters["EmployeeName"] = "%" + EmployeeName + "%";
			Parameters["DepartmentID"] = DepartmentID;

			// The branch and department names come from left joins, so an employee with no
			// matching branch or department still appears, with null names.
			SqlString = "select a.*,b.BranchName,c.DepartmentName from BSC_Employee a ";
            SqlString += " left join BSC_Branch b on a.DomainID=b.DomainID and a.BranchID=b.BranchID ";
            SqlString += " left join BSC_Department c on a.DomainID=c.DomainID and a.DepartmentID=c.DepartmentID ";
            SqlString += " where a.DomainID=@DomainID";
			if(!String.IsNullOrEmpty(EmployeeNo))
				SqlString += " and a.EmployeeNo like @EmployeeNo"; ;
			if(!String.IsNullOrEmpty(EmployeeName))
				SqlString += " and a.EmployeeName like @EmployeeName"; ;
			if(DepartmentID != 0)
				SqlString += " and a.DepartmentID = @DepartmentID"; ;
			return DatabaseFactory.GetCurrent().GetDataTable(SqlString,Parameters,StartIndex,MaxCount);
		}}
		/// <summary>
		/// 保存人员档案
		/// </summary>
		public LeopardReturn SaveEmployee(BSC_Employee Employee)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddRefRequestField("Employee",Employee);
			return LeopardRequest.Call();}
			else{
			// EmployeeID 0 means insert. Any other ID updates the existing row by identity.
			if(Employee.EmployeeID == 0){
				return Employee.x.Insert();
			}
			else{
				return Employee.x.UpdateByIdentity();}}
		}
		/// <summary>
		/// 删除人员档案
		/// </summary>
		public LeopardReturn DeleteEmployee(int EmployeeID)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("EmployeeID",EmployeeID);
			return LeopardRequest.Call();}
			else{
			LeopardReturn Return, TargetReturn = new LeopardReturn();

			// 检查记录是否存在
			ConjunctionDetector Detector = new ConjunctionDetector();
			// Some references to an employee sit under other column names: SalesmanID in the sales
			// tables and BuyerID in the purchase tables. The employee ID is checked against those
			// columns as well.
			Detector.AddSourceField("EmployeeID",EmployeeID);
			Detector.AddTargetItem("LPD_Operator", "EmployeeID");
			Detector.AddTargetItem("CRM_AccountChange", "EmployeeID");
			Detector.AddTargetItem("FNC_ProfitLossChange", "EmployeeID");
			Detector.AddTargetItem("FNC_FinanceAccountChange", "EmployeeID");
			Detector.AddTargetItem("FNC_FixedAssetsChange", "EmployeeID");
			Detector.AddTargetItem("FNC_Receipt", "EmployeeID");
			Detector.AddTargetItem("FNC_Payment", "EmployeeID");
			Detector.AddTargetItem("FNC_SubjectChange", "EmployeeID");
			Detector.AddTargetItem("SLS_Order", "SalesmanID");
			Detector.AddTargetItem("SLS_Bill", "SalesmanID");
			Detector.AddTargetItem("PCS_Order", "BuyerID");
			Detector.AddTargetItem("PCS_Bill", "BuyerID");
			Return = Detector.Run();
			if(Return.IsUnSuccess()){
				TargetReturn.SetError(Return);
				return TargetReturn;
			}
			BSC_Employee Employee = new BSC_Employee();
			Employee.EmployeeID = EmployeeID;
			return Employee.x.DeleteByIdentity();}
		}


        /// <summary>
        /// 查询当前班次
        /// </summary>
        public LeopardReturn QueryCurrentWorkTerm(int TerminalID, BSC_WorkTerm WorkTerm)
        {
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("TerminalID",TerminalID);
			LeopardRequest.AddRefRequestField("WorkTerm",WorkTerm);
			return LeopardRequest.Call();}
			else{
			// The method finds the terminal's work term with Status 0, the status that
			// CreateWorkTerm and ExchangeWorkTerm give an open term. It then loads that row into
			// the caller's WorkTerm object.
			LeopardReturn Return, TargetReturn = new LeopardReturn();
			String SqlString;

            // 获取当前班次
			SqlString = "select {0:S}(WorkTermID,0) from BSC_WorkTerm where DomainID={1:D} and TerminalID={2:D} and Status={3:D}";
			// SqlKeyword.IsNull supplies the null-replacement function name for the current
			// database, so a null WorkTermID reads as 0. If no row matches, the scalar is null
			// instead. If several open terms exist, the first row returned is used.
			SqlString = string.Format(SqlString, SqlKeyword.IsNull,LeopardFactory.GetDomainID(), TerminalID, 0);
			Return = DatabaseFactory.GetCurrent().ExecuteScalar(SqlString);
			if(Return.IsUnSuccess())
				return TargetReturn.ReturnError(Return);
			// Both a null result, meaning no open term, and 0, meaning a null ID, return error
			// code 0001 with a not-found message.
			if(Return.ReturnValue == null || Return.ReturnValue.Equals(0))
				return TargetReturn.ReturnError("0001","没有找到记录");
			// The ID is set on the caller's object and the full row is loaded into it.
			// TargetReturn itself carries only success or an error.
			WorkTerm.WorkTermID = Convert.ToInt32(Return.ReturnValue);
			Return = WorkTerm.x.SelectByIdentity();
			if(Return.IsUnSuccess())
				return TargetReturn.ReturnError(Return);

			return TargetReturn.ReturnSuccess();}
        }
        /// <summary>
        /// 更新当前班次
        /// </summary>
        public LeopardReturn UpdateCurrentWorkTerm(BSC_WorkTerm WorkTerm)
        {
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddRefRequestField("WorkTerm",WorkTerm);
			return LeopardRequest.Call();}
			else{
			// The method recomputes the term's sales and purchase totals from its bills and stores
			// them on the WorkTerm object passed in. It writes nothing to the database.
			LeopardReturn Return, TargetReturn = new LeopardReturn();
			String SqlString;

            // 计算销售情况
            SqlString = @"select {0:S}(sum(case when a.BillType<>{2:D} then a.TotalQuantity else 0 end),0) as SalesTotalQuantity,
        {0:S}(sum(case when a.BillType<>{2:D} then a.TotalActualAmount else 0 end),0) as SalesTotalAmount,
        {0:S}(sum(case when a.BillType={2:D} then a.TotalQuantity else 0 end),0) as SalesRefundTotalQuantity,
        {0:S}(sum(case when a.BillType={2:D} then a.TotalActualAmount else 0 end),0) as SalesRefundTotalAmount,
        {0:S}(sum(case when a.BillType={1:D} then a.CashPayAmount when a.BillType={2:D} then -a.TotalActualAmount else 0 end),0) as CashPayTotalAmount,
        {0:S}(sum(case when a.BillType={1:D} then a.PosPayAmount else 0 end),0) as PosPayTotalAmount,
        {0:S}(sum(case when a.BillType={1:D} then a.CouponPayAmount else 0 end),0) as CouponPayTotalAmount from SLS_Bill a 
 where a.WorkTermID={3:D} and a.OperatorID={4:D}";
            // {0} is the null-replacement function, {1} the Sale bill type, {2} the Refund type,
            // and {3} and {4} the term and operator IDs. Any type other than Refund counts as
            // sales. Cash takes CashPayAmount from Sale bills and subtracts TotalActualAmount of
            // Refund bills, so a sale paid 100 in cash and a refund of 30 give CashPayTotalAmount
            // 70.
            SqlString = string.Format(SqlString, SqlKeyword.IsNull,(int)SaleBillType.Sale, (int)SaleBillType.Refund,WorkTerm.WorkTermID,WorkTerm.OperatorID);
			SqlString += string.Format(" and a.DomainID={0:D}", LeopardFactory.GetDomainID());
            // Only bills in the AuditNotWarrant or AlreadyWarrant status are counted. The domain
            // and status conditions are appended after the formatted text.
            SqlString += string.Format(" and a.Status in ({0:D},{1:D}) ", (int )SaleBillStatus.AuditNotWarrant, (int )SaleBillStatus.AlreadyWarrant);

            // ExecuteMultiScalar is read back through the column aliases of the select. Each sum
            // is wrapped by the null-replacement function, so a term with no bills reads as 0.
            Return = DatabaseFactory.GetCurrent().ExecuteMultiScalar(SqlString);
			if(Return.IsUnSuccess())
			  return TargetReturn.ReturnError(Return,"查询销售情况失败");
			WorkTerm.SalesTotalQuantity = Return.GetDoubleValue("SalesTotalQuantity");
			WorkTerm.SalesTotalAmount = Return.GetDoubleValue("SalesTotalAmount");
			WorkTerm.SalesRefundTotalQuantity = Return.GetDoubleValue("SalesRefundTotalQuantity");
			WorkTerm.SalesRefundTotalAmount = Return.GetDoubleValue("SalesRefundTotalAmount");
			WorkTerm.CashPayTotalAmount = Return.GetDoubleValue("CashPayTotalAmount");
			WorkTerm.CouponPayTotalAmount = Return.GetDoubleValue("CouponPayTotalAmount");
			WorkTerm.PosPayTotalAmount = Return.GetDoubleValue("PosPayTotalAmount");
			
            // 计算采购情况
            SqlString = @"select {0:S}(sum(case when a.BillType<>{1:D} then a.TotalQuantity else 0 end),0) as PurchaseTotalQuantity,
        {0:S}(sum(case when a.BillType<>{1:D} then a.TotalAmount else 0 end),0) as PurchaseTotalAmount,
        {0:S}(sum(case when a.BillType={1:D} then a.TotalQuantity else 0 end),0) as PurchaseRefundTotalQuantity,
        {0:S}(sum(case when a.BillType={1:D} then a.TotalAmount else 0 end),0) as PurchaseRefundTotalAmount from PCS_Bill a 
 where a.WorkTermID={2:D} and a.OperatorID={3:D}";
            // In the purchase query {1} is the purchase Refund type. Every other type counts
            // toward the purchase totals and Refund bills toward the refund totals, using
            // TotalAmount rather than TotalActualAmount.
            SqlString = string.Format(SqlString, SqlKeyword.IsNull, (int)PurchaseBillType.Refund, WorkTerm.WorkTermID, WorkTerm.OperatorID);
            SqlString += string.Format(" and a.DomainID={0:D}", LeopardFactory.GetDomainID());
            // Only purchase bills in the AlreadyIn or AuditNotWarrant status are counted.
            SqlString += string.Format(" and a.Status in ({0:D},{1:D}) ", (int)PurchaseBillStatus.AlreadyIn, (int)PurchaseBillStatus.AuditNotWarrant);
			Return = DatabaseFactory.GetCurrent().ExecuteMultiScalar(SqlString);
			if(Return.IsUnSuccess())
				return TargetReturn.ReturnError(Return,"查询采购情况");
			WorkTerm.PurchaseTotalQuantity = Return.GetDoubleValue("PurchaseTotalQuantity");
			WorkTerm.PurchaseTotalAmount = Return.GetDoubleValue("PurchaseTotalAmount");
			WorkTerm.PurchaseRefundTotalQuantity = Return.GetDoubleValue("PurchaseRefundTotalQuantity");
			WorkTerm.PurchaseRefundTotalAmount = Return.GetDoubleValue("PurchaseRefundTotalAmount");
			return TargetReturn.ReturnSuccess();}
		}
		/// <summary>
		/// 交班
		/// </summary>
		public LeopardReturn CreateWorkTerm(BSC_WorkTerm WorkTerm)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddRefRequestField("WorkTerm",WorkTerm);
			return LeopardRequest.Call();}
			else{
			LeopardReturn Return, TargetReturn = new LeopardReturn();
			// A new term starts at the current time with Status 0, the open state that
			// QueryCurrentWorkTerm looks for. EndTime is DateTimeUtil.MinDay until
			// ExchangeWorkTerm closes the term; the caller supplies the other fields.
			WorkTerm.BeginTime = DateTime.Now;
			WorkTerm.EndTime = DateTimeUtil.MinDay;
			WorkTerm.Status = 0;
			Return = WorkTerm.x.Insert();
			if(Return.IsUnSuccess())
				return TargetReturn.ReturnError(Return,"插入工作班次记录失败");
			return TargetReturn.ReturnSuccess();}
		}
		/// <summary>
		/// 交班
		/// </summary>
		public LeopardReturn ExchangeWorkTerm(BSC_WorkTerm CurrentWorkTerm, BSC_WorkTerm NextWorkTerm)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddRefRequestField("CurrentWorkTerm",CurrentWorkTerm);
			LeopardRequest.AddRefRequestField("NextWorkTerm",NextWorkTerm);
			return LeopardRequest.Call();}
			else{
			LeopardReturn Return, TargetReturn = new LeopardReturn();
			// Closing the current term and opening the next share one transaction. This method
			// calls Rollback and Commit itself, unlike the methods that attach the transaction to
			// TargetReturn.
			TransactionWork Transaction = DatabaseFactory.GetCurrent().GetTransactionWork();
			Transaction.BeginTransition();
			
			// Closing sets EndTime to the current time and Status to 1, the value QueryWorkTerms
			// filters on.
			CurrentWorkTerm.EndTime = DateTime.Now;
			CurrentWorkTerm.Status = 1;
			Return = CurrentWorkTerm.x.UpdateByIdentity(Transaction);
			if(Return.IsUnSuccess()){
				Transaction.Rollback();
				return TargetReturn.ReturnError(Return,"保存本班记录失败");
			}
			
			// NextWorkTerm is reset first and then filled only from CurrentWorkTerm, so fields the
			// caller had put on it are not what gets inserted.
			NextWorkTerm.x.ResetEntity();
			NextWorkTerm.BeforeOperatorID = CurrentWorkTerm.OperatorID;
			NextWorkTerm.TerminalID = CurrentWorkTerm.TerminalID;
			// The outgoing term's AfterOperatorID becomes the new term's operator, and its
			// OperatorID becomes the new term's BeforeOperatorID. This links consecutive terms on
			// the same terminal.
			NextWorkTerm.OperatorID = CurrentWorkTerm.AfterOperatorID;
			// BeginBalance 假定从上班结账后留下的营业金额开始计算
			NextWorkTerm.BeginBalance = CurrentWorkTerm.EndBalance;
			// The new term begins exactly at the old term's EndTime, so there is no gap between
			// consecutive terms.
			NextWorkTerm.BeginTime = CurrentWorkTerm.EndTime;
			NextWorkTerm.EndTime = DateTimeUtil.MinDay;
			NextWorkTerm.Status = 0;
			Return = NextWorkTerm.x.Insert(Transaction);
			if(Return.IsUnSuccess()){
				Transaction.Rollback();
				return TargetReturn.ReturnError(Return,"插入新班次记录失败");
			}
			
			// Commit is reached only after both writes succeeded; each failure above rolls back
			// before returning.
			Transaction.Commit();
			return TargetReturn.ReturnSuccess();}
		}

        /// <summary>
        /// 查询班次
        /// </summary>
        public LeopardReturn QueryWorkTerms(String FromDate, String ToDate)
        {
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("FromDate",FromDate);
			LeopardRequest.AddNonRefRequestField("ToDate",ToDate);
			return LeopardRequest.Call();}
			else{

			String SqlString;
			Hashtable Parameters = new Hashtable();

			Parameters["DomainID"] = LeopardFactory.GetDomainID();
			Parameters["FromDate"] = DateTimeUtil.ConvertStringToDateTime(FromDate);
			// One day is added to ToDate so the upper bound lies after the whole end day. If the
			// strings convert to midnight, a range from day D to day D covers D 00:00 up to D+1
			// 00:00.
			Parameters["ToDate"] = DateTimeUtil.ConvertStringToDateTime(ToDate).AddDays(1);

            // A closed term is listed if its BeginTime lies in the range, or its EndTime does, or
            // it starts after FromDate and ends before ToDate.
            SqlString = @"select a.*,b.TerminalName,c.OperatorName from BSC_WorkTerm a 
 left join BSC_Terminal b on a.DomainID=b.DomainID and a.TerminalID=b.TerminalID
 left join LPD_Operator c on a.DomainID=c.DomainID and a.OperatorID=c.OperatorID
 where a.Status={0:D} and ((a.BeginTime between @FromDate and @ToDate)
 or (a.EndTime between @FromDate and @ToDate) or (a.BeginTime>@FromDate and a.EndTime<@ToDate))";
			// {0:D} receives 1, the Status that ExchangeWorkTerm writes when it closes a term.
			SqlString = string.Format(SqlString, 1);

			SqlString += " and a.DomainID=@DomainID";
			return DatabaseFactory.GetCurrent().GetDataTable(SqlString, Parameters);}
        }

        /// <summary>
        /// 保存
        /// </summary>
        public LeopardReturn SaveProductBrand(int EditMode, BSC_ProductBrand ProductBrand)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
                LeopardRequest.AddNonRefRequestField("EditMode", EditMode);
                LeopardRequest.AddRefRequestField("ProductBrand", ProductBrand);
                return LeopardRequest.Call();
            }
            else
            {
                // As in SaveProject, the caller picks the mode through EditMode. Any value other
                // than Insert leads to UpdateByIdentity.
                if (EditMode == (int)EEditMode.Insert)
                {
                    return ProductBrand.x.Insert();
                }
                else
                {
                    return ProductBrand.x.UpdateByIdentity();
                }
            }
        }
		/// <summary>
		/// 删除商品品牌信息
		/// </summary>
		public LeopardReturn DeleteProductBrand(int ProductBrandID)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("ProductBrandID",ProductBrandID);
			return LeopardRequest.Call();}
			else{
			LeopardReturn Return, TargetReturn = new LeopardReturn();

			// 检查记录是否存在
			ConjunctionDetector Detector = new ConjunctionDetector();
			// Only products are checked as references. Category-brand links do not block the
			// delete; they are removed together with the brand below.
			Detector.AddSourceField("ProductBrandID",ProductBrandID);
			Detector.AddTargetItem("BSC_Product", "ProductBrandID");
			Return = Detector.Run();
			if(Return.IsUnSuccess()){
				return TargetReturn.ReturnError(Return);
			}

            // The brand row and its BSC_ProductCategoryBrand links are deleted in one transaction.
            // This method rolls back on either failure and commits itself at the end.
            TransactionWork Transaction = DatabaseFactory.GetCurrent().GetTransactionWork();

			// 删除商品品牌信息
			Transaction.BeginTransition();
			BSC_ProductBrand ProductBrand = new BSC_ProductBrand();
			ProductBrand.ProductBrandID = ProductBrandID;
			Return = ProductBrand.x.DeleteByIdentity(Transaction);
			if(Return.IsUnSuccess()){
				Transaction.Rollback();
				return TargetReturn.ReturnError(Return);
			}
			// 删除商品类型商品关联
			String SqlString;
			SqlString = @"delete from BSC_ProductCategoryBrand where DomainID={0:D} and ProductBrandID={1:D}";
			SqlString = string.Format(SqlString, LeopardFactory.GetDomainID(), ProductBrandID);
			Return = Transaction.ExecuteNonQuery(SqlString);
			if(Return.IsUnSuccess()){
				Transaction.Rollback();
				return TargetReturn.ReturnError(Return);
			}
			Transaction.Commit();

			return TargetReturn.ReturnSuccess();
		}}

		/// <summary>
		/// 查询商品品牌数量
		/// </summary>
		public LeopardReturn QueryProductBrandCount(String ProductBrandCode, String ProductBrandName, String ProductCategory)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("ProductBrandCode",ProductBrandCode);
			LeopardRequest.AddNonRefRequestField("ProductBrandName",ProductBrandName);
			LeopardRequest.AddNonRefRequestField("ProductCategory",ProductCategory);
			return LeopardRequest.Call();}
			else{

			String SqlString, Filter;
			Hashtable Parameters = new Hashtable();
			Parameters["DomainID"] = LeopardFactory.GetDomainID();
			Parameters["ProductBrandCode"] = ProductBrandCode;
            Parameters["ProductBrandName"] = "%" + ProductBrandName + "%";
			Parameters["ProductCategory"] = ProductCategory;

			// ProductBrandCode is an exact match and the name a contains match. Filter is placed
			// into the {0:S} slot of the count query below.
			Filter = " DomainID=@DomainID";
			if(!String.IsNullOrEmpty(ProductBrandCode))
				Filter += " and ProductBrandCode = @ProductBrandCode";
			if(!String.IsNullOrEmpty(ProductBrandName))
				Filter += " and ProductBrandName like @ProductBrandName";
			if(!String.IsNullOrEmpty(ProductCategory))
				Filter += String.Format(" and ((AppointProductCategoryID='{0:D}') or (ProductBrandID in (select ProductBrandID from BSC_ProductCategoryBrand where DomainID=@DomainID and ProductCategoryID=@ProductCategory)))", 0);

            SqlString = "select count(*) from BSC_ProductBrand where {0:S}";
			SqlString = String.Format(SqlString, Filter);

			return DatabaseFactory.GetCurrent().ExecuteScalar(SqlString, Parameters);
		}}
		/// <summary>
		/// 查询商品品牌列表
		/// </summary>
		public LeopardReturn QueryProductBrandList(String ProductBrandCode, String ProductBrandName, String ProductCategory, int StartIndex, int MaxCount)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("ProductBrandCode",ProductBrandCode);
			LeopardRequest.AddNonRefRequestField("ProductBrandName",ProductBrandName);
			LeopardRequest.AddNonRefRequestField("ProductCategory",ProductCategory);
			LeopardRequest.AddNonRefRequestField("StartIndex",StartIndex);
			LeopardRequest.AddNonRefRequestField("MaxCount",MaxCount);
			return LeopardRequest.Call();}
			else{

			String SqlString;
			Hashtable Parameters = new Hashtable();
			Parameters["DomainID"] = LeopardFactory.GetDomainID();
			Parameters["ProductBrandCode"] = ProductBrandCode;
            Parameters["ProductBrandName"] = "%" + ProductBrandName + "%";
			Parameters["ProductCategory"] = ProductCategory;

			SqlString = String.Empty;
			// The list builds the same conditions inline that QueryProductBrandCount builds in
			// Filter, so the count and the pages agree. There is no order by.
			SqlString = "select * from BSC_ProductBrand where ";
			SqlString += " DomainID=@DomainID";
			if(!String.IsNullOrEmpty(ProductBrandCode))
				SqlString += " and ProductBrandCode = @ProductBrandCode";
			if(!String.IsNullOrEmpty(ProductBrandName))
				SqlString += " and ProductBrandName like @ProductBrandName";
			if(!String.IsNullOrEmpty(ProductCategory))
				SqlString += String.Format(" and ((AppointProductCategoryID='{0:D}') or (ProductBrandID in (select ProductBrandID from BSC_ProductCategoryBrand where DomainID=@DomainID and ProductCategoryID=@ProductCategory)))", 0);

			// 返回记录集
			return DatabaseFactory.GetCurrent().GetDataTable(SqlString, Parameters, StartIndex, MaxCount);
		}}

        /// <summary>
        /// 保存商品类型商品
        /// </summary>
        public LeopardReturn SaveProductCategoryBrand(TransactionWork Transaction, BSC_ProductCategoryBrand ProductCategoryBrand)
        {
            LeopardReturn Return, TargetReturn = new LeopardReturn();
            // The link is inserted only if it does not exist yet, inside the caller's transaction.
            // An existing link counts as success, so repeating the call still leaves one link and
            // succeeds.
            if (!ProductCategoryBrand.x.Exist(Transaction))
            {
                Return = ProductCategoryBrand.x.Insert(Transaction);
                if (Return.IsUnSuccess())
                {
                    return TargetReturn.ReturnError(Return, "保存商品类型品牌关联失败");
                }
            }
            return TargetReturn.ReturnSuccess();
        }

		/// <summary>
        /// 保存商品类型商品
		/// </summary>
		public LeopardReturn SaveProductCategoryBrand(BSC_ProductCategoryBrand ProductCategoryBrand)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("ProductCategoryBrand",ProductCategoryBrand);
			return LeopardRequest.Call();}
			else{
			LeopardReturn TargetReturn = new LeopardReturn();
			// The non-transactional overload runs the same check-then-insert on its own. In
			// remoting mode the entity is sent with AddNonRefRequestField.
			if(!ProductCategoryBrand.x.Exist()){
				return ProductCategoryBrand.x.Insert();
			}
			return TargetReturn.ReturnSuccess();
		}}
		/// <summary>
		/// 查询商品类型商品列表
		/// </summary>
		public LeopardReturn QueryProductCategoryBrandList(int ProductCategoryID, int ProductBrandID)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("ProductCategoryID",ProductCategoryID);
			LeopardRequest.AddNonRefRequestField("ProductBrandID",ProductBrandID);
			return LeopardRequest.Call();}
			else{
			String SqlString;
			Hashtable Parameters = new Hashtable();
			Parameters["DomainID"] = LeopardFactory.GetDomainID();
			Parameters["ProductCategoryID"] = ProductCategoryID;
			Parameters["ProductBrandID"] = ProductBrandID;
			SqlString = String.Empty;
			SqlString = "select * from BSC_ProductCategoryBrand where ";
			SqlString += " DomainID=@DomainID";
			// Either ID filters only when greater than 0. Passing 0 for both returns every
			// category-brand link in the domain.
			if(ProductCategoryID > 0)
				SqlString += " and ProductCategoryID = @ProductCategoryID";
			if(ProductBrandID > 0)
				SqlString += " and ProductBrandID = @ProductBrandID";
			// 返回记录集
			return DatabaseFactory.GetCurrent().GetDataTable(SqlString, Parameters);
		}}
		/// <summary>
		/// 保存商品类型商品对应
		/// </summary>
		public LeopardReturn SaveProductCategoryBrands(int ProductBrandID, ArrayList ProductCategoryIdList)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("ProductBrandID",ProductBrandID);
			LeopardRequest.AddNonRefRequestField("ProductCategoryIdList",ProductCategoryIdList);
			return LeopardRequest.Call();}
			else{
			// The brand's category links are replaced as a whole: all of its links are deleted,
			// then one link is inserted per ID in the list, in a transaction attached to
			// TargetReturn. An empty list just removes all of the brand's links.
			LeopardReturn Return, TargetReturn = new LeopardReturn();
			TransactionWork Transaction = DatabaseFactory.GetCurrent().GetTransactionWork();
			TargetReturn.SetTransactionWork(Transaction);
			Transaction.BeginTransition();
			// 删除商品类型商品对应
			String SqlString;
			SqlString = @"delete from BSC_ProductCategoryBrand where DomainID={0:D} and ProductBrandID={1:D}";
			SqlString = string.Format(SqlString, LeopardFactory.GetDomainID(), ProductBrandID);
			Return = Transaction.ExecuteNonQuery(SqlString);
			if(Return.IsUnSuccess()){
				return TargetReturn.ReturnError(Return,"删除类型商品对应失败");
			}
			// 插入商品类型商品对应
			BSC_ProductCategoryBrand ProductCategoryBrand = new BSC_ProductCategoryBrand();
			ProductCategoryBrand.ProductBrandID = ProductBrandID;
			foreach (int ProductCategoryID in ProductCategoryIdList)
			{
                ProductCategoryBrand.ProductCategoryID = ProductCategoryID;
				Return = ProductCategoryBrand.x.Insert(Transaction);
				if(Return.IsUnSuccess()){
					return TargetReturn.ReturnError(Return,"增加类型商品对应失败");
				}
			}
			return TargetReturn.ReturnSuccess();}
		}

        /// <summary>
        /// 保存商品类型单位分组及明细
        /// </summary>
        public LeopardReturn SaveProductCategoryUnit(int ProductCategoryID, int ProductUnitGroupID, ArrayList ProductUnitList)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
                LeopardRequest.AddNonRefRequestField("ProductCategoryID", ProductCategoryID);
                LeopardRequest.AddNonRefRequestField("ProductUnitGroupID", ProductUnitGroupID);
                LeopardRequest.AddNonRefRequestField("ProductUnitList", ProductUnitList);
                return LeopardRequest.Call();
            }
            else
            {
                LeopardReturn Return, TargetReturn = new LeopardReturn();
                TransactionWork Transaction = DatabaseFactory.GetCurrent().GetTransactionWork();
                TargetReturn.SetTransactionWork(Transaction);
                Transaction.BeginTransition();
                // 更新商品类型商品单位分组
                String SqlString;
                // The placeholders are numbered to match the Format arguments: {0} domain, {1}
                // category, {2} unit group. That is why the set clause uses {2} while the where
                // clause uses {0} and {1}.
                SqlString = @"update BSC_ProductCategory set ProductUnitGroupID={2:D} where DomainID={0:D} and ProductCategoryID={1:D}";
                SqlString = string.Format(SqlString, LeopardFactory.GetDomainID(), ProductCategoryID, ProductUnitGroupID);
                Return = Transaction.ExecuteNonQuery(SqlString);
                if (Return.IsUnSuccess())
                {
                    return TargetReturn.ReturnError(Return, "更新商品类型对应商品单位分组失败");
                }

                // 删除商品类型商品对应单位
                SqlString = @"delete from BSC_ProductCategoryUnit where DomainID={0:D} and ProductCategoryID={1:D}";
                // All unit rows of the category are removed before the list is inserted, so the
                // result is exactly the given list. An empty list leaves the category with no unit
                // rows.
                SqlString = string.Format(SqlString, LeopardFactory.GetDomainID(), ProductCategoryID);
                Return = Transaction.ExecuteNonQuery(SqlString);
                if (Return.IsUnSuccess())
                {
                    return TargetReturn.ReturnError(Return, "删除商品单位分组明细失败");
                }
                // 插入商品类型商品对应单位
                foreach (String ProductUnit in ProductUnitList)
                {
                    // A new entity is created for each unit here, whereas SaveProductCategoryUnits
                    // reuses one. Each element of the list must be a string for the foreach cast.
                    BSC_ProductCategoryUnit ProductCategoryUnit = new BSC_ProductCategoryUnit();
                    ProductCategoryUnit.ProductCategoryID = ProductCategoryID;
                    ProductCategoryUnit.ProductUnit = ProductUnit;
                    Return = ProductCategoryUnit.x.Insert(Transaction);
                    if (Return.IsUnSuccess())
                    {
                        return TargetReturn.ReturnError(Return, "插入商品类型商品单位关联明细失败");
                    }
                }
                return TargetReturn.ReturnSuccess();
            }
        }

        /// <summary>
        /// 保存商品单位分组及明细
        /// </summary>
        public LeopardReturn SaveProductUnitGroup(BSC_ProductUnitGroup ProductUnitGroup, ArrayList ProductUnitList)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
                LeopardRequest.AddNonRefRequestField("ProductUnitGroup", ProductUnitGroup);
                LeopardRequest.AddNonRefRequestField("ProductUnitList", ProductUnitList);
                return LeopardRequest.Call();
            }
            else
            {
                LeopardReturn Return, TargetReturn = new LeopardReturn();
                TransactionWork Transaction = DatabaseFactory.GetCurrent().GetTransactionWork();
                TargetReturn.SetTransactionWork(Transaction);
                Transaction.BeginTransition();

                // 保存商品单位分组记录
                if (ProductUnitGroup.ProductUnitGroupID == 0)
                {
                    Return = ProductUnitGroup.x.Insert(Transaction);
                }
                else
                {
                    Return = ProductUnitGroup.x.UpdateByIdentity(Transaction);
                }
                if (Return.IsUnSuccess())
                {
                    return TargetReturn.ReturnError(Return, "保存商品单位分组记录失败");
                }

                // 删除商品分组明细记录
                String SqlString;
                SqlString = @"delete from BSC_ProductUnitGroupItem where DomainID={0:D} and ProductUnitGroupID={1:D}";
                // The delete and the item inserts read ProductUnitGroupID after the save. For a
                // new group this is the ID set by Insert, and the delete finds nothing to remove.
                SqlString = string.Format(SqlString, LeopardFactory.GetDomainID(), ProductUnitGroup.ProductUnitGroupID);
                Return = Transaction.ExecuteNonQuery(SqlString);
                if (Return.IsUnSuccess())
                {
                    return TargetReturn.ReturnError(Return, "删除商品单位分组明细失败");
                }
                
                // 插入商品分组明细记录
                foreach (String ProductUnit in ProductUnitList)
                {
                    BSC_ProductUnitGroupItem ProductUnitGroupItem = new BSC_ProductUnitGroupItem();
                    ProductUnitGroupItem.ProductUnitGroupID = ProductUnitGroup.ProductUnitGroupID;
                    ProductUnitGroupItem.ProductUnit = ProductUnit;
                    Return = ProductUnitGroupItem.x.Insert(Transaction);
                    if (Return.IsUnSuccess())
                    {
                        return TargetReturn.ReturnError(Return, "插入商品单位分组明细失败");
                    }
                }
                return TargetReturn.ReturnSuccess();
            }
        }
		/// <summary>
		/// 删除商品单位分组及明细
		/// </summary>
		public LeopardReturn DeleteProductUnitGroup(int ProductUnitGroupID)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("ProductUnitGroupID",ProductUnitGroupID);
			return LeopardRequest.Call();}
			else{
			LeopardReturn Return, TargetReturn = new LeopardReturn();
			// 检查是否有被商品类型对应使用
			String SqlString = @"select count(*) from BSC_ProductCategory where DomainID={0:D} and ProductUnitGroupID={1:D}";
			// The group cannot be deleted while any product category still refers to it through
			// ProductUnitGroupID, the column SaveProductCategoryUnit sets.
			SqlString = string.Format(SqlString, LeopardFactory.GetDomainID(), ProductUnitGroupID);
			Return = DatabaseFactory.GetCurrent().ExecuteScalar(SqlString);
			if(Return.IsUnSuccess())
				return TargetReturn.ReturnError(Return,"检查商品类型是否使用将删除的商品单位分组失败");
			// GetIntValue reads the count, and any value above 0 stops the delete before the
			// transaction is opened.
			if(Return.GetIntValue() > 0)
				return TargetReturn.ReturnError("存在商品类型使用将删除的商品单位分组");
			// 开启事务
			TransactionWork Transaction = DatabaseFactory.GetCurrent().GetTransactionWork();
			TargetReturn.SetTransactionWork(Transaction);
			Transaction.BeginTransition();

			// 删除商品单位分组记录
			SqlString = @"delete from BSC_ProductUnitGroup where DomainID={0:D} and ProductUnitGroupID={1:D}";
			// The group row and then its item rows are deleted in the transaction attached to
			// TargetReturn. A failure in either step returns with that transaction still attached.
			SqlString = string.Format(SqlString, LeopardFactory.GetDomainID(), ProductUnitGroupID);
			Return = Transaction.ExecuteNonQuery(SqlString);
			if(Return.IsUnSuccess())
				return TargetReturn.ReturnError(Return,"删除商品单位分组记录失败");

			// 删除商品分组明细记录
			SqlString = @"delete from BSC_ProductUnitGroupItem where DomainID={0:D} and ProductUnitGroupID={1:D}";
			SqlString = string.Format(SqlString, LeopardFactory.GetDomainID(), ProductUnitGroupID);
			Return = Transaction.ExecuteNonQuery(SqlString);
			if(Return.IsUnSuccess())
				return TargetReturn.ReturnError(Return,"删除商品单位分组明细记录失败");
			return TargetReturn.ReturnSuccess();}
		}

		/// <summary>
		/// 保存商品类型单位
		/// </summary>
		public LeopardReturn SaveProductCategoryUnit(TransactionWork Transaction, BSC_ProductCategoryUnit ProductCategoryUnit)
		{
			LeopardReturn Return, TargetReturn = new LeopardReturn();
			// The unit link is inserted only if it is absent, inside the caller's transaction. An
			// existing link counts as success.
			if(!ProductCategoryUnit.x.Exist(Transaction)){
				Return = ProductCategoryUnit.x.Insert(Transaction);
				if(Return.IsUnSuccess()){
					return TargetReturn.ReturnError(Return, "保存商品类型单位关联失败");
				}
			}
			return TargetReturn.ReturnSuccess();
		}

		/// <summary>
		/// 保存商品类型单位
		/// </summary>
		public LeopardReturn SaveProductCategoryUnit(BSC_ProductCategoryUnit ProductCategoryUnit)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("ProductCategoryUnit",ProductCategoryUnit);
			return LeopardRequest.Call();}
			else{
			LeopardReturn Return = new LeopardReturn();
			if(!ProductCategoryUnit.x.Exist()){
				return ProductCategoryUnit.x.Insert();
			}
			return Return.ReturnSuccess();}
		}
		/// <summary>
		/// 查询商品类型单位列表
		/// </summary>
		public LeopardReturn QueryProductCategoryUnits(int ProductCategoryID)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("ProductCategoryID",ProductCategoryID);
			return LeopardRequest.Call();}
			else{
			String SqlString;
			SqlString = String.Empty;
			SqlString = "select * from BSC_ProductCategoryUnit where ";
			// Domain and category IDs go into the text through {0:D}, not as parameters. A
			// ProductCategoryID of 0 or less returns the unit rows of every category in the
			// domain.
			SqlString += String.Format(" DomainID={0:D} ", LeopardFactory.GetDomainID());
			if(ProductCategoryID > 0)
				SqlString += String.Format(" and ProductCategoryID = {0:D}", ProductCategoryID);
			// 返回记录集
			return DatabaseFactory.GetCurrent().GetDataTable(SqlString);
		}}
		/// <summary>
		/// 保存商品类型商品单位对应
		/// </summary>
		public LeopardReturn SaveProductCategoryUnits(int ProductCategoryID, ArrayList ProductUnitList)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("ProductCategoryID",ProductCategoryID);
			LeopardRequest.AddNonRefRequestField("ProductUnitList",ProductUnitList);
			return LeopardRequest.Call();}
			else{
			LeopardReturn Return, TargetReturn = new LeopardReturn();
			TransactionWork Transaction = DatabaseFactory.GetCurrent().GetTransactionWork();
			// This method replaces the category's unit rows under explicit Rollback and Commit.
			// Unlike the three-argument SaveProductCategoryUnit, it does not touch the category's
			// ProductUnitGroupID. Its error messages are fixed and do not include the inner error.
			Transaction.BeginTransition();
			// 删除商品类型商品单位对应
			String SqlString;
			SqlString = @"delete from BSC_ProductCategoryUnit where DomainID={0:D} and ProductCategoryID={1:D}";
			SqlString = string.Format(SqlString, LeopardFactory.GetDomainID(), ProductCategoryID);
			Return = Transaction.ExecuteNonQuery(SqlString);
			if(Return.IsUnSuccess()){
				Transaction.Rollback();
				return TargetReturn.ReturnError("删除类型商品对应失败");
			}
			// 插入商品类型商品对应
			BSC_ProductCategoryUnit ProductCategoryUnit = new BSC_ProductCategoryUnit();
			// One entity is reused for every insert, with only ProductUnit changing. Each list
			// element must be a string for the foreach cast.
			ProductCategoryUnit.ProductCategoryID = ProductCategoryID;
			foreach (String ProductUnit in ProductUnitList)
			{
                ProductCategoryUnit.ProductUnit = ProductUnit;
				Return = ProductCategoryUnit.x.Insert(Transaction);
				if(Return.IsUnSuccess()){
					Transaction.Rollback();
					return TargetReturn.ReturnError("增加类型商品对应失败");
				}
			}
			Transaction.Commit();

			return TargetReturn.ReturnSuccess();}
		}

		/// <summary>
		/// 查询商品类型列表
		/// </summary>
		public LeopardReturn QueryProductCategoryList(String ProductCategoryName)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("ProductCategoryName",ProductCategoryName);
			return LeopardRequest.Call();}
			else{

			// 查询数据库
			String SqlString, Filter;
			Hashtable Parameters = new Hashtable();
			Parameters["DomainID"] = LeopardFactory.GetDomainID();
            // The name becomes a contains pattern. Rows are ordered by depth and then
            // ProductCategoryOrder, the field that ResetProductCategoryOrder keeps at 2, 4, 6 and
            // so on.
            Parameters["ProductCategoryName"] = "%" + ProductCategoryName + "%";

			Filter = " a.DomainID=@DomainID";
			if(!String.IsNullOrEmpty(ProductCategoryName))
				Filter += " and a.ProductCategoryName like @ProductCategoryName"; ;

            SqlString = "select a.* from BSC_ProductCategory a where {0:S} order by a.NodeLevel,a.ProductCategoryOrder";
            SqlString = string.Format(SqlString, Filter);
			return DatabaseFactory.GetCurrent().GetDataTable(SqlString, Parameters);
		}}
        /// <summary>
        /// 保存商品类型资料
        /// </summary>
        public LeopardReturn SaveProductCategory(BSC_ProductCategory ProductCategory, ArrayList ProductCategorySkuConfigList)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
                LeopardRequest.AddRefRequestField("ProductCategory", ProductCategory);
                //注意：如果ProductCategory和参数ProductCategory有使用AddRefRequestField交换数据，SKU配置集的元素也必须增加该列
                LeopardRequest.AddNonRefRequestField("ProductCategorySkuConfigList", ProductCategorySkuConfigList);
                return LeopardRequest.Call();
            }
            else
            {
                // The tree steps follow SaveBranch: defaults on insert, parent lookup, insert,
                // full path, the parent's IsLeaf flag, then renumbering of siblings. After that
                // the category's SKU configuration rows are replaced, all on one transaction
                // attached to TargetReturn.
                LeopardReturn Return, TargetReturn = new LeopardReturn();
                TransactionWork Transaction = DatabaseFactory.GetCurrent().GetTransactionWork();
                TargetReturn.SetTransactionWork(Transaction);
                Transaction.BeginTransition();

                if (ProductCategory.ProductCategoryID == 0)
                {
                    // 插入商品类型记录
                    ProductCategory.IsLeaf = 1;
                    if (ProductCategory.ProductCategoryOrder == 0)
                    {
                        // An order of 0 becomes 9999, so the new category sorts after siblings
                        // already numbered 2, 4, 6 before ResetProductCategoryOrder turns it into
                        // 8.
                        ProductCategory.ProductCategoryOrder = 9999;
                    }
                    if (ProductCategory.ParentID == 0)
                    {
                        ProductCategory.NodeLevel = 1;
                    }
                    else
                    {
                        BSC_ProductCategory ParentCategory = new BSC_ProductCategory();
                        ParentCategory.ProductCategoryID = ProductCategory.ParentID;
                        Return = ParentCategory.x.SelectByIdentity(Transaction);
                        if (Return.IsUnSuccess())
                        {
                            return TargetReturn.ReturnError("查询父商品类型不存在");
                        }
                        // Depth is the parent's depth plus one. A missing parent is reported
                        // without the inner error.
                        ProductCategory.NodeLevel = ParentCategory.NodeLevel + 1;
                    }
                    Return = ProductCategory.x.Insert(Transaction);
                    if (Return.IsUnSuccess())
                    {
                        return TargetReturn.ReturnError(Return, "插入商品类型记录失败");
                    }
                    string FullPath;
                    // The path walk starts from the ID that Insert filled. Category 17 under root
                    // 3 gives FullPath "#3#17".
                    Return = GetProductCategoryFullPath(Transaction, ProductCategory.ProductCategoryID, out FullPath);
                    if (Return.IsUnSuccess())
                    {
                        return TargetReturn.ReturnError(Return, "获取商品类型全路径失败");
                    }
                    // 更新商品类型全路径
                    ProductCategory.FullPath = FullPath;
                    Return = ProductCategory.x.UpdateByIdentity(Transaction);
                    if (Return.IsUnSuccess())
                    {
                        return TargetReturn.ReturnError(Return);
                    }
                    // 更新父商品类型是否叶子节点
                    Return = this.UpdateProductCategoryIsLeaf(Transaction, ProductCategory.ParentID);
                    if (Return.IsUnSuccess())
                    {
                        return TargetReturn.ReturnError(Return, "更新父节点是否叶子节点失败");
                    }

                    // 重置商品类型序列，将以2*n的形式重置序列
                    Return = ResetProductCategoryOrder(Transaction, ProductCategory.ParentID);
                    if (Return.IsUnSuccess())
                    {
                        return TargetReturn.ReturnError(Return, "重置商品类型序号失败");
                    }

                }
                else
                {
                    // 修改商品类型
                    BSC_ProductCategory CurrentCategory = new BSC_ProductCategory();
                    CurrentCategory.ProductCategoryID = ProductCategory.ProductCategoryID;
                    Return = CurrentCategory.x.SelectByIdentity(Transaction);
                    if (Return.IsUnSuccess())
                    {
                        return TargetReturn.ReturnError(Return, "查询当前商品类型无记录");
                    }
                    // Only the name and SelectorType are copied onto the stored record. The
                    // parent, order and path values on the passed object are not saved on the
                    // update path.
                    CurrentCategory.ProductCategoryName = ProductCategory.ProductCategoryName;
                    CurrentCategory.SelectorType = ProductCategory.SelectorType;
                    Return = CurrentCategory.x.UpdateByIdentity(Transaction);
                    if (Return.IsUnSuccess())
                    {
                        return TargetReturn.ReturnError(Return, "更新商品类型记录失败");
                    }

                }

                // SKU config rows are deleted and rewritten on both the insert and the update
                // path. For a new category, ProductCategoryID here is the ID assigned by the
                // insert.
                string SqlString = String.Format("delete from BSC_ProductCategorySkuConfig where DomainID={0:D} and ProductCategoryID={1:D}", LeopardFactory.GetDomainID(), ProductCategory.ProductCategoryID);
                Return = Transaction.ExecuteNonQuery(SqlString);
                if (Return.IsUnSuccess())
                {
                    return TargetReturn.ReturnError(Return, "清除商品类型SKU配置失败");
                }

                // A null or empty list leaves the category with no SKU config rows after the
                // delete above.
                if (ProductCategorySkuConfigList != null && ProductCategorySkuConfigList.Count > 0)
                {
                    foreach (BSC_ProductCategorySkuConfig SkuConfig in ProductCategorySkuConfigList)
                    {
                        // Each config is stamped with the category's ID before it is inserted, so
                        // callers need not set it. The objects in the passed list are changed by
                        // this.
                        SkuConfig.ProductCategoryID = ProductCategory.ProductCategoryID;
                        Return = SkuConfig.x.Insert(Transaction);
                        if (Return.IsUnSuccess())
                        {
                            return TargetReturn.ReturnError(Return, "插入商品类型SKU配置记录失败");
                        }
                    }
                }
                return TargetReturn.ReturnSuccess();
            }
        }

        /// <summary>
        /// 删除商品类型信息
        /// </summary>
        public LeopardReturn DeleteProductCategory(int ProductCategoryID)
        {
            if (LeopardConfigs.IsRemotingConnectMode)
            {
                LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
                LeopardRequest.AddNonRefRequestField("ProductCategoryID", ProductCategoryID);
                return LeopardRequest.Call();
            }
            else
            {
                LeopardReturn Return, TargetReturn = new LeopardReturn();
                String SqlString;
                TransactionWork Transaction = DatabaseFactory.GetCurrent().GetTransactionWork();

                // 获取商品类型信息
                BSC_ProductCategory ProductCategory = new BSC_ProductCategory();
                ProductCategory.ProductCategoryID = ProductCategoryID;
                // The same checks as DeleteBranch come first: the category must exist, its IsLeaf
                // flag must be set, and a direct child count must be 0. Those reads run outside
                // the transaction, which begins only at the delete.
                Return = ProductCategory.x.SelectByIdentity();
                if (Return.IsUnSuccess())
                {
                    return TargetReturn.ReturnError(Return);
                }

                // 检查当前商品类型是否有后续下级，有不能删除
                if (ProductCategory.IsLeaf == 0)
                    return TargetReturn.ReturnError("该商品类型非叶子节点，不能删除");

                // 检查是否非叶子节点
                SqlString = @"select count(*) from BSC_ProductCategory where DomainID={0:D} and ParentID={1:D}";
                SqlString = string.Format(SqlString, LeopardFactory.GetDomainID(), ProductCategoryID);
                Return = DatabaseFactory.GetCurrent().ExecuteScalar(SqlString);
                int ChildProductCategoryCount = Convert.ToInt32(Return.ReturnValue);
                if (ChildProductCategoryCount > 0) return TargetReturn.ReturnError("该商品类型非叶子节点，不能删除");

                //检查是否已经被对应关系引用
                ConjunctionDetector Detector = new ConjunctionDetector();
                // References from products, brand links, product scope items and category points
                // block the delete. SKU configs do not block it, since they are removed along with
                // the category.
                Detector.AddSourceField("ProductCategoryID", ProductCategoryID);
                Detector.AddTargetItem("BSC_Product", "ProductCategoryID");
                Detector.AddTargetItem("BSC_ProductCategoryBrand", "ProductCategoryID");
                Detector.AddTargetItem("BSC_ProductScopeItem", "ProductCategoryID");
                Detector.AddTargetItem("BSC_ProductCategoryPoint", "ProductCategoryID");
                Return = Detector.Run();
                if (Return.IsUnSuccess())
                {
                    return TargetReturn.ReturnError(Return);
                }

                //删除商品类型
                TargetReturn.SetTransactionWork(Transaction);
                Transaction.BeginTransition();
                // ParentID is kept before the delete because the parent still needs its IsLeaf
                // flag and its children's order refreshed afterwards.
                int ParentProductCategoryID = ProductCategory.ParentID;
                Return = ProductCategory.x.DeleteByIdentity(Transaction);
                if (Return.IsUnSuccess())
                {
                    return TargetReturn.ReturnError(Return);
                }

                //删除商品类型SKU配置记录
                SqlString = String.Format("delete from BSC_ProductCategorySkuConfig where DomainID={0:D} and ProductCategoryID={1:D}", LeopardFactory.GetDomainID(), ProductCategoryID);
                // The category's SKU config rows are deleted in the same transaction as the
                // category row.
                Return = Transaction.ExecuteNonQuery(SqlString);
                if (Return.IsUnSuccess())
                {
                    return TargetReturn.ReturnError(Return, "删除商品类型SKU配置记录失败");
                }


                // 更新父商品类型是否叶子节点
                Return = this.UpdateProductCategoryIsLeaf(Transaction, ParentProductCategoryID);
                if (Return.IsUnSuccess())
                {
                    return TargetReturn.ReturnError(Return);
                }
                // 重置商品类型序列，将以2*n的形式重置序列
                Return = this.ResetProductCategoryOrder(Transaction, ParentProductCategoryID);
                if (Return.IsUnSuccess())
                {
                    return TargetReturn.ReturnError(Return, "重置商品类型序号失败");
                }

                return TargetReturn.ReturnSuccess();
            }
        }

        /// <summary>
        /// 获取商品类型全路径
        /// </summary>
        public LeopardReturn GetProductCategoryFullPath(TransactionWork transactionWork, int ProudctCategoryID, out String FullPath)
        {
            LeopardReturn Return, TargetReturn = new LeopardReturn();
            FullPath = String.Empty;
            // The walk goes up through ParentID exactly as GetBranchFullPath does, reading on the
            // caller's transaction. An ID of 0 or less returns success with an empty path.
            while (ProudctCategoryID > 0)
            {
                BSC_ProductCategory ProductCategory = new BSC_ProductCategory();
                ProductCategory.ProductCategoryID = ProudctCategoryID;
                Return = ProductCategory.x.SelectByIdentity(transactionWork);
                if (Return.IsUnSuccess())
                {
                    return TargetReturn.ReturnError(Return, "查询商品类型失败");
                }
                // Each ID goes in front of the path built so far. Category 17 with parent 3, then
                // root 3, gives "#17" and then "#3#17".
                FullPath = string.Format("#{0:D}{1:S}", ProductCategory.ProductCategoryID, FullPath);
                ProudctCategoryID = ProductCategory.ParentID;
            }
            return TargetReturn.ReturnSuccess();
        }

        /// <summary>
        /// 移动商品类型位置
        /// </summary>
		public LeopardReturn MoveProductCategoryPosition(int ProductCategoryID, int MoveOffset)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("ProductCategoryID",ProductCategoryID);
			LeopardRequest.AddNonRefRequestField("MoveOffset",MoveOffset);
			return LeopardRequest.Call();}
			else{
			LeopardReturn Return, TargetReturn = new LeopardReturn();
			TransactionWork Transaction = DatabaseFactory.GetCurrent().GetTransactionWork();
			
			TargetReturn.SetTransactionWork(Transaction);
			Transaction.BeginTransition();
			BSC_ProductCategory ProductCategory = new BSC_ProductCategory();
			ProductCategory.ProductCategoryID = ProductCategoryID;
			Return = ProductCategory.x.SelectByIdentity(Transaction);
			if (Return.IsUnSuccess()){
				return TargetReturn.ReturnError(Return,"查询商品类型失败");
			}
			// As with branches, the offset is in order units 2 apart. Moving the category at 6 by
			// -3 among 2, 4, 6 gives 3, and renumbering turns the sorted 2, 3, 4 back into 2, 4,
			// 6, so it swaps with the middle one.
			ProductCategory.ProductCategoryOrder += MoveOffset;
			Return = ProductCategory.x.UpdateByIdentity(Transaction);
			if (Return.IsUnSuccess()){
				return TargetReturn.ReturnError(Return,"更新商品类型序号失败");
			}
			// 重置商品类型序列，将以2*n的形式重置序列
			Return = this.ResetProductCategoryOrder(Transaction, ProductCategory.ParentID);
			if(Return.IsUnSuccess()){
				return TargetReturn.ReturnError(Return, "重置商品类型序号失败");
			}

			return TargetReturn.ReturnSuccess();}
		}
		/// <summary>
		/// 重置商品类型序列的序号
		/// </summary>
		public LeopardReturn ResetProductCategoryOrder(int ParentProductCateogoryID)
		{
			if(LeopardConfigs.IsRemotingConnectMode){
			LeopardRemotingRequest LeopardRequest = new LeopardRemotingRequest(this);
			LeopardRequest.AddNonRefRequestField("ParentProductCateogoryID",ParentProductCateogoryID);
			return LeopardRequest.Call();}
			else{
			LeopardReturn Return, TargetReturn = new LeopardReturn();
			TransactionWork Transaction = DatabaseFactory.GetCurrent().GetTransactionWork();
			TargetReturn.SetTransactionWork(Transaction);
			// This wrapper can be called remotely. Locally it begins a transaction attached to
			// TargetReturn and runs the transactional overload for the given parent; it does not
			// commit here.
			Transaction.BeginTransition();
			// 更新商品类型
			Return = ResetProductCategoryOrder(Transaction, ParentProductCateogoryID);
			if (Return.IsUnSuccess()){
				return TargetReturn.ReturnError(Return,"重置商品类型序号失败");
			}
			return TargetReturn.ReturnSuccess();}
		}

        /// <summary>
        /// 重置商品类型序列的序号
        /// </summary>
        public LeopardReturn ResetProductCategoryOrder(TransactionWork transactionWork, int ParentProductCateogoryID)
        {
            LeopardReturn Return, TargetReturn = new LeopardReturn();
            EntityQueryer Queryer = new EntityQueryer("BSC_ProductCategory");
            Queryer.AddFilter("ParentID", ParentProductCateogoryID);
            // All child categories of the given parent are loaded in ascending
            // ProductCategoryOrder order on the caller's transaction, then renumbered 2, 4, 6 and
            // so on.
            Queryer.OrderBy = "ProductCategoryOrder ASC";
            Return = Queryer.Query(transactionWork);
			if (Return.IsUnSuccess()){
				return TargetReturn.ReturnError(Return, "查询商品类型列表失败");
			}
            if (Queryer.EntityCount > 0)
            {
                int NewOrderNo = 2;
                foreach (BSC_ProductCategory Category in Queryer.EntityList)
                {
					// Only categories whose number changes are written. NewOrderNo still advances
					// by 2 for every child, so the final numbers have no gaps.
					if(Category.ProductCategoryOrder != NewOrderNo){
						Category.ProductCategoryOrder = NewOrderNo;
						Return = Category.x.UpdateByIdentity(transactionWork);
						if (Return.IsUnSuccess()){
							return TargetReturn.ReturnError(Return, "更新商品类型序号失败");
						}
					}
                    NewOrderNo = NewOrderNo + 2;
                }
            }
            return TargetReturn.ReturnSuccess();
        }

        /// <summary>
        /// 更新商品类型是否叶子节点
        /// </summary>
        public LeopardReturn UpdateProductCategoryIsLeaf(TransactionWork transaction, int ProductCategoryID)
        {
            String SqlString;
            LeopardReturn Return, TargetReturn = new LeopardReturn();
            int IsLeaf;

            if (ProductCategoryID == 0)
            {
                // ID 0 stands for the parent of root categories and has no row of its own, so
                // success is returned without a query.
                return TargetReturn.ReturnSuccess();
            }

            BSC_ProductCategory CurOrgProductCategory = new BSC_ProductCategory();
            CurOrgProductCategory.ProductCategoryID = ProductCategoryID;
            Return = CurOrgProductCategory.x.SelectByIdentity(transaction);
            if (Return.IsUnSuccess())
            {
                return TargetReturn.ReturnError(Return);
            }

            SqlString = @"select count(*) from BSC_ProductCategory where DomainID={0:D} and ParentID={1:D}";
            SqlString = string.Format(SqlString, LeopardFactory.GetDomainID(), ProductCategoryID);
            // The child count runs on the caller's transaction, so it includes the category just
            // inserted or excludes the one just deleted.
            Return = transaction.ExecuteScalar(SqlString);
            int ChildProductCategoryCount = Convert.ToInt32(Return.ReturnValue);

            // IsLeaf becomes 1 when no children remain and 0 otherwise. The row is written only
            // when the stored flag differs.
            IsLeaf = ChildProductCategoryCount == 0 ? IsLeaf = 1 : IsLeaf = 0;
            if (CurOrgProductCategory.IsLeaf != IsLeaf)
            {
                CurOrgProductCategory.IsLeaf = IsLeaf;
                Return = CurOrgProductCategory.x.UpdateByIdentity(transaction);
                if (Return.IsUnSuccess())
                {
                    return TargetReturn.ReturnError(Return);
                }
            }

            return TargetReturn.ReturnSuccess();
        }
	}
}
