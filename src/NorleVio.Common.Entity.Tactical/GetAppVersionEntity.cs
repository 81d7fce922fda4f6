using System;

namespace NorleVio.Common.Entity.Tactical
{
	/// <summary>
	/// The app version the back end knows of.
	/// </summary>
	public class GetAppVersionEntity
	{
		#region Constructors

		public GetAppVersionEntity()
		{
		}

		#endregion
	}
}
