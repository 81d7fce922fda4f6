using System;
using System.Collections.Generic;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace NorleVio.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The points of a Clubcard and what they are worth.
	/// </summary>
	public class ClubcardPointCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public ClubcardPointEntity ClubcardPoint { get; set; }

		#endregion

		#region Constructors

		public ClubcardPointCmdResponse()
		{
		}

		#endregion
	}
}
