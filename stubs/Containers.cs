// Stand-in for the product's lite containers: singletons registered while a container is set up
// and handed out once registration is complete; the console and profile contexts built on them.
using System;
using Common.Configuration.BigListStorage;
using Configuration.SecurityForExchange.Profiles;
using Enterprise.Common;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.LiteContainer;
using Enterprise.Common.XmlSerialization;
using Enterprise.Configuration;
using Enterprise.Logging;
using Renvilia.Containers.Mmc;
using Renvilia.TestFacade;

namespace Enterprise.Common.LiteContainer
{
	public interface ILiteContainer
	{
		Func<T> RegisterSingleton<T>(Func<T> factory);

		void OnProvidersRegistrationIsComplete();
	}

	public interface ILiteContainerFactory
	{
		ILiteContainer CreateContainer(string name);
	}

	public class LiteContainer : ILiteContainer
	{
		private readonly string _name;
		private bool _isRegistrationComplete;

		public LiteContainer(string name)
		{
			_name = name;
		}

		/// <summary>
		/// The returned function builds the object on its first call and hands out the same one
		/// after that; it may be called only once registration is complete.
		/// </summary>
		public Func<T> RegisterSingleton<T>(Func<T> factory)
		{
			Guard.CheckFalse(_isRegistrationComplete, "Container '" + _name + "' takes no registrations after it is complete.");
			var instance = new Lazy<T>(factory);
			return () =>
			{
				Guard.CheckTrue(_isRegistrationComplete, "Container '" + _name + "' is not complete yet.");
				return instance.Value;
			};
		}

		public void OnProvidersRegistrationIsComplete()
		{
			_isRegistrationComplete = true;
		}
	}
}

namespace Enterprise.Common.LiteContainer.EagerInitialization
{
	/// <summary>
	/// Builds objects registered as eager; the stand-ins register none.
	/// </summary>
	public class EagerObjectsInitializer
	{
		public EagerObjectsInitializer(ILiteContainer container)
		{
		}
	}
}

namespace Renvilia.Containers.Mmc.CliContainers
{
	public class StrictXmlOverridableLiteContainerFactory : ILiteContainerFactory
	{
		public StrictXmlOverridableLiteContainerFactory(IComponentLogger logger)
		{
		}

		public ILiteContainer CreateContainer(string name)
		{
			return new LiteContainer(name);
		}
	}
}

namespace Renvilia.Containers.Events
{
	public class LoggerEventsContainer
	{
		public LoggerEventsContainer(ILiteContainer container)
		{
		}
	}
}

namespace Common.Containers
{
	public class StartupEnvironmentContainer
	{
		public StartupEnvironmentContainer(ILiteContainerFactory containerFactory, Func<ILiteContainer, Renvilia.Containers.Events.LoggerEventsContainer> loggerEventsContainerCreator, bool isConsole)
		{
			ILiteContainer container = containerFactory.CreateContainer("StartupEnvironment");
			loggerEventsContainerCreator(container);
			container.OnProvidersRegistrationIsComplete();
		}
	}
}

namespace Renvilia.Containers.Mmc
{
	public class CommonContainer
	{
		public CommonContainer(ILiteContainer container, Func<ISubsetTypeManager> subsetTypeManager)
		{
			XmlSerializerProvider = container.RegisterSingleton(() => new XmlSubsetSerializerProvider(subsetTypeManager(),
				new XmlSerializersCache(new NullableTypesSupportingXmlSerializersProvider(new StoredXmlSerializersProvider("StoredSerializers")))));
			CurrentTimeProvider = container.RegisterSingleton<ICurrentTimeProvider>(() => new CurrentTimeProvider());
		}

		public Func<XmlSubsetSerializerProvider> XmlSerializerProvider { get; private set; }

		public Func<ICurrentTimeProvider> CurrentTimeProvider { get; private set; }
	}

	public class CommonConsoleContainer
	{
		public CommonConsoleContainer(ILiteContainer container, Common.Containers.StartupEnvironmentContainer startupEnvironmentContainer,
			Enterprise.Common.LiteContainer.EagerInitialization.EagerObjectsInitializer eagerObjectsInitializer)
		{
			SubsetTypeManager = container.RegisterSingleton<ISubsetTypeManager>(() => new SubsetTypeManager());
			DirectoryEntryFactory = container.RegisterSingleton<IDirectoryEntryFactory>(() => new DirectoryEntryFactory());
			SubsetDescriptionProvider = container.RegisterSingleton(() => new SubsetDescriptionProvider());
			CommonContainer = new CommonContainer(container, SubsetTypeManager);
		}

		public Func<ISubsetTypeManager> SubsetTypeManager { get; private set; }

		public Func<IDirectoryEntryFactory> DirectoryEntryFactory { get; private set; }

		public Func<SubsetDescriptionProvider> SubsetDescriptionProvider { get; private set; }

		public CommonContainer CommonContainer { get; private set; }
	}
}

namespace Renvilia.Containers.Mmc.ScopeNodes.Profiles
{
	/// <summary>
	/// The profile list, kept in the data folder's profiles/.
	/// </summary>
	public class ProfileListBoundScopeNodeContext
	{
		public ProfileListBoundScopeNodeContext(ILiteContainer container, CommonConsoleContainer consoleContainer)
		{
			ConfigurationManager = container.RegisterSingleton<IConfigurationManager>(() => new FolderConfigurationManager(
				StubData.Folder("profiles"), consoleContainer.SubsetTypeManager(), consoleContainer.CommonContainer.XmlSerializerProvider()));
		}

		public Func<IConfigurationManager> ConfigurationManager { get; private set; }
	}

	/// <summary>
	/// One profile's configuration, kept in profiles/DISPLAYNAME/.
	/// </summary>
	public class ProfileBoundContext
	{
		public ProfileBoundContext(ILiteContainer container, CommonConsoleContainer consoleContainer, IProfileSettings profileSettings)
		{
			ConfigurationManager = container.RegisterSingleton<IConfigurationManager>(() => new FolderConfigurationManager(
				StubData.Folder("profiles", profileSettings.DisplayName), consoleContainer.SubsetTypeManager(), consoleContainer.CommonContainer.XmlSerializerProvider()));
			UniversalConfigurationContainer = new UniversalConfigurationContainer(container, ConfigurationManager);
		}

		public Func<IConfigurationManager> ConfigurationManager { get; private set; }

		protected UniversalConfigurationContainer UniversalConfigurationContainer { get; private set; }
	}

	public class UniversalConfigurationContainer
	{
		public UniversalConfigurationContainer(ILiteContainer container, Func<IConfigurationManager> configurationManager)
		{
			BigListSubsetModifierFactory = container.RegisterSingleton<IClientSideBigListSubsetModifierFactory>(
				() => new ConfigurationBigListSubsetModifierFactory(configurationManager()));
		}

		public Func<IClientSideBigListSubsetModifierFactory> BigListSubsetModifierFactory { get; private set; }
	}
}
