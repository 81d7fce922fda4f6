using NorleVio.Core.ActionVOs;

namespace Grocery.Common
{
	//Callback when the chosen slot has been read (or failed to be)
	public delegate void ChosenSlotInfoHandler(ActionResponse response);

	//Callback when the chosen slot starts being read
	public delegate void ChosenSlotInfoUpdatingHandler();

	//Callback when the available slot types have been read (or failed to be)
	public delegate void AvailableSlotTypesUpdated(ActionResponse response);

	//Callback when the available slot types start being read
	public delegate void AvailableSlotTypesUpdating();
}
