// Stand-in for Adobe Mobile Services (ADMS AppMeasurement binding): keeps what it is given; Track sends nothing.
using System;
using System.Collections.Generic;
using Foundation;

namespace ADMS
{
	[Flags]
	public enum ADMS_AutoTrackOptions
	{
		Lifecycle = 1
	}

	public class ADMS_Measurement : NSObject
	{
		#region Static Members

		static readonly ADMS_Measurement sharedInstance = new ADMS_Measurement();

		public static ADMS_Measurement SharedInstance()
		{
			return sharedInstance;
		}

		#endregion

		readonly Dictionary<int, string> props = new Dictionary<int, string>();
		readonly Dictionary<int, string> eventVars = new Dictionary<int, string>();

		#region Configuration

		public string ReportSuiteIDs { get; private set; }
		public string TrackingServer { get; private set; }
		public ADMS_AutoTrackOptions AutoTrackingOptions { get; private set; }

		public string CurrencyCode { get; set; }
		public bool ssl { get; set; }
		public bool DebugLogging { get; set; }
		public string VisitorID { get; set; }

		public void ConfigureMeasurementWithReportSuiteIDs(string reportSuiteIDs, string trackingServer)
		{
			ReportSuiteIDs = reportSuiteIDs;
			TrackingServer = trackingServer;
		}

		public void SetAutoTrackingOptions(ADMS_AutoTrackOptions options)
		{
			AutoTrackingOptions = options;
		}

		#endregion

		#region Variables

		public string AppState { get; set; }
		public string Events { get; set; }
		public string Products { get; set; }

		public void SetProp(int number, string value)
		{
			props[number] = value;
		}

		public void SetEventVar(int number, string value)
		{
			eventVars[number] = value;
		}

		public string GetEventVar(int number)
		{
			string value;
			eventVars.TryGetValue(number, out value);
			return value;
		}

		public void ClearVars()
		{
			AppState = null;
			Events = null;
			Products = null;
			props.Clear();
			eventVars.Clear();
		}

		#endregion

		#region Tracking

		/// <summary>
		/// Unlike the real library, which sends the variables set so far to the tracking server as
		/// a hit, this stub's Track has an empty body.
		/// </summary>
		public void Track()
		{
		}

		#endregion
	}
}
