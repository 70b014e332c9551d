/*
 * Gives a property a display name and a description, either as literal strings or as ResourceKey
 * ids. Ids are turned into text the first time they are read and then cached. The key-based
 * constructors can also set a transaction flag.
 */
using System;
using GrapeCity.QuaveRen.Design.Resources.Ddr;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class ShadowPropertyAttribute : Attribute
    {
        private bool _useTransaction;
        private string displayName;
        private string description;
        private int descriptionId;
        private int displayNameId;

        /// <summary>
        /// -1 marks an id as unset. The string constructor chains here, so its ids stay -1 and only
        /// the given strings are used, unless those strings are null.
        /// </summary>
        ShadowPropertyAttribute()
        {
            displayNameId = -1;
            descriptionId = -1;
        }

        public ShadowPropertyAttribute(string displayName, string description) : this()
        {
            this.displayName = displayName;
            this.description = description;
        }
        internal ShadowPropertyAttribute(Resources.Ddr.Resources.ResourceKey displayNameId, Resources.Ddr.Resources.ResourceKey descriptionId)
        {
            this.displayNameId = (int) displayNameId;
            this.descriptionId = (int) descriptionId;
        }
        internal ShadowPropertyAttribute(Resources.Ddr.Resources.ResourceKey displayNameId, Resources.Ddr.Resources.ResourceKey descriptionId, bool useTransaction) : this(displayNameId, descriptionId)
        {
            _useTransaction = useTransaction;
        }

        public string DisplayName
        {
            // The resolved text is stored, so a later change to DisplayNameId is ignored until the
            // name is set back to null. An empty result is cached too.
            get { return displayName ?? (displayName = InitializeFromResource(displayNameId)); }
            set { displayName = value; }
        }

        public string Description
        {
            get
            {
                if (description == null)
                {
                    description = InitializeFromResource(descriptionId);
                }
                return description;
            }
            set { description = value; }
        }

        /// <summary>
        /// Only the three-argument constructor sets this, and every other path leaves it false.
        /// </summary>
        internal bool UseTransaction
        {
            get { return _useTransaction; }
        }

        public int DescriptionId
        {
            get { return descriptionId; }
            set { descriptionId = value; }
        }

        public int DisplayNameId
        {
            get { return displayNameId; }
            set { displayNameId = value; }
        }

        /// <summary>
        /// An id that is not a member of ResourceKey yields string.Empty instead of a resource
        /// lookup.
        /// </summary>
        private static string InitializeFromResource(int resourceID)
        {
            return !Enum.IsDefined(typeof(Resources.Ddr.Resources.ResourceKey), resourceID) ? string.Empty : Resources.Ddr.Resources.GetString((Resources.Ddr.Resources.ResourceKey)resourceID);
        }
    }
}
