/*
 * Picture entry for a product: file name, operator and a string field, per domain. The constructor
 * passes the class name to x.Init. Every property goes through x with a key equal to its own name.
 */
using System;
using Leopard.Data;

namespace SolroTia.PSIF.Core
{
	/// <summary>
	/// 商品图片
	/// </summary>
	[Serializable]
	public class BSC_ProductPicture : BaseEntity
	{
		public BSC_ProductPicture()
		{
			x.Init("BSC_ProductPicture");
		}

		#region Model
		/// <summary>
		/// 域ID
		/// </summary>
		public int DomainID
		{
			get { return x.GetInt32("DomainID"); }
			set { x.SetValue("DomainID", value); }
		}
		/// <summary>
		/// 商品图片ID
		/// </summary>
		public int ProductPictureID
		{
			get { return x.GetInt32("ProductPictureID"); }
			set { x.SetValue("ProductPictureID", value); }
		}
		/// <summary>
		/// 商品ID
		/// </summary>
		public int ProductID
		{
			get { return x.GetInt32("ProductID"); }
			set { x.SetValue("ProductID", value); }
		}
		/// <summary>
		/// 文件名
		/// </summary>
		public string FileName
		{
			get { return x.GetString("FileName"); }
			// Only the file name string is stored here; no file is touched.
			set { x.SetValue("FileName", value); }
		}
		/// <summary>
		/// 操作员ID
		/// </summary>
		public int OperatorID
		{
			get { return x.GetInt32("OperatorID"); }
			set { x.SetValue("OperatorID", value); }
		}
		/// <summary>
		/// 标题
		/// </summary>
		public string PriceGroup
		{
			get { return x.GetString("PriceGroup"); }
			// Read and written under the key "PriceGroup"; the getter and setter key strings must
			// match for a value to round-trip.
			set { x.SetValue("PriceGroup", value); }
		}
		#endregion Model
	}
}
