// Stand-in for TinyIoC: the container the app registers its controllers and providers in, keyed by (type, name).
using System;
using System.Collections.Generic;

namespace TinyIoC
{
	public sealed class TinyIoCContainer
	{
		#region Static Members

		static readonly TinyIoCContainer current = new TinyIoCContainer();

		public static TinyIoCContainer Current
		{
			get { return current; }
		}

		#endregion

		#region Registration Options

		/// <summary>One registration: the implementation type and, unless it is multi-instance, its one shared instance.</summary>
		public sealed class RegisterOptions
		{
			readonly Type implementationType;
			object instance;
			bool multiInstance;

			internal RegisterOptions(Type implementationType, object instance)
			{
				this.implementationType = implementationType;
				this.instance = instance;
			}

			/// <summary>Each Resolve then makes a new instance of the implementation type.</summary>
			public RegisterOptions AsMultiInstance()
			{
				multiInstance = true;
				instance = null;
				return this;
			}

			internal object GetInstance()
			{
				if (multiInstance)
				{
					// Activator.CreateInstance needs a public parameterless constructor and fills
					// no parameters, whereas TinyIoC picks a constructor and resolves its
					// parameters from the container.
					return Activator.CreateInstance(implementationType);
				}
				if (instance == null)
				{
					instance = Activator.CreateInstance(implementationType);
				}
				return instance;
			}
		}

		#endregion

		readonly object sync = new object();
		readonly Dictionary<(Type, string), RegisterOptions> registrations = new Dictionary<(Type, string), RegisterOptions>();

		#region Register

		public RegisterOptions Register<RegisterType, RegisterImplementation>(RegisterImplementation instance)
			where RegisterType : class
			where RegisterImplementation : class, RegisterType
		{
			return AddRegistration(typeof(RegisterType), String.Empty, new RegisterOptions(typeof(RegisterImplementation), instance));
		}

		public RegisterOptions Register<RegisterType, RegisterImplementation>(RegisterImplementation instance, string name)
			where RegisterType : class
			where RegisterImplementation : class, RegisterType
		{
			return AddRegistration(typeof(RegisterType), name, new RegisterOptions(typeof(RegisterImplementation), instance));
		}

		RegisterOptions AddRegistration(Type registerType, string name, RegisterOptions options)
		{
			lock (sync)
			{
				registrations[(registerType, name ?? String.Empty)] = options;
			}
			return options;
		}

		#endregion

		#region Resolve

		public ResolveType Resolve<ResolveType>() where ResolveType : class
		{
			return Resolve<ResolveType>(String.Empty);
		}

		public ResolveType Resolve<ResolveType>(string name) where ResolveType : class
		{
			RegisterOptions options;
			lock (sync)
			{
				if (!registrations.TryGetValue((typeof(ResolveType), name ?? String.Empty), out options))
				{
					// Anything not registered under this exact type and name throws here, whereas
					// TinyIoC throws TinyIoCResolutionException and by default builds an
					// unregistered concrete class itself.
					throw new InvalidOperationException(String.Format("TinyIoC: nothing is registered for {0} named '{1}'", typeof(ResolveType).FullName, name));
				}
				return (ResolveType)options.GetInstance();
			}
		}

		#endregion
	}
}
