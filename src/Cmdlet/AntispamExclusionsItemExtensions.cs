using System.Collections.Generic;
using System.Linq;
using Configuration.SecurityForExchange.Antispam.Engine;

namespace Renvilia.Powershell.Cmdlet
{
	public static class AntispamExclusionsItemExtensions
	{
		/// <summary>
		/// The items whose Id is not among the Ids of the excluded items.
		/// </summary>
		public static IEnumerable<TItem> ExceptByIds<TItem>(this IEnumerable<TItem> items, IEnumerable<TItem> excludedItems)
			where TItem : IAntispamExclusionsItem
		{
			var excludedIds = new HashSet<string>(excludedItems.Select(item => item.Id));
			return items.Where(item => !excludedIds.Contains(item.Id));
		}
	}
}
