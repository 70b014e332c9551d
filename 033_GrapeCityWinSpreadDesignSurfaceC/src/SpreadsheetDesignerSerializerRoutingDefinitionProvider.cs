/*
 * A shared, exported type routing provider for designer serializers. It maps 21 type-name strings
 * to CodeDom serializer classes in this assembly, covering the spread, sheets, charts, cells,
 * rows, columns, cell types, styles, sparklines and related collections. The design tools use the
 * string in each entry to find the serializer class it is paired with. GetDefinitions returns the
 * one array built with the instance.
 */
using System.Collections.Generic;
using System.Composition;
using Microsoft.DotNet.DesignTools.TypeRouting;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
	/// <summary>
	/// [Shared] makes the composition container give out a single instance, so the definitions
	/// array below is built once and then reused.
	/// </summary>
	[Shared]
	[ExportTypeRoutingDefinitionProvider]
	internal class SpreadsheetDesignerSerializerRoutingDefinitionProvider : TypeRoutingDefinitionProvider
	{
		/// <summary>
		/// For 20 entries, the routed string is the full name of the serializer class itself. The
		/// last entry differs: the name FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer is
		/// routed to this assembly's InstanceDescriptorCodeDomSerializer. An entry added here must
		/// name a class that exists in this assembly, and its string must match the name that is
		/// being requested.
		/// </summary>
		private readonly TypeRoutingDefinition[] _definitions = new[]
		{
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.SpreadCodeDomSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.SpreadCodeDomSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.SheetViewCodeDomSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.SheetViewCodeDomSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.FormulaTextBoxSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.FormulaTextBoxSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.NameTextBoxSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.NameTextBoxSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.SpreadChartCodeDomSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.SpreadChartCodeDomSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.TableViewCodeDomSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.TableViewCodeDomSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.AlternatingRowsCodeDomSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.AlternatingRowsCodeDomSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.CellsCodeDomSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.CellsCodeDomSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.ColumnsCodeDomSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.ColumnsCodeDomSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.ConditionalFormattingIconRuleSetCodeDomSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.ConditionalFormattingIconRuleSetCodeDomSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.DateTimeCellTypeCodeDomSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.DateTimeCellTypeCodeDomSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.FilterBarCellCollectionCodeDomSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.FilterBarCellCollectionCodeDomSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.FilterBarCellTypeCodeDomSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.FilterBarCellTypeCodeDomSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.GeneralCellTypeCodeDomSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.GeneralCellTypeCodeDomSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.GroupInfoCollectionCodeDomSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.GroupInfoCollectionCodeDomSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.IRendererCodeDomSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.IRendererCodeDomSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.NamedStyleCollectionCodeDomSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.NamedStyleCollectionCodeDomSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.RowsCodeDomSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.RowsCodeDomSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.SparklineContainerSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.SparklineContainerSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.SparklineGroupCodeDomSerializer>(
				"GrapeCity.Win.Spread.Design.Surface.Core.SparklineGroupCodeDomSerializer"),
			RerouteDesignerSerializer<GrapeCity.Win.Spread.Design.Surface.Core.InstanceDescriptorCodeDomSerializer>(
				"FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer"),
			
		};

		/// <summary>
		/// Returns the field itself, not a copy, so every caller sees the same 21 definitions.
		/// </summary>
		public override IEnumerable<TypeRoutingDefinition> GetDefinitions()
		{
			return _definitions;
		}
	}
}
