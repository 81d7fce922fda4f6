using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// An order the customer made before. OrderDate and GuidePrice are the texts shown.
	/// </summary>
	public class PreviousOrderEntity
	{
		#region Properties

		public String OrderNumber { get; set; }
		public String OrderRefNumber { get; set; }
		public String GuidePrice { get; set; }
		public String OrderDate { get; set; }

		#endregion

		#region Constructors

		public PreviousOrderEntity()
		{
		}

		#endregion
	}
}
