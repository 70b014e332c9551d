/*
 * Runs PDF content-stream operators by pulling each operator and its operands from a
 * ContentStreamParser and dispatching them through a static table of handlers keyed by operator
 * name. Each handler checks and pops operands off the end of the parser's operand list and
 * converts them into floats, ints, names, strings, arrays, matrices or dictionaries. It then calls
 * a protected virtual hook that does nothing here, so a derived processor reacts only to the
 * operators it overrides. A handler returning false ends the loop, and errorMode decides whether
 * bad operands and exceptions are logged and skipped, stop processing, or are thrown.
 * Marked-content operators keep a stack that tracks optional-content layer visibility from the
 * page resources and the view state.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Layers;

namespace GrapeCity.Documents.OpenType
{
	/// <summary>
	/// Abstract base for content-stream consumers: a subclass supplies the parser, resources and
	/// view state through the constructor, calls ProcessContentStream, and overrides only the hooks
	/// it needs.
	/// </summary>
	internal abstract class ContentStreamProcessor
	{
		/// <summary>
		/// Empty base type for entries; LayerVisibility derives from it.
		/// </summary>
		internal class ContentEntry { }

		/// <summary>
		/// Pairs an optional-content layer with whether it was judged visible; both fields are set
		/// once in the constructor and are readonly.
		/// </summary>
		internal class LayerVisibility : ContentEntry
		{
			public readonly OptionalContentIdentifier Layer;

			public readonly bool Visible;

			public LayerVisibility(OptionalContentIdentifier layer, bool visible)
			{
				this.Layer = layer;
				this.Visible = visible;
			}
		}

		/// <summary>
		/// Handler signature for the table: true lets ProcessContentStream go on to the next
		/// operator, false makes it break out of its loop and stop processing the stream.
		/// </summary>
		internal delegate bool OperatorHandler(ContentStreamProcessor processor);

		/// <summary>
		/// Maps operator names to handlers and is shared by every instance. Lookup uses exact,
		/// case-sensitive string keys, so "f" and "F" are separate entries (both end in Fill).
		/// Operands sit in stream order, so handlers pop them last-first: for "10 20 m" the first
		/// PopFloat yields y = 20 and the second yields x = 10.
		/// </summary>
		internal static readonly Dictionary<string, OperatorHandler> OperatorTable = new Dictionary<string, OperatorHandler>
		{
			{
				"q",
				(ContentStreamProcessor processor) =>
				{
					// "q" and "Q" take no operands and never fail here; pairing saves with
					// restores is left to the overrides.
					processor.SaveState();
					return true;
				}
			},
			{
				"Q",
				(ContentStreamProcessor processor) =>
				{
					processor.RestoreState();
					return true;
				}
			},
			{
				"cm",
				(ContentStreamProcessor processor) =>
				{
					// Only checks for at least six operands; any extra leading operands stay in
					// the list untouched, because popping works from the end.
					if (!processor.EnsureOperandCount(6))
					{
						return false;
					}
					Matrix3x2 matrix;
					// PopMatrix reads "a b c d e f cm" into Matrix3x2(a, b, c, d, e, f); for "1 0
					// 0 1 50 100 cm" the result is a translation with M31 = 50 and M32 = 100.
					if (processor.PopMatrix(out matrix))
					{
						processor.ConcatenateMatrix(matrix);
						return true;
					}
					// ReportOperandError returns false outside Throw mode, so a wrongly typed
					// operand ends the stream here rather than skipping just this operator.
					return processor.ReportOperandError();
				}
			},
			{
				"w",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					float lineWidth;
					if (processor.PopFloat(out lineWidth))
					{
						processor.SetLineWidth(lineWidth);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"J",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					int lineCap;
					if (processor.PopInt(out lineCap))
					{
						processor.SetLineCap(lineCap);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"j",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					int lineJoin;
					if (processor.PopInt(out lineJoin))
					{
						processor.SetLineJoin(lineJoin);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"M",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					float miterLimit;
					if (processor.PopFloat(out miterLimit))
					{
						processor.SetMiterLimit(miterLimit);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"d",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(2))
					{
						return false;
					}
					float phase;
					float[] dashArray;
					// For "[3 2] 0 d" the phase 0 is popped first and the array second; the array
					// goes through AsFloatArray, and a null result counts as failure.
					if (processor.PopFloat(out phase) && processor.PopFloatArray(out dashArray))
					{
						processor.SetDashPattern(phase, dashArray);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"ri",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					RenderingIntent renderingIntent;
					// PopEnum parses the name's text with Enum.TryParse, so only names that match
					// a RenderingIntent member succeed.
					if (processor.PopEnum<RenderingIntent>(out renderingIntent))
					{
						processor.SetRenderingIntent(renderingIntent);
						return true;
					}
					// Unlike the other operators, an unrecognized intent is logged as critical and
					// processing continues with true in every error mode, without
					// SetRenderingIntent being called.
					EldeRaDocument.ParserLog?.AddItem(new LogEntryContentStreamProcessor(LogEntrySeverity.Critical, Strings.ParserInvalidOperands));
					return true;
				}
			},
			{
				"i",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					float flatness;
					if (processor.PopFloat(out flatness))
					{
						processor.SetFlatness(flatness);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"gs",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					PdfName stateName;
					if (processor.PopName(out stateName))
					{
						processor.SetGraphicsState(stateName);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"m",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(2))
					{
						return false;
					}
					float x;
					float y;
					// The && chain stops at the first failed pop, and operands already popped are
					// not put back.
					if (processor.PopFloat(out y) && processor.PopFloat(out x))
					{
						processor.MoveTo(x, y);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"l",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(2))
					{
						return false;
					}
					float x;
					float y;
					if (processor.PopFloat(out y) && processor.PopFloat(out x))
					{
						processor.LineTo(x, y);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"c",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(6))
					{
						return false;
					}
					float x1;
					float y1;
					float x2;
					float y2;
					float x3;
					float y3;
					// For "x1 y1 x2 y2 x3 y3 c" the six pops run from y3 back to x1; "v" and "y"
					// below follow the same pattern with four operands, leaving out the first or
					// the second control point respectively.
					if (processor.PopFloat(out y3) && processor.PopFloat(out x3) && processor.PopFloat(out y2) && processor.PopFloat(out x2) && processor.PopFloat(out y1) && processor.PopFloat(out x1))
					{
						processor.CurveTo(x1, y1, x2, y2, x3, y3);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"v",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(4))
					{
						return false;
					}
					float x2;
					float y2;
					float x3;
					float y3;
					if (processor.PopFloat(out y3) && processor.PopFloat(out x3) && processor.PopFloat(out y2) && processor.PopFloat(out x2))
					{
						processor.CurveToV(x2, y2, x3, y3);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"y",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(4))
					{
						return false;
					}
					float x1;
					float y1;
					float x3;
					float y3;
					if (processor.PopFloat(out y3) && processor.PopFloat(out x3) && processor.PopFloat(out y1) && processor.PopFloat(out x1))
					{
						processor.CurveToY(x1, y1, x3, y3);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"h",
				(ContentStreamProcessor processor) =>
				{
					processor.ClosePath();
					return true;
				}
			},
			{
				"re",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(4))
					{
						return false;
					}
					float height;
					float width;
					float y;
					float x;
					// For "x y width height re", height is popped first and x last.
					if (processor.PopFloat(out height) && processor.PopFloat(out width) && processor.PopFloat(out y) && processor.PopFloat(out x))
					{
						processor.AppendRectangle(x, y, width, height);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"S",
				(ContentStreamProcessor processor) =>
				{
					processor.Stroke();
					return true;
				}
			},
			{
				"s",
				(ContentStreamProcessor processor) =>
				{
					processor.CloseAndStroke();
					return true;
				}
			},
			{
				"f",
				(ContentStreamProcessor processor) =>
				{
					processor.Fill();
					return true;
				}
			},
			{
				"F",
				(ContentStreamProcessor processor) =>
				{
					// "F" is routed to the same Fill hook as "f".
					processor.Fill();
					return true;
				}
			},
			{
				"f*",
				(ContentStreamProcessor processor) =>
				{
					processor.FillEvenOdd();
					return true;
				}
			},
			{
				"B",
				(ContentStreamProcessor processor) =>
				{
					processor.FillAndStroke();
					return true;
				}
			},
			{
				"B*",
				(ContentStreamProcessor processor) =>
				{
					processor.FillEvenOddAndStroke();
					return true;
				}
			},
			{
				"b",
				(ContentStreamProcessor processor) =>
				{
					processor.CloseFillAndStroke();
					return true;
				}
			},
			{
				"b*",
				(ContentStreamProcessor processor) =>
				{
					processor.CloseFillAndStrokeEvenOdd();
					return true;
				}
			},
			{
				"n",
				(ContentStreamProcessor processor) =>
				{
					processor.EndPath();
					return true;
				}
			},
			{
				"W",
				(ContentStreamProcessor processor) =>
				{
					processor.Clip();
					return true;
				}
			},
			{
				"W*",
				(ContentStreamProcessor processor) =>
				{
					processor.ClipEvenOdd();
					return true;
				}
			},
			{
				"BT",
				(ContentStreamProcessor processor) =>
				{
					processor.BeginText();
					return true;
				}
			},
			{
				"ET",
				(ContentStreamProcessor processor) =>
				{
					processor.EndText();
					return true;
				}
			},
			{
				"Tc",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					float charSpacing;
					if (processor.PopFloat(out charSpacing))
					{
						processor.SetCharSpacing(charSpacing);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"Tw",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					float wordSpacing;
					if (processor.PopFloat(out wordSpacing))
					{
						processor.SetWordSpacing(wordSpacing);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"Tz",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					float scaling;
					if (processor.PopFloat(out scaling))
					{
						processor.SetHorizontalScaling(scaling);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"TL",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					float leading;
					if (processor.PopFloat(out leading))
					{
						processor.SetTextLeading(leading);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"Tf",
				(ContentStreamProcessor processor) =>
				{
					// Tf runs without EnsureOperandCount, so missing or wrongly typed operands
					// only produce a warning, and both pops are tried whatever the first one
					// returned. For "/F1 Tf" the size pop consumes /F1 and fails as not a number,
					// then the name pop finds an empty list.
					float fontSize;
					PdfName fontName;
					bool sizeRead = processor.PopFloat(out fontSize);
					bool nameRead = processor.PopName(out fontName);
					if (!sizeRead || !nameRead)
					{
						EldeRaDocument.ParserLog?.AddItem(new LogEntryContentStreamProcessor(LogEntrySeverity.Warning, "Invalid arguments specified for [Tf] operator."));
					}
					// SetFont is called even after a failed read, in which case fontName may be
					// null and fontSize 0.
					processor.SetFont(fontName, fontSize);
					return true;
				}
			},
			{
				"Tr",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					int renderingMode;
					if (processor.PopInt(out renderingMode))
					{
						processor.SetTextRenderingMode(renderingMode);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"Ts",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					float rise;
					if (processor.PopFloat(out rise))
					{
						processor.SetTextRise(rise);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"Td",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(2))
					{
						return false;
					}
					float ty;
					float tx;
					// For "tx ty Td" (and TD below) ty is popped before tx.
					if (processor.PopFloat(out ty) && processor.PopFloat(out tx))
					{
						processor.MoveTextPosition(tx, ty);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"TD",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(2))
					{
						return false;
					}
					float ty;
					float tx;
					if (processor.PopFloat(out ty) && processor.PopFloat(out tx))
					{
						processor.MoveTextPositionAndSetLeading(tx, ty);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"Tm",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(6))
					{
						return false;
					}
					Matrix3x2 textMatrix;
					if (processor.PopMatrix(out textMatrix))
					{
						// Uses the same six-number layout as cm, but the matrix is passed to
						// SetTextMatrix rather than ConcatenateMatrix.
						processor.SetTextMatrix(textMatrix);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"T*",
				(ContentStreamProcessor processor) =>
				{
					processor.NextLine();
					return true;
				}
			},
			{
				"Tj",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					PdfString text;
					if (processor.PopString(out text))
					{
						processor.ShowText(text);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"'",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					PdfString text;
					if (processor.PopString(out text))
					{
						processor.ShowTextOnNextLine(text);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"\"",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(3))
					{
						return false;
					}
					PdfString text;
					float charSpacing;
					float wordSpacing;
					// For "aw ac (text) \"" the string is popped first, then ac as charSpacing,
					// then aw as wordSpacing; ShowTextWithSpacing takes them back in stream order.
					if (processor.PopString(out text) && processor.PopFloat(out charSpacing) && processor.PopFloat(out wordSpacing))
					{
						processor.ShowTextWithSpacing(wordSpacing, charSpacing, text);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"TJ",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					PdfArray textArray;
					// TJ takes the whole array as one operand; its mixed strings and numbers reach
					// ShowTextArray without conversion.
					if (processor.PopArray(out textArray))
					{
						processor.ShowTextArray(textArray);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"CS",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					PdfName colorSpaceName;
					if (processor.PopName(out colorSpaceName))
					{
						processor.SetStrokeColorSpace(colorSpaceName);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"cs",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					PdfName colorSpaceName;
					if (processor.PopName(out colorSpaceName))
					{
						processor.SetFillColorSpace(colorSpaceName);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"SC",
				(ContentStreamProcessor processor) =>
				{
					// Color operators take a variable number of operands, so their handlers skip
					// EnsureOperandCount and return the hook's result directly; the hook must pop
					// its own operands, and returning false ends the stream.
					return processor.SetStrokeColor();
				}
			},
			{
				"SCN",
				(ContentStreamProcessor processor) =>
				{
					return processor.SetStrokeColorN();
				}
			},
			{
				"sc",
				(ContentStreamProcessor processor) =>
				{
					return processor.SetFillColor();
				}
			},
			{
				"scn",
				(ContentStreamProcessor processor) =>
				{
					return processor.SetFillColorN();
				}
			},
			{
				"G",
				(ContentStreamProcessor processor) =>
				{
					return processor.SetStrokeGray();
				}
			},
			{
				"g",
				(ContentStreamProcessor processor) =>
				{
					return processor.SetFillGray();
				}
			},
			{
				"RG",
				(ContentStreamProcessor processor) =>
				{
					return processor.SetStrokeRgb();
				}
			},
			{
				"rg",
				(ContentStreamProcessor processor) =>
				{
					return processor.SetFillRgb();
				}
			},
			{
				"K",
				(ContentStreamProcessor processor) =>
				{
					return processor.SetStrokeCmyk();
				}
			},
			{
				"k",
				(ContentStreamProcessor processor) =>
				{
					return processor.SetFillCmyk();
				}
			},
			{
				"d0",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(2))
					{
						return false;
					}
					float wy;
					float wx;
					// d0 is "wx wy d0" and d1 is "wx wy llx lly urx ury d1"; both are popped in
					// reverse, last operand first.
					if (processor.PopFloat(out wy) && processor.PopFloat(out wx))
					{
						processor.SetGlyphWidth(wx, wy);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"d1",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(6))
					{
						return false;
					}
					float ury;
					float urx;
					float lly;
					float llx;
					float wy;
					float wx;
					if (processor.PopFloat(out ury) && processor.PopFloat(out urx) && processor.PopFloat(out lly) && processor.PopFloat(out llx) && processor.PopFloat(out wy) && processor.PopFloat(out wx))
					{
						processor.SetGlyphWidthAndBoundingBox(wx, wy, llx, lly, urx, ury);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"sh",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					PdfName shadingName;
					if (processor.PopName(out shadingName))
					{
						processor.PaintShading(shadingName);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"BI",
				(ContentStreamProcessor processor) =>
				{
					// Dispatching BI or ID throws. ProcessContentStream treats that like any
					// handler exception: it is wrapped and rethrown in Throw mode, ends processing
					// in Stop mode, and is otherwise skipped.
					throw new InvalidOperationException();
				}
			},
			{
				"ID",
				(ContentStreamProcessor processor) =>
				{
					throw new InvalidOperationException();
				}
			},
			{
				"EI",
				(ContentStreamProcessor processor) =>
				{
					// When the parser is not set to parse inline images, EI is accepted without
					// touching its operands.
					if (!processor.parser.ParseInlineImages)
					{
						return true;
					}
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					PdfInlineImage inlineImage;
					// PopInlineImage also succeeds for a null operand, leaving inlineImage null,
					// so DrawInlineImage can receive null.
					if (processor.PopInlineImage(out inlineImage))
					{
						processor.DrawInlineImage(inlineImage);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"Do",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					PdfName xObjectName;
					if (processor.PopName(out xObjectName))
					{
						processor.DrawXObject(xObjectName);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"MP",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					PdfName tag;
					if (processor.PopName(out tag))
					{
						processor.MarkPoint(tag);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"DP",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(2))
					{
						return false;
					}
					PdfName tag;
					PdfName propertiesName;
					PdfDict properties;
					// Same operand layout as BDC: the properties dictionary or name is popped
					// first and the tag second, and on success exactly one of properties and
					// propertiesName is non-null.
					if (processor.PopDictAndName(out properties, out propertiesName) && processor.PopName(out tag))
					{
						processor.MarkPointWithProperties(tag, properties, propertiesName);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"BMC",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(1))
					{
						return false;
					}
					PdfName tag;
					if (processor.PopName(out tag))
					{
						processor.BeginMarkedContent(tag);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"BDC",
				(ContentStreamProcessor processor) =>
				{
					if (!processor.EnsureOperandCount(2))
					{
						return false;
					}
					PdfName tag;
					PdfName propertiesName;
					PdfDict properties;
					// For "/OC /L1 BDC", L1 is popped first as propertiesName and /OC second as
					// tag; with an inline dictionary operand, properties is set and propertiesName
					// stays null.
					if (processor.PopDictAndName(out properties, out propertiesName) && processor.PopName(out tag))
					{
						processor.BeginMarkedContentWithProperties(tag, properties, propertiesName);
						return true;
					}
					return processor.ReportOperandError();
				}
			},
			{
				"EMC",
				(ContentStreamProcessor processor) =>
				{
					// EMC pops one entry off the marked-content stack; the base BMC and BDC hooks
					// each push one, so balanced pairs leave the stack as it was.
					processor.EndMarkedContent();
					return true;
				}
			},
			{
				"BX",
				(ContentStreamProcessor processor) =>
				{
					// BX and EX only call hooks that do nothing; operators inside such a section
					// are looked up like any other.
					processor.BeginCompatibility();
					return true;
				}
			},
			{
				"EX",
				(ContentStreamProcessor processor) =>
				{
					processor.EndCompatibility();
					return true;
				}
			}
		};

		/// <summary>
		/// Source of operators and operands; handlers pop straight from parser.Operands, so that
		/// list changes during dispatch.
		/// </summary>
		protected ContentStreamParser parser;

		/// <summary>
		/// In Throw mode, operand failures and handler exceptions become exceptions. In Stop mode,
		/// handler exceptions end the loop. Any other mode steps past handler exceptions. Outside
		/// Throw mode, operand failures return false and end the loop.
		/// </summary>
		protected ErrorMode errorMode;

		/// <summary>
		/// Read by BeginMarkedContentWithProperties to decide layer visibility; when null, every
		/// optional-content layer counts as visible.
		/// </summary>
		protected ViewState viewState;

		/// <summary>
		/// Resolves BDC property names to OptionalContentIdentifier; when null, every BDC pushes a
		/// plain marker.
		/// </summary>
		protected PageResources resources;

		/// <summary>
		/// Stack of marked-content scopes; its currentScope drives IsVisible.
		/// </summary>
		protected readonly MarkedContentStack contentState = new MarkedContentStack();

		/// <summary>
		/// Index of the current operator for error reports: ProcessContentStream pushes a level on
		/// entry, increments it after each operator and pops it on exit.
		/// </summary>
		protected PdfOperatorPosition operatorPosition = PdfOperatorPosition.Empty;

		/// <summary>
		/// The document comes from the parser and is not stored here.
		/// </summary>
		public EldeRaDocument Document
		{
			get
			{
				return parser.Document;
			}
		}

		/// <summary>
		/// Stores the collaborators as given; resources and viewState may be null, which
		/// BeginMarkedContentWithProperties handles.
		/// </summary>
		public ContentStreamProcessor(ContentStreamParser parser, ErrorMode errorMode, PageResources resources, ViewState viewState)
		{
			this.parser = parser;
			this.errorMode = errorMode;
			this.resources = resources;
			this.viewState = viewState;
		}

		/// <summary>
		/// Returns true when the parser holds at least count operands. Otherwise it logs a critical
		/// entry naming the expected and actual counts and returns false, or throws in Throw mode.
		/// Handlers pass the false straight back, which ends the stream.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		protected bool EnsureOperandCount(int count)
		{
			if (parser.Operands.Count >= count)
			{
				return true;
			}
			if (errorMode != ErrorMode.Throw)
			{
				EldeRaDocument.ParserLog?.AddItem(new LogEntryContentStreamProcessor(LogEntrySeverity.Critical, string.Format(Strings.ParserInvalidOperandCount, count, parser.Operands.Count)));
				return false;
			}
			throw new PdfContentStreamProcessorException(string.Format(Strings.ParserInvalidOperandCount, count, parser.Operands.Count));
		}

		/// <summary>
		/// Reports whether content is currently visible: the innermost marked-content scope
		/// decides, and outside any scope everything is visible.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		protected bool IsVisible()
		{
			if (contentState.currentScope != null)
			{
				return contentState.currentScope.IsVisible;
			}
			return true;
		}

		/// <summary>
		/// Shared failure path for wrongly typed operands. Outside Throw mode it logs and returns
		/// false, which handlers return to end processing. In Throw mode the exception reaches
		/// ProcessContentStream's handler catch and is wrapped there as a PdfOperatorException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		protected bool ReportOperandError()
		{
			if (errorMode != ErrorMode.Throw)
			{
				EldeRaDocument.ParserLog?.AddItem(new LogEntryContentStreamProcessor(LogEntrySeverity.Critical, Strings.ParserInvalidOperands));
				return false;
			}
			throw new PdfContentStreamProcessorException(Strings.ParserInvalidOperands);
		}

		/// <summary>
		/// Drives the parser to the end, calling the table handler for each operator. The branch is
		/// chosen once, from whether ParserLog is set on entry. The logged branch also records each
		/// operator as an operation, warns about unknown operators and logs handler exceptions
		/// before applying errorMode.
		/// </summary>
		protected void ProcessContentStream()
		{
			operatorPosition.Push();
			if (EldeRaDocument.ParserLog == null)
			{
				while (true)
				{
					int operandCount;
					try
					{
						// MoveNext returning false is the normal end of the stream; if it throws,
						// processing ends outside Throw mode rather than skipping ahead.
						if (!parser.MoveNext())
						{
							break;
						}
					}
					catch (Exception ex)
					{
						if (errorMode == ErrorMode.Throw)
						{
							throw new PdfContentStreamProcessorException(Strings.ParserContentStreamEnumerateError, ex);
						}
						break;
					}
					// The count is captured before the handler pops operands, so error reports
					// show how many operands the operator arrived with.
					operandCount = parser.Operands.Count;
					try
					{
						// On this path unknown operators are passed over silently; only a known
						// handler returning false stops the loop.
						if (OperatorTable.TryGetValue(parser.OperatorName, out var handler) && !handler(this))
						{
							break;
						}
					}
					catch (System.Runtime.InteropServices.COMException innerException)
					{
						// COM exceptions are always wrapped with operator details and rethrown,
						// whatever errorMode says.
						OperatorInfo operatorInfo = new OperatorInfo(parser.OperatorName, operatorPosition.Clone(), operandCount);
						throw new PdfOperatorException(operatorInfo, innerException);
					}
					catch (Exception innerException2)
					{
						// Stop ends the loop and Throw wraps with operator details; any other mode
						// drops the exception and moves on to the next operator.
						if (errorMode == ErrorMode.Stop)
						{
							break;
						}
						if (errorMode == ErrorMode.Throw)
						{
							OperatorInfo operatorInfo2 = new OperatorInfo(parser.OperatorName, operatorPosition.Clone(), operandCount);
							throw new PdfOperatorException(operatorInfo2, innerException2);
						}
					}
					// Skipped when the loop breaks, so the position is not advanced past the
					// operator that stopped processing.
					operatorPosition.Inc();
				}
			}
			else
			{
				while (true)
				{
					int count;
					try
					{
						if (!parser.MoveNext())
						{
							break;
						}
					}
					catch (Exception exception)
					{
						EldeRaDocument.ParserLog.AddItem(new LogEntryContentStreamEnumerateException(exception));
						if (errorMode == ErrorMode.Throw)
						{
							throw new PdfContentStreamProcessorException(Strings.ParserContentStreamEnumerateError, exception);
						}
						break;
					}
					count = parser.Operands.Count;
					// Each operator is wrapped in a BeginOperation/EndOperation pair; the finally
					// block closes it even when break leaves the loop from inside the try.
					EldeRaDocument.ParserLog.BeginOperation(new OperationProcessOperator(parser.OperatorName, operatorPosition.Clone(), parser.Operands.Count));
					try
					{
						if (OperatorTable.TryGetValue(parser.OperatorName, out var handler2))
						{
							if (!handler2(this))
							{
								break;
							}
						}
						else
						{
							// Unlike the unlogged path, an unknown operator produces a warning
							// here.
							EldeRaDocument.ParserLog.AddItem(new LogEntryContentStreamProcessor(LogEntrySeverity.Warning, Strings.ParserUnknownOperator));
						}
					}
					catch (System.Runtime.InteropServices.COMException innerException3)
					{
						OperatorInfo operatorInfo3 = new OperatorInfo(parser.OperatorName, operatorPosition.Clone(), count);
						throw new PdfOperatorException(operatorInfo3, innerException3);
					}
					catch (Exception ex2)
					{
						OperatorInfo operatorInfo4 = new OperatorInfo(parser.OperatorName, operatorPosition.Clone(), count);
						// Handler exceptions are logged as critical in every mode before errorMode
						// decides whether to stop, throw or continue.
						EldeRaDocument.ParserLog.AddItem(new LogEntryOperatorException(LogEntrySeverity.Critical, operatorInfo4, ex2));
						if (errorMode == ErrorMode.Stop)
						{
							break;
						}
						if (errorMode == ErrorMode.Throw)
						{
							throw new PdfOperatorException(operatorInfo4, ex2);
						}
					}
					finally
					{
						EldeRaDocument.ParserLog.EndOperation();
					}
					operatorPosition.Inc();
				}
			}
			// Undoes the Push at the start; both loops reach it after a break.
			operatorPosition.Pop();
		}

		/// <summary>
		/// Removes and returns the last operand; on an empty list it logs a warning and returns
		/// false with a null operand. Every typed Pop method goes through here, so an operand is
		/// consumed even when its type later turns out wrong.
		/// </summary>
		protected bool PopOperand(out IPdfObject operand)
		{
			IList<IPdfObject> list = parser.Operands;
			if (list.Count <= 0)
			{
				operand = null;
				EldeRaDocument.ParserLog?.AddItem(new LogEntryContentStreamProcessor(LogEntrySeverity.Warning, Strings.ParserInvalidOperandCount2));
				return false;
			}
			operand = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			return true;
		}

		protected bool PopFloat(out float value)
		{
			value = 0f;
			if (!PopOperand(out var operand))
			{
				return false;
			}
			if (operand is PdfNumber pdfNumber)
			{
				value = IPdfNumberExt.AsFloat(pdfNumber);
				return true;
			}
			// On failure value stays 0, and the operand has already been removed.
			EldeRaDocument.ParserLog?.AddItem(LogEntryInvalidPdfObject.CantConvert(operand, typeof(float)));
			return false;
		}

		protected bool PopInt(out int value)
		{
			value = 0;
			if (!PopOperand(out var operand))
			{
				return false;
			}
			if (operand is PdfNumber pdfNumber)
			{
				// Any PdfNumber qualifies; the integer conversion is left to AsInt.
				value = IPdfNumberExt.AsInt(pdfNumber);
				return true;
			}
			EldeRaDocument.ParserLog?.AddItem(LogEntryInvalidPdfObject.CantConvert(operand, typeof(int)));
			return false;
		}

		protected bool PopMatrix(out Matrix3x2 matrix)
		{
			// Identity is left in matrix when any pop fails, but operands popped before the
			// failure are gone.
			matrix = Matrix3x2.Identity;
			// Pops f, e, d, c, b, a in that order, filling M32 back to M11.
			if (PopFloat(out float m32) && PopFloat(out float m31) && PopFloat(out float m22) && PopFloat(out float m21) && PopFloat(out float m12) && PopFloat(out float m11))
			{
				matrix = new Matrix3x2(m11, m12, m21, m22, m31, m32);
				return true;
			}
			return false;
		}

		protected bool PopName(out PdfName name)
		{
			name = null;
			if (!PopOperand(out var operand))
			{
				return false;
			}
			// Only a PdfName operand succeeds; anything else is logged as unconvertible and stays
			// consumed.
			name = (operand as PdfName);
			if (name != null)
			{
				return true;
			}
			EldeRaDocument.ParserLog?.AddItem(LogEntryInvalidPdfObject.CantConvert(operand, typeof(PdfName)));
			return false;
		}

		protected bool PopArray(out PdfArray array)
		{
			array = null;
			if (!PopOperand(out var operand))
			{
				return false;
			}
			array = (operand as PdfArray);
			if (array != null)
			{
				return true;
			}
			EldeRaDocument.ParserLog?.AddItem(LogEntryInvalidPdfObject.CantConvert(operand, typeof(PdfArray)));
			return false;
		}

		protected bool PopInlineImage(out PdfInlineImage image)
		{
			image = null;
			if (!PopOperand(out var operand))
			{
				return false;
			}
			// A null operand is accepted and yields a null image with true.
			if (operand == null)
			{
				return true;
			}
			image = (operand as PdfInlineImage);
			if (image != null)
			{
				return true;
			}
			EldeRaDocument.ParserLog?.AddItem(LogEntryInvalidPdfObject.CantConvert(operand, typeof(PdfInlineImage)));
			return false;
		}

		/// <summary>
		/// Accepts either a dictionary or a name; on success exactly one of dict and name is
		/// non-null.
		/// </summary>
		protected bool PopDictAndName(out PdfDict dict, out PdfName name)
		{
			dict = null;
			name = null;
			if (!PopOperand(out var operand))
			{
				return false;
			}
			dict = (operand as PdfDict);
			if (dict != null)
			{
				return true;
			}
			if (operand is PdfName pdfName)
			{
				name = pdfName;
				return true;
			}
			EldeRaDocument.ParserLog?.AddItem(LogEntryInvalidPdfObject.CantConvert(operand, "PDF dictionary or PDF name."));
			return false;
		}

		protected bool PopFloatArray(out float[] values)
		{
			values = null;
			if (!PopArray(out var array))
			{
				return false;
			}
			values = IPdfArrayExt.AsFloatArray(array);
			// A null result from AsFloatArray is reported as failure; the array operand is
			// consumed either way.
			return values != null;
		}

		protected bool PopEnum<T>(out T value) where T : struct
		{
			value = default(T);
			if (!PopName(out var name))
			{
				return false;
			}
			// The name's text must match a member of T; failure is logged and value is left at its
			// default.
			if (Enum.TryParse<T>(IPdfNameExt.AsString(name), out value))
			{
				return true;
			}
			EldeRaDocument.ParserLog?.AddItem(LogEntryInvalidPdfObject.CantConvert(name, typeof(T)));
			return false;
		}

		protected bool PopString(out PdfString text)
		{
			text = null;
			if (!PopOperand(out var operand))
			{
				return false;
			}
			text = (operand as PdfString);
			if (text != null)
			{
				return true;
			}
			EldeRaDocument.ParserLog?.AddItem(LogEntryInvalidPdfObject.CantConvert(operand, typeof(PdfString)));
			return false;
		}

		/// <summary>
		/// Hooks from here on do nothing in this class. The table calls them after operands have
		/// been checked and converted, so overrides receive typed values and need not touch
		/// parser.Operands.
		/// </summary>
		protected virtual void SaveState()
		{
		}

		protected virtual void RestoreState()
		{
		}

		protected virtual void ConcatenateMatrix(Matrix3x2 matrix)
		{
		}

		protected virtual void SetLineWidth(float width)
		{
		}

		protected virtual void SetLineCap(int lineCap)
		{
		}

		protected virtual void SetLineJoin(int lineJoin)
		{
		}

		protected virtual void SetMiterLimit(float miterLimit)
		{
		}

		protected virtual void SetDashPattern(float phase, float[] dashArray)
		{
		}

		protected virtual void SetRenderingIntent(RenderingIntent intent)
		{
		}

		protected virtual void SetFlatness(float flatness)
		{
		}

		protected virtual void SetGraphicsState(PdfName stateName)
		{
		}

		protected virtual void MoveTo(float x, float y)
		{
		}

		protected virtual void LineTo(float x, float y)
		{
		}

		protected virtual void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3)
		{
		}

		protected virtual void CurveToV(float x2, float y2, float x3, float y3)
		{
		}

		protected virtual void CurveToY(float x1, float y1, float x3, float y3)
		{
		}

		protected virtual void ClosePath()
		{
		}

		protected virtual void AppendRectangle(float x, float y, float width, float height)
		{
		}

		protected virtual void Stroke()
		{
		}

		protected virtual void CloseAndStroke()
		{
		}

		protected virtual void Fill()
		{
		}

		protected virtual void FillEvenOdd()
		{
		}

		protected virtual void FillAndStroke()
		{
		}

		protected virtual void FillEvenOddAndStroke()
		{
		}

		protected virtual void CloseFillAndStroke()
		{
		}

		protected virtual void CloseFillAndStrokeEvenOdd()
		{
		}

		protected virtual void EndPath()
		{
		}

		protected virtual void Clip()
		{
		}

		protected virtual void ClipEvenOdd()
		{
		}

		protected virtual void BeginText()
		{
		}

		protected virtual void EndText()
		{
		}

		protected virtual void SetCharSpacing(float charSpacing)
		{
		}

		protected virtual void SetWordSpacing(float wordSpacing)
		{
		}

		protected virtual void SetHorizontalScaling(float scaling)
		{
		}

		protected virtual void SetTextLeading(float leading)
		{
		}

		/// <summary>
		/// fontName may be null and fontSize 0 when the Tf operands were missing or of the wrong
		/// type.
		/// </summary>
		protected virtual void SetFont(PdfName fontName, float fontSize)
		{
		}

		protected virtual void SetTextRenderingMode(int renderingMode)
		{
		}

		protected virtual void SetTextRise(float rise)
		{
		}

		protected virtual void MoveTextPosition(float tx, float ty)
		{
		}

		protected virtual void MoveTextPositionAndSetLeading(float tx, float ty)
		{
		}

		protected virtual void SetTextMatrix(Matrix3x2 matrix)
		{
		}

		protected virtual void NextLine()
		{
		}

		protected virtual void ShowText(PdfString text)
		{
		}

		protected virtual void ShowTextOnNextLine(PdfString text)
		{
		}

		/// <summary>
		/// Arguments arrive as word spacing, char spacing, text, matching their order in the
		/// stream.
		/// </summary>
		protected virtual void ShowTextWithSpacing(float wordSpacing, float charSpacing, PdfString text)
		{
		}

		protected virtual void ShowTextArray(PdfArray textArray)
		{
		}

		protected virtual void SetStrokeColorSpace(PdfName colorSpaceName)
		{
		}

		protected virtual void SetFillColorSpace(PdfName colorSpaceName)
		{
		}

		/// <summary>
		/// Unlike the void hooks, the color hooks are called without any operand check, and their
		/// result becomes the handler's result. They must pop their own operands from
		/// parser.Operands, and returning false ends processing. The base versions consume nothing.
		/// </summary>
		protected virtual bool SetStrokeColor()
		{
			return true;
		}

		protected virtual bool SetFillColor()
		{
			return true;
		}

		protected virtual bool SetStrokeColorN()
		{
			return true;
		}

		protected virtual bool SetFillColorN()
		{
			return true;
		}

		protected virtual bool SetStrokeGray()
		{
			return true;
		}

		protected virtual bool SetFillGray()
		{
			return true;
		}

		protected virtual bool SetStrokeRgb()
		{
			return true;
		}

		protected virtual bool SetFillRgb()
		{
			return true;
		}

		protected virtual bool SetStrokeCmyk()
		{
			return true;
		}

		protected virtual bool SetFillCmyk()
		{
			return true;
		}

		protected virtual void SetGlyphWidth(float wx, float wy)
		{
		}

		protected virtual void SetGlyphWidthAndBoundingBox(float wx, float wy, float llx, float lly, float urx, float ury)
		{
		}

		/// <summary>
		/// May receive null when the EI operand was null.
		/// </summary>
		protected virtual void DrawInlineImage(PdfInlineImage image)
		{
		}

		protected virtual void PaintShading(PdfName shadingName)
		{
		}

		protected virtual void DrawXObject(PdfName xObjectName)
		{
		}

		protected virtual void MarkPoint(PdfName tag)
		{
		}

		/// <summary>
		/// Exactly one of properties and propertiesName is non-null, as PopDictAndName guarantees
		/// on success.
		/// </summary>
		protected virtual void MarkPointWithProperties(PdfName tag, IPdfDict properties, PdfName propertiesName)
		{
		}

		/// <summary>
		/// Pushes a plain marker so each BMC leaves one entry for EMC to pop.
		/// </summary>
		protected virtual void BeginMarkedContent(PdfName tag)
		{
			contentState.PushMarker();
		}

		protected virtual void BeginMarkedContentWithProperties(PdfName tag, IPdfDict properties, PdfName propertiesName)
		{
			// Only a BDC tagged OC, whose named property resolves in resources to an
			// OptionalContentIdentifier, opens a layer scope. An inline properties dictionary
			// leaves propertiesName null, so it always takes the marker branch.
			if (tag == PdfName.Std.OC && !PdfName.IsNullOrEmpty(propertiesName) && resources != null && resources.GetProperty(propertiesName) is OptionalContentIdentifier optionalContentIdentifier)
			{
				bool visible = true;
				if (viewState != null)
				{
					// Visibility comes from the view state when one was given; otherwise the layer
					// defaults to visible.
					visible = viewState.IsLayerActive(optionalContentIdentifier);
				}
				contentState.Push(optionalContentIdentifier, visible);
			}
			else
			{
				contentState.PushMarker();
			}
		}

		/// <summary>
		/// Pops one entry, pairing with the push made by either begin hook; overrides of those
		/// hooks must keep one push per begin.
		/// </summary>
		protected virtual void EndMarkedContent()
		{
			contentState.Pop();
		}

		protected virtual void BeginCompatibility()
		{
		}

		protected virtual void EndCompatibility()
		{
		}
	}
}
