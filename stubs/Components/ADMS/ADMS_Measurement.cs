// Stand-in for Adobe Mobile Services (ADMS AppMeasurement binding): keeps what it is given; Track records one hit, nothing is sent.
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

	/// <summary>One tracked hit: the variables, props and events set when Track was called.</summary>
	public class ADMS_Hit
	{
		public string AppState { get; set; }
		public string Events { get; set; }
		public string Products { get; set; }
		public Dictionary<int, string> Props { get; set; }
		public Dictionary<int, string> EventVars { get; set; }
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
		readonly List<ADMS_Hit> hits = new List<ADMS_Hit>();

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

		/// <summary>The hits tracked so far, oldest first.</summary>
		public List<ADMS_Hit> Hits
		{
			get { return hits; }
		}

		public void Track()
		{
			ADMS_Hit hit = new ADMS_Hit();
			hit.AppState = AppState;
			hit.Events = Events;
			hit.Products = Products;
			hit.Props = new Dictionary<int, string>(props);
			hit.EventVars = new Dictionary<int, string>(eventVars);
			hits.Add(hit);
		}

		#endregion
	}
}
