/*
 * Exposes a matrix subtotal to the designer property grid. Position and data output settings read
 * and write straight through to the model subtotal. Its style properties go through a
 * StyleDesigner limited to the listed styles. Initialize must run before any property is read,
 * because every accessor dereferences the subtotal it stores.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix
{
	internal sealed class MatrixSubtotal : ReportItemCustomTypeDescriptor, IReportItemChild
	{
		/// <summary>
		/// The style properties this item offers; StyleProperties returns this array, and
		/// Initialize hands it to the StyleDesigner.
		/// </summary>
		private static readonly Styles[] StylesArray =
		{
			Styles.BackgroundColor, Styles.BackgroundImage, Styles.BorderColor, Styles.BorderStyle, Styles.BorderWidth,
			Styles.Font, Styles.Padding, Styles.Format, Styles.TextDecoration, Styles.TextAlign,
			Styles.VerticalAlign, Styles.Color, Styles.Direction, Styles.WritingMode,
			Styles.Language, Styles.UnicodeBiDi, Styles.Calendar, Styles.NumeralLanguage, Styles.NumeralVariant
		};
		private StyleDesigner _styleDesigner;
		private PageReportModel.Matrix _matrix;
		private PageReportModel.Subtotal _subtotal;
		public MatrixSubtotal()
		{
		}

		protected override Styles[] StyleProperties
		{
			get { return StylesArray; }
		}

		public override StyleDesigner StyleDesigner
		{
			get { return _styleDesigner; }
		}

		[ShadowProperty(ResourceKey.PropertyPosition, ResourceKey.PropertyPositionDescription)]
		[Category("Appearance")]
		[DefaultValue(SubtotalPosition.After)]
		public SubtotalPosition Position
		{
			get { return _subtotal.Position; }
			set { _subtotal.Position = value; }
		}

		[Category("Data")]
		[ShadowProperty(ResourceKey.PropertyDataElementName, ResourceKey.PropertyDataElementNameDescription)]
		public string DataElementName
		{
			get { return _subtotal.DataElementName; }
			set { _subtotal.DataElementName = value; }
		}

		[Category("Data")]
		[DefaultValue(DataElementOutput.NoOutput)]
		[ShadowProperty(ResourceKey.PropertyDataElementOutput, ResourceKey.PropertyDataElementOutputDescription)]
		public DataElementOutput DataElementOutput
		{
			get { return _subtotal.DataElementOutput; }
			set { _subtotal.DataElementOutput = value; }
		}

		public PageReportModel.ReportItem Parent
		{
			get { return _matrix; }
		}

		public override string GetComponentName()
		{
			// Every subtotal reports the same fixed name, with no index in it.
			return "MatrixSubtotal";
		}

		public override string GetClassName()
		{
			return string.Empty;
		}

		public void Initialize(PageReportModel.Matrix matrix, Subtotal subtotal)
		{
			_matrix = matrix;
			_subtotal = subtotal;
			// Builds the style designer over the subtotal's own style, passing the matrix along,
			// before RegisterStyles is called with the matrix.
			_styleDesigner = new StyleDesigner(subtotal.Style, matrix, StyleProperties);
			RegisterStyles(matrix);
			ActionLists.Add(new ColumnsRowsActionList(this));
		}
	}
}
