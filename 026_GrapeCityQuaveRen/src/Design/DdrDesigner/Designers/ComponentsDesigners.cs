/*
 * Pairs each report model element type with the design-time attributes it should carry, held in
 * one static dictionary that is built once when the class is first used. Sixteen element types
 * that can be placed from the toolbox get four attributes each: a toolbox bitmap loaded from the
 * ToolboxResources type, the designer that edits the element, ToolboxItem(true) and a fixed Guid.
 * The six structural types, namely page header and footer, body, custom report item, fixed page,
 * report and data set, get only a designer and ToolboxItem(false), so they are kept out of the
 * toolbox and carry no bitmap or Guid. Lookups match the exact Type used as the key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ToC;
using GrapeCity.QuaveRen.Design.Resources.Toolbox;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Holds no instance state; the class exists only to publish the attribute table below, and
	/// being static it cannot be instantiated or subclassed.
	/// </summary>
	static class ComponentsDesigners
	{
		/// <summary>
		/// Keys are element types and values are the attributes to attach to them; a type with no
		/// key here yields no entry, and a subclass of a listed type does not match its parent's
		/// key. Each Attribute object is created once and the same instances are returned for every
		/// lookup. The DV chart entry names its designer through the assembly-qualified name string
		/// instead of passing the Type, using the DesignerAttribute(string, Type) constructor, so
		/// the designer type is held as a name and resolved when it is needed. Container and Shape
		/// both use rectangle.bmp, so they show the same toolbox icon. The Guid values are fixed
		/// identifiers and must stay as they are.
		/// </summary>
		internal static readonly IReadOnlyDictionary<Type, Attribute[]> Attributes =
			new Dictionary<Type, Attribute[]> {
				{typeof(OverflowPlaceHolder), new Attribute[] {new ToolboxBitmapAttribute(typeof(ToolboxResources), "oph.bmp"), new DesignerAttribute(typeof(OverflowPlaceHolderDesigner), typeof(IDesigner)), new ToolboxItemAttribute(true), new GuidAttribute("C71EE87B-52EF-4825-B9E1-4167B7E3D62C")}},
				{typeof(TextBox), new Attribute[] {new ToolboxBitmapAttribute(typeof(ToolboxResources), "textbox.bmp"), new DesignerAttribute(typeof(TextBoxDesigner), typeof(IDesigner)), new ToolboxItemAttribute(true), new GuidAttribute("592AA1C1-2107-4ac7-8BEA-CE66F095127E") }},
				{typeof(CheckBox), new Attribute[] {new ToolboxBitmapAttribute(typeof(ToolboxResources), "checkbox.bmp"), new DesignerAttribute(typeof(CheckBoxDesigner), typeof(IDesigner)), new ToolboxItemAttribute(true), new GuidAttribute("ff30d263-e117-49c2-bc50-4182622f7348") }},
				{typeof(GrapeCity.QuaveRen.PageReportModel.Chart), new Attribute[] {new ToolboxBitmapAttribute(typeof(ToolboxResources), "classic_chart.bmp"), new DesignerAttribute(typeof(ChartDesigner), typeof(IDesigner)), new ToolboxItemAttribute(true), new GuidAttribute("9E0C6736-C8F1-405d-8B75-8379FA1E4616")}},
				{typeof(GrapeCity.QuaveRen.PageReportModel.DV.Chart), new Attribute[] {new ToolboxBitmapAttribute(typeof(ToolboxResources), "chart.bmp"), new DesignerAttribute(typeof(DvChartDesigner).AssemblyQualifiedName, typeof(IDesigner)), new ToolboxItemAttribute(true), new GuidAttribute("453F5A5C-7A2E-4155-BB94-E424A13C31CA")}},
				{typeof(GrapeCity.QuaveRen.PageReportModel.Container), new Attribute[] {new ToolboxBitmapAttribute(typeof(ToolboxResources), "rectangle.bmp"), new DesignerAttribute(typeof(RectangleDesigner), typeof(IDesigner)), new ToolboxItemAttribute(true), new GuidAttribute("3494A278-8EA0-4865-A20B-38F0A5A57C96") }},
				{typeof(GrapeCity.QuaveRen.PageReportModel.Image), new Attribute[] {new ToolboxBitmapAttribute(typeof(ToolboxResources), "image.bmp"), new DesignerAttribute(typeof(ImageDesigner), typeof(IDesigner)), new ToolboxItemAttribute(true), new GuidAttribute("10D9A4E6-C63B-446f-A425-315D96CDCDF0") }},
				{typeof(Line), new Attribute[] {new ToolboxBitmapAttribute(typeof(ToolboxResources), "line.bmp"), new DesignerAttribute(typeof(LineDesigner), typeof(IDesigner)), new ToolboxItemAttribute(true), new GuidAttribute("CAB14F40-A317-4ee1-A5AF-71A9CFD3363C")}},
				{typeof(List), new Attribute[] {new ToolboxBitmapAttribute(typeof(ToolboxResources), "list.bmp"), new DesignerAttribute(typeof(ListDesigner), typeof(IDesigner)), new ToolboxItemAttribute(true), new GuidAttribute("EA68A8E3-585C-4b67-8ED7-A9D19D500369")}},
				{typeof(GrapeCity.QuaveRen.PageReportModel.Map), new Attribute[] {new ToolboxBitmapAttribute(typeof(ToolboxResources), "map.bmp"), new DesignerAttribute(typeof(MapDesigner), typeof(IDesigner)), new ToolboxItemAttribute(true), new GuidAttribute("C71EE87B-52EF-4825-B9E1-4167B7E3D63C")}},
				{typeof(Shape), new Attribute[] {new ToolboxBitmapAttribute(typeof(ToolboxResources), "rectangle.bmp"), new DesignerAttribute(typeof(ShapeDesigner), typeof(IDesigner)), new ToolboxItemAttribute(true), new GuidAttribute("B882FB7F-A6F0-400e-B8AF-5454A672F777")}},
				{typeof(Subreport), new Attribute[] {new ToolboxBitmapAttribute(typeof(ToolboxResources), "subreport.bmp"), new DesignerAttribute(typeof(SubreportDesigner), typeof(IDesigner)), new ToolboxItemAttribute(true), new GuidAttribute("710B3EB6-0933-4098-9382-E405A297D811")}},
				{typeof(GrapeCity.QuaveRen.PageReportModel.Table), new Attribute[] {new ToolboxBitmapAttribute(typeof(ToolboxResources), "table.bmp"), new DesignerAttribute(typeof(TableDesigner), typeof(IDesigner)), new ToolboxItemAttribute(true), new GuidAttribute("62973262-00FD-4c70-B467-49340866D2E2")}},
				{typeof(TableOfContents), new Attribute[] {new ToolboxBitmapAttribute(typeof(ToolboxResources), "toc.bmp"), new DesignerAttribute(typeof(TocDesigner), typeof(IDesigner)), new ToolboxItemAttribute(true), new GuidAttribute("E1E8F2E8-E41C-431D-BDBB-75F4EF32BB6E")}},
				{typeof(GrapeCity.QuaveRen.PageReportModel.Tablix), new Attribute[] {new ToolboxBitmapAttribute(typeof(ToolboxResources), "tablix.bmp"), new DesignerAttribute(typeof(TablixDesigner), typeof(IDesigner)), new ToolboxItemAttribute(true), new GuidAttribute("59129545-0638-417B-B8B3-261A11213585")}},
				{typeof(GrapeCity.QuaveRen.PageReportModel.Matrix), new Attribute[] {new ToolboxBitmapAttribute(typeof(ToolboxResources), "matrix.bmp"), new DesignerAttribute(typeof(MatrixDesigner), typeof(IDesigner)), new ToolboxItemAttribute(true), new GuidAttribute("4F375A6C-1356-40ee-827A-D57C8695B438")}},
				{typeof(PageHeaderFooter), new Attribute[] {new DesignerAttribute(typeof(HeaderFooterDesigner), typeof(IDesigner)), new ToolboxItemAttribute(false) }},
				{typeof(Body), new Attribute[] {new DesignerAttribute(typeof(BodyDesigner), typeof(IDesigner)), new ToolboxItemAttribute(false) }},
				{typeof(CustomReportItem), new Attribute[] {new DesignerAttribute(typeof(CustomReportItemDesigner), typeof(IDesigner)), new ToolboxItemAttribute(false) }},
				{typeof(GrapeCity.QuaveRen.PageReportModel.FixedPage), new Attribute[] {new DesignerAttribute(typeof(FixedPageDesigner), typeof(IDesigner)), new ToolboxItemAttribute(false) }},
				{typeof(Report), new Attribute[] {new DesignerAttribute(typeof(ReportDesigner), typeof(IDesigner)), new ToolboxItemAttribute(false) }},
				{typeof(GrapeCity.QuaveRen.PageReportModel.DataSet), new Attribute[] {new DesignerAttribute(typeof(DataSet.DataSetDesigner), typeof(IDesigner)), new ToolboxItemAttribute(false) }}
			};		
	}
}
