/*
 * Gathers contracts that report item designers share. These cover design-time collections with
 * reordering and typed instances, site access, collection edits with notification, and border,
 * padding, font and background style groups whose values are all ExpressionInfo. They also cover
 * glyph painting, image lookup, designer lookup, field selection, filter editing, and composite
 * designers that add, delete, move and position child report items.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Image = System.Drawing.Image;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Builds on IBindingList and IList with index-based MoveUp and MoveDown, creation and
	/// destruction of typed instances, a removal check, the component list and a name prefix.
	/// </summary>
	internal interface IDesignCollectionInternal : IBindingList, IList, IComponentInternal
	{
		void MoveDown(int index);
		void MoveUp(int index);
		object CreateInstance(Type itemType);
		void DestroyInstance(object instance);
		System.Type[] ItemTypes { get; }
		bool CanRemove(object value);
		IEnumerable<object> Components { get; }
		string Prefix { get; }
	}

	public interface IDesignConfiguration
	{
		GrapeCity.QuaveRen.Configuration.CustomDesignerConfigurationDictionary CustomItemDesigners { get; }
	}

	/// <summary>
	/// Redeclares Site with new, because IComponent and IComponentInternal each declare an ISite
	/// Site; without it, Site used through this interface would be ambiguous.
	/// </summary>
	internal interface IItemDesigner<TComponent> : IComponent, IComponentInternal
	{
		new ISite Site { get; set; }
		TComponent Component { get; }
	}

	internal interface IComponentInternal
	{
		ISite Site { get; set; }
		bool SkipComponentChanged { get; }
	}

	internal interface INotifyingCollection
	{
		void ClearWithNotify();
		void AddWithNotify(object item);
		void RemoveWithNotify(object item);

		void ReplaceAllWithNotify(IEnumerable items);
	}

	/// <summary>
	/// IBorderColor, IBorderStyle and IBorderWidth share one shape: a Default value plus one per
	/// side, each an ExpressionInfo.
	/// </summary>
	internal interface IBorderColor
	{
		ExpressionInfo Default { get; }
		ExpressionInfo Left { get; }
		ExpressionInfo Right { get; }
		ExpressionInfo Top { get; }
		ExpressionInfo Bottom { get; }
	}

	internal interface IBorderStyle
	{
		ExpressionInfo Default { get; }
		ExpressionInfo Left { get; }
		ExpressionInfo Right { get; }
		ExpressionInfo Top { get; }
		ExpressionInfo Bottom { get; }
	}

	internal interface IBorderWidth
	{
		ExpressionInfo Default { get; }
		ExpressionInfo Left { get; }
		ExpressionInfo Right { get; }
		ExpressionInfo Top { get; }
		ExpressionInfo Bottom { get; }
	}

	/// <summary>
	/// Unlike the border interfaces, padding has no Default member, only the four sides.
	/// </summary>
	internal interface IPadding
	{
		ExpressionInfo Left { get; }
		ExpressionInfo Right { get; }
		ExpressionInfo Top { get; }
		ExpressionInfo Bottom { get; }
	}

	internal interface IFont
	{
		ExpressionInfo FontStyle { get; }
		ExpressionInfo FontFamily { get; }
		ExpressionInfo FontSize { get; }
		ExpressionInfo FontWeight { get; }
	}

	internal interface IBackgroundImage
	{
		ImageSource Source { get; }
		ExpressionInfo Value { get; }
		ExpressionInfo MIMEType { get; }
		ExpressionInfo BackgroundRepeat { get; }
	}

	internal interface IImageGlyph
	{
		void Paint(PaintEventArgs pe);
		/// <summary>
		/// This overload takes a System.Drawing.Imaging ColorMatrix, so the caller can pass a
		/// colour transform for the glyph.
		/// </summary>
		void Paint(PaintEventArgs pe, System.Drawing.Imaging.ColorMatrix colorMatrix);
	}

	internal interface IImageLocator
	{
		/// <summary>
		/// Looks up an image from its source kind, a MIME type string and an untyped value.
		/// </summary>
		Image GetImage(ImageSource imageSource, string mimeType, object value);
	}

	public interface IReportItemChild : IComponent
	{
		ReportItem Parent { get; }
	}

	/// <summary>
	/// Each corner is one bit, so corners combine with bitwise OR; All is 0x000f, the union 1 | 2 |
	/// 4 | 8.
	/// </summary>
	[Flags]
	internal enum CornerType
	{
		None = 0,
		TopLeft = 0x0001,
		TopRight = 0x0002,
		BottomLeft = 0x0004,
		BottomRight = 0x0008,
		All = 0x000f
	}

	internal interface IReportDesignerFactory
	{
		ReportComponentDesigner GetDesigner(IReportComponent reportItem);
	}

	internal enum NonQueriedValuesEditorMode
	{
		ValidValues,
		DefaultValue
	}

	internal enum ReportParameterDesignDataType
	{
		Boolean,
		Date,
		DateTime,
		Integer,
		Float,
		String
	}

	/// <summary>
	/// FontStyleChanged is a nullable bool, so it has an unset state besides true and false.
	/// </summary>
	internal interface IFontStyleDesigner
	{
		bool? FontStyleChanged { get; set; }
		bool FontStyleResult { get; set; }
	}

	internal interface IMappedStyleDesigner
	{
		string GetParentPropertyName(PropertyDescriptor propertyName);
		string GetPropertyName(PropertyDescriptor prop);
	}

	internal interface IMarginsDesigner
	{
		DesignMargins Margins { get; set; }
	}

	public interface IFixedSizeDesigner
	{
		GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.FixedSizeGlyph FixedSizeGlyph { get; }
		DesignPoint CurrentLocation { get; }
	}

	/// <summary>
	/// The designer hands out its own schema cache and data object services. IsFieldTypeAllowed
	/// checks a schema field, and OnFieldSelectorSetValue gets the chosen field together with the
	/// ExpressionInfo to assign.
	/// </summary>
	internal interface IFieldSelectorDesigner
	{
		bool ShowFieldSelector { get; set; }
		bool FieldSelectorEnabled { get; }

		GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData.IDataSourceSchemaCacheService DataSourceSchemaCacheService { get; }

		GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data.IDataObjectService DataObjectService { get; }

		PageReport GetReportDefinition();

		bool IsFieldTypeAllowed(ISchemaField field);

		void OnFieldSelectorSetValue(ISchemaField field, ExpressionInfo value);
	}

	public interface IFiltersPropertyProvider
	{
		IComponent Owner { get; }
		PropertyDescriptor PropertyDescriptor { get; }
		IList<Filter> Filters { get; }
		void Update();
	}

	/// <summary>
	/// Add has three overloads: one takes an existing item and a location and returns a bool, and
	/// the other two take a Type and return a ReportItem, one of them with a location and size as
	/// well.
	/// </summary>
	public interface IReportItemCompositeDesigner : System.ComponentModel.Design.IDesigner
	{
		bool Add(ReportItem reportItem, DesignPoint location);
		ReportItem Add(Type reportItemType);
		ReportItem Add(Type reportItemType, DesignPoint location, DesignSize size);
		bool Delete(ReportItem item);
		bool Contains(ReportItemDesigner itemDesigner);
		/// <summary>
		/// Both CanAccept overloads answer with CompositionCapabilities; one also takes a drop
		/// point.
		/// </summary>
		CompositionCapabilities CanAccept(System.Drawing.Point point, object data);
		CompositionCapabilities CanAccept(object data);
		/// <summary>
		/// Takes a whole report item collection with a point offset and a flag choosing move.
		/// </summary>
		bool TransferItems(PageReportModel.ReportItemCollection reportItems, Point offset, bool move);

		void ValidateBounds();

		void SetBounds(DesignPoint location, DesignSize size);

		void NotifyChildBoundsUpdate(ReportItem childItem, DesignPoint location, DesignSize size);

		/// <summary>
		/// This method and GetComponentPosition both return the container offset through the out
		/// parameter as well as the position.
		/// </summary>
		System.Drawing.Point GetDesignerPosition(ReportItem item, out System.Drawing.Point containerOffset);

		System.Drawing.Point GetComponentPosition(ReportItem item, out System.Drawing.Point containerOffset);

		void RePositionInContainer(ReportItem item, bool updateLocation, bool updateSize);

		void ReplaceItem(ReportItem oldInstance, ReportItem newInstance);
	}

	/// <summary>
	/// Adds direct access to the child designers as a ReportItemDesignerCollection.
	/// </summary>
	internal interface IReportItemContainerDesigner : IReportItemCompositeDesigner
	{
		ReportItemDesignerCollection Designers { get; }
	}
}
