/*
 * Supplies the item list for the big-list Get cmdlets by copying the subset's items into an array.
 */
using System.Linq;
using Configuration.SecurityForExchange;
using Configuration.SecurityForExchange.Antispam.Engine;

namespace Renvilia.Powershell.Configuration.AntiSpam
{
    public class GetBigListSubsetListBase<TSubset, TSubsetItem> : GetSubsetListBase<TSubset, TSubsetItem>
        where TSubset : IBigListSubset<TSubsetItem>
        where TSubsetItem : IAntispamExclusionsItem
    {
        /// <summary>
        /// This override is sealed, so every big-list getter returns the full stored item set in
        /// its stored order.
        /// </summary>
        protected sealed override TSubsetItem[] GetList(TSubset subset)
        {
            return subset.Items.ToArray();
        }
    }
}
