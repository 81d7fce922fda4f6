using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// A seasonal buy list: its details, banner image and products by category.
	/// </summary>
	public class BuyListCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public String BuyListName { get; set; }
		public String BuyListDescription { get; set; }
		public String BuyListImagePath { get; set; }
		public List<BuyListCategoryEntity> Categories { get; set; }

		#endregion

		#region Constructors

		public BuyListCmdResponse()
		{
		}

		#endregion
	}
}
