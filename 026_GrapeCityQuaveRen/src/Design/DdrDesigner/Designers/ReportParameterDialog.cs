/*
 * Wraps a report's parameters and embedded images in designer objects that a data-bound grid or
 * list can edit. Each DesignReportParameter or DesignEmbeddedImage holds the real model object and
 * a reference to its owner collection. Each setter skips an unchanged value, writes the model
 * inside a ComponentUpdate scope over the owner's Report and PropertyDescriptor, and then asks the
 * owner to raise an ItemChanged list event. DesignReportParameterCollection keeps its wrapper list
 * and the report's ReportParameterCollection in the same order. It copies its adds, removes,
 * clears and moves into the real collection and reports them through IBindingList.ListChanged.
 * DesignEmbeddedImage also implements IEditableObject, so a grid row edit can be committed, rolled
 * back, or dropped when the image is incomplete.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using Enterprise = GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Drawing.Design;
using System.Collections;
using System.Collections.Generic;
using ComponentUpdate = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// Editable facade over one ReportParameter. The owner collection supplies the Report and
    /// PropertyDescriptor for every update scope and receives the change notices.
    /// </summary>
    internal sealed class DesignReportParameter
    {
        /// <summary>
        /// The model object that all properties read and write. The explicit conversion hands out
        /// this same instance, so the wrapper list and the real collection refer to one shared
        /// parameter.
        /// </summary>
        private ReportParameter _realReportParameter;
        private bool _isReadonly;
        /// <summary>
        /// True only when the owner constructor was given no parameter to wrap.
        /// </summary>
        private bool isNew;
        private readonly DesignReportParameterCollection owner;

        public const string DisplayMemberPropertyName = "Name";

        /// <summary>
        /// Leaves owner null. The setters read owner.Report, so they need a wrapper built with the
        /// other constructor; only RaiseItemChanged allows for the null.
        /// </summary>
        public DesignReportParameter()
        {
            _realReportParameter = new ReportParameter();
            _isReadonly = false;
        }

        /// <summary>
        /// A null reportParameter marks the wrapper as new and wraps a new parameter.
        /// </summary>
        public DesignReportParameter(DesignReportParameterCollection owner, ReportParameter reportParameter, bool isReadOnly)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            this.owner = owner;

            if (reportParameter != null)
            {
                isNew = false;
                _realReportParameter = reportParameter;
            }
            else
            {
                isNew = true;
                _realReportParameter = new ReportParameter();
            }

            _isReadonly = isReadOnly;
        }

        public bool IsReadonly
        {
            get
            {
                return _isReadonly;
            }
            set
            {
                _isReadonly = value;
            }
        }

        public bool IsNew { get { return isNew; } }

        /// <summary>
        /// Gets or sets the Name of the parameter.
        /// </summary>
        public string Name
        {
            get { return _realReportParameter.Name; }
            set
            {
                // The equality check keeps a same-value assignment from opening an update scope or
                // raising ItemChanged. Every setter in this class follows the same pattern.
                if (_realReportParameter.Name != value)
                {
                    // The model is written inside the ComponentUpdate scope, and the change notice
                    // is raised only after that scope is disposed.
                    using (new ComponentUpdate.ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.Name = value;
                    }
                    RaiseItemChanged();
                }
            }
        }

        public bool AllowBlank
        {
            get { return _realReportParameter.AllowBlank; }
            set
            {
                if (_realReportParameter.AllowBlank != value)
                {
                    using (new ComponentUpdate.ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.AllowBlank = value;
                    }
                    RaiseItemChanged();
                }
            }
        }

        /// <summary>
        /// Maps the model type plus its DateOnly flag to the designer's single enum. DateTime with
        /// dateOnly true becomes Date, and any unlisted value falls back to String.
        /// </summary>
        internal static ReportParameterDesignDataType ConvertFromParameterDataType(ReportParameterDataType dataType, bool dateOnly)
        {
            switch (dataType)
            {
                case ReportParameterDataType.Boolean: return ReportParameterDesignDataType.Boolean;
                case ReportParameterDataType.Float: return ReportParameterDesignDataType.Float;
                case ReportParameterDataType.String: return ReportParameterDesignDataType.String;
                case ReportParameterDataType.Integer: return ReportParameterDesignDataType.Integer;
                case ReportParameterDataType.DateTime: return dateOnly ? ReportParameterDesignDataType.Date : ReportParameterDesignDataType.DateTime;
                default: return ReportParameterDesignDataType.String;
            }
        }

        /// <summary>
        /// Inverse mapping. dateOnly starts true and is cleared only for DateTime, so Boolean,
        /// Integer, String, Float and Date all report true, and an unlisted value yields String.
        /// Example: Date gives (DateTime, true) and DateTime gives (DateTime, false).
        /// </summary>
        private ReportParameterDataType ConvertToParameterDataType(ReportParameterDesignDataType designDataType, out bool dateOnly)
        {
            ReportParameterDataType dataType = ReportParameterDataType.String;
            dateOnly = true;

            switch (designDataType)
            {
                case ReportParameterDesignDataType.Boolean: dataType = ReportParameterDataType.Boolean; break;
                case ReportParameterDesignDataType.Integer: dataType = ReportParameterDataType.Integer; break;
                case ReportParameterDesignDataType.String: dataType = ReportParameterDataType.String; break;
                case ReportParameterDesignDataType.Float: dataType = ReportParameterDataType.Float; break;
                case ReportParameterDesignDataType.Date: dataType = ReportParameterDataType.DateTime; break;
                case ReportParameterDesignDataType.DateTime: dateOnly = false; dataType = ReportParameterDataType.DateTime; break;
            }
            return dataType;
        }

        /// <summary>
        /// Type of the parameter.
        /// </summary>
        public ReportParameterDesignDataType DataType
        {
            get { return ConvertFromParameterDataType(_realReportParameter.DataType, _realReportParameter.DateOnly); }
            set
            {
                bool asDateOnly;
                var dataType = ConvertToParameterDataType(value, out asDateOnly);
                // Both parts are compared because Date and DateTime share the model type DateTime
                // and differ only in DateOnly. Switching from Date to DateTime changes only the
                // flag.
                if ((_realReportParameter.DataType != dataType) || (_realReportParameter.DateOnly != asDateOnly))
                {
                    using (new ComponentUpdate.ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.DataType = dataType;
                        _realReportParameter.DateOnly = asDateOnly;
                        // AllowBlank and Multiline are cleared directly on the model rather than
                        // through the wrapper setters. This single scope and the one ItemChanged
                        // below therefore cover them.
                        if (dataType != ReportParameterDataType.String)
                            _realReportParameter.AllowBlank = _realReportParameter.Multiline = false;
                    }
                    RaiseItemChanged();
                }
            }
        }

        /// <summary>
        /// Returns the model's live DefaultValue object. The wrapper raises no ItemChanged for
        /// edits made through it.
        /// </summary>
        public DefaultValue DefaultValue
        {
            get { return _realReportParameter.DefaultValue; }
        }

        public bool MultiValue
        {
            get { return _realReportParameter.MultiValue; }
            set
            {
                if (_realReportParameter.MultiValue != value)
                {
                    using (new ComponentUpdate.ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.MultiValue = value;
                        // Turning MultiValue on clears AllowBlank, Nullable and Multiline through
                        // their wrapper setters. Each one that actually changes opens its own
                        // nested update scope and raises its own ItemChanged before the one below.
                        if (value)
                        {
                            AllowBlank = false;
                            Nullable = false;
                            Multiline = false;
                        }
                    }
                    RaiseItemChanged();
                }
            }
        }

        public bool Multiline
        {
            get { return _realReportParameter.Multiline; }
            set
            {
                if (_realReportParameter.Multiline != value)
                {
                    using (new ComponentUpdate.ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.Multiline = value;
                    }
                    RaiseItemChanged();
                }
            }
        }

        /// <summary>
        /// Hidden.
        /// </summary>
        public bool Hidden
        {
            get { return _realReportParameter.Hidden; }
            set
            {
                if (_realReportParameter.Hidden != value)
                {
                    using (new ComponentUpdate.ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.Hidden = value;
                    }
                    RaiseItemChanged();
                }
            }
        }

        public bool Nullable
        {
            get { return _realReportParameter.Nullable; }
            set
            {
                if (_realReportParameter.Nullable != value)
                {
                    using (new ComponentUpdate.ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.Nullable = value;
                    }
                    RaiseItemChanged();
                }
            }
        }


        public string Prompt
        {
            get { return _realReportParameter.Prompt; }
            set
            {
                if (_realReportParameter.Prompt != value)
                {
                    using (new ComponentUpdate.ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.Prompt = value;
                    }
                    RaiseItemChanged();
                }
            }
        }

        /// <summary>
        /// The TypeConverter and Editor attributes choose how a property grid converts and edits
        /// this value.
        /// </summary>
        [
        TypeConverter(typeof(Tools.StringExpressionInfoConverter)),
        Editor(typeof(Tools.ExpressionInfoUITypeEditor), typeof(UITypeEditor))
        ]
        public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo SelectAllValue
        {
            get { return _realReportParameter.SelectAllValue; }
            set
            {
                if (_realReportParameter.SelectAllValue != value)
                {
                    using (new ComponentUpdate.ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.SelectAllValue = value;
                    }
                    RaiseItemChanged();
                }
            }
        }

        public ReportParameterUsedInQuery UsedInQuery
        {
            get { return _realReportParameter.UsedInQuery; }
            set
            {
                if (_realReportParameter.UsedInQuery != value)
                {
                    using (new ComponentUpdate.ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realReportParameter.UsedInQuery = value;
                    }
                    RaiseItemChanged();
                }
            }
        }

        /// <summary>
        /// Like DefaultValue, this exposes the live model object and has no setter.
        /// </summary>
        public ValidValues ValidValues
        {
            get { return _realReportParameter.ValidValues; }
        }
        /// <summary>
        /// Asks the owner to raise ItemChanged at this wrapper's position. The null check covers
        /// wrappers made with the parameterless constructor.
        /// </summary>
        private void RaiseItemChanged()
        {
            owner?.NotifyListItemChanged(this);
        }

        /// <summary>
        /// Returns the wrapped instance itself, which lets the collection keep the same objects in
        /// its inner list and in the report's collection.
        /// </summary>
        public static explicit operator ReportParameter(DesignReportParameter designReportParameter)
        {
            return designReportParameter._realReportParameter;
        }
    }

    /// <summary>
    /// Binding-list view over a report's parameters. InnerList holds wrappers and _realCollection
    /// holds their ReportParameter objects at the same indexes; OnRemove relies on this when it
    /// removes by index.
    /// </summary>
    internal sealed class DesignReportParameterCollection : CollectionBase, IBindingList
    {
        /// <summary>
        /// Kept index-aligned with InnerList by the mutating members below. Wrappers of embedded
        /// images read an owner field of the same name.
        /// </summary>
        public ReportParameterCollection _realCollection;
        private readonly Report _report;
        private readonly PropertyDescriptor _descriptor;

        /// <summary>
        /// Passed to every ComponentUpdate scope, both by this collection and by its wrappers
        /// through their owner reference.
        /// </summary>
        public Report Report { get { return _report; } }

        internal PropertyDescriptor PropertyDescriptor
        {
            get { return _descriptor; }
        }

        /// <summary>
        /// Every argument except reportParameters is required. A parameter is wrapped read-only
        /// only when the master content service says the master owns it and the current report is
        /// not itself the master.
        /// </summary>
        public DesignReportParameterCollection(Report report, PropertyDescriptor descriptor, ReportParameterCollection reportParameters, IMasterContentService masterContentService)
        {
            if (report == null)
                throw new ArgumentNullException("report");
            if (descriptor == null)
                throw new ArgumentNullException("descriptor");
            if (masterContentService == null)
                throw new ArgumentNullException("masterContentService");
            _descriptor = descriptor;
            _report = report;
            _realCollection = reportParameters;
            if (reportParameters != null)
            {
                foreach (ReportParameter reportParameter in reportParameters)
                {
                    var isReadOnly = masterContentService.GetOwner(reportParameter) == ItemOwners.Master
                        && !masterContentService.IsMaster;
                    // Wrappers go straight into InnerList, bypassing the CollectionBase hooks.
                    // Building the view therefore neither writes the real collection nor raises
                    // ListChanged.
                    InnerList.Add(CreateDesignWrapper(reportParameter, isReadOnly));
                }
            }
        }

        /// <summary>
        /// Rebuilds the real collection from the wrapper order inside one update scope. Moves call
        /// it because they edit InnerList directly and so skip OnRemove for their inserts.
        /// </summary>
        private void UpdateRealCollection()
        {
            using (new ComponentUpdate.ComponentUpdate(_report, _descriptor))
            {
                _realCollection.Clear();
                for (int i = 0; i < List.Count; i++)
                    _realCollection.Add((ReportParameter)this[i]);
            }
        }

        private DesignReportParameter CreateDesignWrapper(ReportParameter realObject, bool isReadOnly)
        {
            return new DesignReportParameter(this, realObject, isReadOnly);
        }

        /// <summary>
        /// Adds the specified parameter to the collection
        /// </summary>
        public int Add(DesignReportParameter reportParameter)
        {
            // The real collection is written first. List.Add then runs the CollectionBase hooks,
            // whose OnInsertComplete raises ItemAdded, and returns the wrapper's new index.
            using (new ComponentUpdate.ComponentUpdate(_report, _descriptor))
            {
                _realCollection.Add((ReportParameter)reportParameter);
            }
            return List.Add(reportParameter);
        }

        /// <summary>
        /// Removal goes through List, so OnRemove drops the real parameter at the same index before
        /// OnRemoveComplete raises ItemDeleted.
        /// </summary>
        public void Remove(DesignReportParameter reportParameter)
        {
            List.Remove(reportParameter);
        }

        /// <summary>
        /// Valid indexes are 1 to Count-1. Example with [A,B,C] and index 2: inserting C at 1 gives
        /// [A,C,B,C], and the real collection is rebuilt with that duplicate. ItemMoved(1,2) is
        /// then raised, and RemoveAt(3) deletes the trailing C from both lists and raises
        /// ItemDeleted, leaving [A,C,B].
        /// </summary>
        public void MoveUp(int index)
        {
            if (index <= 0 || index >= Count)
                throw new ArgumentOutOfRangeException("index");

            object temp = InnerList[index];
            // A null entry is left in place, with no change and no event.
            if (temp == null)
                return;

            InnerList.Insert(index - 1, temp);
            UpdateRealCollection();
            ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index - 1, index));
            RemoveAt(index + 1);
        }

        /// <summary>
        /// Valid indexes are 0 to Count-2. Example with [A,B,C] and index 0: RemoveAt(0) drops A
        /// from both lists and raises ItemDeleted, giving [B,C]. Inserting A at 1 gives [B,A,C],
        /// the real collection is rebuilt to match, and ItemMoved(1,0) follows.
        /// </summary>
        public void MoveDown(int index)
        {
            if (index < 0 || index >= Count - 1)
                throw new ArgumentOutOfRangeException("index");

            object temp = InnerList[index];
            if (temp == null)
                return;

            RemoveAt(index);
            InnerList.Insert(index + 1, temp);
            UpdateRealCollection();
            ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index + 1, index));
        }

        /// <summary>
        /// Read-only indexer. The as cast yields null for an entry that is not a wrapper.
        /// </summary>
        public DesignReportParameter this[int index]
        {
            get { return (List[index] as DesignReportParameter); }
        }

        /// <summary>
        /// Clears the real collection first, so both lists are empty once CollectionBase clears
        /// InnerList.
        /// </summary>
        protected override void OnClear()
        {
            using (new ComponentUpdate.ComponentUpdate(_report, _descriptor))
            {
                _realCollection.Clear();
            }
            base.OnClear();
        }

        /// <summary>
        /// Runs before CollectionBase removes the wrapper, so index still names the same position
        /// in both lists.
        /// </summary>
        protected override void OnRemove(int index, object value)
        {
            using (new ComponentUpdate.ComponentUpdate(_report, _descriptor))
            {
                _realCollection.RemoveAt(index);
            }
            base.OnRemove(index, value);
        }

        /// <summary>
        /// Picks the first counter from 1 upward whose formatted name is unused, and uses that name
        /// as both Name and Prompt. Example: if the names for 1 and 2 exist, the loop tests 1, then
        /// 2, then 3, and stops there.
        /// </summary>
        private ReportParameter CreateDefaultReportParameter()
        {
            ReportParameter rptPar = new ReportParameter();

            int counter = 1;
            string defaultName = GetDefaultName(counter);
            while (!IsUniqueName(defaultName))
                defaultName = GetDefaultName(++counter);

            rptPar.Name = defaultName;
            rptPar.Prompt = defaultName;

            return rptPar;
        }

        /// <summary>
        /// Checks the real collection, not the wrappers, using ordinal, case-sensitive string
        /// equality.
        /// </summary>
        private bool IsUniqueName(string name)
        {
            foreach (ReportParameter rPar in _realCollection)
            {
                if (rPar.Name == name)
                    return false;
            }
            return true;
        }

        private static string GetDefaultName(int count)
        {
            return string.Format(CommonResources.DefaultReportParameterName, count);
        }

        /// <summary>
        /// A wrapper no longer in the list, for example one already removed, produces no event.
        /// Otherwise ItemChanged is raised at its current index.
        /// </summary>
        internal void NotifyListItemChanged(DesignReportParameter reportParameter)
        {
            int index = InnerList.IndexOf(reportParameter);
            if (index < 0)
            {
                return;
            }
            OnListChanged(ListChangedType.ItemChanged, index, -1);
        }

        /// <summary>
        /// Raises ListChanged only when a handler is attached. Callers pass -1 as oldIndex for
        /// events that have no previous position.
        /// </summary>
        private void OnListChanged(ListChangedType listChangedType, int newIndex, int oldIndex)
        {
            if (ListChanged != null)
            {
                ListChanged(this, new ListChangedEventArgs(listChangedType, newIndex, oldIndex));
            }
        }

        #region IBindingList Членов

        /// <summary>
        /// Indexing, sorting and searching are not supported, and these members are empty or return
        /// fixed values. AllowNew, AllowEdit and AllowRemove are true, and change notification is
        /// reported as supported.
        /// </summary>
        void IBindingList.AddIndex(PropertyDescriptor property)
        {
        }

        bool IBindingList.AllowNew { get { return true; } }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            //Без реализации
        }

        PropertyDescriptor IBindingList.SortProperty { get { return null; } }

        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            return 0;
        }

        bool IBindingList.SupportsSorting { get { return false; } }
        bool IBindingList.IsSorted { get { return false; } }
        bool IBindingList.AllowRemove { get { return true; } }
        bool IBindingList.SupportsSearching { get { return false; } }
        ListSortDirection IBindingList.SortDirection { get { return ListSortDirection.Ascending; } }

        public event ListChangedEventHandler ListChanged;

        bool IBindingList.SupportsChangeNotification { get { return true; } }

        void IBindingList.RemoveSort()
        {
            //Без реализации
        }

        object IBindingList.AddNew()
        {
            return AddNew();
        }

        /// <summary>
        /// The wrapper gets a fresh default parameter rather than null, so its IsNew is false. The
        /// parameter enters the real collection first, and then List.Add raises ItemAdded.
        /// </summary>
        public DesignReportParameter AddNew()
        {
            DesignReportParameter empWrapper = CreateDesignWrapper(CreateDefaultReportParameter(), false);
            using (new ComponentUpdate.ComponentUpdate(_report, _descriptor))
            {
                _realCollection.Add((ReportParameter)empWrapper);
            }
            List.Add(empWrapper);
            return empWrapper;
        }

        bool IBindingList.AllowEdit { get { return true; } }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            //Без реализации
        }

        #endregion

        /// <summary>
        /// Reports an assignment made through IList as ItemChanged at that index.
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            OnListChanged(ListChangedType.ItemChanged, index, -1);
        }


        /// <summary>
        /// Raises ItemAdded for every insert that goes through List, including Add and AddNew.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            OnListChanged(ListChangedType.ItemAdded, index, -1);
        }

        /// <summary>
        /// Raises ItemDeleted after OnRemove has already removed the matching real parameter.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            OnListChanged(ListChangedType.ItemDeleted, index, -1);
        }
    }

    /// <summary>
    /// Editable wrapper over one EmbeddedImage for a data-bound grid. It uses the same setter
    /// pattern as DesignReportParameter and adds row-edit commit and rollback through
    /// IEditableObject.
    /// </summary>
    internal sealed class DesignEmbeddedImage : IEditableObject
    {
        #region Constants

        /// <summary>
        /// Column header texts come from resources, and the constants below name the bindable
        /// properties.
        /// </summary>
        public static string NameColumnHeaderText
        {
            get { return ReportSmartPanel.EmbbeddedImageNameColumnHeaderText; }
        }
        public static string ImageDataColumnHeaderText
        {
            get { return ReportSmartPanel.EmbeddedImageImageDataColumnHeaderText; }
        }
        public static string MIMETypeColumnHeaderText
        {
            get { return ReportSmartPanel.EmbeddedImageMIMETypeColumnHeaderText; }
        }
        public const string NameProperty = "Name";
        public const string ImageDataProperty = "ImageData";
        public const string MIMETypeProperty = "MIMEType";

        #endregion

        #region Fields

        /// <summary>
        /// Starts as a fresh EmbeddedImage from the parameterless constructor and is replaced when
        /// an existing image is passed in.
        /// </summary>
        private EmbeddedImage _realEmbeddedImage;
        private bool isNew;
        private bool _isReadonly;
        private readonly DesignEmbeddedImageCollection owner;

        #endregion

        #region constructors
        /// <summary>
        /// Leaves owner null. The setters, EndEdit and CancelEdit all reach owner, so they need one
        /// of the owner constructors.
        /// </summary>
        public DesignEmbeddedImage()
        {
            _realEmbeddedImage = new EmbeddedImage();
        }

        /// <summary>
        /// Creates a wrapper around a blank image and marks it IsNew.
        /// </summary>
        public DesignEmbeddedImage(DesignEmbeddedImageCollection owner)
            : this(owner, (EmbeddedImage)null, false)
        {

        }

        /// <summary>
        /// Chains to the parameterless constructor, so a null embeddedImage keeps the blank image
        /// created there and marks the wrapper new.
        /// </summary>
        public DesignEmbeddedImage(DesignEmbeddedImageCollection owner, EmbeddedImage embeddedImage, bool isReadonly)
            : this()
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            this.owner = owner;
            _isReadonly = isReadonly;
            if (embeddedImage != null)
            {
                isNew = false;
                _realEmbeddedImage = embeddedImage;
            }
            else
            {
                isNew = true;
            }
        }

        #endregion

        public bool IsNew { get { return isNew; } }

        public bool IsReadonly { get { return _isReadonly; } }

        /// <summary>
        /// Gets or sets the name of the image.
        /// </summary>
        public string Name
        {
            get { return _realEmbeddedImage.Name; }
            set
            {
                if (_realEmbeddedImage.Name != value)
                {
                    using (new ComponentUpdate.ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        // The owner's real collection is searched case-sensitively for an image
                        // already named value. On a match an error box is shown and the setter
                        // returns from inside the using block. The scope is still disposed, but
                        // the name is unchanged and no ItemChanged is raised.
                        if (owner._realCollection.Any(image => image.Name == value))
                        {
                            MessageBox.Show(string.Format(CommonResources.ErrorDublicateImageName, value), CommonResources.ErrorString, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        _realEmbeddedImage.Name = value;
                    }
                    RaiseItemChanged();
                }
            }
        }

        public string ImageData
        {
            get { return _realEmbeddedImage.ImageData; }
            set
            {
                if (_realEmbeddedImage.ImageData != value)
                {
                    using (new ComponentUpdate.ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realEmbeddedImage.ImageData = value;
                    }
                    RaiseItemChanged();
                }
            }
        }

        public string MIMEType
        {
            get { return _realEmbeddedImage.MIMEType; }
            set
            {
                if (_realEmbeddedImage.MIMEType != value)
                {
                    using (new ComponentUpdate.ComponentUpdate(owner.Report, owner.PropertyDescriptor))
                    {
                        _realEmbeddedImage.MIMEType = value;
                    }
                    RaiseItemChanged();
                }
            }
        }

        /// <summary>
        /// Same notice path as for parameters. The null check covers wrappers built without an
        /// owner.
        /// </summary>
        private void RaiseItemChanged()
        {
            owner?.NotifyListItemChanged(this);
        }

        /// <summary>
        /// Hands out the wrapped instance itself.
        /// </summary>
        public static explicit operator EmbeddedImage(DesignEmbeddedImage designEmbeddedImage)
        {
            return designEmbeddedImage._realEmbeddedImage;
        }

        #region IEditableObject Members

        /// <summary>
        /// BeginEdit stores this snapshot and CancelEdit restores it. The editing flag keeps
        /// repeated BeginEdit calls from overwriting it.
        /// </summary>
        private bool editing = false;
        private string oldName = null;
        private string oldImageData = null;
        private string oldMIMEType = null;

        /// <summary>
        /// Commits a row edit. The wrapper stops being new, and an image still missing its name,
        /// data or MIME type is removed from the owner.
        /// </summary>
        public void EndEdit()
        {
            isNew = false;
            editing = false;
            if (IsRealEmbeddedImageEmpty(_realEmbeddedImage))
                owner.Remove(this);
        }

        /// <summary>
        /// A new wrapper is removed outright. For an existing one, an incomplete image is removed;
        /// otherwise the snapshot is written straight back to the model, with no update scope, no
        /// duplicate-name check and no ItemChanged event.
        /// </summary>
        public void CancelEdit()
        {
            editing = false;
            if (isNew)
            {
                owner.Remove(this);
                return;
            }
            if (IsRealEmbeddedImageEmpty(_realEmbeddedImage))
                owner.Remove(this);
            else
            {
                _realEmbeddedImage.Name = oldName;
                _realEmbeddedImage.ImageData = oldImageData;
                _realEmbeddedImage.MIMEType = oldMIMEType;
            }
        }

        /// <summary>
        /// An image counts as incomplete when any of Name, ImageData or MIMEType is null or empty.
        /// </summary>
        private static bool IsRealEmbeddedImageEmpty(EmbeddedImage embeddedImage)
        {
            if (string.IsNullOrEmpty(embeddedImage.Name) || string.IsNullOrEmpty(embeddedImage.ImageData) || string.IsNullOrEmpty(embeddedImage.MIMEType))
                return true;
            return false;
        }

        /// <summary>
        /// Only the first call in an edit cycle records the snapshot. Later calls return early
        /// until EndEdit or CancelEdit resets editing.
        /// </summary>
        public void BeginEdit()
        {
            if (editing)
                return;

            editing = true;
            oldName = _realEmbeddedImage.Name;
            oldImageData = _realEmbeddedImage.ImageData;
            oldMIMEType = _realEmbeddedImage.MIMEType;
        }

        #endregion
    }
}
