// Stand-in for the product's server facade: a server is the folder servers/NAME/ of the data
// folder, which holds its configuration and the data that the server itself would keep.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using BackupServices.ClientFacade;
using Common.Configuration.BigListStorage;
using Common.Dashboard;
using Common.Statistics;
using Enterprise.Common.XmlSerialization;
using Enterprise.Configuration;
using Enterprise.Logging;

namespace Renvilia.TestFacade
{
	public class ServerApi : IDisposable
	{
		/// <summary>
		/// The local server, localhost.
		/// </summary>
		public ServerApi(IComponentLogger logger)
			: this(logger, null, null)
		{
		}

		public ServerApi(IComponentLogger logger, string server, NetworkCredential credential)
		{
			string serverName = string.IsNullOrEmpty(server) ? "localhost" : server;
			string folder = StubData.Folder("servers", serverName);
			if (!Directory.Exists(folder))
				throw new InvalidOperationException("Server '" + serverName + "' is not reachable.");

			var subsetTypeManager = new SubsetTypeManager();
			ConfigurationManager = new FolderConfigurationManager(folder, subsetTypeManager,
				new XmlSubsetSerializerProvider(subsetTypeManager, new XmlSerializersCache(new StoredXmlSerializersProvider("StoredSerializers"))));
			BigListSubsetModifierFactory = new ConfigurationBigListSubsetModifierFactory(ConfigurationManager);
			RemoteTaskManager = new RemoteTaskManager(Path.Combine(folder, "tasks.json"));
			BackupPresentation = new BackupPresentation(Path.Combine(folder, "backup"));
			DashboardDataProvider = new DashboardDataProvider(Path.Combine(folder, "dashboard.json"));
			AntivirusBasesAgeStatusCalculator = new BasesAgeStatusCalculator(TimeSpan.FromDays(7));
			AntispamBasesAgeStatusCalculator = new BasesAgeStatusCalculator(TimeSpan.FromDays(1));
			ServerReportStatisticsDataLoader = new ServerReportStatisticsDataLoader(Path.Combine(folder, "statistics.json"));
		}

		public IConfigurationManager ConfigurationManager { get; private set; }

		public IClientSideBigListSubsetModifierFactory BigListSubsetModifierFactory { get; private set; }

		public RemoteTaskManager RemoteTaskManager { get; private set; }

		public IBackupPresentation BackupPresentation { get; private set; }

		public DashboardDataProvider DashboardDataProvider { get; private set; }

		public IBasesAgeStatusCalculator AntivirusBasesAgeStatusCalculator { get; private set; }

		public IBasesAgeStatusCalculator AntispamBasesAgeStatusCalculator { get; private set; }

		public ServerReportStatisticsDataLoader ServerReportStatisticsDataLoader { get; private set; }

		public void Dispose()
		{
			// Each call opens and closes its own files, so nothing stays open to release.
		}
	}

	public class StartedTask
	{
		public string Name { get; set; }

		public DateTime StartedUtc { get; set; }
	}

	/// <summary>
	/// Starting a task records it, with its time, in the server's task log.
	/// </summary>
	public class RemoteTaskManager
	{
		private readonly string _taskLogPath;

		public RemoteTaskManager(string taskLogPath)
		{
			_taskLogPath = taskLogPath;
		}

		public void RunTask(string taskName)
		{
			var tasks = StubData.ReadJson<List<StartedTask>>(_taskLogPath);
			tasks.Add(new StartedTask { Name = taskName, StartedUtc = DateTime.UtcNow });
			StubData.WriteJson(_taskLogPath, tasks);
		}
	}
}

namespace Common.Helpers
{
	public class RsaKeys
	{
		public byte[] PublicKey { get; set; }

		public byte[] PrivateKey { get; set; }
	}

	public static class RsaSignatureManager
	{
		public static RsaKeys CreateKeys()
		{
			using (RSA rsa = RSA.Create(2048))
			{
				return new RsaKeys { PublicKey = rsa.ExportRSAPublicKey(), PrivateKey = rsa.ExportRSAPrivateKey() };
			}
		}
	}
}
