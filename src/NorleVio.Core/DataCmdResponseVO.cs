using System;

namespace NorleVio.Core.DataCmdResponseVOs
{
	public enum DataStatus
	{
		SuccessResponse = 0,
		NoData = 1
	}

	/// <summary>
	/// Base of every command's response: the status the back end answered with; each command's response adds its entity.
	/// </summary>
	public class DataCmdResponseVO
	{
		public int StatusCode { get; set; }
		public String StatusInfo { get; set; }
		public String Message { get; set; }
		public DataStatus DataStatus { get; set; }
		public DateTime? GMTServerDatetime { get; set; }

		public DataCmdResponseVO()
		{
		}
	}
}
