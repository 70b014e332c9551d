using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// Corresponds to the Assembly collection of the <see cref="Report"/>.
    /// </summary>
    internal sealed class DesignAssembly : IEditableObject
    {
        /// <summary>
        /// Name of the AssemblyName property.
        /// </summary>
        public const string AssemblyNameProperty = "AssemblyName";
        /// <summary>
        /// Holds the assembly name shown in the grid. It is an empty string for a row that was
        /// added without a name.
        /// </summary>
        private string _realAssembly;
        private bool editing;
        private bool isNew;
        private readonly DesignAssembliesCollection owner;
        private string oldName;

        #region Constructors

        private DesignAssembly()
        {
            editing = false;
            _realAssembly = string.Empty;

        }

        /// <summary>
        /// Initializes a new instance of <see cref="DesignAssembly"/> with owner.
        /// </summary>
        /// <param name="owner">DesignAssembliesCollection object.</param>
        public DesignAssembly(DesignAssembliesCollection owner) : this(owner, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="DesignAssembly"/> with owner and assemblyname.
        /// </summary>
        /// <param name="owner">DesignAssembliesCollection object.</param>
        /// <param name="assembly">Assembly name.</param>
        public DesignAssembly(DesignAssembliesCollection owner, string assembly) : this()
        {
            if (owner == null)
                throw new ArgumentNullException(nameof(owner));

            this.owner = owner;
            //consider that a new object should be created
            if (string.IsNullOrEmpty(assembly))
                isNew = true;
            else {
                isNew = false;
                _realAssembly = assembly;
            }
        }
        #endregion

        #region Public Properties

        #region NotBrowsable
        /// <summary>
        /// Gets a value indicating whether this DesignAssembly is new.
        /// </summary>
        public bool IsNew
        {
            get { return isNew; }
        }
        #endregion

        /// <summary>
        /// Gets text for the ColumnHeaderText.
        /// </summary>
        [BrowsableAttribute(false)]
        static public string ColumnHeaderText
        {
            get { return ReportSmartPanel.AssemblyColumnHeaderText; }
        }

        /// <summary>
        /// Gets or sets the assembly name.
        /// </summary>
        [Description("Gets or sets AssemblyName.")]
        public string AssemblyName
        {
            get { return _realAssembly; }
            set
            {
                // The change is made inside ComponentUpdate on the owner's report and descriptor,
                // so it is recorded as a designer change; the report's entry for this row takes the name.
                using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor)) {
                    _realAssembly = value;
                    owner.SetRealName(this);
                }
            }
        }
        #endregion

        #region Implementation of IEditableObject

        public void EndEdit()
        {
            // Once an edit is committed the row is no longer new. A later cancel restores the
            // saved name instead of removing the row.
            isNew = false;
            editing = false;
        }

        public void CancelEdit()
        {
            editing = false;
            // Removing through the owner also removes the report's entry at the same index and
            // raises ItemDeleted.
            if (isNew)
                owner.Remove(this);
            else {
                // The rollback writes directly, outside ComponentUpdate.
                _realAssembly = oldName;
                owner.SetRealName(this);
            }
        }

        public void BeginEdit()
        {
            // A repeated BeginEdit during one edit keeps the first saved name, so a cancel returns
            // to the value from before the edit started.
            if (editing)
                return;
            editing = true;
            oldName = _realAssembly;
        }


        #endregion
    }
}
