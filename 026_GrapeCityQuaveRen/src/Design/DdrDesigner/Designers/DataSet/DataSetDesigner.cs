/*
 * Provides the report designer's editing surface for a dataset: it exposes the dataset's query,
 * filters, parameters, fields and collation settings as grid properties and writes each edit back
 * into the page report model. Initialize hands the IDataSet to a private DesignerImpl, which
 * builds three design collections and registers its properties; the outer designer then copies
 * those descriptors into ShadowProperties and takes the dataset's site. Each design collection
 * holds wrappers (DesignField, DataSetDesignFilter, DesignParameter) around model objects, and its
 * ListChanged handler mirrors adds and deletes onto the matching model list by index. Edits to a
 * single wrapper write straight through to the model object it holds.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Collections.Specialized;
using Filter = GrapeCity.QuaveRen.PageReportModel.Filter;
using IDataSet = GrapeCity.QuaveRen.PageReportModel.IDataSet;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System.ComponentModel.Design.Serialization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet
{
    [ToolboxItem(false)]
    internal class DataSetDesigner : ReportComponentDesigner
    {
        #region Fields

        /// <summary>
        /// Created on the first InitializeProperties call and reused afterwards; Filters, Fields
        /// and Parameters read from it, so they are only usable after Initialize has run.
        /// </summary>
        private DesignerImpl _designer;

        #endregion

        #region Base class members overrides

        /// <summary>
        /// The component must be an IDataSet, because the cast below throws InvalidCastException
        /// for any other component.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            // Runs after base.Initialize so that any action lists the base designer set up are
            // removed, leaving the dataset designer with none.
            ActionLists.Clear();
            InitializeProperties((IDataSet) component);
        }

        /// <summary>
        /// All four layout values are Length.Zero, so the dataset takes up no position or area on
        /// the design surface.
        /// </summary>
        public override PageReportModel.Length ComponentTop
        {
            get { return PageReportModel.Length.Zero; }
        }

        public override PageReportModel.Length ComponentLeft
        {
            get { return PageReportModel.Length.Zero; }
        }


		public override PageReportModel.Length ComponentWidth
        {
            get { return PageReportModel.Length.Zero; }
        }

        public override PageReportModel.Length ComponentHeight
        {
            get { return PageReportModel.Length.Zero; }
        }

        #endregion

        /// <summary>
        /// Order matters here: Init must run before GetProperties, because the property descriptors
        /// only exist once Init has called AddProperty for each one.
        /// </summary>
        private void InitializeProperties(IDataSet dataSet)
        {
            if (_designer==null)
            {
                _designer = new DesignerImpl();
            }
            _designer.Init(dataSet);
            // Each descriptor is stored under its own Name, so a second descriptor with the same
            // name would replace the first in ShadowProperties.
            foreach (var prop in _designer.GetProperties().OfType<PropertyDescriptor>())
            {
                ShadowProperties[prop.Name] = prop;
            }
            // Init copied the dataset's site onto the inner designer, so the outer designer ends
            // up sited exactly as the dataset is.
            Site = _designer.Site;
        }

		#region Internal properties

		/// <summary>
		/// Returns the design collection and not the model list; edits made through it reach
		/// IDataSet.Filters through that collection's ListChanged handler.
		/// </summary>
		internal DataSetDesignFilterCollection Filters
        {
            get { return _designer.Filters; }
        }

        internal DesignFieldCollection Fields
        {
            get { return _designer.Fields; }
        }

        internal DesignParameterCollection Parameters
		{
            get { return _designer.Parameters; }
        }

		#endregion

		#region DesignFieldCollection

		/// <summary>
		/// Keeps its design items in the same order as IDataSet.Fields, because the ListChanged
		/// handler removes model fields by the index the event reports.
		/// </summary>
		internal sealed class DesignFieldCollection : DesignCollection<DesignField, DesignFieldDesigner>
		{
			private readonly PageReportModel.IDataSet _dataSet;


            /// <summary>
            /// Private so that callers go through New, which also sets the site and fills the
            /// collection from the model.
            /// </summary>
            private DesignFieldCollection(PageReportModel.IDataSet dataSet)
            {
                _dataSet = dataSet;
                ListChanged += OnListChanged;
            }

            /// <summary>
            /// Only ItemDeleted and ItemAdded change the model list here; every other change type
            /// leaves IDataSet.Fields as it is.
            /// </summary>
            private void OnListChanged(object sender, ListChangedEventArgs e)
            {
                // because of asynchronous calling there are options:
                // item designer has been disposed, but we'll still receiving
                // the event that item has been deleted. So basicaly we should 
                // to check indexes (troubled scenarios - field deleting in properties window or in outline)
                if (e.ListChangedType == ListChangedType.ItemDeleted)
                {
                    // A negative index means there is no position to map onto the model list, so
                    // nothing is removed.
                    if (e.NewIndex >= 0)
                    {
                        _dataSet.Fields.RemoveAt(e.NewIndex);
                    }
                }
                else
                {
                    if (e.ListChangedType == ListChangedType.ItemAdded && e.NewIndex >= 0)
                    {
                        // only items added from designer returns 
                        // concrete ListChangedEventArgsWithItem
                        if (e is ListChangedEventArgsWithItem<DesignFieldDesigner> args)
                        {
                            _dataSet.Fields.Add(args.Item.Component.ActualField);
                        }
                    }
                }
            }

            /// <summary>
            /// Wraps each model Field in a DesignField in model order, which keeps design indexes
            /// and model indexes aligned from the start.
            /// </summary>
            public static DesignFieldCollection New(PageReportModel.IDataSet dataSet, ISite site)
			{
				var designFields = new DesignFieldCollection(dataSet) { Site = site };
				designFields.Initialize(
					dataSet.Fields.Cast<PageReportModel.Field>()
						.Select(f => new DesignField(f)).ToList());
				return designFields;
			}

			public override DesignFieldDesigner CreateDesigner(DesignField item)
			{
				return new DesignFieldDesigner(item);
			}

			/// <summary>
			/// The new model field gets a free generated name, an empty DataField and an empty
			/// expression, so the DesignField constructor classifies it as a calculated field.
			/// </summary>
			protected override DesignField CreateItem(Type type)
			{
				return new DesignField(new PageReportModel.Field(GetNextName(), String.Empty, ExpressionInfo.FromString(String.Empty)));
			}

			/// <summary>
			/// Tries "Field1", "Field2" and so on, and returns the first name no existing item
			/// uses. For example, with Field1 and Field3 present, Field1 is taken, Field2 is free,
			/// and Field2 is returned.
			/// </summary>
			private string GetNextName()
			{
				int counter = 1;
				string candidateName;
				bool nameIsTaken;
				do
				{
					candidateName = string.Format("{0}{1}", "Field", counter++);
					nameIsTaken = false;
					foreach (var item in this)
					{
						// The check ignores case with invariant rules, so an existing "field1"
						// also blocks "Field1".
						if (String.Equals(item.Component.Name, candidateName, StringComparison.InvariantCultureIgnoreCase))
						{
							nameIsTaken = true;
							break;
						}
					}
				} while (nameIsTaken);

				return candidateName;
			}
		}

        #endregion

        #region DesignFieldDesigner

        /// <summary>
        /// Exposes a field's Name and Value to the property grid; each setter forwards to the
        /// wrapped DesignField inside a ComponentUpdate scope.
        /// </summary>
        internal class DesignFieldDesigner : ItemDesignerBase, IItemDesigner<DesignField>
        {
            public DesignFieldDesigner() : this(new DesignField())
            {
            }

            /// <summary>
            /// The property grid sees only the two properties registered here, so any new editable
            /// field property has to be added with AddProperty as well.
            /// </summary>
            public DesignFieldDesigner(DesignField field)
            {
                Component = field;
                // Copies whatever site the designer has at construction; OnSiteChanged keeps the
                // component's site in step from then on.
                Component.Site = Site;

                AddProperty(this, f => f.Name);
                // Value gets a variant expression converter and the expression UI editor, so it
                // can be typed as text or built in the expression editor.
                AddProperty(this, f => f.Value,
                            new TypeConverterAttribute(typeof (VariantExpressionInfoConverter)),
                            new EditorAttribute(typeof (ExpressionInfoUITypeEditor), typeof (UITypeEditor)));
            }

            protected override void OnSiteChanged()
            {
                base.OnSiteChanged();
                Component.Site = Site;
            }

            public string Name
            {
                get { return Component.Name; }
                set
                {
                    // The using block disposes the ComponentUpdate scope even when the assignment
                    // throws.
                    using (new ComponentUpdate(Component))
                    {
                        Component.Name = value;
                    }
                }
            }

            public ExpressionInfo Value
            {
                get { return Component.Value; }
                set
                {
                    using (new ComponentUpdate(Component))
                    {
                        Component.Value = value;
                    }
                }
            }

            public DesignField Component { get; private set; }
        }

        /// <summary>
        /// Wraps a model Field and stores its content in one of two forms: a database field in
        /// DataField, or a calculated field in Value. The parameterless constructor leaves no model
        /// field, so Name reads empty and every setter does nothing.
        /// </summary>
        internal sealed class DesignField : IComponent
        {
            private readonly PageReportModel.Field _actualField;

            #region Filed data

            private ExpressionInfo _value;
            private FieldType _fieldType;

            #endregion

            public DesignField()
            {
            }

            /// <summary>
            /// Classifies the field by the model's content: a non-empty DataField makes it a
            /// DBField whose shown value is that column name, otherwise it is a CalculatedField
            /// showing the model's Value expression.
            /// </summary>
            public DesignField(PageReportModel.Field actualField)
            {
                if (actualField == null)
                {
                    throw new ArgumentException(@"actualField");
                }
                _actualField = actualField;
                if (!string.IsNullOrEmpty(actualField.DataField))
                {
                    _fieldType = FieldType.DBField;
                    _value = ExpressionInfo.FromString(actualField.DataField);
                }
                else
                {
                    _fieldType = FieldType.CalculatedField;
                    _value = actualField.Value;
                }
            }

            public PageReportModel.Field ActualField
            {
                get { return _actualField; }
            }

            public string Name
            {
                get { return _actualField == null ? string.Empty : _actualField.Name; }
                set
                {
                    if (_actualField != null)
                    {
                        _actualField.Name = value;
                    }
                }
            }

            /// <summary>
            /// After any set on a wrapped field, at most one of the model's DataField and Value
            /// holds content and the other is cleared. A non-null value is required, since
            /// IsConstant is read from it.
            /// </summary>
            public ExpressionInfo Value
            {
                get { return _value; }
                set
                {
                    // With no model field behind the wrapper, the new value is dropped and the old
                    // one is kept.
                    if (_actualField == null) return;
                    _value = value;
                    // A constant is taken as a column name: its text goes into DataField, the
                    // model Value is cleared, and the string is turned back into an ExpressionInfo
                    // for _value.
                    if (_value.IsConstant)
                    {
                        _fieldType = FieldType.DBField;
                        _value = _actualField.DataField = _value.Expression;
                        _actualField.Value = ExpressionInfo.FromString(string.Empty);
                    }
                    else
                    {
                        // A non-constant expression still counts as a database field whenever the
                        // helper gets a non-empty field name out of it; only that name is stored,
                        // not the whole expression.
                        string fieldName = Utils.GetFieldNameFromExpression(_value.Expression);
                        if (!string.IsNullOrEmpty(fieldName))
                        {
                            _fieldType = FieldType.DBField;
                            _value = _actualField.DataField = fieldName;
                            _actualField.Value = ExpressionInfo.FromString(string.Empty);
                        }
                        else
                        {
                            // No field name could be taken from the expression, so it is kept
                            // whole as the calculated Value and DataField is cleared.
                            _fieldType = FieldType.CalculatedField;
                            _actualField.DataField = string.Empty;
                            _actualField.Value = _value;
                        }
                    }
                }
            }

            /// <summary>
            /// Read-only; it changes only through the constructor and the Value setter.
            /// </summary>
            public FieldType FieldType
            {
                get { return _fieldType; }
            }

            public ISite Site { get; set; }

            /// <summary>
            /// Dispose and the Disposed event do nothing; the wrapper holds nothing to release.
            /// </summary>
            void IDisposable.Dispose()
            {
            }

            event EventHandler IComponent.Disposed
            {
                add { }
                remove { }
            }
        }

        #endregion

        #region DataSetDesignFilterCollection

        /// <summary>
        /// Mirrors IDataSet.Filters, also by index, and in addition clears the whole model list
        /// when the design list is reset.
        /// </summary>
        internal sealed class DataSetDesignFilterCollection :
																DesignCollection<DataSetDesignFilter, DataSetDesignFilterDesigner>
		{
			private readonly PageReportModel.IDataSet _dataSet;

			private DataSetDesignFilterCollection(PageReportModel.IDataSet dataSet)
            {
                _dataSet = dataSet;
                ListChanged += OnListChanged;
            }

            /// <summary>
            /// Deletes and adds work as in the field collection; Reset removes every model filter,
            /// whatever the design list holds afterwards.
            /// </summary>
            private void OnListChanged(object sender, ListChangedEventArgs e)
            {
                switch (e.ListChangedType)
                {
                    // because of asynchronous calling there are options:
                    // item designer has been disposed, but we'll still receiving
                    // the event that item has been deleted. So basicaly we should 
                    // to check indexes (troubled scenarios - field deleting in properties window or in outline)
                    case ListChangedType.ItemDeleted:
                        if (e.NewIndex >= 0)
                        {
                            _dataSet.Filters.RemoveAt(e.NewIndex);
                        }

                        break;
                    case ListChangedType.ItemAdded:
                        if (e.NewIndex >= 0)
                        {
                            // only items added from designer returns 
                            // concrete ListChangedEventArgsWithItem
                            if (e is ListChangedEventArgsWithItem<DataSetDesignFilterDesigner> args)
                            {
                                _dataSet.Filters.Add(args.Item.Component.ActualFilter);
                            }
                        }
                        break;
                    case ListChangedType.Reset:
                        _dataSet.Filters.Clear();
                        break;
                }
            }

            public static DataSetDesignFilterCollection New(IDataSet dataSet, ISite site)
			{
				var designFilters = new DataSetDesignFilterCollection(dataSet) { Site = site };
				// Each wrapper keeps the dataset name as it is at this moment, and the field-list
				// converter later uses it to look up the dataset's fields.
				designFilters.Initialize(dataSet.Filters.Select(f => new DataSetDesignFilter(f, dataSet.Name)).ToList());
				return designFilters;
			}

			public override DataSetDesignFilterDesigner CreateDesigner(DataSetDesignFilter item)
			{
				return new DataSetDesignFilterDesigner(item);
			}

			/// <summary>
			/// Starts from a new empty model Filter; it reaches the dataset's list only when the
			/// ItemAdded event arrives carrying this item.
			/// </summary>
			protected override DataSetDesignFilter CreateItem(Type type)
			{
				return new DataSetDesignFilter(new PageReportModel.Filter(), _dataSet.Name);
			}
		}

        #endregion DataSetDesignFilterCollection

        #region DataSetDesignFilterDesigner

        /// <summary>
        /// Adds no properties of its own and only forwards ToString to the filter, so the wrapper's
        /// own properties are the ones that get edited.
        /// </summary>
        internal class DataSetDesignFilterDesigner :
												ItemDesignerBase, IItemDesigner<DataSetDesignFilter>
		{
            public DataSetDesignFilterDesigner(DataSetDesignFilter filter)
            {
                Component = filter;
            }

            public override string ToString()
            {
                return Component.ToString();
            }

            public DataSetDesignFilter Component { get; private set; }
        }

        #endregion DataSetDesignFilterDesigner

        #region DataSetFieldsListExpressionInfoConverter

        /// <summary>
        /// Offers the fields of the filter's dataset as drop-down choices for a filter expression,
        /// while free text is still accepted because the base converter handles strings.
        /// </summary>
        internal sealed class DataSetFieldsListExpressionInfoConverter : StringExpressionInfoConverter
		{
			/// <summary>
			/// Returning true makes the property grid ask GetStandardValues for drop-down entries.
			/// </summary>
			public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                var values = new StringCollection();

                // Every early return gives an empty list rather than null, so the grid shows an
                // empty drop-down when there is no context, designer host or filter instance.
                if (context == null || context.Container == null || context.Instance == null)
                    return new StandardValuesCollection(values);

                var designerHost = Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;

                if (designerHost == null)
                    return new StandardValuesCollection(values);

                // Only a DataSetDesignFilter carries the dataset name needed for the lookup; any
                // other instance gets no choices.
                if (!(context.Instance is DataSetDesignFilter filter)) 
                    return new StandardValuesCollection(values);

                var dataSetName = filter.DataSetName;

                return new StandardValuesCollection(Utils.GetFieldsForSectionRootControl(designerHost, dataSetName));
            }
        }

        #endregion

        #region Filter

        /// <summary>
        /// Wraps a model Filter together with the name of its dataset. The base class handles the
        /// filter's properties, and this type adds the model reference used for syncing plus the
        /// name used for field lookup.
        /// </summary>
        internal sealed class DataSetDesignFilter : DesignFilter
        {
            private readonly string _dataSetName;
            private readonly PageReportModel.Filter _filter;

            public DataSetDesignFilter(PageReportModel.Filter filter, string dataSetName) : base(filter)
            {
                _filter = filter;
                _dataSetName = dataSetName;
            }

            /// <summary>
            /// The override only passes values through to the base class; it exists so that the
            /// field-list converter and the expression editor attach to FilterExpression.
            /// </summary>
            [TypeConverter(typeof(DataSetFieldsListExpressionInfoConverter))]
            [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
            public override ExpressionInfo FilterExpression 
            {
                get { return base.FilterExpression; }
                set { base.FilterExpression = value; }
            }

            public PageReportModel.Filter ActualFilter
            {
                get { return _filter; }
            }

            public string DataSetName
            {
                get { return _dataSetName; }
            }
        }

        #endregion Filter

        #region DesignParameterCollection

        /// <summary>
        /// Mirrors Query.QueryParameters of the dataset, so the dataset's Query must not be null
        /// when this collection is built or changed.
        /// </summary>
        internal sealed class DesignParameterCollection
													: DesignCollection<DesignParameter, DesignParameterDesigner>
		{
			private readonly PageReportModel.IDataSet _dataSet;

            private DesignParameterCollection(PageReportModel.IDataSet dataSet)
            {
                _dataSet = dataSet;
                ListChanged += OnListChanged;
            }

            /// <summary>
            /// Deletes and adds map onto QueryParameters by index, and Reset clears every model
            /// parameter.
            /// </summary>
            private void OnListChanged(object sender, ListChangedEventArgs e)
            {
                switch (e.ListChangedType)
                {
                    // because of asynchronous calling there are options:
                    // item designer has been disposed, but we'll still receiving
                    // the event that item has been deleted. So basicaly we should 
                    // to check indexes (troubled scenarios - field deleting in properties window or in outline)
                    case ListChangedType.ItemDeleted:
                        if (e.NewIndex >= 0)
                        {
                            _dataSet.Query.QueryParameters.RemoveAt(e.NewIndex);
                        }

                        break;
                    case ListChangedType.ItemAdded:
                        if (e.NewIndex >= 0)
                        {
                            // only items added from designer returns 
                            // concrete ListChangedEventArgsWithItem
                            if (e is ListChangedEventArgsWithItem<DesignParameterDesigner> args)
                            {
                                _dataSet.Query.QueryParameters.Add(args.Item.Component.ActualParameter);
                            }
                        }
                        break;
                    case ListChangedType.Reset:
                        _dataSet.Query.QueryParameters.Clear();
                        break;
                }
            }

            /// <summary>
            /// Wraps the model parameters in their current order, which keeps the index-based
            /// syncing correct.
            /// </summary>
            public static DesignParameterCollection New(PageReportModel.IDataSet dataSet, ISite site)
			{
				var designParameters = new DesignParameterCollection(dataSet) { Site = site };
				designParameters.Initialize(
					dataSet.Query.QueryParameters.Cast<PageReportModel.QueryParameter>()
						.Select(f => new DesignParameter(f)).ToList());
				return designParameters;
			}

			public override DesignParameterDesigner CreateDesigner(DesignParameter item)
			{
				return new DesignParameterDesigner(item);
			}

			/// <summary>
			/// The new parameter gets only a free generated name; its Value stays whatever a fresh
			/// QueryParameter starts with.
			/// </summary>
			protected override DesignParameter CreateItem(Type type)
			{
				var parameter = new PageReportModel.QueryParameter { Name = GetNextName() };
				return new DesignParameter(parameter);
			}

			/// <summary>
			/// Yields "Parameter1", then "Parameter2" and so on until ParameterExists returns
			/// false. For example, with "parameter1" present, Parameter1 is taken and Parameter2 is
			/// returned.
			/// </summary>
			private string GetNextName()
			{
				var counter = 1;
				string candidateName;
				do
				{
					candidateName = string.Format("{0}{1}", "Parameter", counter++);
				} while (ParameterExists(candidateName));

				return candidateName;
			}

			/// <summary>
			/// Compares names ignoring case under the current culture, and checks the designers
			/// already in the collection.
			/// </summary>
			internal bool ParameterExists(string name)
			{
				return this.Any((DesignParameterDesigner parameter) => String.Equals(parameter.Name, name, StringComparison.CurrentCultureIgnoreCase));
			}
		}

        #endregion

        #region DesignParameterDesigner

        /// <summary>
        /// Like DesignFieldDesigner, it registers Name and Value for the grid and wraps each setter
        /// in a ComponentUpdate scope.
        /// </summary>
        internal class DesignParameterDesigner
												: ItemDesignerBase, IItemDesigner<DesignParameter>
		{
			public DesignParameterDesigner() : this(new DesignParameter())
			{
			}

			public DesignParameterDesigner(DesignParameter parameter)
			{
				this.Component = parameter;
                // Copies the site known at construction; OnSiteChanged below keeps the component's
                // site in step afterwards.
                Component.Site = Site;

                AddProperty(this, f => f.Name);

                AddProperty(this, f => f.Value,
                                new TypeConverterAttribute(typeof(VariantExpressionInfoConverter)),
                                new EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)));
            }

            protected override void OnSiteChanged()
            {
                base.OnSiteChanged();
                Component.Site = Site;
            }

            public string Name
            {
                get { return Component.Name; }
                set
                {
                    using (new ComponentUpdate(Component))
                    {
                        Component.Name = value;
                    }
                }
            }


			public ExpressionInfo Value
			{
				get { return Component.Value; }
				set
				{
                    using (new ComponentUpdate(Component))
                    {
                        Component.Value = value;
                    }
                }
			}

			public DesignParameter Component { get; private set; }
		}

        #endregion DesignParameterDesigner

        #region DesignParameter

        /// <summary>
        /// Unlike DesignField, it keeps no value of its own; Name and Value read and write the
        /// model QueryParameter directly.
        /// </summary>
        internal sealed class DesignParameter : IComponent
        {
            private readonly PageReportModel.QueryParameter _actualParameter;

            public DesignParameter()
            {
            }

            /// <summary>
            /// A null parameter is rejected right away, so every wrapper built this way has a model
            /// object behind it.
            /// </summary>
            public DesignParameter(PageReportModel.QueryParameter actualParameter)
            {
                if (actualParameter == null)
                {
                    throw new ArgumentException(@"actualParameter");
                }
                _actualParameter = actualParameter;
            }

            public PageReportModel.QueryParameter ActualParameter
            {
                get { return _actualParameter; }
            }

            public string Name
            {
                get { return _actualParameter == null ? string.Empty : _actualParameter.Name; }
                set
                {
                    if (_actualParameter != null)
                    {
                        _actualParameter.Name = value;
                    }
                }
            }

            /// <summary>
            /// With no model parameter, the getter returns a new empty expression each time and the
            /// setter ignores its input.
            /// </summary>
            public ExpressionInfo Value
            {
                get
                {
                    return _actualParameter == null ? ExpressionInfo.FromString(string.Empty) : _actualParameter.Value;
                }
                set
                {
                    if (_actualParameter != null)
                    {
						_actualParameter.Value = value; 
					}
				}
			}

            public ISite Site { get; set; }

			void IDisposable.Dispose()
			{
			}

			event EventHandler IComponent.Disposed
			{
				add { }
				remove { }
			}
		}

		#endregion DesignParameter

		#region DesignerImpl

		/// <summary>
		/// Implements IDataSet by passing calls on to the wrapped dataset, and also exposes the
		/// same data as grid-friendly properties. The public Filters and Fields return design
		/// collections, while the explicit IDataSet members return the model lists.
		/// </summary>
		private class DesignerImpl : ItemDesignerBase, IDataSet
		{
			private IDataSet _dataSet;

			/// <summary>
			/// Site must be set before the collections are built, because each New call receives
			/// base.Site. The order of the AddProperty calls sets the order in which the
			/// descriptors are registered.
			/// </summary>
			public void Init(IDataSet dataSet)
			{
				_dataSet = dataSet;
				Site = _dataSet.Site;
				Filters = DataSetDesignFilterCollection.New(dataSet, base.Site);
				AddProperty(this, (DesignerImpl d) => d.Filters);
				AddProperty(this, (DesignerImpl d) => d.CommandText);
				AddProperty(this, (DesignerImpl d) => d.Timeout);
				AddProperty(this, (DesignerImpl d) => d.CommandType, new TypeConverterAttribute(typeof(CommandTypeConverter)));
				// Needs dataSet.Query to be present, because the parameter collection reads
				// QueryParameters from it right away.
				this.Parameters = DesignParameterCollection.New(dataSet, base.Site);
				AddProperty(this, (DesignerImpl d) => d.Parameters);
				Fields = DesignFieldCollection.New(dataSet, base.Site);
				AddProperty(this, (DesignerImpl d) => d.Fields);
				// The display name lets the grid show ComponentName as "Name", while the public
				// Name property (which works through Site) stays unregistered.
				AddProperty(this, (DesignerImpl d) => d.ComponentName, new DisplayNameAttribute("Name"));
				AddProperty(this, (DesignerImpl d) => d.CaseSensitivity);
				// Collation gets its own converter, and its getter and setter translate between
				// the stored empty string and the first designator.
				AddProperty(this, (DesignerImpl d) => d.Collation, new TypeConverterAttribute(typeof(DesignCollationConverter)));
				AddProperty(this, (DesignerImpl d) => d.AccentSensitivity);
                AddProperty(this, (DesignerImpl d) => d.KanatypeSensitivity);
                AddProperty(this, (DesignerImpl d) => d.WidthSensitivity);
			}


            /// <summary>
            /// Reads and writes the site's name, so it throws if the designer has no site.
            /// </summary>
            public string Name 
            { 
                get { return Site.Name; } 
                set { Site.Name = value; }
            }

			public IDataSet DataSet
			{
				get { return _dataSet; }
			}

            #region IDataSet interface implementation

            public PageReportModel.IReportComponentContainer Parent 
            { 
                get { return _dataSet.Parent; }
                set { _dataSet.Parent = value; }
            }

            /// <summary>
            /// Explicit implementations return the model collections to callers that work through
            /// IDataSet, while code that works with DesignerImpl directly sees the design
            /// collections.
            /// </summary>
            IList<PageReportModel.Filter> PageReportModel.IDataSet.Filters
			{
				get { return _dataSet.Filters; }
			}

			public DataSetDesignFilterCollection Filters { get; private set; }

            /// <summary>
            /// Replacing the whole Query leaves the parameter collection built in Init still tied
            /// to the old Query's parameter list.
            /// </summary>
            PageReportModel.Query PageReportModel.IDataSet.Query
			{
				get { return _dataSet.Query; }
				set
                {
                    using (new ComponentUpdate(_dataSet))
                    {
                        _dataSet.Query = value;
                    }
                }
			}

			/// <summary>
			/// CommandType, CommandText and Timeout all read and write through _dataSet.Query, so
			/// each needs a non-null Query.
			/// </summary>
			public PageReportModel.QueryCommandType CommandType
			{
				get { return _dataSet.Query.CommandType; }
				set
                {
                    using (new ComponentUpdate(_dataSet))
                    {
                        _dataSet.Query.CommandType = value;
                    }
                }
			}

            public ShadowProperty CommandTextProperty
            {
                get;
                set;
            }

			public ExpressionInfo CommandText
			{
				get
				{
					return _dataSet.Query.CommandText;
				}
				set
                {
                    using (new ComponentUpdate(_dataSet))
                    {
                        _dataSet.Query.CommandText = value;
                    }
                }
			}

			public int Timeout
			{
				get { return _dataSet.Query.Timeout; }
				set
                {
                    using (new ComponentUpdate(_dataSet))
                    {
                        _dataSet.Query.Timeout = value;
                    }
                }
			}

			public DesignParameterCollection Parameters
			{
				get;
				private set;
			}

			PageReportModel.FieldCollection PageReportModel.IDataSet.Fields
			{
				get { return _dataSet.Fields; }
			}

			PageReportModel.ValidationEntry[] PageReportModel.IValidateable.Validate(PageReportModel.ValidationContext context)
			{
				return _dataSet.Validate(context);
			}

			public DesignFieldCollection Fields { get; private set; }

			public string ComponentName
			{
				get { return _dataSet.Name; }
				set
                {
                    using (new ComponentUpdate(_dataSet))
                    {
                        _dataSet.Name = value;
                    }
                }
			}

            public PageReportModel.CaseSensitivity CaseSensitivity
            {
                get { return _dataSet.CaseSensitivity; }
                set
                {
                    using (new ComponentUpdate(_dataSet))
                    {
                        _dataSet.CaseSensitivity = value;
                    }
                }
            }

            /// <summary>
            /// An empty stored collation is shown as CollationDesignators[0], and choosing that
            /// designator stores an empty string again. For example, a dataset with no collation
            /// shows designator 0, and selecting it leaves Collation empty.
            /// </summary>
            public string Collation
            {
                get { return String.IsNullOrEmpty(_dataSet.Collation) ?
                        DataSetPagesConstants.CollationDesignators[0] : _dataSet.Collation; }
                set
                {
                    using (new ComponentUpdate(_dataSet))
                    {
                        // Any other designator is stored exactly as chosen.
                        _dataSet.Collation = value != DataSetPagesConstants.CollationDesignators[0] ?
                            value : String.Empty;
                    }
                }
            }

            public PageReportModel.AccentSensitivity AccentSensitivity
            {
                get { return _dataSet.AccentSensitivity; }
                set
                {
                    using (new ComponentUpdate(_dataSet))
                    {
                        _dataSet.AccentSensitivity = value;
                    }
                }
            }

            public PageReportModel.KanatypeSensitivity KanatypeSensitivity
            {
                get { return _dataSet.KanatypeSensitivity; }
                set
                {
                    using (new ComponentUpdate(_dataSet))
                    {
                        _dataSet.KanatypeSensitivity = value;
                    }
                }
            }

            public PageReportModel.WidthSensitivity WidthSensitivity
            {
                get { return _dataSet.WidthSensitivity; }
                set
                {
                    using (new ComponentUpdate(_dataSet))
                    {
                        _dataSet.WidthSensitivity = value;
                    }
                }
            }

            /// <summary>
            /// Not registered with AddProperty, so it does not appear in the grid; it is reachable
            /// only through IDataSet.
            /// </summary>
            PageReportModel.SharedDataSet PageReportModel.IDataSet.SharedDataSet
            {
                get { return _dataSet.SharedDataSet; }
                set
                {
                    using (new ComponentUpdate(_dataSet))
                    {
                        _dataSet.SharedDataSet = value;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// DBField means the model field's content is in DataField, and CalculatedField means it is
        /// in the Value expression.
        /// </summary>
        internal enum FieldType
		{
			DBField,
            CalculatedField
		}

		#endregion DesignerImpl
	}
}
