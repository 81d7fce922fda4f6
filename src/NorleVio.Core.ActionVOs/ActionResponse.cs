using System;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Core.DataCmdResponseVOs;

namespace NorleVio.Core.ActionVOs
{
	/// <summary>
	/// The reply to an ActionRequest: the request it answers and the response VO the back end sent.
	/// </summary>
	public class ActionResponse
	{
		#region Status codes

		// Set by the Controller when no reply came back.
		public const int NoNetworkConnectivity = 1001;
		public const int NetworkConnectionLost = 1002;
		public const int RequestTimeOut = 1003;
		public const int ServiceCurrentlyUnavailable = 1004;

		// Sent by the back end.
		public const int InputValidationFailed = 2100;
		public const int InCorrectState = 2340;
		public const int AllreadyInTheSameState = 2345;
		public const int OrderAllreadyUnderAmendment = 2350;
		public const int OrderAmendmntSuccesfullCheckDashBoaardForBasket = 2355;

		#endregion

		#region Properties

		public String ActionName { get; private set; }
		public DataCmdParamVO ReqParamVO { get; private set; }
		public int RequestId { get; private set; }
		public DataCmdResponseVO ResponseVO { get; private set; }

		#endregion

		#region Constructor

		public ActionResponse(String actionName, DataCmdParamVO reqParamVO, int requestId, DataCmdResponseVO responseVO)
		{
			ActionName = actionName;
			ReqParamVO = reqParamVO;
			RequestId = requestId;
			ResponseVO = responseVO;
		}

		#endregion
	}
}
