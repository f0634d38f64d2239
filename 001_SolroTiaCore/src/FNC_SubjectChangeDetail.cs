/*
 * A serializable entity for one detail row of a subject change, derived from
 * Leopard.Data.BaseEntity. Each property has no backing field: it reads through a typed getter on
 * x and writes through x.SetValue, keyed by a string equal to the property's own name. The
 * properties hold IDs, a subject number, DCFlag, an amount, a remark and a status.
 */
using System;
namespace SolroTia.Core
{
    
    /// <summary>
    /// FNC_SubjectChangeDetail 的摘要描述。
    /// </summary>
    [System.SerializableAttribute()]
    public   class FNC_SubjectChangeDetail : Leopard.Data.BaseEntity
    {
    	#region 建構與封構
    	
    	/// <summary>
    	/// Passes the entity name string to x.Init as the constructor body, so it runs before any
    	/// property getter or setter can be called.
    	/// </summary>
    	public FNC_SubjectChangeDetail()
		{
    		x.Init("FNC_SubjectChangeDetail"); 
		}
    	#endregion
    	
    	#region 屬性列表
    	
    	public int DomainID 
    	{
    		get
    		{
        		return x.GetInt32("DomainID");
    		}
    		set
    		{
    			x.SetValue("DomainID", value); 
    		}
    	}
    	
    	public int SubjectChangeDetailID 
    	{
    		get
    		{
        		return x.GetInt32("SubjectChangeDetailID");
    		}
    		set
    		{
    			x.SetValue("SubjectChangeDetailID", value); 
    		}
    	}
    	
    	public int SubjectChangeID 
    	{
    		get
    		{
        		return x.GetInt32("SubjectChangeID");
    		}
    		set
    		{
    			x.SetValue("SubjectChangeID", value); 
    		}
    	}
    	
    	public string SubjectNo 
    	{
    		get
    		{
        		return x.GetString("SubjectNo");
    		}
    		set
    		{
    			x.SetValue("SubjectNo", value); 
    		}
    	}
    	
    	/// <summary>
    	/// DCFlag is kept as a plain string; nothing in this class limits which values it can take.
    	/// </summary>
    	public string DCFlag 
    	{
    		get
    		{
        		return x.GetString("DCFlag");
    		}
    		set
    		{
    			x.SetValue("DCFlag", value); 
    		}
    	}
    	
    	/// <summary>
    	/// ChangeAmount is read with GetDouble, so it is a binary double and not a decimal; all the
    	/// other properties use GetInt32 or GetString.
    	/// </summary>
    	public double ChangeAmount 
    	{
    		get
    		{
        		return x.GetDouble("ChangeAmount");
    		}
    		set
    		{
    			x.SetValue("ChangeAmount", value); 
    		}
    	}
    	
    	public string Remark 
    	{
    		get
    		{
        		return x.GetString("Remark");
    		}
    		set
    		{
    			x.SetValue("Remark", value); 
    		}
    	}
    	
    	public int Status 
    	{
    		get
    		{
        		return x.GetInt32("Status");
    		}
    		set
    		{
    			x.SetValue("Status", value); 
    		}
    	}
    	
    	#endregion
    }
}
