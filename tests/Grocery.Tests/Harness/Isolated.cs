using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Grocery.Tests
{
	/// <summary>
	/// Runs a test's scenario in a fresh copy of the app and of the back end's replacement: their assemblies load into a
	/// load context of their own, so every singleton, registration and main loop starts anew, as at a real launch.
	/// </summary>
	public static class Isolated
	{
		/// <summary>
		/// The scenario must be static and parameterless. Only its declaring type's name and its
		/// own name cross into the new context, where it is invoked with no target and no
		/// arguments.
		/// </summary>
		public static void Run(Action scenario)
		{
			MethodInfo method = scenario.Method;
			var context = new ScenarioLoadContext(Path.GetDirectoryName(typeof(Isolated).Assembly.Location));
			try
			{
				Assembly tests = context.LoadFromAssemblyPath(typeof(Isolated).Assembly.Location);
				// The test assembly loads again inside the context, so the types used there are
				// separate copies from the ones running this code.
				MethodInfo isolatedMethod = tests.GetType(method.DeclaringType.FullName).GetMethod(method.Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				isolatedMethod.Invoke(null, null);
			}
			catch (TargetInvocationException ex)
			{
				// This rethrows the scenario's own exception with its stack trace, so xunit
				// reports the failing assertion rather than the reflection wrapper.
				ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
			}
			finally
			{
				// The context is unloaded in finally, whether the scenario passed or failed.
				context.Unload();
			}
		}

		class ScenarioLoadContext : AssemblyLoadContext
		{
			readonly string folder;

			/// <summary>
			/// Passing true makes the context collectible, which Unload requires.
			/// </summary>
			public ScenarioLoadContext(string folder) : base("scenario", true)
			{
				this.folder = folder;
			}

			protected override Assembly Load(AssemblyName assemblyName)
			{
				// The test runner's own assemblies stay shared; the app, its stand-ins and packages load anew.
				if (assemblyName.Name.StartsWith("xunit") || assemblyName.Name.StartsWith("Microsoft.TestPlatform") || assemblyName.Name.StartsWith("testhost"))
				{
					return null;
				}
				string path = Path.Combine(folder, assemblyName.Name + ".dll");
				// An assembly not found in the test folder returns null, which falls back to the
				// default context, so it is shared.
				return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
			}
		}
	}
}
