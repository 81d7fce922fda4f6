/*
 * Runs one command at a time through the shared Controller and tracks it with a small state
 * machine. Update builds the request from the subclass's CreateDataCmdParam and
 * ActionNameForCommand, marks the provider Updating and raises ProviderUpdating. The reply arrives
 * in HandleCommandResponse, which subclasses extend to set the final state and raise
 * ProviderUpdated or ProviderUpdateError. Retry resends the last stored request, and Cancel or
 * Reset return the provider to Idle.
 */
using System;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.Logger;
using NorleVio.Core.Common.CoreContext;
using NorleVio.Core.DataCmdParamVOs;
using NorleVio.Core.Controller;

namespace Galtatia.Common.Providers
{
	public abstract class Provider : IProvider
	{
		protected ProviderState state = ProviderState.Idle;
		/// <summary>
		/// -1 means no command is in flight; HandleCommandResponse and Cancel both set it back to
		/// -1.
		/// </summary>
		protected int commandRequestId = -1;
		protected ActionResponse updateResponse;

		public event ProviderHandler ProviderUpdating;
		public event ProviderUpdateHandler ProviderUpdated;
		public event ProviderUpdateHandler ProviderUpdateError;

		protected virtual void OnProviderUpdating()
		{
			if (ProviderUpdating != null) 
			{
				try
				{
					ProviderUpdating();
				}
				catch(Exception ex)
				{
					CoreContextManager.Logger.LogMessage (LogTypes.Exception, LogLevels.Level1, String.Format("*** Exception in Provider ProviderUpdating event :{0}", ex.Message));
				}
			}
		}

		protected virtual void OnProviderUpdated(ActionResponse response)
		{
			if (ProviderUpdated != null) 
			{
				try
				{
					ProviderUpdated(response);
				}
				catch(Exception ex)
				{
					CoreContextManager.Logger.LogMessage (LogTypes.Exception, LogLevels.Level1, String.Format("*** Exception in Provider ProviderUpdated event :{0}", ex.Message));
				}
			}
		}

		protected virtual void OnProviderUpdateError(ActionResponse response)
		{
			if (ProviderUpdateError != null) 
			{
				try
				{
					ProviderUpdateError(response);
				}
				catch(Exception ex)
				{
					CoreContextManager.Logger.LogMessage (LogTypes.Exception, LogLevels.Level1, String.Format("*** Exception in Provider ProviderUpdateError event :{0}", ex.Message));
				}
			}
		}
			
		protected abstract DataCmdParamVO CreateDataCmdParam();
		protected abstract String ActionNameForCommand();

		protected virtual void HandleCommandResponse(ActionResponse response)
		{
			// Base handling only clears the request id and keeps the response for Retry. It does
			// not change state, so an override must move state out of Updating, or later Update
			// calls are ignored.
			commandRequestId = -1;
			updateResponse = response;
		}	

		public Provider()
		{
		}

		public int RequestId()
		{
			return commandRequestId;
		}

		public ProviderState State()
		{
			return state;
		}
			
		public ActionResponse UpdateResponse()
		{
			return updateResponse;
		}
			
		public virtual void Update(bool forceApi)
		{
			// A call made while Updating is ignored rather than queued.
			if (state != ProviderState.Updating)
			{
				DataCmdParamVO dataCmdParamVO = CreateDataCmdParam ();

				commandRequestId = Controller.Instance().ExecuteCommand(new ActionRequest(ActionNameForCommand(), dataCmdParamVO, HandleCommandResponse, forceApi));

				state = ProviderState.Updating;
				OnProviderUpdating();
			}
		}

		public virtual bool Retry()
		{
			// Needs a finished earlier request. For example, after a failed sign-in the state is
			// Error, commandRequestId is -1 and updateResponse is set, so the same action and
			// parameters are sent again with forceApi true.
			if (state != ProviderState.Updating && commandRequestId == -1 && updateResponse != null)
			{
				commandRequestId = Controller.Instance().ExecuteCommand(new ActionRequest(updateResponse.ActionName, updateResponse.ReqParamVO, HandleCommandResponse, true));

				state = ProviderState.Updating;
				OnProviderUpdating();

				return true;
			}

			return false;
		}

		public virtual void Cancel()
		{
		    if (state == ProviderState.Updating)
			{
				Controller.Instance().CancelCommand(commandRequestId);
				commandRequestId = -1;

				state = ProviderState.Idle;
			}
		}


		public virtual void Reset()
		{
			// Cancel leaves Error untouched, so Reset also forces Idle from Error.
			Cancel ();
			state = ProviderState.Idle;
		}
	}

}
