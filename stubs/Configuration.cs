// Stand-in for the product's configuration store: subsets kept as XML files, one per subset
// interface, in a server's or a profile's folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using Enterprise.Common.XmlSerialization;

namespace Enterprise.Configuration
{
	public interface IConfigurationManager
	{
		/// <summary>
		/// A subset never stored comes back as a fresh object.
		/// </summary>
		T Load<T>();

		/// <summary>
		/// Loads the subset, changes it and stores it; nothing is stored when the change throws.
		/// </summary>
		void Modify<T>(Action<T> modification);
	}

	public interface ISubsetTypeManager
	{
		T CreateObject<T>();

		Type GetImplementationType(Type subsetType);

		IEnumerable<Type> KnownTypes { get; }
	}

	/// <summary>
	/// Maps each subset and item interface to its one stand-in class.
	/// </summary>
	public class SubsetTypeManager : ISubsetTypeManager
	{
		private static readonly Type[] StandInTypes = typeof(SubsetTypeManager).Assembly.GetTypes()
			.Where(type => type.IsClass && !type.IsAbstract && !type.IsGenericTypeDefinition && type.GetCustomAttributes(typeof(DataContractAttribute), false).Any())
			.ToArray();

		public IEnumerable<Type> KnownTypes
		{
			get { return StandInTypes; }
		}

		public T CreateObject<T>()
		{
			return (T)Activator.CreateInstance(GetImplementationType(typeof(T)));
		}

		public Type GetImplementationType(Type subsetType)
		{
			return subsetType.IsInterface ? StandInTypes.Single(subsetType.IsAssignableFrom) : subsetType;
		}
	}

	public class FolderConfigurationManager : IConfigurationManager
	{
		private readonly string _folder;
		private readonly ISubsetTypeManager _subsetTypeManager;
		private readonly XmlSubsetSerializerProvider _serializerProvider;

		public FolderConfigurationManager(string folder, ISubsetTypeManager subsetTypeManager, XmlSubsetSerializerProvider serializerProvider)
		{
			_folder = folder;
			_subsetTypeManager = subsetTypeManager;
			_serializerProvider = serializerProvider;
		}

		public T Load<T>()
		{
			string path = GetPath(typeof(T));
			if (!File.Exists(path))
				return _subsetTypeManager.CreateObject<T>();
			return _serializerProvider.CreateSubsetSerializer(typeof(T)).Deserialize<T>(File.ReadAllText(path));
		}

		public void Modify<T>(Action<T> modification)
		{
			T subset = Load<T>();
			modification(subset);
			Directory.CreateDirectory(_folder);
			File.WriteAllText(GetPath(typeof(T)), _serializerProvider.CreateSubsetSerializer(typeof(T)).Serialize(subset));
		}

		private string GetPath(Type subsetType)
		{
			return Path.Combine(_folder, subsetType.Name + ".xml");
		}
	}

	public class XmlSubsetSerializerProvider
	{
		private readonly ISubsetTypeManager _subsetTypeManager;
		private readonly XmlSerializersCache _serializersCache;

		public XmlSubsetSerializerProvider(ISubsetTypeManager subsetTypeManager, XmlSerializersCache serializersCache)
		{
			_subsetTypeManager = subsetTypeManager;
			_serializersCache = serializersCache;
		}

		public XmlSubsetSerializer CreateSubsetSerializer(Type subsetType)
		{
			return new XmlSubsetSerializer(_serializersCache.GetSerializer(_subsetTypeManager.GetImplementationType(subsetType), _subsetTypeManager.KnownTypes));
		}
	}

	/// <summary>
	/// Describes subsets to the big-list storage; the stand-ins need no description.
	/// </summary>
	public class SubsetDescriptionProvider
	{
	}
}

namespace Enterprise.Common.XmlSerialization
{
	public class XmlSubsetSerializer
	{
		private readonly XmlObjectSerializer _serializer;

		public XmlSubsetSerializer(XmlObjectSerializer serializer)
		{
			_serializer = serializer;
		}

		public string Serialize(object subset)
		{
			var content = new StringWriter();
			using (XmlWriter writer = XmlWriter.Create(content, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
			{
				_serializer.WriteObject(writer, subset);
			}
			return content.ToString();
		}

		public T Deserialize<T>(string content)
		{
			using (XmlReader reader = XmlReader.Create(new StringReader(content)))
			{
				return (T)_serializer.ReadObject(reader);
			}
		}
	}

	public class StoredXmlSerializersProvider
	{
		public StoredXmlSerializersProvider(string storeName)
		{
		}

		public virtual XmlObjectSerializer GetSerializer(Type type, IEnumerable<Type> knownTypes)
		{
			return new DataContractSerializer(type, knownTypes);
		}
	}

	public class NullableTypesSupportingXmlSerializersProvider : StoredXmlSerializersProvider
	{
		private readonly StoredXmlSerializersProvider _provider;

		public NullableTypesSupportingXmlSerializersProvider(StoredXmlSerializersProvider provider)
			: base(null)
		{
			_provider = provider;
		}

		public override XmlObjectSerializer GetSerializer(Type type, IEnumerable<Type> knownTypes)
		{
			return _provider.GetSerializer(Nullable.GetUnderlyingType(type) ?? type, knownTypes);
		}
	}

	public class XmlSerializersCache
	{
		private readonly StoredXmlSerializersProvider _provider;
		private readonly ConcurrentDictionary<Type, XmlObjectSerializer> _serializers = new ConcurrentDictionary<Type, XmlObjectSerializer>();

		public XmlSerializersCache(StoredXmlSerializersProvider provider)
		{
			_provider = provider;
		}

		public XmlObjectSerializer GetSerializer(Type type, IEnumerable<Type> knownTypes)
		{
			return _serializers.GetOrAdd(type, key => _provider.GetSerializer(key, knownTypes));
		}
	}
}
