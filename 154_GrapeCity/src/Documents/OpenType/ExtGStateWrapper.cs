/*
 * Wraps a PDF graphics-state parameter dictionary and turns its entries into typed values.
 * GetValues reads each known key into one ExtGStateValues snapshot and reuses that snapshot until
 * the dictionary reports a change. Absent keys leave the matching field null. Malformed dash and
 * Font arrays are written to the parser log instead of throwing. The StrokeAlpha, FillAlpha,
 * SoftMask and BlendMode properties skip the snapshot and read or write the dictionary directly.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
	internal class ExtGStateWrapper : PdfDictWrapper
	{
		private ExtGStateValues _values;

		/// <summary>
		/// A new dictionary gets Type /ExtGState, the type name a graphics-state parameter
		/// dictionary carries.
		/// </summary>
		internal ExtGStateWrapper()
			: this(new PdfDictObject())
		{
			m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.ExtGState);
		}

		internal ExtGStateWrapper(IPdfDict pdf)
			: base(pdf)
		{

		}

		internal static ExtGStateWrapper Create(EldeRaDocument document,
			IPdfDict pdf)
		{
			return new ExtGStateWrapper(pdf);
		}

		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mdd)
		{
			return new ExtGStateWrapper((IPdfDict)null);
		}

		/// <summary>
		/// A plain snapshot of parsed entries: each nullable field is null when its key is missing,
		/// and reference-typed fields hold the raw object or the resolved wrapper.
		/// </summary>
		public class ExtGStateValues
		{
			public float? LineWidth;

			public LineCapStyle? LineCap;

			public LineJoinStyle? LineJoin;

			public float? MiterLimit;

			public float[] DashArray;

			public float? DashPhase;

			public RenderingIntent? RenderingIntent;

			public bool? OverprintStroke;

			public bool? OverprintFill;

			public int? OverprintMode;

			public Font Font;

			public float? FontSize;

			public IPdfObject BlackGeneration;

			public IPdfObject BlackGeneration2;

			public IPdfObject UndercolorRemoval;

			public IPdfObject UndercolorRemoval2;

			public IPdfObject TransferFunction;

			public IPdfObject TransferFunction2;

			public float? Flatness;

			public float? Smoothness;

			public bool? StrokeAdjustment;

			public PdfBlendMode? BlendModeValue;

			public float? StrokeAlphaValue;

			public float? FillAlphaValue;

			public bool? AlphaIsShape;

			public bool? TextKnockout;

			public SoftMaskBase SoftMaskValue;
		}

		/// <summary>
		/// Parse required parameters
		/// </summary>
		public ExtGStateValues GetValues()
		{
			// Parsing runs again whenever the dictionary reports Changed or no snapshot exists
			// yet. Otherwise the earlier instance is returned, so every caller shares the same
			// object.
			if (m_PdfObject.Changed || _values == null)
			{
				_values = new ExtGStateValues();

				_values.LineWidth = m_PdfObject.GetFloat(PdfName.Std.LW);
				_values.LineCap = (LineCapStyle?)m_PdfObject.GetInt(PdfName.Std.LC);
				_values.LineJoin = (LineJoinStyle?)m_PdfObject.GetInt(PdfName.Std.LJ);
				_values.MiterLimit = m_PdfObject.GetFloat(PdfName.Std.ML);

				IPdfArray d;
				// D is parsed only when it is an array. A malformed one is logged by
				// TryParseDashPattern and leaves DashPhase null.
				if (m_PdfObject.TryGet(PdfName.Std.D, out d, true))
				{
					TryParseDashPattern(d, out _values.DashArray, out _values.DashPhase);
				}

				_values.RenderingIntent = (RenderingIntent?)m_PdfObject.GetEnum<RenderingIntent>(PdfName.Std.RI);
				_values.OverprintStroke = m_PdfObject.GetBool(PdfName.Std.OP);
				_values.OverprintFill = m_PdfObject.GetBool(PdfName.Std.op);
				_values.OverprintMode = m_PdfObject.GetInt(PdfName.Std.OPM);

				IPdfArray arr;
				if (m_PdfObject.TryGet(PdfName.Std.Font, out arr, true))
				{
					// Font must be exactly a reference followed by a size, e.g. [12 0 R 10] gives
					// the font from object 12 at size 10. Any other shape is logged and leaves
					// both Font and FontSize null.
					if (arr.Count() == 2 &&
						arr.TryGet(0, out IPdfRef fontRef, true) && arr.TryGetFloat(1, out float fontSize, true))
					{
						_values.Font = PdfResolveHelpers.ResolveWrapperInline<Font, IPdfDict>(null, fontRef, Font.CreateFromDict);
						_values.FontSize = fontSize;
					}
					else
					{
						EldeRaDocument.ParserLog?.AddItem(
							LogEntryInvalidPdfObject.CantConvert(arr, "Font and FontSize"));
					}
				}
				// These function entries are kept as raw PDF objects and are not interpreted here.
				_values.BlackGeneration = m_PdfObject.Get<IPdfObject>(PdfName.Std.BG, true);
				_values.BlackGeneration2 = m_PdfObject.Get<IPdfObject>(PdfName.Std.BG2, true);
				_values.UndercolorRemoval = m_PdfObject.Get<IPdfObject>(PdfName.Std.UCR, true);
				_values.UndercolorRemoval2 = m_PdfObject.Get<IPdfObject>(PdfName.Std.UCR2, true);
				_values.TransferFunction = m_PdfObject.Get<IPdfObject>(PdfName.Std.TR, true);
				_values.TransferFunction2 = m_PdfObject.Get<IPdfObject>(PdfName.Std.TR2, true);
				_values.Flatness = m_PdfObject.GetFloat(PdfName.Std.FL);
				_values.Smoothness = m_PdfObject.GetFloat(PdfName.Std.SM);
				_values.StrokeAdjustment = m_PdfObject.GetBool(PdfName.Std.SA);

				_values.BlendModeValue = (PdfBlendMode?)m_PdfObject.GetEnum<PdfBlendMode>(PdfName.Std.BM);
				_values.StrokeAlphaValue = m_PdfObject.GetFloat(PdfName.Std.CA);
				_values.FillAlphaValue = m_PdfObject.GetFloat(PdfName.Std.ca);
				_values.AlphaIsShape = m_PdfObject.GetBool(PdfName.Std.AIS);
				_values.TextKnockout = m_PdfObject.GetBool(PdfName.Std.TK);
				// The soft mask is built through SoftMaskBase.FromObject, the same path the
				// SoftMask property uses.
				_values.SoftMaskValue = PdfResolveHelpers.GetDictWrapperInline<SoftMaskBase, IPdfObject>(m_PdfObject, PdfName.Std.SMask, null, SoftMaskBase.FromObject);
			}
			return _values;
		}

		/// <summary>
		/// Accepts [pattern] or [pattern phase]. For example, [[3 2] 1] gives pattern {3, 2} with
		/// phase 1, and [[3 2]] gives the same pattern with a null phase.
		/// </summary>
		static internal bool TryParseDashPattern(IPdfArray dpdf,
			out float[] pattern, out float? phase)
		{
			pattern = null;
			phase = null;

			int count = dpdf.Count();

			if (count == 1)
			{
				//doesn't contain phase
				if (dpdf.TryGetFloatArray(0, out pattern, false))
					return true;
			}
			else if (count == 2)
			{
				float ph;
				if (dpdf.TryGetFloatArray(0, out pattern, false) &&
					dpdf.TryGetFloat(1, out ph, true))
				{
					phase = ph;
					return true;
				}
			}

			// Reached on any other element count or an element of the wrong type; the array is
			// logged and false is returned.
			EldeRaDocument.ParserLog?.AddItem(
				LogEntryInvalidPdfObject.CantConvert(dpdf, "PdfDashPattern"));
			return false;
		}

		/// <summary>
		/// These accessors query the dictionary on every call, so unlike GetValues they never
		/// return cached data.
		/// </summary>
		public float? StrokeAlpha
		{
			get { return m_PdfObject.GetFloat(PdfName.Std.CA); }
			set { m_PdfObject.SetFloat(PdfName.Std.CA, value, null); }
		}

		public float? FillAlpha
		{
			get { return m_PdfObject.GetFloat(PdfName.Std.ca); }
			set { m_PdfObject.SetFloat(PdfName.Std.ca, value, null); }
		}

		public SoftMaskBase SoftMask
		{
			get { return PdfResolveHelpers.GetDictWrapperInline<SoftMaskBase, IPdfObject>(m_PdfObject, PdfName.Std.SMask, null, SoftMaskBase.FromObject); }
			set { m_PdfObject.Set(PdfName.Std.SMask, value); }
		}

		public PdfBlendMode? BlendMode
		{
			get { return m_PdfObject.GetEnum<PdfBlendMode>(PdfName.Std.BM); }
			set { m_PdfObject.SetEnumName(PdfName.Std.BM, value, null); }
		}
	}
}
