using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Localization;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// Corresponds to the CodeClass collection of the <see cref="Report"/>.
    /// </summary>
    internal sealed class DesignCodeClass : IEditableObject
    {
        /// <summary>
        /// Name of the ClassName property.
        /// </summary>
        public const string ClassNameProperty = "ClassName";
        /// <summary>
        /// Name of the InstanceName property.
        /// </summary>
        public const string InstanceNameProperty = "InstanceName";
        private CodeClass _realCodeClass;
        private bool editing;
        private string _oldInstanceName;
        private string _oldClassName;
        private bool isNew;
        private readonly DesignCodeClassCollection owner;

        #region Constructors

        private DesignCodeClass()
        {
            editing = false;
            // A fresh instance is used when the constructor gets null or an empty code class. An
            // empty argument is not kept, so the cast operator returns this instance instead.
            _realCodeClass = new CodeClass();
        }

        /// <summary>
        /// Initializes a new instance of <see cref="DesignCodeClass"/> with owner.
        /// </summary>
        /// <param name="owner">DesignCodeClassCollection object.</param>
        public DesignCodeClass(DesignCodeClassCollection owner) : this(owner, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="DesignCodeClass"/> with owner and codeclass.
        /// </summary>
        /// <param name="owner">DesignCodeClassCollection object.</param>
        /// <param name="codeClass">CodeClass object.</param>
        public DesignCodeClass(DesignCodeClassCollection owner, CodeClass codeClass) : this()
        {
            if (owner == null)
                throw new ArgumentNullException("owner");
            this.owner = owner;
            //consider that a new object should be created
            if (codeClass == null || IsEmptyCodeClass(codeClass))
                isNew = true;
            else {
                isNew = false;
                _realCodeClass = codeClass;
            }
        }
        #endregion

        #region Public Properties

        #region NotBrowsable
        /// <summary>
        /// Gets a value indicating whether this DesignCodeClass is new.
        /// </summary>
        public bool IsNew
        {
            get { return isNew; }
        }
        #endregion

        /// <summary>
        /// Gets text for the ClassNameColumnHeaderText.
        /// </summary>
        [BrowsableAttribute(false)]
        static public string ClassNameColumnHeaderText
        {
            get { return ReportSmartPanel.ClassNameColumnHeaderText; }
        }

        /// <summary>
        /// Gets text for the InstanceNameColumnHeaderText.
        /// </summary>
        [BrowsableAttribute(false)]
        static public string InstanceNameColumnHeaderText
        {
            get { return ReportSmartPanel.InstanceNameColumnHeaderText; }
        }

        /// <summary>
        /// Gets or sets the class name.
        /// </summary>
        [Description("Gets or sets ClassName. Indicates the name of the class defined in the referenced assembly.")]
        [Localizable(true)]
        [CategorySerializable]
        public string ClassName
        {
            get { return _realCodeClass.ClassName; }
            set
            {
                // Each setter is wrapped in ComponentUpdate so the edit is recorded as a designer
                // change on the report.
                using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor)) {
                    _realCodeClass.ClassName = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the instance name.
        /// </summary>
        [Description("Gets or sets InstanceName. Identifier that indicates the instance that is accessed in the report.")]
        [Localizable(true)]
        [CategorySerializable]
        public string InstanceName
        {
            get { return _realCodeClass.InstanceName; }
            set
            {
               using (new ComponentUpdate(owner.Report, owner.PropertyDescriptor)) {
                    _realCodeClass.InstanceName = value;
                }
            }
        }


        #endregion

        #region Operators overload
        /// <summary>
        /// Overload cast operator to convert DesignCodeClass to CodeClass.
        /// </summary>
        /// <param name="designCodeClass">DesignCodeClass object.</param>
        /// <returns>CodeClass object.</returns>
        static public explicit operator CodeClass(DesignCodeClass designCodeClass)
        {
            // Returns the wrapped instance itself. Edits through the wrapper therefore change the
            // object held in the report's collection.
            return designCodeClass._realCodeClass;
        }
        #endregion

        #region Implementation of IEditableObject

        public void EndEdit()
        {
            // Committing a row whose two names are both empty cancels instead. A new row is
            // removed, and an existing row gets its saved names back.
            if (IsEmptyCodeClass(_realCodeClass))
                CancelEdit();
            else {
                isNew = false;
            }
            editing = false;
        }

        public void CancelEdit()
        {
            editing = false;
            // A new row is dropped from the owner, which removes the report's entry at the same
            // index.
            if (isNew)
                owner.Remove(this);
            else {
                _realCodeClass.ClassName = _oldClassName;
                _realCodeClass.InstanceName = _oldInstanceName;
            }
        }

        public void BeginEdit()
        {
            // A repeated BeginEdit keeps the first snapshot, so a cancel restores the names from
            // before the edit started.
            if (editing)
                return;
            editing = true;
            _oldClassName = _realCodeClass.ClassName;
            _oldInstanceName = _realCodeClass.InstanceName;
        }

        #endregion

        private static bool IsEmptyCodeClass(CodeClass codeClass)
        {
            // Null does not count as empty here. The constructor checks for null separately.
            return codeClass != null && string.IsNullOrEmpty(codeClass.ClassName) && string.IsNullOrEmpty(codeClass.InstanceName);
        }

    }
}
