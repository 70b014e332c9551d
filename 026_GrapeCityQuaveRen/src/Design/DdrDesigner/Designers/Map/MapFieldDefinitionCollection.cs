using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	/// <summary>
	/// Designer of an embedded layer's spatial field definition: its name and data type. A rename or
	/// a type change is reported through the owning collection, so the spatial elements rebuild
	/// their field properties.
	/// </summary>
	internal sealed class MapFieldDefinitionDesigner : ItemDesignerBase<MapFieldDefinition>
	{
		private readonly MapFieldDefinitionCollection _owner;

		public MapFieldDefinitionDesigner(MapFieldDefinitionCollection owner, MapFieldDefinition definition) : base(definition)
		{
			_owner = owner;
			NameProperty = AddProperty(this, x => x.Name, Categories.Data);
			DataTypeProperty = AddProperty(this, x => x.DataType, Categories.Data);
		}

		public ShadowProperty NameProperty { get; private set; }

		public ShadowProperty DataTypeProperty { get; private set; }

		public string Name
		{
			get => Component.Name;
			set
			{
				var oldName = Component.Name;
				if (oldName == value) return;
				Component.Name = value;
				_owner?.OnFieldRenamed(oldName, value);
			}
		}

		public MapDataType DataType
		{
			get => Component.DataType;
			set
			{
				if (Component.DataType == value) return;
				Component.DataType = value;
				_owner?.OnFieldTypeChanged(Component.Name);
			}
		}
	}

	/// <summary>
	/// The embedded layer's field definitions (<see cref="MapVectorLayer.MapFieldDefinitions"/>) as designers.
	/// </summary>
	internal sealed class MapFieldDefinitionCollection : DesignCollection<MapFieldDefinition, MapFieldDefinitionDesigner>
	{
		/// <summary>Old and new name of a renamed field.</summary>
		public event Action<string, string> FieldRenamed;

		/// <summary>Name of the field whose data type changed.</summary>
		public event Action<string> FieldTypeChanged;

		public static MapFieldDefinitionCollection New(VectorLayerDesigner layer)
		{
			var result = new MapFieldDefinitionCollection();
			result.Initialize(layer.Component.MapFieldDefinitions);
			return result;
		}

		public override MapFieldDefinitionDesigner CreateDesigner(MapFieldDefinition item)
		{
			return new MapFieldDefinitionDesigner(this, item) { Site = new ItemSite(() => Site, null, string.Empty) };
		}

		internal void OnFieldRenamed(string oldName, string newName) => FieldRenamed?.Invoke(oldName, newName);

		internal void OnFieldTypeChanged(string fieldName) => FieldTypeChanged?.Invoke(fieldName);
	}
}
