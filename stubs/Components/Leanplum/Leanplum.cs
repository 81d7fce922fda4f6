// Stand-in for the Leanplum SDK binding: no remote service; a variable takes the value the environment serves as
// GROCERY_Leanplum_<Name> (as the service would set it from outside the app), else keeps the default the app defines.
using System;
using System.Collections.Generic;
using System.Globalization;
using Foundation;

namespace Leanplum.iOS
{
	public delegate void LeanplumVariablesChangedBlock();

	public class Leanplum : NSObject
	{
		#region Static Members

		static readonly List<LeanplumVariablesChangedBlock> variablesChangedBlocks = new List<LeanplumVariablesChangedBlock>();
		static bool started;

		/// <summary>No remote service to sign in to.</summary>
		public static void SetAppIdWithDevelopmentKey(string appId, string accessKey)
		{
		}

		/// <summary>Starts the session: the variables are ready at once (their defaults), so the waiting blocks are called.</summary>
		public static void Start()
		{
			LeanplumVariablesChangedBlock[] blocks;
			lock (variablesChangedBlocks)
			{
				started = true;
				blocks = variablesChangedBlocks.ToArray();
			}
			foreach (LeanplumVariablesChangedBlock block in blocks)
			{
				block();
			}
		}

		/// <summary>Calls the block once the variables are ready: at once when started, else at Start.</summary>
		public static void OnVariablesChanged(LeanplumVariablesChangedBlock block)
		{
			bool callNow;
			lock (variablesChangedBlocks)
			{
				variablesChangedBlocks.Add(block);
				callNow = started;
			}
			if (callNow)
			{
				block();
			}
		}

		/// <summary>No remote resources to sync.</summary>
		public static void SyncResourcePaths(NSString[] patternsToInclude, NSObject[] patternsToExclude)
		{
		}

		#endregion
	}

	public class Var : NSObject
	{
		readonly object value;

		Var(string name, object defaultValue)
		{
			value = Environment.GetEnvironmentVariable(String.Format("GROCERY_Leanplum_{0}", name)) ?? defaultValue;
		}

		#region Static Members

		public static Var DefineWithBool(string name, bool defaultValue)
		{
			return new Var(name, defaultValue);
		}

		public static Var DefineWithInt(string name, int defaultValue)
		{
			return new Var(name, defaultValue);
		}

		public static Var DefineWithString(string name, string defaultValue)
		{
			return new Var(name, defaultValue);
		}

		#endregion

		public bool BoolValue
		{
			get { return Convert.ToBoolean(value, CultureInfo.InvariantCulture); }
		}

		public int IntValue
		{
			get { return Convert.ToInt32(value, CultureInfo.InvariantCulture); }
		}

		public string StringValue
		{
			get { return Convert.ToString(value, CultureInfo.InvariantCulture); }
		}
	}
}
