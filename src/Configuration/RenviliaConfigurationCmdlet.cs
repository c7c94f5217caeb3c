/*
 * Lets configuration cmdlets target either a server or a named profile. CreateConfigurationManager
 * requires exactly one of Server and Profile. For a server it uses the base class's server API.
 * For a profile it finds the profile in the profile list, builds a child container bound to it,
 * and takes the configuration manager and the big-list modifier factory from that context.
 */
using System;
using System.Linq;
using Common.Configuration.BigListStorage;
using Enterprise.Common.LiteContainer;
using Enterprise.Configuration;
using Renvilia.Containers.Mmc.ScopeNodes.Profiles;

namespace Renvilia.Powershell.Configuration
{
	public abstract class RenviliaConfigurationCmdlet : RenviliaServerConfigurationCmdlet
	{
		private class ProfileBigListAwareBoundContext : ProfileBoundContext
		{
			public ProfileBigListAwareBoundContext(ILiteContainer container, Renvilia.Containers.Mmc.CommonConsoleContainer consoleContainer, 
				global::Configuration.SecurityForExchange.Profiles.IProfileSettings profileSettings)
				: base(container, consoleContainer, profileSettings)
			{
				// The factory wraps an adapter built from the console container's subset services.
				// It is registered in the constructor, so registration comes before the
				// OnProvidersRegistrationIsComplete call made after construction.
				BigListSubsetModifierFactory = container.RegisterSingleton(() =>
					new ClientSideBigListSubsetModifierFactory(new TransportBigListSubsetModifierAdapter(
						consoleContainer.SubsetDescriptionProvider(), UniversalConfigurationContainer.BigListSubsetModifierFactory(),
						consoleContainer.CommonContainer.XmlSerializerProvider(), consoleContainer.SubsetTypeManager()),
						consoleContainer.CommonContainer.XmlSerializerProvider(), consoleContainer.SubsetTypeManager()));
			}

			public Func<ClientSideBigListSubsetModifierFactory> BigListSubsetModifierFactory { get; private set; }
		}

		#region Parameters

        [System.Management.Automation.Parameter]
        public string Profile { get; set; }

		#endregion

		protected override IConfigurationManager CreateConfigurationManager()
		{
            bool bIsServer = string.IsNullOrEmpty(Server) == false;
            bool bIsProfile = string.IsNullOrEmpty(Profile) == false;

            // Giving both throws here; giving neither falls through to the final throw.
            if (bIsServer && bIsProfile)
            {
                throw new ArgumentException("Please provide Server or Profile attribute exclusively.");
            }

            if (bIsProfile)
            {
                ProfileBigListAwareBoundContext bcontext = GetProfileConfigurationManagerProvider();
                
                // BigListSubsetModifierFactory is set together with the manager, so both refer to
                // the same profile.
                BigListSubsetModifierFactory = bcontext.BigListSubsetModifierFactory();
                
                return bcontext.ConfigurationManager();
            }
            
            if (bIsServer)
            {
                Renvilia.TestFacade.ServerApi sapi = GetServerConfigurationManagerProvider();
                BigListSubsetModifierFactory = sapi.BigListSubsetModifierFactory;
                return sapi.ConfigurationManager;
            }

            throw new ArgumentException("Please provide Server or Profile attribute.");
		}

		private ProfileBigListAwareBoundContext GetProfileConfigurationManagerProvider()
		{
			// Profile names are matched ignoring case. A missing profile throws
			// ApplicationException, and duplicate names make SingleOrDefault throw.
			global::Configuration.SecurityForExchange.Profiles.IProfileSettings profile = ProfilesConfigurationManager.Load<global::Configuration.SecurityForExchange.Profiles.IProfilesListSubset>().Profiles.SingleOrDefault(
				p => String.Equals(p.DisplayName, Profile, StringComparison.OrdinalIgnoreCase));

			if (profile == null)
				throw new ApplicationException("Profile not found.");

			ILiteContainer container = LiteContainerFactory.CreateContainer("ProfileScopeNode");
			var context = new ProfileBigListAwareBoundContext(container, ConsoleContainer, profile);
			// Providers are registered in the context constructor above, so registration is
			// completed only after that constructor returns.
			container.OnProvidersRegistrationIsComplete();
			return context;
		}
	}
}
