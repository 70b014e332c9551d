/*
 * A shared, exported type routing provider that maps five designer type names to the designer
 * classes in this assembly. Each entry pairs a designer class with a string, and in every entry
 * that string is the class's own full name, so renaming or moving a class requires updating its
 * string too. GetDefinitions hands back the same array on every call.
 */
using System.Collections.Generic;
using System.Composition;
using Microsoft.DotNet.DesignTools.TypeRouting;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
	[Shared]
	[ExportTypeRoutingDefinitionProvider]
	internal class SpreadsheetDesignerRoutingDefinitionProvider : TypeRoutingDefinitionProvider
	{
		private readonly TypeRoutingDefinition[] _definitions = new[]
		{
			RerouteDesigner<GrapeCity.Win.Spread.Design.Surface.Core.SpreadDesigner>(
				"GrapeCity.Win.Spread.Design.Surface.Core.SpreadDesigner"),
			RerouteDesigner<GrapeCity.Win.Spread.Design.Surface.Core.FormulaTextBoxDesigner>(
				"GrapeCity.Win.Spread.Design.Surface.Core.FormulaTextBoxDesigner"),
			RerouteDesigner<GrapeCity.Win.Spread.Design.Surface.Core.NameTextBoxDesigner>(
				"GrapeCity.Win.Spread.Design.Surface.Core.NameTextBoxDesigner"),
			RerouteDesigner<GrapeCity.Win.Spread.Design.Surface.Core.SpreadChartDesigner>(
				"GrapeCity.Win.Spread.Design.Surface.Core.SpreadChartDesigner"),
			RerouteDesigner<GrapeCity.Win.Spread.Design.Surface.Core.SheetViewDesigner>(
				"GrapeCity.Win.Spread.Design.Surface.Core.SheetViewDesigner"),
		};

		public override IEnumerable<TypeRoutingDefinition> GetDefinitions()
		{
			return _definitions;
		}
	}
}
