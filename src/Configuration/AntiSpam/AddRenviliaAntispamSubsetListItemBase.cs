/*
 * Adds antispam list entries either from typed parameters or from piped items. It loads the stored
 * subset and matches incoming items against it by ItemValue. Matching items are reported in a
 * warning instead of being added. Every added item gets a fresh Id, a UTC time and the acting
 * login before the modifier stores it. Subclasses supply the validation and the type-specific
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Common.Configuration.BigListStorage;
using Configuration.SecurityForExchange;
using Configuration.SecurityForExchange.Antispam.Engine;
using Enterprise.Common;
using Enterprise.Common.Collections;
using Enterprise.Configuration;
using Renvilia.Powershell.Cmdlet;

namespace Renvilia.Powershell.Configuration.AntiSpam
{
    public abstract class AddRenviliaAntispamSubsetListItemBase<TSubset, TSubsetItem, TPossibleItemType> : RenviliaConfigurationCmdlet
        where TSubset : class, IBigListSubset<TSubsetItem>
        where TSubsetItem : class, IAntispamExclusionsItem
    {
        /// <summary>
        /// This field is set at the start of each ProcessRecord call. It must be set before any
        /// item is stamped, because the stamping step reads it.
        /// </summary>
        private string _userLogin;

        /// <summary>
        /// Runs only on the parameter path, after the base checks on value and comment.
        /// </summary>
        protected abstract void CheckParameters();

        /// <summary>
        /// Runs after the common fields and the stamp are set. It copies subclass-specific
        /// parameters onto the new item.
        /// </summary>
        protected abstract void FillItem(TSubsetItem newItem);

        [Parameter(Mandatory = true, ParameterSetName = "NoPipe")]
        public TPossibleItemType Type { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "NoPipe")]
        public string Value { get; set; }

        [Parameter(ParameterSetName = "NoPipe")]
        public string Comment { get; set; }

        [Parameter(ValueFromPipeline = true, ValueFromPipelineByPropertyName = true, ParameterSetName = "FromPipe")]
        public TSubsetItem[] Items { get; set; }

        protected override void ProcessRecord()
        {
            var subset = ConfigurationManager.Load<TSubset>();
            var modifier = BigListSubsetModifierFactory.Create<TSubset, TSubsetItem>();

            // An explicit credential takes priority. Without one, the login of the current Windows
            // identity is recorded as the modifier.
            _userLogin = Credential?.UserName ?? UserLoginExtractor.GetCurrentWindowsIdentityLogin();

            if (Items == null)
            {
                // On the "NoPipe" set, no items are bound, so the parameters are turned into a
                // single-element batch. From here on, both input paths share the same code.
                Items = new[] {CreateSingleItemFromParameters()};
            }

            // Intersect yields the distinct incoming items whose ItemValue equals that of a stored
            // item. For example, piping a@x and b@x when a@x is already stored gives [a@x].
            TSubsetItem[] existentItems = Items.Intersect(subset.Items, new ItemsComparer()).ToArray();
            TSubsetItem[] newItems = Items.ExceptByIds(existentItems).ToArray();

            // Piped items are re-stamped too, so whatever Id, time or user they carried is
            // replaced.
            newItems.ForEach(SetNewGuidAndUpdateModificationTimeAndUser);
            modifier.AddRange(newItems);

            // Duplicates are not an error: the new items are already stored, and only a warning
            // lists the skipped values, one per line.
            if (existentItems.Any())
            {
                WriteWarning("Following items were not added because items with the same Value already exists:" + Environment.NewLine +
                             existentItems.Select(item => item.ItemValue).JoinToString(Environment.NewLine));
            }
        }

        private TSubsetItem CreateSingleItemFromParameters()
        {
            // Blank or missing values stop the command before any type-specific check runs.
            Guard.CheckTrue(Value.IsNotBlank(), "Please provide correct value.");

            if (Comment.IsNotBlank())
            {
                // A blank comment skips the length limit. So a comment of 201 characters fails,
                // but an empty comment passes.
                Guard.CheckTrue(Comment.Length <= 200, "Max comment length is 200 symbols.");
            }

            CheckParameters();

            TSubsetItem newItem = SubsetTypeManager.CreateObject<TSubsetItem>();
            newItem.ItemValue = Value;
            newItem.Comment = Comment;

            SetNewGuidAndUpdateModificationTimeAndUser(newItem);
            FillItem(newItem);

            return newItem;
        }

        private void SetNewGuidAndUpdateModificationTimeAndUser(TSubsetItem antispamListItem)
        {
            antispamListItem.Id = Guid.NewGuid().ToString();
            antispamListItem.ModificationDateTimeUtc = CurrentTimeProvider.GetCurrentUtcTime();
            antispamListItem.ModifiedByUser = _userLogin;
        }

        /// <summary>
        /// Two items are equal when their ItemValue values are equal under ==. A null on either
        /// side never matches.
        /// </summary>
        private class ItemsComparer : IEqualityComparer<TSubsetItem>
        {
            public bool Equals(TSubsetItem x, TSubsetItem y)
            {
                if (x == null || y == null)
                {
                    return false;
                }

                return x.ItemValue == y.ItemValue;
            }

            public int GetHashCode(TSubsetItem obj)
            {
                // The hash is taken from ItemValue only, so it stays consistent with Equals.
                return obj.ItemValue.GetHashCode();
            }
        }
    }
}
