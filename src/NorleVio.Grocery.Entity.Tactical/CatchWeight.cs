using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// One weight a catch-weight product can be bought at, with its price as shown (e.g. "£2.40").
	/// </summary>
	public class CatchWeight
	{
		#region Properties

		public double Weight { get; set; }
		public String Price { get; set; }

		#endregion

		#region Constructors

		public CatchWeight()
		{
		}

		#endregion
	}
}
