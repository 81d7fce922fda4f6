using System;

namespace NorleVio.Grocery.Entity.Tactical
{
	/// <summary>
	/// The points on a Clubcard and what they are worth in pounds.
	/// </summary>
	public class ClubcardPointEntity
	{
		#region Properties

		public int ClubcardPoints { get; set; }
		public float Value { get; set; }

		#endregion

		#region Constructors

		public ClubcardPointEntity()
		{
		}

		#endregion
	}
}
