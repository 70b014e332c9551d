/*
 * Exposes one map spatial element in a property grid: its geometry as editable well-known text,
 * plus one typed property for each map field definition of the layer. The constructor listens to
 * the field definition collection. Adding, removing, moving, renaming or retyping a definition
 * adds or rebuilds the matching shadow property, and a MapField is created on the element when
 * none matches by name. Each shadow property binds to a FieldDesigner.Fields wrapper, which stores
 * the value on the MapField as an invariant-culture string and converts it back to the
 * definition's type on read. Component change notifications from the layer's site run the actions
 * registered as dependency properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data.WellKnown;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Action = System.Action;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal class SpatialElementDesigner : ItemDesignerBase
	{
		/// <summary>
		/// Holds the Fields wrapper that one shadow property reads and writes; a new one is built
		/// each time a field's property is added.
		/// </summary>
		internal class FieldDesigner : ItemDesignerBase
		{
			public FieldDesigner(MapField field, MapDataType dataType)
			{
				FieldsHolder = new Fields(field, dataType);
			}

			internal Fields FieldsHolder { get; private set; }

			internal class Fields
			{
				private readonly MapField _field;

				public Fields(MapField field, MapDataType dataType)
				{
					_field = field;
					DataType = dataType;
				}

				public MapDataType DataType { get; private set; }

				/// <summary>
				/// Only the property matching DataType is bound, chosen by ToPropertyGetter; each
				/// getter converts the stored string to its own type.
				/// </summary>
				public string StringValue
				{
					get { return (string)GetValue(MapDataType.String); }
					set { SetValue(value); }
				}

				public bool? BooleanValue
				{
					get { return (bool?)GetValue(MapDataType.Boolean); }
					set { SetValue(value); }
				}

				public DateTime? DateTimeValue
				{
					get { return (DateTime?)GetValue(MapDataType.DateTime); }
					set { SetValue(value); }
				}

				public int? IntegerValue
				{
					get { return (int?)GetValue(MapDataType.Integer); }
					set { SetValue(value); }
				}

				public float? FloatValue
				{
					get { return (float?)GetValue(MapDataType.Float); }
					set { SetValue(value); }
				}

				public decimal? DecimalValue
				{
					get { return (decimal?)GetValue(MapDataType.Decimal); }
					set { SetValue(value); }
				}

				/// <summary>
				/// Returns null for a missing or empty value and for one that cannot convert, so a
				/// bad stored string shows as empty instead of throwing; for example "12" read as
				/// Integer gives 12, while "abc" gives null.
				/// </summary>
				private object GetValue(MapDataType dataType)
				{
					if (string.IsNullOrEmpty(_field.Value)) return null;

					try
					{
						return ChangeType(_field.Value, dataType);
					}
					catch (Exception)
					{
						return null;
					}
				}

				/// <summary>
				/// Writes the invariant-culture text of the value, so 1.5m becomes "1.5"; null
				/// clears the field.
				/// </summary>
				private void SetValue(object value)
				{
					_field.Value = value != null
						? (string)ChangeType(value, MapDataType.String)
						: null;
				}
			}
		}

		/// <summary>
		/// Byte order used whenever geometry text is encoded into the element's base64 binary.
		/// </summary>
		internal static readonly WkCoder.WkbByteOrder ByteOrder = WkCoder.WkbByteOrder.LittleEndian;
		private readonly MapSpatialElement _el;
		private readonly VectorLayerDesigner _layer;
		private const string ShadowPropertyPrefix = "_Ar8Field_";
		/// <summary>
		/// Maps a field definition name to its shadow property name, which is the prefix plus that
		/// name; keys compare case-sensitively, unlike the MapField lookups.
		/// </summary>
		private readonly IDictionary<string, string> _fieldMap = new Dictionary<string, string>();
		/// <summary>
		/// Actions run when a property of the same name changes on a SpatialElementDesigner, or all
		/// at once by InvalidateDependencyProperties.
		/// </summary>
		private readonly IDictionary<PropertyDescriptor, Action> _dependencyProperties = new Dictionary<PropertyDescriptor, Action>();
		private IComponentChangeService _notificationService;
		/// <summary>
		/// Decoded geometry, cached by Shape and replaced by the VectorData setter.
		/// </summary>
		private GeoShape _shape;
		private readonly MapFieldDefinitionCollection _fieldDefinitions;

		public SpatialElementDesigner(VectorLayerDesigner layer, MapSpatialElement el, MapFieldDefinitionCollection fieldDefinitions)
		{
			_layer = layer;
			_el = el;
			_fieldDefinitions = fieldDefinitions;
			_fieldDefinitions.ListChanged += OnFieldDefinitionsChanged;
			_fieldDefinitions.FieldRenamed += OnFieldRenamed;
			_fieldDefinitions.FieldTypeChanged += OnFieldTypeChanged;
			// The collection handlers are attached before the field properties are built; change
			// notifications are hooked to the layer's current site and hooked again whenever its
			// site changes.
			AddProperty(this, t => t.VectorData, Categories.Spatial);
			UpdateFields();
			SubscribeToComponentChanges(_layer.Site);
			_layer.SiteChanged += OnSiteChanged;
		}

		private void OnSiteChanged(ISite site)
		{
			SubscribeToComponentChanges(site);
		}

		/// <summary>
		/// A null site detaches the handler; otherwise the handler moves to the site's change
		/// service only when that service differs from the one held, so the same service is not
		/// subscribed twice.
		/// </summary>
		private void SubscribeToComponentChanges(ISite site)
		{
			if (site == null)
			{
				if (_notificationService != null)
					_notificationService.ComponentChanged -= OnComponentChanged;

				return;
			}

			IComponentChangeService cs = site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (cs != null && !ReferenceEquals(_notificationService, cs))
			{
				if (_notificationService != null)
					_notificationService.ComponentChanged -= OnComponentChanged;

				cs.ComponentChanged += OnComponentChanged;
				_notificationService = cs;
			}
		}

		private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			if (e == null)
				return;

			PropertyDescriptor pd = e.Member as PropertyDescriptor;
			// Matches by property name, not by descriptor identity, and runs only the first
			// registered dependency with that name.
			if (e.Component is SpatialElementDesigner && pd != null)
			{
				PropertyDescriptor propDescriptor = _dependencyProperties.Keys.FirstOrDefault(x => x.Name == pd.Name);
				if (propDescriptor != null)
					_dependencyProperties[propDescriptor].Invoke();
			}
		}

		public override void Dispose()
		{
			if (_layer != null)
			{
				_layer.SiteChanged -= OnSiteChanged;
			}
			_fieldDefinitions.ListChanged -= OnFieldDefinitionsChanged;
			_fieldDefinitions.FieldRenamed -= OnFieldRenamed;
			_fieldDefinitions.FieldTypeChanged -= OnFieldTypeChanged;
			if (_notificationService != null)
			{
				_notificationService.ComponentChanged -= OnComponentChanged;
			}
			base.Dispose();
		}

		private void OnFieldDefinitionsChanged(object sender, ListChangedEventArgs e)
		{
			switch (e.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					MapFieldDefinitionDesigner designer = _fieldDefinitions[e.NewIndex];
					AddFieldProperty(designer.Component);
					break;
				// Deletions and moves report only indexes, so every shadow property is dropped and
				// the set is rebuilt from the current definitions; MapFields already on the
				// element stay and are reused by name.
				case ListChangedType.ItemDeleted:
				case ListChangedType.ItemMoved:
					foreach (string property in _fieldMap.Values)
					{
						RemoveProperty(property);
					}
					_fieldMap.Clear();
					UpdateFields();
					break;
			}
		}

		private void OnFieldRenamed(string oldName, string newName)
		{
			// The definition already carries the new name, while the element's MapField is still
			// found by the old one, ignoring case; if either lookup fails, the method throws.
			MapFieldDefinitionDesigner designer = _fieldDefinitions.FirstOrDefault(x => x.Name == newName);
			if (designer == null) throw new InvalidOperationException();
			MapField field = _el.MapFields.FirstOrDefault(x => string.Equals(x.Name, oldName, StringComparison.OrdinalIgnoreCase));
			if (field == null) throw new InvalidOperationException();
			field.Name = newName;
			RemoveFieldProperty(oldName);
			AddFieldProperty(designer.Component);
		}

		/// <summary>
		/// A type change rebuilds the property under the same name, so the getter for the new type
		/// is chosen; the stored string is kept and converted again on read.
		/// </summary>
		private void OnFieldTypeChanged(string fieldName)
		{
			OnFieldRenamed(fieldName, fieldName);
		}

		private void UpdateFields()
		{
			foreach (MapFieldDefinitionDesigner designer in _fieldDefinitions)
			{
				AddFieldProperty(designer.Component);
			}
		}

		private void RemoveFieldProperty(string fieldName)
		{
			// The dictionary indexer throws when the name has no shadow property.
			string property = _fieldMap[fieldName];
			_fieldMap.Remove(fieldName);
			RemoveProperty(property);
		}

		private void AddFieldProperty(MapFieldDefinition definition)
		{
			string propName = ShadowPropertyPrefix + definition.Name;
			// Reuses an existing MapField matched case-insensitively, so stored values survive a
			// rebuild; otherwise an empty one is added.
			MapField field = _el.MapFields.FirstOrDefault(f => string.Equals(f.Name, definition.Name, StringComparison.OrdinalIgnoreCase));
			if (field == null)
			{
				field = new MapField { Name = definition.Name, Value = null };
				_el.MapFields.Add(field);
			}
			_fieldMap[definition.Name] = propName;

			FieldDesigner designer = new FieldDesigner(field, definition.DataType);
			// The grid shows the plain definition name, while the prefixed name becomes the
			// property's internal name, which _fieldMap records for later removal.
			var prop = AddProperty<FieldDesigner.Fields>(designer.FieldsHolder, ToPropertyGetter(definition.DataType),
				Categories.Data, new DisplayNameAttribute(definition.Name));
			RenameProperty(prop, propName);
		}

		protected GeoShape Shape
		{
			get
			{
				// Decodes the element's base64 geometry once and caches it; empty data clears the
				// cache, and a failed decode leaves the result null, which VectorData treats as
				// stored raw text.
				if (string.IsNullOrEmpty(_el.VectorData))
				{
					_shape = null;
				}
				else
				{
					if (_shape == null)
					{
						try
						{
							_shape = WkCoder.FromBase64String(_el.VectorData);
						}
						catch (Exception)
						{
						}
					}
				}
				return _shape;
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		public string VectorData
		{
			get
			{
				if (string.IsNullOrEmpty(_el.VectorData))
				{
					return string.Empty;
				}
				// Data that does not decode as a shape was stored by the setter's fallback, so its
				// bytes are shown back as ASCII text.
				if (Shape == null)
				{
					return new string(Encoding.ASCII.GetChars(Convert.FromBase64String(_el.VectorData)));
				}
				try
				{
					return WkCoder.ToString(Shape);
				}
				catch (Exception)
				{
				}
				return string.Empty;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					_el.VectorData = null;
				}
				else
				{
					// Valid well-known text is kept as base64 binary in ByteOrder; text that fails
					// to parse is stored as base64 of its ASCII bytes, so the getter can show the
					// same input again.
					try
					{
						_shape = WkCoder.FromString(value);
						_el.VectorData = WkCoder.ToBase64String(_shape, ByteOrder);
					}
					catch (Exception)
					{
						_shape = null;
						_el.VectorData = Convert.ToBase64String(Encoding.ASCII.GetBytes(value));
					}
				}
			}
		}

		protected void InvalidateDependencyProperties()
		{
			foreach (var pair in _dependencyProperties)
			{
				pair.Value.Invoke();
			}
		}

		protected void RegisterDependencyProperty(PropertyDescriptor dependency, Action onPropertyChanged)
		{
			// Dictionary.Add throws if the same descriptor is registered twice.
			_dependencyProperties.Add(dependency, onPropertyChanged);
		}

		protected static bool EvaluateToBool(ExpressionInfo value)
		{
			// True only for a constant whose text parses as true, ignoring case: "True" gives
			// true, and any non-constant expression gives false.
			return value.IsConstant && bool.TryParse(value.Expression, out var r) && r;
		}

		internal static object ChangeType(object value, MapDataType dataType)
		{
			return Convert.ChangeType(value, ToType(dataType), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Picks the typed Fields property to bind, which decides the editor and the conversion
		/// used for the field; an unknown type throws.
		/// </summary>
		private static Expression<Func<FieldDesigner.Fields, object>> ToPropertyGetter(MapDataType type)
		{
			switch (type)
			{
				case MapDataType.String:
					return d => d.StringValue;
				case MapDataType.Boolean:
					return d => d.BooleanValue;
				case MapDataType.DateTime:
					return d => d.DateTimeValue;
				case MapDataType.Integer:
					return d => d.IntegerValue;
				case MapDataType.Float:
					return d => d.FloatValue;
				case MapDataType.Decimal:
					return d => d.DecimalValue;
				default:
					throw new ArgumentOutOfRangeException(nameof(type));
			}
		}

		private static Type ToType(MapDataType type)
		{
			switch (type)
			{
				case MapDataType.String:
					return typeof(string);
				case MapDataType.Boolean:
					return typeof(bool);
				case MapDataType.DateTime:
					return typeof(DateTime);
				case MapDataType.Integer:
					return typeof(int);
				case MapDataType.Float:
					return typeof(float);
				case MapDataType.Decimal:
					return typeof(decimal);
				default:
					throw new ArgumentOutOfRangeException(nameof(type));
			}
		}
	}
}
