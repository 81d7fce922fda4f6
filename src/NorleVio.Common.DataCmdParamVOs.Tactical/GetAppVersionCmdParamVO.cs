using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Common.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Asks for the current version of an app on a platform.
	/// </summary>
	public class GetAppVersionCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String AppName { get; set; }
		public String Platform { get; set; }

		#endregion

		#region Constructors

		public GetAppVersionCmdParamVO()
		{
		}

		public GetAppVersionCmdParamVO(String appName, String platform)
		{
			AppName = appName;
			Platform = platform;
		}

		#endregion
	}
}
