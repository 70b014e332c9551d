/*
 * Converts each control of a section report into a matching report item of a page report.
 * ConvertControls passes every control to ConvertControl, which picks a builder by the control's
 * runtime type. It then applies the shared properties through ConvertCommonProperties and fixes
 * the geometry of page breaks. Most builders copy colors, fonts, paddings, alignment and wrapping
 * into the item's Style, writing many settings only when they differ from a default so the target
 * keeps its own. Pictures add entries to the target report's EmbeddedImages collection, and the
 * rich-text path passes that collection on, so the PageReport argument is changed as a side
 * effect.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Imports.Rpx;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Expr = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using TextBox = GrapeCity.QuaveRen.PageReportModel.TextBox;
using Image = GrapeCity.QuaveRen.PageReportModel.Image;
using Shape = GrapeCity.QuaveRen.PageReportModel.Shape;
using Line = GrapeCity.QuaveRen.PageReportModel.Line;
using CheckBox = GrapeCity.QuaveRen.PageReportModel.CheckBox;
using GrapeCity.QuaveRen.Drawing.Gdi;
using System.Collections.Generic;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	/// <summary>
	/// The class has no fields, so every conversion depends only on its arguments and on the target
	/// report passed in.
	/// </summary>
	internal static class ControlConverter
	{
		/// <summary>
		/// Traces a warning that names the control through the ControlTypeNotSupported resource
		/// string; the caller then either drops the control or substitutes a placeholder.
		/// </summary>
		private static void LogUnsupportedControl(string controlName)
		{
			Trace.TraceWarning(Strings.ControlTypeNotSupported, controlName);
		}
		/// <summary>
		/// Returns a map from each source control to the item built for it. Controls for which
		/// ConvertControl returns null are absent: charts, cross-section controls when
		/// isConvertCrossSection is false, and page breaks outside CPL. Callers must not assume one
		/// entry per input. Passing the same control instance twice makes Dictionary.Add throw
		/// ArgumentException, and an empty sequence gives an empty map.
		/// </summary>
		internal static Dictionary<ARControl, ReportItem> ConvertControls(IEnumerable<ARControl> controls,
			PageReport targetReport, Length width, bool isCPL, bool isConvertCrossSection)
		{
			var dic = new Dictionary<ARControl, ReportItem>();

			foreach (var arControl in controls)
			{
				var prControl = ConvertControl(arControl, targetReport, width, isCPL, isConvertCrossSection);
				if (prControl != null)
				{
					dic.Add(arControl, prControl);
				}
			}
			return dic;
		}

		/// <summary>
		/// Returns the converted item or null; a null result has already been traced as unsupported
		/// in every case except a builder that returns null itself.
		/// </summary>
		private static ReportItem ConvertControl(ARControl arControl, PageReport targetReport, Length width,
			bool isCPL, bool isConvertCrossSection)
		{
			ReportItem prReportItem = null;

			// Only the first data source is examined, and with no data sources the flag is false.
			// It is recomputed for each control and passed to the builders that turn a DataField
			// into an expression.
			bool isXmlDatasource = targetReport.Report.DataSources.Count > 0
				&& targetReport.Report.DataSources[0].ConnectionProperties.DataProvider.Equals("XML", StringComparison.InvariantCultureIgnoreCase);

			// Type patterns are tried top to bottom and the first match wins, so the order of the
			// cases decides which builder a control reaches.
			switch (arControl)
			{
				case SectionReportModel.TextBox textbox:
					prReportItem = CreateTextboxFromTextBox(textbox, isCPL, isXmlDatasource);
					break;
				case SectionReportModel.Label label:
					prReportItem = CreateTextboxFromLabel(label, isXmlDatasource);
					break;
				case SectionReportModel.CheckBox checkbox:
					prReportItem = CreateCheckBoxFromCheckBox(checkbox);
					break;
				case SectionReportModel.Shape shape:
					prReportItem = CreateShapeFromShape(shape);
					break;
				case SectionReportModel.Line line:
					prReportItem = CreateLineFromLine(line);
					break;
				case SectionReportModel.Barcode barcode:
					prReportItem = CreateCustomReportItemFromBarcode(barcode, isXmlDatasource);
					break;
				// Cross-section controls become items only when the caller asks for them;
				// otherwise they are logged and left out of the result.
				case CrossSectionLine line:
					if (isConvertCrossSection)
						prReportItem = CreateLineFromCrossSectionLine(line);
					else
						LogUnsupportedControl(line.Name);
					break;
				case CrossSectionBox box:
					if (isConvertCrossSection)
						prReportItem = CreateRectangleFromCrossSectionBox(box);
					else
						LogUnsupportedControl(box.Name);
					break;
				// Outside CPL a page break yields no item. In CPL it becomes a Container that
				// breaks after itself, and the null check covers the warning for the non-CPL case.
				case PageBreak pageBreak:
					prReportItem = isCPL ? CreateContainerFromPageBreak(pageBreak) : null;
					if (prReportItem == null)
						LogUnsupportedControl(pageBreak.Name);
					break;
				// Charts are logged and dropped; unlike the default case they get no placeholder
				// item.
				case ChartControl _:
					LogUnsupportedControl(arControl.Name);
					break;
				case SectionReportModel.SubReport subReport:
					prReportItem = CreateSubReportFromSubReport(subReport);
					break;
				case Picture picture:
					prReportItem = CreateImageFromPicture(picture, targetReport.Report.EmbeddedImages, isXmlDatasource);
					break;
				case SectionReportModel.RichTextBox richTextBox:
					prReportItem = CreateFormattedTextFromRichTextBox(richTextBox, targetReport.Report.EmbeddedImages);
					break;
				case ReportInfo reportInfo:
					prReportItem = CreateTextboxFromReportInfo(reportInfo, isCPL);
					break;
				// Any other control is logged but still replaced by an empty Container. That
				// placeholder is non-null, so it receives the common properties below and stays in
				// the result map.
				default:
					LogUnsupportedControl(arControl.Name);
					prReportItem = CreateUnsupportedRectangle(arControl);
					break;
			}


			// Common properties are applied after the type-specific builder, and the page-break
			// adjustment runs after them, so its Left, Height and Width are the final values.
			if (prReportItem != null)
			{
				arControl.ConvertCommonProperties(prReportItem, width, isCPL);
				if (arControl is PageBreak)
				{
					//ページ改行コントロールを変換する場合は、左端に配置し、高さを0にする。
					//これは、変換対象のレポートのレイアウト位置が改行コントロールの位置を見て判断されるためである。
					prReportItem.Left = prReportItem.Height = Length.Zero;
					//全体の幅にする。
					prReportItem.Width = width;
				}
			}

			return prReportItem;
		}
		/// <summary>
		/// Builds a text box whose value comes from the data field, wrapped by any summary
		/// settings, or from the static Text. Style settings follow, mostly written only when they
		/// differ from the source defaults.
		/// </summary>
		private static TextBox CreateTextboxFromTextBox(SectionReportModel.TextBox arTextBox,
			bool isCPL, bool isXmlDatasource)
		{
			var prTextbox = new TextBox
			{
				Value = arTextBox.DataField.DataFieldToExpression(arTextBox.Name, isXmlDatasource),
			};

			// Summary settings wrap the field expression. This happens before the empty check
			// below, so that check sees the wrapped expression.
			prTextbox.Value = prTextbox.Value.ConvertSummaries(arTextBox.SummaryFunc,
				arTextBox.SummaryGroup, arTextBox.SummaryRunning, arTextBox.SummaryType,
				arTextBox.Name);

			// Only when DataField is empty and the resulting expression is just an empty string
			// literal is the static Text used; a set DataField never falls back to Text.
			if (string.IsNullOrEmpty(arTextBox.DataField))
			{
				if (prTextbox.Value.Expression == @"""""")
				{
					prTextbox.Value = Expr.FromString(arTextBox.Text);
				}
			}

			prTextbox.Style.Color = arTextBox.ForeColor.ConvertColor();
			prTextbox.Style.BackgroundColor = arTextBox.BackColor.ConvertColor();
			arTextBox.Font.ConvertFont(prTextbox.Style, arTextBox.Name);

			// Growing and shrinking are copied only for CPL output; otherwise the target item
			// keeps its own defaults.
			if (isCPL)
			{
				prTextbox.CanGrow = arTextBox.CanGrow;
				prTextbox.CanShrink = arTextBox.CanShrink;
			}

			prTextbox.Style.TextJustify = arTextBox.TextJustify.ConvertTextJustify();
			prTextbox.Style.TextAlign = arTextBox.Alignment.ConvertAlignment();

			prTextbox.Style.Direction = arTextBox.RightToLeft.ConvertDirection();

			// Vertical text is expressed as the top-to-bottom, right-to-left writing mode.
			if (arTextBox.VerticalText)
			{
				prTextbox.Style.WritingMode = @"tb-rl";
			}

			// Spacing is written only when positive, so zero or negative values leave the target
			// default in place.
			if (arTextBox.LineSpacing > 0.0f)
			{
				prTextbox.Style.LineSpacing = arTextBox.LineSpacing.FloatToPoints();
			}
			if (arTextBox.CharacterSpacing > 0.0f)
			{
				prTextbox.Style.CharacterSpacing = arTextBox.CharacterSpacing.FloatToPoints();
			}

			ConvertPaddings(arTextBox.Padding, prTextbox.Style);

			// An empty converted format string means no Format is set.
			var sFormat = arTextBox.OutputFormat.ConvertArFormat();
			if (!string.IsNullOrEmpty(sFormat))
			{
				prTextbox.Style.Format = Expr.FromString(sFormat);
			}

			// An empty calendar or Gregorian is not written; any other calendar name is copied as
			// a literal.
			if (!string.IsNullOrEmpty(arTextBox.Calendar) && arTextBox.Calendar != "Gregorian")
			{
				prTextbox.Style.Calendar = Expr.FromString(arTextBox.Calendar);
			}

			// Top alignment, word wrap and a condense rate of 100 are treated as defaults and not
			// written.
			if (arTextBox.VerticalAlignment != VerticalTextAlignment.Top)
			{
				prTextbox.Style.VerticalAlign = arTextBox.VerticalAlignment.ConvertVerticalAlignment();
			}

			if (arTextBox.MinCondenseRate != 100)
			{
				prTextbox.Style.MinCondenseRate = arTextBox.MinCondenseRate.ConvertMinCondenseRate();
			}
			if (arTextBox.WrapMode != WrapMode.WordWrap)
			{
				prTextbox.Style.WrapMode = arTextBox.WrapMode.ConvertWrapMode();
			}

			// This comes after the WrapMode copy, so a single-line text box ends as NoWrap
			// whatever its WrapMode was.
			if (!arTextBox.MultiLine)
			{
				prTextbox.Style.WrapMode = WrapMode.NoWrap.ConvertWrapMode();
			}

			// Only a true value is written, as the string "True"; false leaves the property unset.
			if (arTextBox.ShrinkToFit)
			{
				prTextbox.Style.ShrinkToFit = Expr.FromString(arTextBox.ShrinkToFit.ToString());
			}

			return prTextbox;
		}

		/// <summary>
		/// Copies each side separately and only when it is above zero, converting through
		/// ReportConverter.FloatToPoints. Zero or negative sides keep the style's default padding.
		/// </summary>
		private static void ConvertPaddings(PaddingEx SRPaddings, PageReportModel.Style PRStyle)
		{
			if (SRPaddings.Top > 0)
				PRStyle.PaddingTop = ReportConverter.FloatToPoints(SRPaddings.Top);
			if (SRPaddings.Left > 0)
				PRStyle.PaddingLeft = ReportConverter.FloatToPoints(SRPaddings.Left);
			if (SRPaddings.Right > 0)
				PRStyle.PaddingRight = ReportConverter.FloatToPoints(SRPaddings.Right);
			if (SRPaddings.Bottom > 0)
				PRStyle.PaddingBottom = ReportConverter.FloatToPoints(SRPaddings.Bottom);
		}

		/// <summary>
		/// Builds a FormattedText custom item that holds the content as HTML in an "Html" property,
		/// plus one empty property per bound field name.
		/// </summary>
		private static CustomReportItem CreateFormattedTextFromRichTextBox(SectionReportModel.RichTextBox arRichTextBox, EmbeddedImageCollection embeddedImages)
		{
			var report = new CustomReportItem { Type = "FormattedText" };

			report.Style.BackgroundColor = arRichTextBox.BackColor.ConvertColor();

			// If reading or converting the content throws, an error with the control name and its
			// RTF is traced. The item is still returned, with its background color and any
			// properties added before the failure.
			try
			{
				string html;
				// Ready HTML is preferred; the RTF is converted only when Html is null, empty or
				// whitespace.
				if (!string.IsNullOrWhiteSpace(arRichTextBox.Html))
				{
					report.CustomProperties.Add(new CustomPropertyDefinition("Html", Expr.FromString(arRichTextBox.Html)));
				}
				else
				{
					// The RTF is first patched with the back color, then turned into HTML with
					// access to the report's embedded images, then converted to XHTML; each step
					// takes the previous step's result.
					html = arRichTextBox.RTF.FixRtf(arRichTextBox.BackColor).RtfToHtml(arRichTextBox.Name, embeddedImages).HtmlToXHtml();
					report.CustomProperties.Add(new CustomPropertyDefinition("Html", Expr.FromString(html)));
				}

				// Formatting the bool with the invariant culture gives "True" or "False".
				report.CustomProperties.Add(new CustomPropertyDefinition("EncodeMailMergeFields", arRichTextBox.AutoReplaceFields.ToString(System.Globalization.CultureInfo.InvariantCulture)));

				// Each field named in DataField that is not a report parameter gets a custom
				// property of the same name with an empty string value; report parameters get
				// none.
				if (!string.IsNullOrEmpty(arRichTextBox.DataField))
				{
					foreach (var field in arRichTextBox.DataField.GetFieldNamesFromExpression())
					{
						if (!field.DataFieldIsReportParameter())
						{
							report.CustomProperties.Add(new CustomPropertyDefinition(field, Expr.FromString(string.Empty)));
						}
					}
				}
			}
			catch (Exception)
			{
				Trace.TraceError(Strings.InvalidRtfData, arRichTextBox.Name, arRichTextBox.RTF);
			}

			return report;
		}

		/// <summary>
		/// Unlike the text box path, a label uses its Text whenever DataField is empty, applies no
		/// summaries and copies no CanGrow or CanShrink.
		/// </summary>
		private static TextBox CreateTextboxFromLabel(SectionReportModel.Label label, bool isXmlDatasource = false)
		{
			var report = new TextBox();

			if (string.IsNullOrEmpty(label.DataField))
			{
				report.Value = Expr.FromString(label.Text);
			}
			else
			{
				report.Value = label.DataField.DataFieldToExpression(label.Name, isXmlDatasource);
			}

			report.Style.BackgroundColor = label.BackColor.ConvertColor();
			label.Font.ConvertFont(report.Style, label.Name);
			report.Style.Color = label.ForeColor.ConvertColor();
			report.Style.TextAlign = label.Alignment.ConvertAlignment();
			report.Style.TextJustify = label.TextJustify.ConvertTextJustify();
			report.Style.Direction = label.RightToLeft.ConvertDirection();

			// Paddings are converted with the same positive-only rule as text boxes.
			ConvertPaddings(label.Padding, report.Style);

			if (label.VerticalText)
			{
				report.Style.WritingMode = @"tb-rl";
			}

			if (label.LineSpacing > 0.0f)
			{
				report.Style.LineSpacing = label.LineSpacing.FloatToPoints();
			}

			if (label.CharacterSpacing > 0.0f)
			{
				report.Style.CharacterSpacing = label.CharacterSpacing.FloatToPoints();
			}

			if (label.VerticalAlignment != VerticalTextAlignment.Top)
			{
				report.Style.VerticalAlign = label.VerticalAlignment.ConvertVerticalAlignment();
			}

			if (label.WrapMode != WrapMode.WordWrap)
			{
				report.Style.WrapMode = label.WrapMode.ConvertWrapMode();
			}
			if (label.MinCondenseRate != 100)
			{
				report.Style.MinCondenseRate = label.MinCondenseRate.ConvertMinCondenseRate();
			}

			// Placed after the WrapMode copy, so a single-line label is always NoWrap.
			if (!label.MultiLine)
			{
				report.Style.WrapMode = WrapMode.NoWrap.ConvertWrapMode();
			}

			// The stored angle is divided by 10 before it is written, so 900 becomes "90"; an
			// angle of zero writes nothing.
			if (label.Angle != 0)
			{
				report.Style.Angle = Expr.FromString((label.Angle / 10).ToString());
			}

			if (label.ShrinkToFit)
			{
				report.Style.ShrinkToFit = Expr.FromString(label.ShrinkToFit.ToString());
			}

			return report;
		}

		/// <summary>
		/// Builds a check box from the static Text and Checked state; it has no data binding.
		/// </summary>
		private static CheckBox CreateCheckBoxFromCheckBox(SectionReportModel.CheckBox arCheckBox)
		{
			// CheckAlignment is mapped by member name through Enum.Parse, so a source name with no
			// same-named target member throws ArgumentException. Checked becomes "True" or
			// "False".
			var report = new CheckBox
			{
				Text = Expr.FromString(arCheckBox.Text),
				Checked = Expr.FromString(arCheckBox.Checked.ToString()),
				CheckAlignment = (CheckAlignment)Enum.Parse(typeof(CheckAlignment), arCheckBox.CheckAlignment.ToString())
			};

			ConvertPaddings(arCheckBox.Padding, report.Style);

			report.Style.BackgroundColor = arCheckBox.BackColor.ConvertColor();
			arCheckBox.Font.ConvertFont(report.Style, arCheckBox.Name);
			report.Style.Color = arCheckBox.ForeColor.ConvertColor();

			// Only a non-default wrap mode is copied; this builder has no MultiLine override.
			if (arCheckBox.WrapMode != WrapMode.WordWrap)
			{
				report.Style.WrapMode = arCheckBox.WrapMode.ConvertWrapMode();
			}

			return report;
		}

		/// <summary>
		/// Builds a shape with the source fill and border, plus a corner radius for rounded
		/// rectangles.
		/// </summary>
		private static Shape CreateShapeFromShape(SectionReportModel.Shape shape)
		{
			var report = new Shape { Style = { BackgroundColor = shape.BackColor.ConvertColor() } };
			report.Style.ConvertLineStyle(shape.LineColor, shape.LineStyle, shape.LineWeight, shape.Name);

			report.ShapeStyle = shape.Style.ConvertShapeStyle(shape.Name);
			// Only rounded rectangles get a radius, scaled against the shorter side; a 2 by 1
			// shape passes 1.
			if (shape.Style == ShapeType.RoundRect)
			{
				report.RoundingRadius = shape.RoundingRadius.ConvertCornerRadius(Math.Min(shape.Width, shape.Height));
			}

			return report;
		}

		/// <summary>
		/// Lines carry only their stroke: color, style and weight, converted onto the item's Style.
		/// </summary>
		private static Line CreateLineFromLine(SectionReportModel.Line arLine)
		{
			var report = new Line();
			report.Style.ConvertLineStyle(arLine.LineColor, arLine.LineStyle, arLine.LineWeight, arLine.Name);
			return report;
		}

		/// <summary>
		/// A cross-section line becomes an ordinary Line with the same stroke conversion as
		/// CreateLineFromLine.
		/// </summary>
		private static ReportItem CreateLineFromCrossSectionLine(CrossSectionLine crossSectionLine)
		{
			var report = new Line();
			report.Style.ConvertLineStyle(crossSectionLine.LineColor, crossSectionLine.LineStyle, crossSectionLine.LineWeight, crossSectionLine.Name);
			return report;
		}

		/// <summary>
		/// A cross-section box becomes a Container whose border comes from the line settings; its
		/// corner radius is scaled against Width alone.
		/// </summary>
		private static ReportItem CreateRectangleFromCrossSectionBox(CrossSectionBox crossSectionBox)
		{
			var report = new Container();
			report.Style.ConvertLineStyle(crossSectionBox.LineColor, crossSectionBox.LineStyle, crossSectionBox.LineWeight, crossSectionBox.Name);
			report.RoundingRadius = crossSectionBox.Radius.ConvertCornerRadius(crossSectionBox.Width);
			return report;
		}

		/// <summary>
		/// Returns an empty Container as a placeholder; its position and size are set afterwards by
		/// ConvertCommonProperties in ConvertControl.
		/// </summary>
		private static Container CreateUnsupportedRectangle(ARControl arControl)
		{
			return new Container() ;
		}

		/// <summary>
		/// Chooses the MIME type by comparing the image's RawFormat GUID with the GDI+ formats. WMF
		/// maps to image/emf because StreamFromImage re-records it as EMF. Every other non-JPEG
		/// format maps to image/png because it is saved as PNG, so the two methods must stay in
		/// step.
		/// </summary>
		internal static string MimeTypeFromImage(System.Drawing.Image img)
		{
			if (System.Drawing.Imaging.ImageFormat.Emf.Guid.Equals(img.RawFormat.Guid) ||
					System.Drawing.Imaging.ImageFormat.Wmf.Guid.Equals(img.RawFormat.Guid))
			{
				return @"image/emf";
			}

			if (System.Drawing.Imaging.ImageFormat.Jpeg.Guid.Equals(img.RawFormat.Guid))
			{
				return @"image/jpeg";
			}

			return @"image/png";
		}

		/// <summary>
		/// Encodes the image into a new MemoryStream in the format that MimeTypeFromImage reports:
		/// metafiles as EMF, JPEG as JPEG, and anything else as PNG.
		/// </summary>
		internal static MemoryStream StreamFromImage(System.Drawing.Image img)
		{
			var memStream = new MemoryStream();

			if (System.Drawing.Imaging.ImageFormat.Emf.Guid.Equals(img.RawFormat.Guid) || System.Drawing.Imaging.ImageFormat.Wmf.Guid.Equals(img.RawFormat.Guid))
			{
				// Creating a Metafile that records to a stream requires a reference device
				// context, which is taken from this Graphics.
				using (var graphics = SafeGraphics.CreateReferenceGraphics())
				{
					var dc = graphics.GetHdc();
					// GetHdc must be paired with ReleaseHdc. The finally releases it even if
					// recording throws, and it runs only after the metafile and its Graphics are
					// disposed.
					try
					{
						// The frame is given in GDI-compatible units, hundredths of a millimetre,
						// the same units PhysicalDimension reports for metafiles, so the new frame
						// matches the source size.
						var bounds = new System.Drawing.RectangleF(System.Drawing.PointF.Empty, img.PhysicalDimension);
						// EmfPlusDual records both EMF+ and plain EMF records. Disposing the
						// Graphics and then the Metafile at the end of these using blocks finishes
						// writing the recording into memStream.
						using (var metafile = new System.Drawing.Imaging.Metafile(memStream, dc, bounds, System.Drawing.Imaging.MetafileFrameUnit.GdiCompatible, System.Drawing.Imaging.EmfType.EmfPlusDual))
						using (var g = System.Drawing.Graphics.FromImage(metafile))
						{
							// Replays the source at the origin at its own size into the new
							// metafile.
							g.DrawImageUnscaled(img, System.Drawing.Point.Empty);
						}
					}
					finally
					{
						graphics.ReleaseHdc();
					}
				}
			}
			else if (System.Drawing.Imaging.ImageFormat.Jpeg.Guid.Equals(img.RawFormat.Guid))
			{
				img.Save(memStream, System.Drawing.Imaging.ImageFormat.Jpeg);
			}
			else
			{
				img.Save(memStream, System.Drawing.Imaging.ImageFormat.Png);
			}

			// The caller owns the stream. Callers here read it with ToArray, which copies the
			// whole buffer whatever the stream position is.
			return memStream;
		}

		/// <summary>
		/// Builds an image that is either bound to a data field or backed by a new embedded image;
		/// with neither, only a warning is traced.
		/// </summary>
		private static Image CreateImageFromPicture(Picture picture, EmbeddedImageCollection embeddedImages, bool isXmlDatasource = false)
		{
			var report = new Image()
			{
				Style =
				{
					BackgroundColor = picture.BackColor.ConvertColor()
				},
				Label = Expr.FromString(picture.Title),
				Sizing = picture.SizeMode.ConvertImageSizing(picture.Name),
			};

			report.Style.ConvertLineStyle(picture.LineColor, picture.LineStyle, picture.LineWeight, picture.Name);

			picture.PictureAlignment.ConvertPictureAlignment(report, picture.Name);

			// A bound picture gets its data from the field at run time, so nothing is embedded and
			// the MIME type is fixed to image/png before returning early.
			if (!string.IsNullOrEmpty(picture.DataField))
			{
				report.Value = picture.DataField.DataFieldToExpression(picture.Name, isXmlDatasource);
				report.Source = ImageSource.Database;
				report.MIMEType = @"image/png";
				return report;
			}

			var img = picture.Image;
			// With no field and no image, the item is returned without a Value or Source.
			if (img == null)
			{
				Trace.TraceWarning(Strings.ImageFileNotSetOrUnsupported, picture.Name);
				return report;
			}

			// The cleaned control name serves both as the embedded image's Name and as the item's
			// Value, which is how the item refers to the image; the two must match.
			var name = picture.Name.RemoveInvalidNameCharacters();
			// The image bytes come from StreamFromImage as Base64, and MimeTypeFromImage gives the
			// type that matches that encoding.
			var embeddedImage = new EmbeddedImage()
			{
				Name = (string)Expr.FromString(name),
				MIMEType = MimeTypeFromImage(img),
				ImageData = Convert.ToBase64String(StreamFromImage(img).ToArray()),
			};
			embeddedImages.Add(embeddedImage);

			report.Value = Expr.FromString(name);
			report.Source = ImageSource.Embedded;

			report.MIMEType = Expr.FromString(embeddedImage.MIMEType);

			return report;
		}

		/// <summary>
		/// Only the report name is carried over; no parameters are mapped here.
		/// </summary>
		private static Subreport CreateSubReportFromSubReport(SectionReportModel.SubReport arSubreport)
		{
			var report = new Subreport { ReportName = arSubreport.ReportName };
			return report;
		}

		/// <summary>
		/// A page break becomes an empty Container that breaks after itself. ConvertControl then
		/// pins it to the left edge with zero height and full width.
		/// </summary>
		private static Container CreateContainerFromPageBreak(SectionReportModel.PageBreak pageBreak)
		{
			var report = new Container { PageBreakAtEnd = true };
			return report;
		}

		/// <summary>
		/// Builds a text box whose value is the expression produced from the control's format
		/// string. It follows the same rules as text boxes for calendar, CPL-only growth, wrapping
		/// and vertical alignment.
		/// </summary>
		private static TextBox CreateTextboxFromReportInfo(ReportInfo reportInfo, bool isCPL)
		{
			var report = new TextBox
			{
				Value = reportInfo.FormatString.ConvertFormatString(reportInfo.Name)
			};
			report.Style.TextAlign = reportInfo.Alignment.ConvertAlignment();
			report.Style.BackgroundColor = reportInfo.BackColor.ConvertColor();
			reportInfo.Font.ConvertFont(report.Style, reportInfo.Name);
			report.Style.Color = reportInfo.ForeColor.ConvertColor();

			report.Style.Direction = reportInfo.RightToLeft.ConvertDirection();

			if (!string.IsNullOrEmpty(reportInfo.Calendar) && reportInfo.Calendar != "Gregorian")
			{
				report.Style.Calendar = Expr.FromString(reportInfo.Calendar);
			}

			if (isCPL)
			{
				report.CanGrow = reportInfo.CanGrow;
				report.CanShrink = reportInfo.CanShrink;
			}

			if (reportInfo.WrapMode != WrapMode.WordWrap)
			{
				report.Style.WrapMode = reportInfo.WrapMode.ConvertWrapMode();
			}

			// Placed after the WrapMode copy, so a single-line control always ends as NoWrap.
			if (!reportInfo.MultiLine)
			{
				report.Style.WrapMode = WrapMode.NoWrap.ConvertWrapMode();
			}

			if (reportInfo.VerticalAlignment != VerticalTextAlignment.Top)
			{
				report.Style.VerticalAlign = reportInfo.VerticalAlignment.ConvertVerticalAlignment();
			}

			return report;
		}

		/// <summary>
		/// Builds a Barcode custom item whose options are custom properties with dd: names. Caption
		/// grouping, symbology, checksum, value and the three Encoding properties are always
		/// written. Every other option is written only when it differs from a default or a skip
		/// value, so the target keeps its own default.
		/// </summary>
		private static CustomReportItem CreateCustomReportItemFromBarcode(SectionReportModel.Barcode srBarcode, bool isXmlDatasource = false)
		{
			var report = new CustomReportItem { Type = @"Barcode" };

			report.Style.BackgroundColor = srBarcode.BackColor.ConvertColor();
			// The alignment goes into TextAlign here and, when it is not Center, also into a
			// dd:Alignment property below.
			report.Style.TextAlign = Expr.FromString(srBarcode.Alignment.ConvertBarcodeAlignment(srBarcode.Name));

			report.CustomProperties.Add(new CustomPropertyDefinition(
				@"dd:CaptionGrouping", Expr.FromString(srBarcode.CaptionGrouping.ToString())));

			srBarcode.Font.ConvertFont(report.Style, srBarcode.Name);
			report.Style.Color = srBarcode.ForeColor.ConvertColor();

			report.CustomProperties.Add(new CustomPropertyDefinition(
				@"dd:Symbology", Expr.FromString(srBarcode.Style.ToString())));
			report.CustomProperties.Add(new CustomPropertyDefinition(
				@"dd:ComputeChecksum", Expr.FromString(srBarcode.CheckSumEnabled.ToString())));

			// Lengths are converted from inches to centimetres, formatted with the invariant
			// culture so the decimal separator is a period, and given a "cm" suffix.
			if (srBarcode.BarHeight != 0.0f)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:BarHeight", Expr.FromString(srBarcode.BarHeight.InchesToCm().ToString(System.Globalization.CultureInfo.InvariantCulture) + @"cm")));
			}

			if (srBarcode.CaptionPosition != BarCodeCaptionPosition.None)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:CaptionLocation", Expr.FromString(srBarcode.CaptionPosition.ToString())));
			}

			if (srBarcode.Alignment != System.Drawing.StringAlignment.Center)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:Alignment", Expr.FromString(srBarcode.Alignment.ToString())));
			}

			// The narrow bar width is converted to points with a "pt" suffix, while NWRatio below
			// is written as a bare number.
			if (srBarcode.NarrowBarWidth != 0.0f)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:NarrowBarWidth", Expr.FromString(srBarcode.NarrowBarWidth.UnitsToPoints().ToString(System.Globalization.CultureInfo.InvariantCulture) + @"pt")));
			}
			if (srBarcode.NWRatio != 0.0f)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:NWRatio", Expr.FromString(srBarcode.NWRatio.ToString(System.Globalization.CultureInfo.InvariantCulture))));
			}

			if (srBarcode.QuietZoneBottom != 0.0f)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:QuietZone.Bottom", Expr.FromString(srBarcode.QuietZoneBottom.InchesToCm().ToString(System.Globalization.CultureInfo.InvariantCulture) + @"cm")));
			}
			if (srBarcode.QuietZoneLeft != 0.0f)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:QuietZone.Left", Expr.FromString(srBarcode.QuietZoneLeft.InchesToCm().ToString(System.Globalization.CultureInfo.InvariantCulture) + @"cm")));
			}
			if (srBarcode.QuietZoneRight != 0.0f)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:QuietZone.Right", Expr.FromString(srBarcode.QuietZoneRight.InchesToCm().ToString(System.Globalization.CultureInfo.InvariantCulture) + @"cm")));
			}
			if (srBarcode.QuietZoneTop != 0.0f)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:QuietZone.Top", Expr.FromString(srBarcode.QuietZoneTop.InchesToCm().ToString(System.Globalization.CultureInfo.InvariantCulture) + @"cm")));
			}


			if (srBarcode.Rotation != SectionReportModel.Rotation.None)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:Rotation", Expr.FromString(srBarcode.Rotation.ToString())));
			}
			if (!string.IsNullOrEmpty(srBarcode.SupplementText))
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:SupplementOptions.SupplementValue", Expr.FromString(srBarcode.SupplementText)));
			}
			if (!string.IsNullOrEmpty(srBarcode.SupplementDataField))
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:SupplementOptions.SupplementDataField", Expr.FromString((string)srBarcode.SupplementDataField.DataFieldToExpression(srBarcode.BackColor.Name, isXmlDatasource))));
			}

			if (srBarcode.SupplementBarHeight != 0.0f)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:SupplementOptions.SupplementBarHeight", Expr.FromString(srBarcode.SupplementBarHeight.InchesToCm().ToString(System.Globalization.CultureInfo.InvariantCulture) + @"cm")));
			}
			// For the supplement, Above is the default left out, unlike the main caption, where
			// None is left out.
			if (srBarcode.SupplementCaptionPosition != BarCodeCaptionPosition.Above)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:SupplementOptions.SupplementCaptionPosition", Expr.FromString(srBarcode.SupplementCaptionPosition.ToString())));
			}
			if (srBarcode.SupplementSpacing != 0.0f)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:SupplementOptions.SupplementSpacing", Expr.FromString(srBarcode.SupplementSpacing.InchesToCm().ToString(System.Globalization.CultureInfo.InvariantCulture) + @"cm")));
			}

			// dd:Value is always present: the DataField expression when a field is set, otherwise
			// the static Text as a literal.
			report.CustomProperties.Add(!string.IsNullOrEmpty(srBarcode.DataField) ? new CustomPropertyDefinition(
				@"dd:Value", srBarcode.DataField.DataFieldToExpression(srBarcode.Name, isXmlDatasource)) :
				new CustomPropertyDefinition(@"dd:Value", Expr.FromString(srBarcode.Text)));

			// PDF417
			if (srBarcode.PDF417.Column != -1)
			{
				// PDF417 settings equal to -1 are not written.
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:Pdf417Options.Columns", Expr.FromString(srBarcode.PDF417.Column.ToString())));
			}
			if (srBarcode.PDF417.Row != -1)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:Pdf417Options.Rows", Expr.FromString(srBarcode.PDF417.Row.ToString())));
			}
			if (srBarcode.PDF417.ErrorLevel != -1)
			{
				// The error level is written as "Level" followed by the number, so 3 becomes
				// "Level3".
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:Pdf417Options.ErrorCorrectionLevel", Expr.FromString(@"Level" + srBarcode.PDF417.ErrorLevel.ToString())));
			}
			if (srBarcode.PDF417.Type != GrapeCity.QuaveRen.BarCodes.PDF417Type.Normal)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:Pdf417Options.Type", Expr.FromString(srBarcode.PDF417.Type.ToString())));
			}

			// MicroPDF417
			if (srBarcode.MicroPDF417.CompactionMode != GrapeCity.QuaveRen.BarCodes.MicroPDF417SymbolCompactionMode.Auto)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:MicroPDF417Options.CompactionMode", Expr.FromString(srBarcode.MicroPDF417.CompactionMode.ToString())));
			}
			if (srBarcode.MicroPDF417.Version != GrapeCity.QuaveRen.BarCodes.MicroPDF417SymbolVersion.ColumnPriorAuto)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:MicroPDF417Options.Version", Expr.FromString(srBarcode.MicroPDF417.Version.ToString())));
			}

			if (srBarcode.MicroPDF417.SegmentIndex != 0)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:MicroPDF417Options.SegmentIndex", Expr.FromString(srBarcode.MicroPDF417.SegmentIndex.ToString())));
			}
			if (srBarcode.MicroPDF417.SegmentCount != 0)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:MicroPDF417Options.SegmentCount", Expr.FromString(srBarcode.MicroPDF417.SegmentCount.ToString())));
			}
			if (srBarcode.MicroPDF417.FileID != 0)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:MicroPDF417Options.FileID", Expr.FromString(srBarcode.MicroPDF417.FileID.ToString())));
			}

			// QRCode
			if (srBarcode.QRCode.Model != GrapeCity.QuaveRen.BarCodes.QRCodeModel.Model2)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:QRCodeOptions.Model", Expr.FromString(srBarcode.QRCode.Model.ToString())));
			}
			// Enum settings are cast to int so they can be compared against -1, which is skipped.
			if ((int)srBarcode.QRCode.Mask != -1)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:QRCodeOptions.Mask", Expr.FromString(srBarcode.QRCode.Mask.ToString())));
			}
			if (srBarcode.QRCode.Version != -1)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:QRCodeOptions.Version", Expr.FromString(srBarcode.QRCode.Version.ToString())));
			}
			if (srBarcode.QRCode.Connection != false)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:QRCodeOptions.Connection", Expr.FromString(srBarcode.QRCode.Connection.ToString())));
			}
			if (srBarcode.QRCode.ConnectionNumber != 0)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:QRCodeOptions.ConnectionNumber", Expr.FromString(srBarcode.QRCode.ConnectionNumber.ToString())));
			}
			if (srBarcode.QRCode.ErrorLevel != GrapeCity.QuaveRen.BarCodes.QRCodeErrorLevel.L)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:QRCodeOptions.ErrorLevel", Expr.FromString(srBarcode.QRCode.ErrorLevel.ToString())));
			}
			// The encoding is always written, as the text form of the code page value.
			report.CustomProperties.Add(new CustomPropertyDefinition(
				@"dd:QRCodeOptions.Encoding", Expr.FromString(srBarcode.QRCode.EncodingCodePage.ToString())));

			// MicroQR
			if ((int)srBarcode.MicroQRCode.Mask != -1)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:MicroQRCodeOptions.Mask", Expr.FromString(srBarcode.MicroQRCode.Mask.ToString())));
			}
			if ((int)srBarcode.MicroQRCode.Version != -1)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:MicroQRCodeOptions.Version", Expr.FromString(srBarcode.MicroQRCode.Version.ToString())));
			}
			if (srBarcode.MicroQRCode.ErrorLevel != GrapeCity.QuaveRen.BarCodes.MicroQRCodeErrorLevel.L)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:MicroQRCodeOptions.ErrorLevel", Expr.FromString(srBarcode.MicroQRCode.ErrorLevel.ToString())));
			}
			report.CustomProperties.Add(new CustomPropertyDefinition(
				@"dd:MicroQRCodeOptions.Encoding", Expr.FromString(srBarcode.MicroQRCode.EncodingCodePage.ToString())));

			//DataMatrix
			if (srBarcode.DataMatrix.StructureNumber != 0)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:DataMatrixOptions.StructureNumber", Expr.FromString(srBarcode.DataMatrix.StructureNumber.ToString())));
			}
			if (srBarcode.DataMatrix.StructuredAppend)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:DataMatrixOptions.StructuredAppend", Expr.FromString(srBarcode.DataMatrix.StructuredAppend.ToString())));
			}
			if (srBarcode.DataMatrix.FileIdentifier != 0)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:DataMatrixOptions.FileIdentifier", Expr.FromString(srBarcode.DataMatrix.FileIdentifier.ToString())));
			}
			if ((int)srBarcode.DataMatrix.Ecc000_140SymbolSize != -1)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:DataMatrixOptions.Ecc000_140SymbolSize", Expr.FromString(srBarcode.DataMatrix.Ecc000_140SymbolSize.ToString())));
			}
			if ((int)srBarcode.DataMatrix.Ecc200EncodingMode != -1)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:DataMatrixOptions.Ecc200EncodingMode", Expr.FromString(srBarcode.DataMatrix.Ecc200EncodingMode.ToString())));
			}
			// The Ecc200 symbol size is skipped at -2, not at -1 like the other DataMatrix
			// settings.
			if ((int)srBarcode.DataMatrix.Ecc200SymbolSize != -2)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:DataMatrixOptions.Ecc200SymbolSize", Expr.FromString(srBarcode.DataMatrix.Ecc200SymbolSize.ToString())));
			}
			if (srBarcode.DataMatrix.EccMode != GrapeCity.QuaveRen.BarCodes.DataMatrixEccMode.ECC200)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:DataMatrixOptions.EccMode", Expr.FromString(srBarcode.DataMatrix.EccMode.ToString())));
			}
			report.CustomProperties.Add(new CustomPropertyDefinition(
				@"dd:DataMatrixOptions.Encoding", Expr.FromString(srBarcode.DataMatrix.EncodingCodePage.ToString())));


			// The Code128 Dpi value is written under the dd:Resolution name.
			if (srBarcode.Code128.Dpi != 0)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:Resolution", Expr.FromString(srBarcode.Code128.Dpi.ToString())));
			}
			// Module size and bar adjust are written under the Ean128Fnc1Options names, and only
			// when they are non-zero.
			if (srBarcode.Code128.ModuleSize != 0)
			{                                                       //Ean128Fnc1
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:Ean128Fnc1Options.ModuleSize", Expr.FromString(srBarcode.Code128.ModuleSize.ToString())));
			}
			if (srBarcode.Code128.BarAdjust != 0)
			{                                                       //Ean128Fnc1
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:Ean128Fnc1Options.BarAdjust", Expr.FromString(srBarcode.Code128.BarAdjust.ToString())));
			}

			// Code49 grouping is written only when true, and the group number only when it is
			// non-zero.
			if (srBarcode.Code49.Grouping != false)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:Code49Options.Grouping", Expr.FromString(srBarcode.Code49.Grouping.ToString())));
			}
			if (srBarcode.Code49.Group != 0)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:Code49Options.GroupNumber", Expr.FromString(srBarcode.Code49.Group.ToString())));
			}
			// GS1 composite type None and an empty composite value are both left out.
			if (srBarcode.GS1Composite.Type != GrapeCity.QuaveRen.BarCodes.GS1CompositeType.None)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:GS1CompositeOptions.Type", Expr.FromString(srBarcode.GS1Composite.Type.ToString())));
			}
			if (!string.IsNullOrEmpty(srBarcode.GS1Composite.Value))
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:GS1CompositeOptions.Value", Expr.FromString(srBarcode.GS1Composite.Value)));
			}

			// MaxiCode Mode4 and a stacked row count of 2 are treated as defaults and not written.
			if (srBarcode.MaxiCode.Mode != GrapeCity.QuaveRen.BarCodes.MaxiCodeMode.Mode4)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:MaxiCodeOptions.Mode", Expr.FromString(srBarcode.MaxiCode.Mode.ToString())));
			}
			if (srBarcode.RssExpandedStacked.RowCount != 2)
			{
				report.CustomProperties.Add(new CustomPropertyDefinition(
					@"dd:RssExpandedStacked.RowCount", Expr.FromString(srBarcode.RssExpandedStacked.RowCount.ToString())));
			}
			return report;
		}
	}
}
