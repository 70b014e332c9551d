using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.Resources.FlatExplorerImages;
using GrapeCity.QuaveRen.PageReportModel;
using Image = System.Drawing.Image;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
	/// <summary>
	/// Page report explorer model of the flat report explorer: the base model's node icons swapped
	/// for the flat image set, as ArFlatExplorerModel does for section reports; a report item takes
	/// the flat image named after its type, or the base model's when the set has none.
	/// </summary>
	internal class DdrFlatExplorerModel : DdrExplorerModel
	{
		protected override Bitmap ReportNodeImage => FlatExplorerImages.NodeReport;
		protected override Bitmap DocumentOutlineNodeImage => FlatExplorerImages.NodeDocumentOutline;
		protected override Bitmap DataSourcesNodeImage => FlatExplorerImages.NodeDataSources;
		protected override Bitmap ParametersNodeImage => FlatExplorerImages.NodeParameter;
		protected override Bitmap EmbededImagesNodeImage => FlatExplorerImages.NodeEmbededImages;
		protected override Bitmap EmbededImageNodeImage => FlatExplorerImages.NodeEmbededImage;
		protected override Bitmap EmbeddedStyleSheetsNodeImage => FlatExplorerImages.NodeEmbeddedStyleSheets;
		protected override Bitmap EmbeddedStyleSheetNodeImage => FlatExplorerImages.NodeEmbeddedStyleSheet;
		protected override Bitmap CommonValuesNodeImage => FlatExplorerImages.NodeCommonValues;
		protected override Bitmap DataSetNodeImage => FlatExplorerImages.NodeDataSet;
		protected override Bitmap DataSourceNodeImage => FlatExplorerImages.NodeDataSource;
		protected override Bitmap FieldNodeImage => FlatExplorerImages.NodeField;
		protected override Bitmap BodyNodeImage => FlatExplorerImages.NodeBody;
		protected override Bitmap PageHeaderNodeImage => FlatExplorerImages.NodePageHeader;
		protected override Bitmap PageFooterNodeImage => FlatExplorerImages.NodePageFooter;
		protected override Bitmap SharedDataSourceNodeImage => FlatExplorerImages.NodeSharedDataSource;
		protected override Bitmap SharedDataSourceInvalidNodeImage => FlatExplorerImages.NodeSharedDataSourceInvalid;

		protected override Image GetTypeImage(ReportItem reportItem, TypeResolver typeResolver)
		{
			var image = FlatExplorerImages.ResourceManager.GetObject(reportItem.GetType().Name, FlatExplorerImages.Culture) as Image;
			return image ?? base.GetTypeImage(reportItem, typeResolver);
		}
	}
}
