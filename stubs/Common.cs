// Stand-in for the product framework's common library: guards, extensions, loggers, time and
// the event log set-up.
using System;
using System.Collections.Generic;
using Enterprise.Logging;

namespace Enterprise.Logging
{
	/// <summary>
	/// The logger type that the ServerApi constructors take.
	/// </summary>
	public interface IComponentLogger
	{
	}

	public class ConsoleComponentLogger : IComponentLogger
	{
	}
}

namespace Enterprise.Common
{
	public class EmptyComponentLogger : IComponentLogger
	{
	}

	public static class Guard
	{
		public static void CheckTrue(bool condition, string message)
		{
			if (!condition)
				throw new ArgumentException(message);
		}

		public static void CheckFalse(bool condition, string message)
		{
			CheckTrue(!condition, message);
		}
	}

	public class InvalidEnumValueException : Exception
	{
		public InvalidEnumValueException(object value)
			: base("Invalid enum value '" + value + "'.")
		{
		}
	}

	public static class StringExtensions
	{
		public static bool IsNotBlank(this string value)
		{
			return !string.IsNullOrWhiteSpace(value);
		}
	}

	public interface ICurrentTimeProvider
	{
		DateTime GetCurrentUtcTime();
	}

	public class CurrentTimeProvider : ICurrentTimeProvider
	{
		public DateTime GetCurrentUtcTime()
		{
			return DateTime.UtcNow;
		}
	}
}

namespace Enterprise.Common.Collections
{
	public static class CollectionExtensions
	{
		public static string JoinToString<T>(this IEnumerable<T> values, string separator)
		{
			return string.Join(separator, values);
		}

		public static void ForEach<T>(this IEnumerable<T> values, Action<T> action)
		{
			foreach (T value in values)
				action(value);
		}

		public static void ReplaceContentWithRange<T>(this ICollection<T> collection, IEnumerable<T> values)
		{
			collection.Clear();
			values.ForEach(collection.Add);
		}
	}
}

namespace Enterprise.Common.ExtensionAlgorithms
{
	public static class CommonAlgorithms
	{
		public static bool EqualsIgnoreCase(string first, string second)
		{
			return string.Equals(first, second, StringComparison.OrdinalIgnoreCase);
		}
	}
}

namespace Enterprise.Common.Logging
{
	public static class EventLogCreator
	{
		/// <summary>
		/// Sets up a Windows event log; this machine has none, so there is nothing to do.
		/// </summary>
		public static void EnsureEventLogConfigured(string logName, string source, string messageResourceName)
		{
		}
	}
}
