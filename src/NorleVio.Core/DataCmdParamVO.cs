using System;

namespace NorleVio.Core.DataCmdParamVOs
{
	/// <summary>
	/// Base of every command's parameters: sent to the back end as the JSON body of the command's POST.
	/// </summary>
	public class DataCmdParamVO
	{
		public DataCmdParamVO()
		{
		}
	}
}
