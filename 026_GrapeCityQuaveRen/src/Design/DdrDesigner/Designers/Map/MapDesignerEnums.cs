/*
 * Small types for the map designer. They list colour rule kinds, view kinds, layer field kinds and
 * action kinds, and give a provider that pairs a data region name with vector layer spatial data.
 * The enums without a modifier are internal by default.
 */
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.PageReportModel;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	enum ColorRuleType
	{
		ColorRange,
		ColorPalette,
		Custom
	}

	internal interface IMapSpatialDataProvider
	{
		string DataRegionName { get; }

		VectorLayerDesigner.SpatialDataDesigner SpatialData { get; }
	}

	enum ViewType
	{
		Custom,
		Element,
		DataBound
	}

	internal enum LayerFieldType
	{
		All,
		Analytical,
		Spatial,
		Dataset
	}

	enum ActionType
	{
		None,
		Hyperlink,
		Bookmark,
		Drillthrough
	}
}
