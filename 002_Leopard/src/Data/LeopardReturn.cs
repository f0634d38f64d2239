using System;
using System.Web;
using System.IO;
using System.Text;
using System.Xml;
using System.Data;
using System.Collections;
using Leopard.Util;

namespace Leopard.Data
{
	/// <summary>
	/// 调用各层方法后的返回值对象
	/// </summary>
	[Serializable]
	public class LeopardReturn
	{
		/// <summary>
		/// Success is exactly "0000"; InitReturn starts every instance at "9999", so a fresh object
		/// reads as failed until a success helper runs.
		/// </summary>
		public string ReturnCode;							//返回码
		public string ReturnMessage;						//返回结果信息
		public string TraceRoute;							//返回跟踪路径		
		public object ReturnValue;							//用于存储返回的单一值
		public DataTable ReturnTable;						//用于存储返回的表集,主要是用于界面绑定
		/// <summary>
		/// Keyed results; a later write with the same key overwrites the earlier one, including
		/// values merged from child results by SetReturn and CopyValues.
		/// </summary>
		public Hashtable Values;							//用于存放其他返回的值，以哈斯表的形式进行存储		
		public DateTime ReturnTime;							//用于存放返回的时间		
		/// <summary>
		/// Child LeopardReturn objects appended by SetReturn, walked by GetFullReturnMessage to
		/// build an indented message chain.
		/// </summary>
		public ArrayList SubReturnList;						//用于存放返回的子返回值				
		/// <summary>
		/// Filled with the affected-row count by MySqlTransactionWork.ExecuteNonQuery; InitReturn
		/// resets it to 0.
		/// </summary>
		public int RowCount;								//查询的总记录数

		/// <summary>
		/// Kept out of binary serialization, so a deserialized copy carries no transaction and its
		/// Return* helpers neither commit nor roll back.
		/// </summary>
		[NonSerializedAttribute]
		protected TransactionWork m_TransactionWork;
		/// <summary>
		/// Uses the failure code "9999" and writes the message to the log, because SetReturn is
		/// called with the log flag on.
		/// </summary>
		public static LeopardReturn ReturnNewError(string errorMessage)
		{
			LeopardReturn lR=new LeopardReturn();
			lR.SetReturn(true,null,"9999",errorMessage);
			return lR;
		}
		public static LeopardReturn ReturnNewError(string errorCode, string errorMessage)
		{
			LeopardReturn lR=new LeopardReturn();
			lR.SetReturn(true,null,errorCode,errorMessage);
			return lR;
		}
		public static LeopardReturn ReturnNewSccess()
		{
			LeopardReturn lR=new LeopardReturn();
			lR.SetReturn(true,null,"0000","成功");
			return lR;
		}
		public LeopardReturn()
		{
			this.InitReturn();
		}
		/// <summary>
		/// InitReturn must run before the assignment, because it clears m_TransactionWork;
		/// reversing the two lines would drop the transaction.
		/// </summary>
		public LeopardReturn(TransactionWork transactionWork)
		{
			this.InitReturn();
			this.m_TransactionWork=transactionWork;
		}
        /// <summary>
        /// Attaches the transaction that the next Return* call will commit or roll back; a later
        /// InitReturn clears it again.
        /// </summary>
        public void SetTransactionWork(TransactionWork transactionWork)
        {
            this.m_TransactionWork=transactionWork;
        }
		/// <summary>
		/// Resets code, collections, row count, table and transaction; ReturnMessage, ReturnValue
		/// and ReturnTime keep whatever they held.
		/// </summary>
		public void InitReturn()
		{
			ReturnCode="9999";
			Values=new Hashtable();
			SubReturnList=new ArrayList();
			RowCount=0;
			ReturnTable=null;
			m_TransactionWork=null;
		}
		/// <summary>
		/// Compares the code with "0000" exactly, so null or any other code, including a padded "
		/// 0000", counts as failure.
		/// </summary>
		public bool IsSuccess()
		{
			if (ReturnCode=="0000")
				return true;
			else
				return false;
		}
		public bool IsUnSuccess()
		{
			if(ReturnCode!="0000")
				return true;
			else
				return false;
		}
		/// <summary>
		/// The Hashtable indexer yields null for a missing key, so the typed getters below then
		/// hand null to ConvertUtil.
		/// </summary>
		public object GetValue(string key)
		{
			return Values[key];
		}
		/// <summary>
		/// Each typed getter passes its own fallback to ConvertUtil: 0 here, then string.Empty,
		/// 0.0, false, and DateTime.Now for dates, which is the time of the call, not a fixed
		/// value.
		/// </summary>
		public int GetIntValue(string key)
		{
			object lValue=GetValue(key);
			int lResult;
			ConvertUtil.SafeToInt32(lValue,out lResult,0);
			return lResult;
		}
		public string GetStringValue(string key)
		{
			object lValue=GetValue(key);
			string lResult;
			ConvertUtil.SafeToString(lValue,out lResult,string.Empty);
			return lResult;
		}
		public double GetDoubleValue(string key)
		{
			object lValue=GetValue(key);
			double lResult;
			ConvertUtil.SafeToDouble(lValue,out lResult,default(double));
			return lResult;
		}
		public bool GetBooleanValue(string key)
		{
			object lValue=GetValue(key);
			bool lResult;
			ConvertUtil.SafeToBoolean(lValue,out lResult,false);
			return lResult;
		}
		public DateTime GetDateTimeValue(string key)
		{
			object lValue=GetValue(key);
			DateTime lResult;
			ConvertUtil.SafeToDateTime(lValue,out lResult,System.DateTime.Now);
			return lResult;
		}
		
		public void SetValue(string key,object value)
		{
			Values[key]=value;
		}
		/// <summary>
		/// The parameterless getters read ReturnValue instead of the keyed table, with the same
		/// fallbacks as the keyed versions.
		/// </summary>
		public object GetValue()
		{
			return ReturnValue;
		}
		public int GetIntValue()
		{
			object lValue=ReturnValue;
			int lResult;
			ConvertUtil.SafeToInt32(lValue,out lResult,0);
			return lResult;
		}
		public string GetStringValue()
		{
			object lValue=ReturnValue;
			string lResult;
			ConvertUtil.SafeToString(lValue,out lResult,string.Empty);
			return lResult;
		}
		public double GetDoubleValue()
		{
			object lValue=ReturnValue;
			double lResult;
			ConvertUtil.SafeToDouble(lValue,out lResult,default(double));
			return lResult;
		}
		public bool GetBooleanValue()
		{
			object lValue=ReturnValue;
			bool lResult;
			ConvertUtil.SafeToBoolean(lValue,out lResult,false);
			return lResult;
		}
		public DateTime GetDateTimeValue()
		{
			object lValue=ReturnValue;
			DateTime lResult;
			ConvertUtil.SafeToDateTime(lValue,out lResult,System.DateTime.Now);
			return lResult;
		}
        /// <summary>
        /// 页面上显示信息
        /// </summary>
        /// <param name="returnMessage"></param>
		public virtual void ShowMessageBox(string returnMessage)
		{
			// Puts the new text before any existing message, joined by a comma and closed with
			// "！": existing "B" plus new "A" gives "A,B！". Only an exactly empty message is
			// replaced outright; the result is then shown through the parameterless overload.
			if(this.ReturnMessage==string.Empty)
			{
				this.ReturnMessage=returnMessage;
			}
			else
			{
				this.ReturnMessage=string.Format("{0:S},{1:S}！",returnMessage,ReturnMessage);
			}
			this.ShowMessageBox();
		}	
		public bool ExistValue(string valueName)
		{
			return this.Values.ContainsKey(valueName);
		}
		/// <summary>
		/// Passes a null name, which the overload below treats as copy every key.
		/// </summary>
		public void CopyValues(LeopardReturn lSubReturn)
		{
			this.CopyValues(lSubReturn,null);
		}
		public void CopyValues(LeopardReturn lSubReturn,string valueName)
		{
			// A named copy happens only when the source has that key, so a missing key leaves any
			// value here untouched; without a name every source key is copied over same-named
			// keys.
			if(!string.IsNullOrEmpty(valueName))
			{
				if(lSubReturn.ExistValue(valueName))
				{
					SetValue(valueName,lSubReturn.GetValue(valueName));
				}
			}
			else
			{
				foreach(string key in lSubReturn.Values.Keys)
				{
					SetValue(key,lSubReturn.GetValue(key));
				}
			}
		}
		/// <summary>
		/// 获取返回的整个返回信息链，以文本的形式表示
		/// </summary>
		/// <returns></returns>
		public virtual string GetFullReturnMessage()
		{
			// Returns only this object's message; the overload with line and tab markers also
			// walks the children.
			return this.ReturnMessage;
		}
		/// <summary>
		/// Starts the walk at level 1, which gets no indent.
		/// </summary>
		public string GetFullReturnMessage(string LineFlag,string TabFlag)
		{
			return this.GetFullReturnMessage(LineFlag,TabFlag,1);
		}
		protected string GetFullReturnMessage(string LineFlag,string TabFlag,int Level)
		{
			//这儿获取返回的返回信息
			string lResult=string.Empty;
			// Level n is prefixed with n-1 tab markers. With LineFlag "\n" and TabFlag "\t", a
			// result "A" holding child "B" that holds "C" yields "A\n\tB\n\t\tC".
			for(int i=1;i<Level;i++)
				lResult+=TabFlag;
			lResult+=this.ReturnMessage;
			//开始加入子返回对象
			foreach(LeopardReturn subReturn in SubReturnList)
			{
				int lLevel=Level+1;
				string lSubResult=subReturn.GetFullReturnMessage(LineFlag,TabFlag,lLevel);
				lResult=lResult+LineFlag+lSubResult;
			}
			return lResult;
		}		
		public virtual void ShowMessageBox()
		{
			// Hands the whole object to ReturnMessageDialog; the string overload ends here after
			// merging its text into ReturnMessage.
			ReturnMessageDialog lReturnMessageDialog=new ReturnMessageDialog();			
			lReturnMessageDialog.Display(this);
		}
		private void Log(string level,string logMessage)
		{
			string lMethodNames=String.Empty;
			// If frame 3 is absent or belongs to a constructor, which is not a MethodInfo, the
			// exception's message is logged as the location; without debug symbols the line number
			// comes out as 0.
			try
			{
				System.Diagnostics.StackTrace stackTrace=new System.Diagnostics.StackTrace(true);
				System.Diagnostics.StackFrame frame=stackTrace.GetFrame(3);
				System.Reflection.MethodInfo methodInfo=(System.Reflection.MethodInfo)frame.GetMethod();
				String methodName=methodInfo.Name;
				String className=methodInfo.DeclaringType.ToString();
				int lineNumber=frame.GetFileLineNumber();
				lMethodNames=string.Format("{0:S}.{1:S}:{2:D}",className,methodName,lineNumber);
			}
			catch(Exception e)
			{
				lMethodNames=e.Message;
			}
			// Only these four level names write anything; any other level is ignored. SetReturn
			// always passes "Error".
			switch(level)
			{
				case "Info":
					LeopardLog.Info(lMethodNames,logMessage);
					break;
				case "Debug":
					LeopardLog.Debug(lMethodNames,logMessage);
					break;
				case "Error":
					LeopardLog.Error(lMethodNames,logMessage);
					break;
				case "Fatal":
					LeopardLog.Fatal(lMethodNames,logMessage);
					break;
				default:
					break;
			}
		}
		//设置返回
		public void SetReturn(bool	logFlag,LeopardReturn subReturn,string returnCode,string reutrnMessage)
		{
			// The child is kept in SubReturnList and its ReturnValue replaces this one's even when
			// the child's is null; its keyed values are merged in over same-named keys.
			if(subReturn!=null)
			{
				//保存子版
				SubReturnList.Add(subReturn);
				//将子版的一些返回数据复制到返回值中
				ReturnValue=subReturn.ReturnValue;
				foreach(string key in subReturn.Values.Keys)
				{
					SetValue(key,subReturn.GetValue(key));
				}
			}
			// An empty code falls back to the child's code, or to "9999" without a child.
			// SetError(child) passes "9999" itself, so it keeps a failure code but takes the
			// child's message through the fallback below.
			if(returnCode!=string.Empty)
			{
				ReturnCode=returnCode;
			}
			else
			{
				if(subReturn!=null)
				{
					ReturnCode=subReturn.ReturnCode;
					
				}
				else
				{
					ReturnCode="9999";
				}
			}
            // An empty message falls back to the child's message, or to "错误" without a child;
            // ReturnError() therefore ends with code "9999" and message "错误".
            if(reutrnMessage!=string.Empty)
            {
                ReturnMessage=reutrnMessage;
            }
            else
            {
                if(subReturn!=null)
                {
                    ReturnMessage=subReturn.ReturnMessage;
                }
                else
                {
                    ReturnMessage="错误";
                }
            }
			//顺便将返回的结果打印出来
			if(logFlag&&this.IsUnSuccess())
				this.Log("Error",this.ReturnMessage);
		}
		/// <summary>
		/// Acts at most once per attached transaction: the field is cleared afterwards, so a second
		/// Return* on the same object does nothing to the database.
		/// </summary>
		protected void RollbackTransactionWork()
		{
			if(m_TransactionWork!=null)
			{
				m_TransactionWork.Rollback();
				m_TransactionWork=null;
			}
		}
		protected void CommitTransactionWork()
		{
			if(m_TransactionWork!=null)
			{
				m_TransactionWork.Commit();
				m_TransactionWork=null;
			}
		}	
		/// <summary>
		/// The Set* helpers only record the outcome and leave any attached transaction open; the
		/// Return* helpers further down also finish it.
		/// </summary>
		public void SetError(string returnMessage)
		{
			SetReturn(true,null,"9999",returnMessage);
		}
		public void SetError(	string returnCode, string returnMessage)
		{
			SetReturn(true,null,returnCode,returnMessage);
		}
		public void SetError(LeopardReturn subReturn)
		{
			SetReturn(true,subReturn,"9999","");
		}
		public void SetError( LeopardReturn subReturn,string returnMessage)
		{
			SetReturn(true,subReturn,"9999",returnMessage);
		}
		public void SetError(LeopardReturn subReturn,string returnCode,	string returnMessage)
		{
			SetReturn(true,subReturn,returnCode,returnMessage);
		}
		public void SetSuccess()
		{
			SetReturn(true,null,"0000","成功");
		}
		public void SetSuccess(string returnMessage)
		{
			SetReturn(true,null,"0000",returnMessage);
		}
		public void SetSuccess(LeopardReturn subReturn)
		{
			SetReturn(true,subReturn,"0000","成功");
		}
		public void SetSuccess(LeopardReturn subReturn,string returnMessage)
		{
			SetReturn(true,subReturn,"0000",returnMessage);
		}
		
		/// <summary>
		/// Each ReturnError records the failure, rolls back the attached transaction and returns
		/// this, so the caller can return the result in one statement.
		/// </summary>
		public LeopardReturn ReturnError(	LeopardReturn subReturn,string returnCode, string returnMessage)
		{
			SetReturn(true,subReturn,returnCode,returnMessage);
			RollbackTransactionWork();
			return this;
		}
		public LeopardReturn ReturnError( LeopardReturn subReturn,string returnMessage)
		{
			SetReturn(true,subReturn,"9999",returnMessage);
			RollbackTransactionWork();
			return this;
		}
		public LeopardReturn ReturnError(LeopardReturn subReturn)
		{
			SetReturn(true,subReturn,"9999","");
			RollbackTransactionWork();
			return this;
		}
		public LeopardReturn ReturnError(string returnCode, string returnMessage)
		{
			SetReturn(true,null,returnCode,returnMessage);
			RollbackTransactionWork();
			return this;
		}
		public LeopardReturn ReturnError(string returnMessage)
		{
			SetReturn(true,null,"9999",returnMessage);
			RollbackTransactionWork();
			return this;
		}
		
		public LeopardReturn ReturnError()
		{
			SetReturn(true,null,"9999","");
			RollbackTransactionWork();
			return this;
		}		
		public LeopardReturn ReturnSuccess()
		{
			// ReturnSuccess commits instead of rolling back; the overloads taking a child bring
			// its value and keyed values along.
			SetReturn(true,null,"0000","成功");
			CommitTransactionWork();
			return this;
		}
		public LeopardReturn ReturnSuccess(LeopardReturn subReturn)
		{
			SetReturn(true,subReturn,"0000","成功");
			CommitTransactionWork();
			return this;
		}
		public LeopardReturn ReturnSuccess(LeopardReturn subReturn,string returnMessage)
		{
			SetReturn(true,subReturn,"0000",returnMessage);
			CommitTransactionWork();
			return this;
		}		

		/// <summary>
		/// 各种SetError的重载函数，不记log
		/// </summary>
		public void SetErrorNotLog(string returnMessage)
		{
			// Same as the matching SetError with logging off: the failure is still recorded, just
			// not written to LeopardLog.
			SetReturn(false,null,"9999",returnMessage);
		}
		public void SetErrorNotLog(	string returnCode, string returnMessage)
		{
			SetReturn(false,null,returnCode,returnMessage);
		}
		public void SetErrorNotLog(LeopardReturn subReturn)
		{
			SetReturn(false,subReturn,"9999","");
		}
		public void SetErrorNotLog( LeopardReturn subReturn,string returnMessage)
		{
			SetReturn(false,subReturn,"9999",returnMessage);
		}
		public void SetErrorNotLog(LeopardReturn subReturn,string returnCode,	string returnMessage)
		{
			SetReturn(false,subReturn,returnCode,returnMessage);
		}
		
		/// <summary>
		/// 各种SetSucces的重载函数，不记log
		/// </summary>	
		public void SetSuccessNotLog()
		{
			// SetReturn logs only unsuccessful codes, so these behave the same as SetSuccess; the
			// flag makes no difference for "0000".
			SetReturn(false,null,"0000","成功");
		}
		public void SetSuccessNotLog(string returnMessage)
		{
			SetReturn(false,null,"0000",returnMessage);
		}
		public void SetSuccessNotLog(LeopardReturn subReturn)
		{
			SetReturn(false,subReturn,"0000","成功");
		}
		public void SetSuccessNotLog(LeopardReturn subReturn,string returnMessage)
		{
			SetReturn(false,subReturn,"0000",returnMessage);
		}
		/// <summary>
		/// 各种ReturnError的重载函数,不记log
		/// </summary>
		public LeopardReturn ReturnErrorNotLog(	LeopardReturn subReturn,string returnCode, string returnMessage)
		{
			// Rolls back like ReturnError without writing the failure to the log.
			SetReturn(false,subReturn,returnCode,returnMessage);
			RollbackTransactionWork();
			return this;
		}
		public LeopardReturn ReturnErrorNotLog( LeopardReturn subReturn,string returnMessage)
		{
			SetReturn(false,subReturn,"9999",returnMessage);
			RollbackTransactionWork();
			return this;
		}
		public LeopardReturn ReturnErrorNotLog(LeopardReturn subReturn)
		{
			SetReturn(false,subReturn,"9999","");
			RollbackTransactionWork();
			return this;
		}
		public LeopardReturn ReturnErrorNotLog(string returnCode, string returnMessage)
		{
			SetReturn(false,null,returnCode,returnMessage);
			RollbackTransactionWork();
			return this;
		}
		public LeopardReturn ReturnErrorNotLog(string returnMessage)
		{
			SetReturn(false,null,"9999",returnMessage);
			RollbackTransactionWork();
			return this;
		}
		
		public LeopardReturn ReturnErrorNotLog()
		{
			SetReturn(false,null,"9999","");
			RollbackTransactionWork();
			return this;
		}		
		
		/// <summary>
		/// 各种ReturnSucces的重载函数，不记log
		/// </summary>
		public LeopardReturn ReturnSuccessNotLog()
		{
			SetReturn(false,null,"0000","成功");
			CommitTransactionWork();
			return this;
		}
		public LeopardReturn ReturnSuccessNotLog(LeopardReturn subReturn)
		{
			SetReturn(false,subReturn,"0000","成功");
			CommitTransactionWork();
			return this;
		}
		public LeopardReturn ReturnSuccessNotLog(LeopardReturn subReturn,string returnMessage)
		{
			SetReturn(false,subReturn,"0000",returnMessage);
			CommitTransactionWork();
			return this;
		}		
		//导出返回值内容成xml文件
        /// <summary>
        /// 导出返回值内容成xml文件
        /// </summary>
        /// <returns>string</returns>
		public string ExportXml()
		{
			// Writes Response/ReturnInfo holding ReturnCode, ReturnMessage and a ReturnValues
			// element with one child per key, named after the key; ImportXml reads this same shape
			// back.
			string returnValue;
		
			MemoryStream stream = new MemoryStream();  
			// Encoding.Default is used both by the writer and for decoding the bytes below, so the
			// two agree, and the XML declaration names that encoding.
			Encoding encoding=Encoding.Default;
			XmlTextWriter writer = new XmlTextWriter(stream, encoding); 
			
			writer.WriteStartDocument();
			writer.WriteStartElement("Response");
			writer.WriteStartElement("ReturnInfo");
			writer.WriteElementString("ReturnCode", this.ReturnCode);
			writer.WriteElementString("ReturnMessage", this.ReturnMessage);
			writer.WriteStartElement("ReturnValues");

			object lValue;
			foreach(string key in Values.Keys)
			{
				lValue=Values[key];
				if(lValue!=null)
				{
					// Only non-null string, int, double and DateTime values are written, as
					// ToString() text; any other type, bool and DataTable among them, is left out.
					if(lValue is string || lValue is int || lValue is double || lValue is DateTime)
						writer.WriteElementString(key,lValue.ToString());
				}
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndDocument();
			// Flushing first puts the buffered output into the stream before it is read.
			writer.Flush();	
			// GetBuffer can be longer than the data written, so only stream.Length bytes are
			// decoded.
			returnValue = encoding.GetString(stream.GetBuffer(), 0, (int)stream.Length);
			writer.Close();
			return returnValue;
		}
        /// <summary>
        /// 导入Xml文件到返回值中
        /// </summary>
        /// <param name="xmlContent"></param>
        /// <returns></returns>
		public LeopardReturn ImportXml(string xmlContent)
		{
			// The returned object only reports whether the import worked; the imported code,
			// message and values go into this object.
			LeopardReturn importReturn=new LeopardReturn();

			XmlDocument doc = new XmlDocument();
			// A null resolver stops the parser from fetching external resources such as a DTD.
			doc.XmlResolver=null;
			try
			{
				doc.LoadXml(xmlContent);	
			}
			catch(Exception e)
			{
				return importReturn.ReturnError(e.Message);
			}

			XmlElement root=(XmlElement)doc.SelectSingleNode("/Response/ReturnInfo");
			if(root==null)
			{
				return importReturn.ReturnError("获取Response节点失败");
			}
			
			XmlElement node;
			// Code and message are both required; when ReturnMessage is missing, the error is
			// returned after ReturnCode has already been overwritten.
			node=(XmlElement)root.SelectSingleNode("ReturnCode");
			if(node==null)
			{
				return importReturn.ReturnError("获取ReturnCode节点失败");
			}
			ReturnCode=node.InnerText;

			node=(XmlElement)root.SelectSingleNode("ReturnMessage");
			if(node==null)
			{
				return importReturn.ReturnError("获取ReturnMessage节点失败");
			}
			ReturnMessage=node.InnerText;

			// ReturnValues is optional; each child's name becomes a key and its text the value, so
			// every imported value is a string (an exported int 5 comes back as "5") and the typed
			// getters convert it.
			XmlElement nodeValues=(XmlElement)root.SelectSingleNode("ReturnValues");
			if(nodeValues!=null)
			{
				foreach (XmlElement o in nodeValues.ChildNodes)
				{
                    this.SetValue(o.Name, o.InnerText);
				}
			}

			return importReturn.ReturnSuccess();
		}
	}
}
