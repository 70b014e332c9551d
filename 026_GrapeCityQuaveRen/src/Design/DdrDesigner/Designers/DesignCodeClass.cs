using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// Wraps a report CodeClass so a data grid can edit its class name and instance name with
    /// begin, end and cancel support.
    /// </summary>
    internal sealed class DesignCodeClass : IEditableObject
    {
        CodeClass _realCodeClass;
        private bool isNew;

        private readonly DesignCodeClassCollection owner;
        public const string ClassNameProperty = "ClassName";
        public const string InstanceNameProperty = "InstanceName";

        bool editing;
        string _oldClassName;
        string _oldInstanceName; 

        private DesignCodeClass()
        {
            editing = false;
            // Gives every instance a CodeClass to read, so the name getters work even for new
            // rows.
            _realCodeClass = new CodeClass();
        }

        /// <summary>
        /// Initializes a new instance of the DesignCodeClass class with an owner code class collection.
        /// </summary>
        public DesignCodeClass(DesignCodeClassCollection owner) : this(owner, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the DesignCodeClass class with a specific owner code class collection
        /// and the code class.
        /// </summary>
        public DesignCodeClass(DesignCodeClassCollection owner, CodeClass codeClass) : this()
        {
            if (owner == null)
                throw new ArgumentNullException("owner");
            this.owner = owner;

            // A code class with both names null or empty is treated like none: the row is new and
            // gets its own fresh CodeClass.
            if (codeClass != null && !IsEmptyCodeClass(codeClass))
            {
                isNew = false;
                _realCodeClass = codeClass;
            }
            else
                isNew = true;
        }

        /// <summary>
        /// Gets whether this CodeClass is the empty.
        /// </summary>
        public bool IsNew
        {
            get { return isNew; }
        }

        public static string ClassNameColumnHeaderText
        {
            get { return Resources.ReportSmartPanel.ClassNameColumnHeaderText; }
        }

        public static string InstanceNameColumnHeaderText
        {
            get { return Resources.ReportSmartPanel.InstanceNameColumnHeaderText; }
        }

        /// <summary>
        /// Gets or sets the ClassName.
        /// </summary>
        public string ClassName
        {
            get { return _realCodeClass.ClassName; }
            set
            {
                // Each name change is recorded as an undoable change to the report's code classes
                // property.
                using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    _realCodeClass.ClassName = value;
            }
        }

        /// <summary>
        /// Gets or sets the InstanceName.
        /// </summary>
        public string InstanceName
        {
            get { return _realCodeClass.InstanceName; }
            set
            {
                using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    _realCodeClass.InstanceName = value;
            }
        }

        /// <summary>
        /// Exposes the wrapped object itself, so the collection adds the very instance this wrapper
        /// edits.
        /// </summary>
        public static explicit operator CodeClass(DesignCodeClass designCodeClass)
        {
            return designCodeClass._realCodeClass;
        }

        #region IEditableObject Members

        /// <summary>
        /// Completes the edit of an object in the CodeClasses collection.
        /// </summary>
        public void EndEdit()
        {
            // A row left with both names empty is discarded: CancelEdit removes it if new, else
            // restores the saved names.
            if (IsEmptyCodeClass(_realCodeClass))
                CancelEdit();
            else
                isNew = false;

            editing = false;
        }

        /// <summary>
        /// Roll back the last edit by the user to an object in the CodeClasses collection.
        /// </summary>
        public void CancelEdit()
        {
            editing = false;
            if (isNew)
                owner.Remove(this);
            else
            {
                // The rollback writes directly, outside ComponentUpdate.
                _realCodeClass.ClassName = _oldClassName;
                _realCodeClass.InstanceName = _oldInstanceName;
            }
        }

        /// <summary>
        /// Prepares to edit an object in the CodeClasses collection.
        /// </summary>
        public void BeginEdit()
        {
            // Prevent this reentrant call. It will arise, because the ComponentUpdate constructor will
            // cause endedit for the object that is currently being edited.
            if (editing)
                return;
            editing = true;
            _oldClassName = _realCodeClass.ClassName;
            // Both names are saved so CancelEdit can restore the pair as it was when editing
            // began.
            _oldInstanceName = _realCodeClass.InstanceName;
        }
        #endregion

        /// <summary>
        /// Null is not counted as empty here; the constructor checks null separately.
        /// </summary>
        private static bool IsEmptyCodeClass(CodeClass codeClass)
        {
            return (codeClass != null && string.IsNullOrEmpty(codeClass.ClassName)
                && string.IsNullOrEmpty(codeClass.InstanceName));
        }
    }
}
