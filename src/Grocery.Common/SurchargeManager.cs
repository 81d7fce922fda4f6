using System;

namespace Grocery.Common
{
	/// <summary>
	/// The basket surcharge the back end last spoke of (with the basket, the slot or an amended order): its message
	/// and help text; no message means no surcharge.
	/// </summary>
	public class SurchargeManager : ISurchargeController
	{
		#region Fields

		static volatile SurchargeManager instance;
		static object syncRoot = new Object();

		string surchargeMessage = String.Empty;
		string surchargeHelpMessage = String.Empty;

		#endregion

		#region Events

		public event UpdateSurchargeMessageDelegate SurchargeMessageUpdated;

		#endregion

		#region Singleton

		protected SurchargeManager()
		{
		}

		public static SurchargeManager Instance
		{
			get
			{
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = new SurchargeManager();
						}
					}
				}
				return instance;
			}
		}

		#endregion

		#region ISurchargeController

		public void UpdateSurchargeManager(string serverSurchargeMessage, string surchargeHelpMessage)
		{
			this.surchargeMessage = serverSurchargeMessage ?? String.Empty;
			this.surchargeHelpMessage = surchargeHelpMessage ?? String.Empty;
			if (SurchargeMessageUpdated != null)
			{
				SurchargeMessageUpdated();
			}
		}

		public void ResetSurchargeManager()
		{
			UpdateSurchargeManager(String.Empty, String.Empty);
		}

		public bool IsSurchargeApplied()
		{
			return !String.IsNullOrEmpty(surchargeMessage);
		}

		public string SurchargeMessage()
		{
			return surchargeMessage;
		}

		public string SurchargeHelpMessage()
		{
			return surchargeHelpMessage;
		}

		#endregion
	}
}
