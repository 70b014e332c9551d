using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "It's necessary for the commonlity features."),
    SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's necessary for the commonlity features.")]
    internal sealed class DesignAssembly : IEditableObject
    {
        string _realAssembly;
        /// <summary>
        /// True for a row created empty by the grid; CancelEdit removes such a row from the owner
        /// instead of restoring a name.
        /// </summary>
        private bool isNew;

        private readonly DesignAssembliesCollection owner;
        public const string AssemblyNameProperty = "AssemblyName";

        bool editing;
        string oldName;

        private DesignAssembly()
        {
            editing = false;
            _realAssembly = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the DesignAssembly class with an owner assembly collection.
        /// </summary>
        public DesignAssembly(DesignAssembliesCollection owner) : this(owner, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the DesignAssembly class with a specific owner assembly collection
        /// and a assembly name as a initialized value.
        /// </summary>
        public DesignAssembly(DesignAssembliesCollection owner, string assembly) : this()
        {
            if (owner == null)
                throw new ArgumentNullException("owner");
            this.owner = owner;

            // A null or empty name counts as a new row, so rows loaded from the report are never
            // treated as new unless their name is empty.
            if (!string.IsNullOrEmpty(assembly))
            {
                isNew = false;
                _realAssembly = assembly;
            }
            else
                isNew = true;
        }

        /// <summary>
        /// Gets whether this assembly is the empty.
        /// </summary>
        public bool IsNew
        {
            get { return isNew; }
        }

        public static string ColumnHeaderText
        {
            get { return Resources.ReportSmartPanel.AssemblyColumnHeaderText; }
        }

        /// <summary>
        /// Gets or sets the name of the Assembly.
        /// </summary>
        public string AssemblyName
        {
            get
            {
                return _realAssembly;
            }
            set
            {
                // Every change goes through ComponentUpdate so it becomes an undoable change of
                // the report's assemblies property, whose entry for this row takes the name.
                using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                {
                    _realAssembly = value;
                    owner.SetRealName(this);
                }
            }
        }

        #region IEditableObject Members

        /// <summary>
        /// Completes the edit of an object in the Assemblies collection.
        /// </summary>
        public void EndEdit()
        {
            // After the first committed edit the row is no longer new, so a later cancel restores
            // the old name rather than deleting the row.
            isNew = false;
            editing = false;
        }

        /// <summary>
        /// Roll back the last edit by the user to an object in the Assemblies collection.
        /// </summary>
        public void CancelEdit()
        {
            editing = false;
            if (isNew)
                owner.Remove(this);
            else
            {
                // The rollback writes directly, outside ComponentUpdate.
                _realAssembly = oldName;
                owner.SetRealName(this);
            }
        }

        /// <summary>
        /// Prepares to edit an object in the Assemblies collection.
        /// </summary>
        public void BeginEdit()
        {
            // Prevent this reentrant call. It will arise, because the ComponentUpdate constructor will
            // cause endedit for the object that is currently being edited.
            if (editing)
                return;
            editing = true;
            // Remembered so CancelEdit can roll back to the value held before this edit began.
            oldName = _realAssembly;
        }
        #endregion
    }
}
