/*
 * The one contract callers use to send a command and get its id.
 */
using NorleVio.Core.ActionVOs;

namespace NorleVio.Core.Controller
{
	public interface IController
	{
		int ExecuteCommand(ActionRequest request);
	}
}
