// Stand-in for the product's big-list storage: the modifiers add and delete list items in the
// stored subset of a server or a profile.
using System.Collections.Generic;
using System.Linq;
using Configuration.SecurityForExchange;
using Configuration.SecurityForExchange.Antispam.Engine;
using Enterprise.Configuration;

namespace Common.Configuration.BigListStorage
{
	public interface IBigListSubsetModifier<TItem>
	{
		void AddRange(IEnumerable<TItem> items);

		void DeleteRange(IEnumerable<string> ids);
	}

	public interface IClientSideBigListSubsetModifierFactory
	{
		IBigListSubsetModifier<TItem> Create<TSubset, TItem>()
			where TSubset : class, IBigListSubset<TItem>
			where TItem : class, IAntispamExclusionsItem;
	}

	public class BigListSubsetModifier<TSubset, TItem> : IBigListSubsetModifier<TItem>
		where TSubset : class, IBigListSubset<TItem>
		where TItem : class, IAntispamExclusionsItem
	{
		private readonly IConfigurationManager _configurationManager;

		public BigListSubsetModifier(IConfigurationManager configurationManager)
		{
			_configurationManager = configurationManager;
		}

		public void AddRange(IEnumerable<TItem> items)
		{
			_configurationManager.Modify<TSubset>(subset => subset.Items.AddRange(items));
		}

		public void DeleteRange(IEnumerable<string> ids)
		{
			_configurationManager.Modify<TSubset>(subset => subset.Items.RemoveAll(item => ids.Contains(item.Id)));
		}
	}

	/// <summary>
	/// Hands out modifiers over one configuration store.
	/// </summary>
	public class ConfigurationBigListSubsetModifierFactory : IClientSideBigListSubsetModifierFactory
	{
		private readonly IConfigurationManager _configurationManager;

		public ConfigurationBigListSubsetModifierFactory(IConfigurationManager configurationManager)
		{
			_configurationManager = configurationManager;
		}

		public IBigListSubsetModifier<TItem> Create<TSubset, TItem>()
			where TSubset : class, IBigListSubset<TItem>
			where TItem : class, IAntispamExclusionsItem
		{
			return new BigListSubsetModifier<TSubset, TItem>(_configurationManager);
		}
	}

	public class TransportBigListSubsetModifierAdapter
	{
		private readonly IClientSideBigListSubsetModifierFactory _universalFactory;

		public TransportBigListSubsetModifierAdapter(SubsetDescriptionProvider subsetDescriptionProvider, IClientSideBigListSubsetModifierFactory universalFactory,
			XmlSubsetSerializerProvider xmlSerializerProvider, ISubsetTypeManager subsetTypeManager)
		{
			_universalFactory = universalFactory;
		}

		public IClientSideBigListSubsetModifierFactory UniversalFactory
		{
			get { return _universalFactory; }
		}
	}

	public class ClientSideBigListSubsetModifierFactory : IClientSideBigListSubsetModifierFactory
	{
		private readonly TransportBigListSubsetModifierAdapter _adapter;

		public ClientSideBigListSubsetModifierFactory(TransportBigListSubsetModifierAdapter adapter, XmlSubsetSerializerProvider xmlSerializerProvider, ISubsetTypeManager subsetTypeManager)
		{
			_adapter = adapter;
		}

		public IBigListSubsetModifier<TItem> Create<TSubset, TItem>()
			where TSubset : class, IBigListSubset<TItem>
			where TItem : class, IAntispamExclusionsItem
		{
			return _adapter.UniversalFactory.Create<TSubset, TItem>();
		}
	}
}
