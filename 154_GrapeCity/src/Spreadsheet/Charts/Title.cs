using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Helpers;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Drawing;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.Charts
{
#pragma warning disable 612, 618
	/// <summary>
	/// A title is a chart format owner with no parent, and its shape type cannot be changed.
	/// </summary>
	internal class Title : IChartFormatOwner
	{
		public Title()
		{
		}

		public GrapeCity.Spreadsheet.Drawing.ShapeProperties ShapeProperties
		{
			get
			{
				return this._spPr;
			}
			set
			{
				this._spPr = value;
			}
		}

		public IChartFormatOwner Parent
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// The automatic fill and line come from the chart style for this title's ChartElement,
		/// using the workbook's theme.
		/// </summary>
		public GrapeCity.Spreadsheet.Drawing.ShapeProperties GetAutoFormat(Theme theme, ChartObject chartObject)
		{
			return chartObject.Style.GetChartElementSpPr(this.ChartElement, chartObject.Worksheet._workbook.Theme, true);
		}

		SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject)
		{
			return SchemeColor.Default;
		}

		public GrapeCity.Spreadsheet.Charts.Data.ChartText Text
		{
			get
			{
				return this._tx;
			}
			set
			{
				this._tx = value;
			}
		}

		internal virtual GrapeCity.Drawing.TextDocument GetText(Workbook workbook, ChartObject chartObject, out bool autoGenerate, ChartElement element = ChartElement.Title)
		{
			return GetText(workbook, chartObject, this._tx, this._spPr, this._txPr, out autoGenerate, element, this);
		}

		/// <summary>
		/// Resolves the shown document in this order: rich text inside tx, then tx's plain string
		/// placed on txPr, then txPr alone, then a fresh document for the element. autoGenerate is
		/// false whenever tx yields a document. It is decided by IsAutoGenerate, or by an empty
		/// check, when only txPr exists. It is true when a fresh document is made.
		/// </summary>
		internal static GrapeCity.Drawing.TextDocument GetText(Workbook workbook, ChartObject chartObject, GrapeCity.Spreadsheet.Charts.Data.ChartText tx, GrapeCity.Spreadsheet.Drawing.ShapeProperties spPr, GrapeCity.Drawing.TextDocument txPr, out bool autoGenerate, ChartElement element = ChartElement.Title, Title title = null)
		{
			if (tx != null)
			{
				if (tx.TextDocument != null)
				{
					// Rich text stored in tx replaces any txPr passed in.
					txPr = tx.TextDocument;
				}
				else
				{
					string text = tx.Text;
					if (text != null)
					{
						if (txPr != null)
						{
							// A txPr that is not EditInPlace is cloned before its text is
							// overwritten, so the stored properties keep their own text.
							if (!txPr.EditInPlace)
							{
								txPr = txPr.CloneDocument(true, true);
							}
						}
						else
						{
							// With no txPr, the chart element's default text document gets the
							// plain string.
							txPr = chartObject.GetChartElementTextDocument(element, workbook, null, true, null);
						}
						txPr.Text = text;
					}
				}
				if (txPr != null)
				{
					if (!txPr.EditInPlace)
					{
						txPr = txPr.CloneDocument(true, true);
					}
					// A title bound to the calc engine shows the combined value of its formula,
					// for example the current text of a referenced cell, when that value has text.
					if (tx.IsAttachedToCalcEngine())
					{
						GrapeCity.Spreadsheet.Charts.Data.StringValue combinedValue = tx.CombinedValue;
						if (combinedValue.Text != null)
						{
							txPr.Text = combinedValue.Text;
						}
					}
					autoGenerate = false;
					return txPr;
				}
				// Here tx holds neither a document nor a string, so the element's default document
				// is used and autoGenerate ends up true.
				txPr = chartObject.GetChartElementTextDocument(element, workbook, null, false, null);
			}
			else
			{
				if (txPr != null)
				{
					if (!txPr.EditInPlace)
					{
						txPr = txPr.CloneDocument(true, true);
					}
					// With no Title instance, empty or null text counts as automatic; otherwise
					// the title's own rule decides. TitleEx treats only null as automatic.
					autoGenerate = (title == null) ? string.IsNullOrEmpty(txPr.Text) : title.IsAutoGenerate(txPr.Text);
					return txPr;
				}
				txPr = chartObject.GetChartElementTextDocument(element, workbook, null, false, null);
			}
			autoGenerate = true;
			return txPr;
		}

		/// <summary>
		/// Base rule: null or empty text means the title should show generated default text.
		/// </summary>
		internal virtual bool IsAutoGenerate(string text)
		{
			return string.IsNullOrEmpty(text);
		}

		internal virtual ChartElement ChartElement
		{
			get
			{
				return ChartElement.Title;
			}
		}

		internal ManualLayout Layout
		{
			get
			{
				return this._layout;
			}
			set
			{
				this._layout = value;
			}
		}

		internal bool Overlay
		{
			get
			{
				return this._overlay;
			}
			set
			{
				this._overlay = value;
			}
		}

		/// <summary>
		/// Writes the children in the order tx, layout, overlay, spPr, txPr, which is the order of
		/// the chart title element in the chart schema. overlay is always written, even when false;
		/// the others only when set.
		/// </summary>
		internal virtual void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GrapeCity.Spreadsheet.Drawing.GraphicFrame parent, ref int rImageId, string prefix = "c", string elementName = "title")
		{
			writer.WriteStartElement(prefix, elementName, null);
			if (this._tx != null)
			{
				this._tx.Export(writer, packagePart, context, parent, ref rImageId, prefix);
			}
			if (this._layout != null)
			{
				this._layout.Export(writer, packagePart, context, parent, prefix);
			}
			OpenXmlHelper.WritePropertyWithVal(writer, "overlay", this._overlay, prefix);
			if (this._spPr != null)
			{
				this._spPr.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
			}
			if (this._txPr != null)
			{
				this._txPr.WriteBody(writer, packagePart, context, false, ref rImageId, "txPr", prefix, false);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// An empty element has no children. Otherwise each child is handled by ImportShareNodes,
		/// or read as tx, or skipped, and the first EndElement reached here ends the title.
		/// </summary>
		internal virtual void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
		{
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							if (!this.ImportShareNodes(reader, packagePart, context))
							{
								string localName = reader.LocalName;
								if (localName == "tx")
								{
									(this._tx = new GrapeCity.Spreadsheet.Charts.Data.ChartText()).Import(reader, packagePart, context, false);
								}
								else
								{
									OpenXmlHelper.IgnoreReadingElement(reader);
								}
							}
							break;
						case XmlNodeType.EndElement:
							return;
					}
				}
			}
		}

		/// <summary>
		/// Returns true when the child was one shared by Title and TitleEx. Imported txPr with
		/// non-empty text is marked EditInPlace, so GetText uses it directly instead of a clone.
		/// </summary>
		internal bool ImportShareNodes(XmlReader reader, PackagePart packagePart, ImportContext context)
		{
			string localName = reader.LocalName;
			if (localName != null)
			{
				if (localName == "layout")
				{
					this._layout = reader.ReadManualLayout();
					return true;
				}
				if (localName == "overlay")
				{
					this._overlay = reader.GetValAttributeAsBoolean(false);
					return true;
				}
				if (localName == "spPr")
				{
					(this._spPr = new GrapeCity.Spreadsheet.Drawing.ShapeProperties(false)).Import(reader, packagePart, context, null);
					return true;
				}
				if (localName == "txPr")
				{
					(this._txPr = new GrapeCity.Drawing.TextDocument(true)).ReadBody(reader, packagePart, context, context.Worksheet, false);
					if (!string.IsNullOrEmpty(this._txPr.Text))
					{
						this._txPr.EditInPlace = true;
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Shape properties are resolved from the style with _spPr on top, their lines are adjusted
		/// for the zoom, and then the overload below fills the shape's text and rotation.
		/// </summary>
		internal TitleShape Paint(ChartObject chartObject, bool axisTitle, double zoomScale)
		{
			ChartElement chartElement = axisTitle ? ChartElement.AxisTitle : ChartElement.Title;
			GrapeCity.Spreadsheet.Drawing.ShapeProperties shapeProperties = this.GetShapeProperties(chartObject, chartElement);
			shapeProperties = GrapeCity.Spreadsheet.Drawing.ShapeProperties.GetLineAdjustedSpPr(shapeProperties, zoomScale);
			TitleShape titleShape = new TitleShape(this, shapeProperties, axisTitle);
			this.Paint(titleShape, chartObject, axisTitle, zoomScale);
			return titleShape;
		}

		internal GrapeCity.Spreadsheet.Drawing.ShapeProperties GetShapeProperties(ChartObject chartObject, ChartElement element)
		{
			GrapeCity.Spreadsheet.Charts.ChartStyle style = chartObject.Style;
			return style.GetShapeStyle(element, chartObject.Worksheet.Workbook.Theme, this._spPr);
		}

		internal void Paint(TitleShape shape, ChartObject chartObject, bool axisTitle, double zoomScale)
		{
			GrapeCity.Spreadsheet.Charts.ChartStyle style = chartObject.Style;
			ColorStyle colorStyle = chartObject.ColorStyle;
			ChartElement element = axisTitle ? ChartElement.AxisTitle : ChartElement.Title;
			Workbook workbook = chartObject.Worksheet.Workbook;
			bool flag;
			GrapeCity.Drawing.TextDocument text = this.GetText(workbook, chartObject, out flag, element);
			// With no _tx and no usable text, a default document is made or cloned, and the plot
			// area's default title is put in only when GetText reported autoGenerate.
			if (this._tx == null && (text == null || string.IsNullOrEmpty(text.Text)))
			{
				if (text == null)
				{
					text = style.GetDefaultTextFormat(element, workbook, chartObject, false, null);
				}
				else if (!text.EditInPlace)
				{
					text = text.CloneDocument(true, true);
				}
				if (flag)
				{
					text.Text = chartObject.PlotArea.GetDefaultTitle(axisTitle);
				}
			}
			// Paragraph defaults come from the style's default text format, requested with an
			// 18-point size, and are merged into the first paragraph's format.
			GrapeCity.Drawing.TextDocument defaultTextFormat = style.GetDefaultTextFormat(element, workbook, chartObject, false, new double?(18.0));
			if (defaultTextFormat != null && defaultTextFormat.ParagraphCount != 0)
			{
				text = text.MergeDefaultFormat(defaultTextFormat[0].DefaultFormat);
			}
			// An unspecified alignment on the first paragraph becomes centered.
			if (text[0].ParagraphProperties.Alignment == TextAlign.Unspecified)
			{
				text[0].ParagraphProperties.Alignment = TextAlign.Center;
			}
			GrapeCity.Drawing.TextBodyProperties bodyProperties = text.ResolvedBodyProperties;
			// The four insets share one margin derived from the font size and scaled by zoom; at
			// zoom 2 each inset is twice the margin at zoom 1.
			double num = DrawingHelper.GetlMargin(DrawingHelper.GetFontSize(workbook, text)) * zoomScale;
			bodyProperties.InsetLeft = (bodyProperties.InsetRight = (bodyProperties.InsetTop = bodyProperties.InsetBottom = num));
			double rotation = bodyProperties.Rotation;
			// A default, unset or NaN rotation takes the shape's automatic rotation, which is 0
			// for a plain TitleShape. Otherwise the explicit angle moves to the shape transform.
			// Then the body rotation is zeroed so that the angle is held only by the transform.
			if (bodyProperties.IsRotationDefault || bodyProperties.IsRotationUnset || double.IsNaN(rotation))
			{
				shape._shapeProperties._transform2D.Rotation = shape.GetAutoRotation(chartObject);
			}
			else
			{
				shape._shapeProperties._transform2D.Rotation = rotation;
			}
			bodyProperties.Rotation = 0.0;
			shape._txBody = text;
			// The painted shape is fixed: it cannot be moved, rotated or resized through the shape
			// itself.
			shape.CanMove = GrapeCity.Spreadsheet.Drawing.Moving.None;
			shape.CanRotate = false;
			shape.CanSize = Sizing.None;
		}

		internal void LoadFormulaBindings(Workbook workbook, ChartObject chartObj)
		{
			// Only a text source can hold a formula, so a title without _tx has nothing to bind.
			if (this._tx != null)
			{
				this._tx.LoadFormulaBindings(workbook, chartObj, true, null);
			}
		}

		/// <summary>
		/// A new title starts with no fill and no line, and with the element's text document.
		/// EditInPlace is false, so GetText clones that document before it writes text into it.
		/// </summary>
		internal virtual void Initialize(Workbook workbook, ChartObject chartObject)
		{
			this._spPr = GrapeCity.Spreadsheet.Drawing.ShapeProperties.NoFillNoLine;
			this._txPr = chartObject.GetChartElementTextDocument(this.ChartElement, workbook, null, false, new double?(double.NaN));
			this._txPr.EditInPlace = false;
		}

		/// <summary>
		/// Body properties for a new title: no rotation, horizontal wrapped text, ellipsis on
		/// vertical overflow, and a centered anchor.
		/// </summary>
		internal static GrapeCity.Drawing.TextBodyProperties CreateDefaultBodyPr()
		{
			GrapeCity.Drawing.TextBodyProperties textBodyProperties = new GrapeCity.Drawing.TextBodyProperties();
			textBodyProperties.Rotation = 0.0;
			textBodyProperties.VerticalOverflow = TextOverflowType.Ellipsis;
			textBodyProperties.VerticalText = GrapeCity.Spreadsheet.Drawing.TextOrientation.Horizontal;
			textBodyProperties.WrapText = true;
			textBodyProperties.AnchorAlignment = VerticalAlignment.Center;
			textBodyProperties.AnchorCentered = new bool?(true);
			textBodyProperties.SpaceFirstLastParagraph = true;
			return textBodyProperties;
		}

		internal string GetFormula(bool isA1)
		{
			return Data.ChartText.GetFormula(this._tx, isA1);
		}

		internal void SetFormula(bool isA1, string formula, ChartObject chartObject)
		{
			Data.ChartText.SetFormula(ref this._tx, isA1, formula, chartObject);
		}

		/// <summary>
		/// Returns the resolved text when it is non-empty. If it is empty and GetText reported
		/// autoGenerate, the plot area's default chart title is returned; in any other case the
		/// result is null.
		/// </summary>
		internal string GetDisplayText(Workbook workbook, ChartObject chartObject)
		{
			bool flag;
			GrapeCity.Drawing.TextDocument text = this.GetText(workbook, chartObject, out flag, ChartElement.Title);
			if (text != null)
			{
				string text2 = text.Text;
				if (!string.IsNullOrEmpty(text2))
				{
					return text2;
				}
			}
			if (flag)
			{
				return chartObject.PlotArea.GetDefaultTitle(false);
			}
			return null;
		}

		/// <summary>
		/// _tx is passed by ref, so ChartText.SetText can assign or replace it, and _txPr is given
		/// along with the value.
		/// </summary>
		public virtual void SetText(string value, ChartObject chartObject)
		{
			Data.ChartText.SetText(ref this._tx, value, this._txPr);
		}

		internal virtual GrapeCity.Spreadsheet.Drawing.Moving CanMove
		{
			get
			{
				return GrapeCity.Spreadsheet.Drawing.Moving.HorizontalAndVertical;
			}
		}

		/// <summary>
		/// Rich text inside _tx wins over _txPr. The setter writes to the same place the getter
		/// reads from, so a set followed by a get returns the value just set.
		/// </summary>
		public GrapeCity.Drawing.TextDocument TextDocument
		{
			get
			{
				if (this._tx != null && this._tx.TextDocument != null)
				{
					return this._tx.TextDocument;
				}
				return this._txPr;
			}
			set
			{
				if (this._tx != null && this._tx.TextDocument != null)
				{
					this._tx.TextDocument = value;
					return;
				}
				this._txPr = value;
			}
		}

		public bool CanChangeShapeType
		{
			get
			{
				return false;
			}
		}

		void IChartFormatOwner.ChangeShapeType(AutoShapeType type)
		{
		}

		internal void Delete()
		{
			if (this._tx != null)
			{
				this._tx.Delete();
			}
		}

		internal virtual Title CreateInstance()
		{
			return new Title();
		}

		/// <summary>
		/// CreateInstance lets subclasses return their own type, as TitleEx.Clone relies on. The
		/// clone of _txPr keeps its EditInPlace flag, and layout and overlay are copied as well.
		/// </summary>
		internal virtual Title Clone()
		{
			Title title = this.CreateInstance();
			if (this._tx != null)
			{
				title._tx = (Data.ChartText)this._tx.Clone(true);
			}
			title._spPr = ((this._spPr != null) ? this._spPr.Clone(false) : null);
			if (this._txPr != null)
			{
				title._txPr = this._txPr.CloneDocument(this._txPr.EditInPlace, true);
			}
			title._layout = ((this._layout != null) ? this._layout.Clone() : null);
			title._overlay = this._overlay;
			return title;
		}

		internal void DetachFormula()
		{
			if (this._tx != null)
			{
				this._tx.DetachFromCalcEngine();
			}
		}

		/// <summary>
		/// The style's default text format for this element is prepared by the chart object before
		/// it is returned; TitleEx adds body settings and default text on top.
		/// </summary>
		public virtual GrapeCity.Drawing.TextDocument GetAutoTextDocument(ChartObject chartObject)
		{
			GrapeCity.Drawing.TextDocument defaultTextFormat = chartObject.Style.GetDefaultTextFormat(this.ChartElement, chartObject.Worksheet.Workbook, chartObject, false, null);
			chartObject.PrepareAutoTextDocument(defaultTextFormat);
			return defaultTextFormat;
		}

		/// <summary>
		/// Keeps _txPr in step with the rich text in _tx, but only when both exist; nothing is
		/// created here.
		/// </summary>
		public void OnUpdatedText()
		{
			if (this._tx != null && this._tx.TextDocument != null && this._txPr != null)
			{
				this._txPr.CopyFrom(this._tx.TextDocument);
			}
		}

		/// <summary>
		/// Restyles the shape, text properties and text source. The base version always assigns
		/// _spPr and _txPr, while TitleEx restyles only the parts that already exist.
		/// </summary>
		internal virtual void ApplyChartStyle(ChartObject chartObject, ChartElement element)
		{
			this._spPr = chartObject.ApplyChartStyle(this._spPr, element, (Chart)null);
			this._txPr = chartObject.GetChartElementTextDocument(element, null, this._txPr, false, new double?(double.NaN));
			if (this._tx != null)
			{
				this._tx.ApplyChartStyle(chartObject, element, null);
			}
		}

		/// <summary>
		/// A given rotation is applied both to _txPr and to the rich text in _tx, so either source
		/// gives the same angle; for example, -90 sets both to -90.0.
		/// </summary>
		internal void ClearToMatchStyle(ChartObject chartObject, ChartElement element, bool keepCustomSettingsOnly, int? rotation = null)
		{
			this._spPr = chartObject.ClearToMatchStyle(this._spPr, element, keepCustomSettingsOnly, true, null, false);
			this._txPr = chartObject.ClearToMatchStyle(this._txPr, element, keepCustomSettingsOnly);
			if (this._tx != null)
			{
				this._tx.ClearToMatchStyle(chartObject, element, keepCustomSettingsOnly);
			}
			if (rotation != null)
			{
				int num = rotation.Value;
				if (this._txPr != null && this._txPr.BodyProperties != null)
				{
					this._txPr.BodyProperties.Rotation = (double)num;
				}
				if (this._tx != null && this._tx.TextDocument != null && this._tx.TextDocument.BodyProperties != null)
				{
					this._tx.TextDocument.BodyProperties.Rotation = (double)num;
				}
			}
		}

		/// <summary>
		/// Only the text source takes part: this title's _tx is dumped into the given title's _tx.
		/// </summary>
		internal void DumpData(Title title)
		{
			if (this._tx != null)
			{
				this._tx.DumpData(title._tx);
			}
		}

		private const double DEFAULT_FONT_SIZE = 18.0;

		private ManualLayout _layout;

		internal GrapeCity.Spreadsheet.Drawing.ShapeProperties _spPr;

		internal bool _overlay;

		internal GrapeCity.Spreadsheet.Charts.Data.ChartText _tx;

		internal GrapeCity.Drawing.TextDocument _txPr;
	}

	/// <summary>
	/// An unspecified shape type in the resolved properties is drawn as a rectangle, and the chart
	/// element follows the axisTitle flag.
	/// </summary>
	internal class TitleShape : ChartElementShape
	{
		public TitleShape(Title title, GrapeCity.Spreadsheet.Drawing.ShapeProperties spPr, bool axisTitle) : base(spPr, (spPr._autoShapeType == AutoShapeType.Unspecified) ? AutoShapeType.Rectangle : spPr._autoShapeType, axisTitle ? ChartElement.AxisTitle : ChartElement.Title)
		{
			this.Title = title;
		}

		internal Title Title { get; set; }

		/// <summary>
		/// A positive initial size caps the auto size in that dimension; a zero dimension leaves it
		/// free. For example, initial 200x0 with auto 250x40 gives 200x40.
		/// </summary>
		internal override GrapeCity.Drawing.Size GetAutoSize(IDrawingContext context, GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing, GrapeCity.Drawing.Size initialSize)
		{
			GrapeCity.Drawing.Size autoSize = base.GetAutoSize(context, drawing, initialSize);
			if (initialSize.Width > 0.0 && autoSize.Width > initialSize.Width)
			{
				autoSize.Width = initialSize.Width;
			}
			if (initialSize.Height > 0.0 && autoSize.Height > initialSize.Height)
			{
				autoSize.Height = initialSize.Height;
			}
			return autoSize;
		}

		public override GrapeCity.Spreadsheet.Drawing.HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle rect, double zoomFactor)
		{
			return LabelShape.HitTestText(this, context, x, y, rect, zoomFactor);
		}

		/// <summary>
		/// Rotation used by Paint when the text sets no explicit angle.
		/// </summary>
		internal virtual double GetAutoRotation(ChartObject chartObject)
		{
			return 0.0;
		}
	}

	/// <summary>
	/// A title variant whose position and alignment come from attributes, starting as top and
	/// centered, and which cannot be moved.
	/// </summary>
	internal class TitleEx : Title
	{
		private Position _pos;

		private PositionAlignment _align;

		internal Position Position
		{
			get
			{
				return this._pos;
			}
		}

		internal PositionAlignment Alignment
		{
			get
			{
				return this._align;
			}
		}

		internal override GrapeCity.Spreadsheet.Drawing.Moving CanMove
		{
			get
			{
				return GrapeCity.Spreadsheet.Drawing.Moving.None;
			}
		}

		public TitleEx()
		{
			this._pos = Position.Top;
			this._align = PositionAlignment.Center;
		}
		
		internal override Title CreateInstance()
		{
			return new TitleEx();
		}

		internal override Title Clone()
		{
			TitleEx titleEx = (TitleEx)base.Clone();
			titleEx._pos = this._pos;
			titleEx._align = this._align;
			return titleEx;
		}

		internal override GrapeCity.Drawing.TextDocument GetText(Workbook workbook, ChartObject chartObject, out bool autoGenerate, ChartElement element = ChartElement.Title)
		{
			return GetText(workbook, chartObject, this._tx, this._spPr, this._txPr, out autoGenerate, element, this);
		}

		/// <summary>
		/// Only null text is automatic here, so an empty string counts as text the user set on
		/// purpose.
		/// </summary>
		internal override bool IsAutoGenerate(string text)
		{
			return text == null;
		}

		internal override void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
		{
			// IsEmptyElement is read before moving onto the attributes, because while the reader
			// is on an attribute node it reports false.
			bool isEmptyElement = reader.IsEmptyElement;
			if (reader.MoveToFirstAttribute())
			{
				do
				{
					string localName = reader.LocalName;
					if (localName != null)
					{
						if (!(localName == "pos"))
						{
							if (!(localName == "align"))
							{
								if (localName == "overlay")
								{
									this._overlay = OpenXmlHelper.ReadAttributeAsBoolean(reader);
								}
							}
							else
							{
								this._align = reader.Value.ParsePositionAlignment();
							}
						}
						else
						{
							this._pos = reader.Value.ParsePosition();
						}
					}
				}
				while (reader.MoveToNextAttribute());
			}
			if (!isEmptyElement)
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							if (!this.ImportShareNodes(reader, packagePart, context))
							{
								string localName2 = reader.LocalName;
								if (localName2 == "tx")
								{
									// The text source here is read as Data.TextData, not as the
									// base ChartText.
									this._tx = new Data.TextData();
									this._tx.Import(reader, packagePart, context, false);
								}
								else
								{
									OpenXmlHelper.IgnoreReadingElement(reader);
								}
							}
							break;
						case XmlNodeType.EndElement:
							return;
					}
				}
			}
		}

		/// <summary>
		/// Unlike the base title, overlay is written as an attribute through ExportAttribute, and
		/// no layout element is written.
		/// </summary>
		internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GrapeCity.Spreadsheet.Drawing.GraphicFrame parent, ref int rImageId, string prefix = "c", string elementName = "title")
		{
			writer.WriteStartElement(prefix, elementName, null);
			this.ExportAttribute(writer, packagePart, context);
			if (this._tx != null)
			{
				this._tx.Export(writer, packagePart, context, parent, ref rImageId, prefix);
			}
			if (this._spPr != null)
			{
				this._spPr.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
			}
			if (this._txPr != null)
			{
				this._txPr.WriteBody(writer, packagePart, context, false, ref rImageId, "txPr", prefix, false);
			}
			writer.WriteEndElement();
		}

		internal virtual void ExportAttribute(XmlWriter writer, PackagePart packagePart, ExportContext context)
		{
			writer.WriteAttributeString("overlay", this._overlay ? "1" : "0");
		}

		/// <summary>
		/// Does nothing, so a new TitleEx keeps null shape and text properties instead of the base
		/// defaults.
		/// </summary>
		internal override void Initialize(Workbook workbook, ChartObject chartObject)
		{
		}

		internal override void ApplyChartStyle(ChartObject chartObject, ChartElement element)
		{
			if (this._spPr != null)
			{
				this._spPr = chartObject.ApplyChartStyle(this._spPr, element, (Chart)null);
			}
			if (this._txPr != null)
			{
				this._txPr = chartObject.GetChartElementTextDocument(element, null, this._txPr, false, null);
			}
			if (this._tx != null)
			{
				this._tx.ApplyChartStyle(chartObject, element, null);
			}
		}

		/// <summary>
		/// Builds on the base automatic document: zero insets, wrapping, ellipsis on overflow, a
		/// centered anchor, and the plot area's default chart title as its text.
		/// </summary>
		public override GrapeCity.Drawing.TextDocument GetAutoTextDocument(ChartObject chartObject)
		{
			GrapeCity.Drawing.TextDocument autoTextDocument = base.GetAutoTextDocument(chartObject);
			GrapeCity.Drawing.TextBodyProperties textBodyProperties = autoTextDocument.BodyProperties;
			textBodyProperties.SpaceFirstLastParagraph = true;
			textBodyProperties.VerticalOverflowValue = TextOverflowType.Ellipsis;
			textBodyProperties.WrapText = true;
			double insetLeft;
			// This chained assignment sets all four insets to 0.0.
			double inset = insetLeft = (textBodyProperties.InsetRight = (textBodyProperties.InsetTop = (textBodyProperties.InsetBottom = 0.0)));
			textBodyProperties.InsetRight = inset;
			textBodyProperties.InsetLeft = insetLeft;
			textBodyProperties.AnchorCentered = new bool?(true);
			textBodyProperties.AnchorAlignment = VerticalAlignment.Center;
			autoTextDocument.Text = chartObject.PlotArea.GetDefaultTitle(false);
			return autoTextDocument;
		}
	}

	/// <summary>
	/// Writes pos and align before overlay, from the position and alignment that TitleEx reads on
	/// import.
	/// </summary>
	internal class ChartTitleEx : TitleEx
	{
		internal override void ExportAttribute(XmlWriter writer, PackagePart packagePart, ExportContext context)
		{
			writer.WriteAttributeString("pos", this.Position.GetPosition());
			writer.WriteAttributeString("align", this.Alignment.GetPosAlign());
			writer.WriteAttributeString("overlay", this._overlay ? "1" : "0");
		}
	}
#pragma warning restore 612, 618
}
