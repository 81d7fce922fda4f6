/*
 * Is the class Controller builds when a reply's ResponseType names GetAppVersionCmdResponse;
 * GetAppVersion is filled from the reply's matching JSON field.
 */
using System;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Common.Entity.Tactical;

namespace NorleVio.Common.DataCmdResponseVOs
{
	/// <summary>
	/// The app's current version.
	/// </summary>
	public class GetAppVersionCmdResponse : DataCmdResponseVO
	{
		#region Properties

		public GetAppVersionEntity GetAppVersion { get; set; }

		#endregion

		#region Constructors

		public GetAppVersionCmdResponse()
		{
		}

		#endregion
	}
}
