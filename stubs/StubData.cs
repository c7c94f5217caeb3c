// Stand-in support: the folder named by RENVILIA_STUB_DATA holds everything that the stand-ins
// for the product framework and server keep (see README, "The stand-in's data folder").
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Renvilia.TestFacade
{
	internal static class StubData
	{
		private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
		{
			WriteIndented = true,
			Converters = { new JsonStringEnumConverter() }
		};

		public static string Folder(params string[] parts)
		{
			string root = Environment.GetEnvironmentVariable("RENVILIA_STUB_DATA");
			if (string.IsNullOrEmpty(root))
				throw new InvalidOperationException("RENVILIA_STUB_DATA does not name the stand-in data folder.");
			return Path.Combine(root, Path.Combine(parts));
		}

		/// <summary>
		/// A file that does not exist reads as a new, empty object.
		/// </summary>
		public static T ReadJson<T>(string path) where T : new()
		{
			return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), JsonOptions) : new T();
		}

		public static void WriteJson(string path, object value)
		{
			File.WriteAllText(path, JsonSerializer.Serialize(value, JsonOptions));
		}
	}
}
