/*
 * Base class for the configuration cmdlets. BeginProcessing builds the console container, a
 * manager for the profile list, the configuration manager chosen from the parameters, and the
 * helper services that derived cmdlets use in ProcessRecord. Every protected service is set during
 * BeginProcessing, so none is available before it runs. Derived classes change how the
 * configuration manager is chosen by overriding CreateConfigurationManager, and both shown
 * implementations also set BigListSubsetModifierFactory.
 */
using System;
using System.Management.Automation;
using System.Net;
using Common.Configuration.BigListStorage;
using Enterprise.Common;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.Logging;
using Enterprise.Common.LiteContainer;
using Enterprise.Configuration;
using Enterprise.Logging;
using Renvilia.Containers.Mmc;
using Renvilia.Containers.Mmc.CliContainers;
using Renvilia.Containers.Mmc.ScopeNodes.Profiles;
using Renvilia.TestFacade;

namespace Renvilia.Powershell.Configuration
{
	public abstract class RenviliaServerConfigurationCmdlet : PSCmdlet
	{

		#region Parameters

		[Parameter]
		public string Server { get; set; }

		[Parameter]
		public NetworkCredential Credential { get; set; }

		#endregion

		protected IConfigurationManager ConfigurationManager { get; private set; }

		protected ISubsetTypeManager SubsetTypeManager { get; private set; }

		protected IDirectoryEntryFactory DirectoryEntryFactory { get; private set; }

		protected ICurrentTimeProvider CurrentTimeProvider { get; private set; }

		/// <summary>
		/// Has a protected setter because the CreateConfigurationManager overrides in derived
		/// classes assign it.
		/// </summary>
		protected IClientSideBigListSubsetModifierFactory BigListSubsetModifierFactory { get; set; }

		protected IConfigurationManager ProfilesConfigurationManager { get; private set; }

		protected CommonConsoleContainer ConsoleContainer { get; private set; }

		protected ILiteContainerFactory LiteContainerFactory { get; private set; }

		protected XmlSubsetSerializerProvider XmlSubsetSerializerProvider { get; private set; }

		protected override void BeginProcessing()
		{
			base.BeginProcessing();
			EventLogCreator.EnsureEventLogConfigured("Daldario Security for Exchange Servers", "RENVILIA", "EVNODOR8");
			// The order matters. CreateProductContainers sets LiteContainerFactory and
			// ConsoleContainer, which the profile list manager, SubsetTypeManager and the
			// configuration manager all need. The profile path of CreateConfigurationManager also
			// reads ProfilesConfigurationManager, so that is set first.
			CreateProductContainers();
			ProfilesConfigurationManager = GetProfilesConfigurationManager();
			SubsetTypeManager = ConsoleContainer.SubsetTypeManager();
			ConfigurationManager = CreateConfigurationManager();
			DirectoryEntryFactory = ConsoleContainer.DirectoryEntryFactory();
			CurrentTimeProvider = ConsoleContainer.CommonContainer.CurrentTimeProvider();
			
			
			// The serializer provider takes SubsetTypeManager, so it is built last.
			var xmlSerializerCacheManager = new Enterprise.Common.XmlSerialization.XmlSerializersCache(new Enterprise.Common.XmlSerialization.NullableTypesSupportingXmlSerializersProvider(
					new Enterprise.Common.XmlSerialization.StoredXmlSerializersProvider("StoredSerializers")));
            XmlSubsetSerializerProvider = new XmlSubsetSerializerProvider(SubsetTypeManager, xmlSerializerCacheManager);
		}


		/// <summary>
		/// Default: a server is required; RenviliaConfigurationCmdlet overrides this to also accept
		/// a profile.
		/// </summary>
		protected virtual IConfigurationManager CreateConfigurationManager()
		{
			// An empty Server counts as missing.
			if (String.IsNullOrEmpty(Server))
				throw new ArgumentException("Please provide Server attribute.");
			ServerApi provider = GetServerConfigurationManagerProvider();
			BigListSubsetModifierFactory = provider.BigListSubsetModifierFactory;
			return provider.ConfigurationManager;
		}

		protected ServerApi GetServerConfigurationManagerProvider()
		{
			// A new ServerApi is created on each call from Server and Credential; Credential is
			// passed as null when the parameter was not given.
			return new ServerApi(new ConsoleComponentLogger(), Server, Credential);
		}

        private IConfigurationManager GetProfilesConfigurationManager()
		{
			// Builds a separate container bound to the profile list and completes its registration
			// after the context constructor has run. It then returns the context's configuration
			// manager.
			ILiteContainer container = LiteContainerFactory.CreateContainer("ProfileListScopeNode");
			var context = new ProfileListBoundScopeNodeContext(container, ConsoleContainer);
			container.OnProvidersRegistrationIsComplete();
            return context.ConfigurationManager();
		}
        

		private void CreateProductContainers()
		{
            // The container factory is kept in a property because the profile list and profile
            // containers are created from it later.
            LiteContainerFactory = new StrictXmlOverridableLiteContainerFactory(new EmptyComponentLogger());
            ILiteContainer container = LiteContainerFactory.CreateContainer("ConsoleContainer");
            ConsoleContainer = new CommonConsoleContainer(
                container, new Common.Containers.StartupEnvironmentContainer(LiteContainerFactory,
                                                                                  curContainer =>
                                                                                  new Renvilia.Containers.Events.
                                                                                      LoggerEventsContainer(
                                                                                      curContainer), true),
                new Enterprise.Common.LiteContainer.EagerInitialization.EagerObjectsInitializer(container));
            // Registration is completed only after CommonConsoleContainer has been constructed on
            // the container.
            container.OnProvidersRegistrationIsComplete();
		}
	}
}
