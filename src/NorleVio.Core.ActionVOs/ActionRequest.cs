using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Core.ActionVOs
{
	/// <summary>
	/// Called on the main loop with the reply to an ActionRequest.
	/// </summary>
	public delegate void ActionResponseHandler(ActionResponse response);

	/// <summary>
	/// One command for the Controller: the action's name, its parameters and whom to tell when the reply comes.
	/// </summary>
	public class ActionRequest
	{
		#region Properties

		public String ActionName { get; private set; }
		public DataCmdParamVO ParamVO { get; private set; }
		public ActionResponseHandler Callback { get; private set; }
		public bool ForceApi { get; private set; }

		#endregion

		#region Constructor

		public ActionRequest(String actionName, DataCmdParamVO paramVO, ActionResponseHandler callback, bool forceApi)
		{
			ActionName = actionName;
			ParamVO = paramVO;
			Callback = callback;
			ForceApi = forceApi;
		}

		#endregion
	}
}
