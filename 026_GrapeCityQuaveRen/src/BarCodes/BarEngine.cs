using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using ZXing;
using ZXing.Common;
using ZXing.OneD;

namespace GrapeCity.QuaveRen.BarCodes
{
	/// <summary>
	/// The barcode engine of the section report's Barcode control: encodes a value in the control's
	/// symbology and draws the bars (or the modules of a 2D symbol) and the caption on a drawing
	/// device, in twips. The encoding is ZXing.Net's: Code 39 (ANSI 3 of 9, extended, with the
	/// optional mod-43 check character), Code 93, Code 128 (and GS1-128), Interleaved 2 of 5 and
	/// ITF-14, Codabar, MSI, Plessey, EAN-8/13, UPC-A/E, Data Matrix (also in its GS1 form) and PDF417;
	/// QR codes (models 1 and 2, GS1), Micro QR, ECC 200 Data Matrix and GS1 DataBar Expanded (also
	/// stacked) come from the engine's own encoders (<see cref="QRCodeEngine"/>, <see cref="Gs1QrCode"/>,
	/// <see cref="MicroQRCodeEngine"/>, <see cref="DataMatrixEncoder"/>, <see cref="BarcodeRendererBase"/>,
	/// <see cref="CompositeBarcodeRenderer"/>). Other symbologies are refused with <see cref="BarCodeException"/>.
	/// </summary>
	internal sealed class BarEngine
	{
		/// <summary>The styles the engine knows (the Barcode control's styles cast to it).</summary>
		internal enum BarStyle
		{
			cbsNone, cbsAnsi39, cbsAnsi39x, cbsCode2Of5, cbsCode25Intlv, cbsCode25Mat, cbsCode39, cbsCode39x,
			cbsCode128A, cbsCode128B, cbsCode128C, cbsCode128Auto, cbsCode93, cbsCode93x, cbsMsi, cbsPostNet,
			cbsCodabar, cbsEan8, cbsEan13, cbsUpcA, cbsUpcE0, cbsUpcE1, cbsRm4Scc, cbsUccEan128, cbsQRCode,
			cbsCode49, cbsJapanesePostal, cbsPdf417, cbsEAN128FNC1, cbsRSS14, cbsRSS14Truncated, cbsRSS14Stacked,
			cbsRSS14StackedOmnidirectional, cbsRSSExpanded, cbsRSSExpandedStacked, cbsRSSLimited, cbsDataMatrix,
			cbsMicroPDF417, cbsMicroQRCode, cbsMaxiCode,
			cbsIntelligentMail = 64, cbsITF14, cbsCode11, cbsSSCC18, cbsTelepen, cbsPharmacode, cbsPZN,
			cbsHIBCCode128, cbsHIBCCode39, cbsISBN, cbsISSN, cbsISMN, cbsIata25, cbsBc412, cbsPlessey,
			cbsIntelligentMailPackage,
			cbsGS1QRCode = 80, cbsGS1DataMatrix,
			/// <summary>The 2- and 5-digit supplements and the composite components.</summary>
			cbs2Digit = 1000, cbs5Digit, cbsCCA, cbsCCB,
		}

		/// <summary>How the value is taken: as text, or as the bytes of binary data.</summary>
		internal enum EncodingMode
		{
			encStruct,
			encBin,
			/// <summary>The name the barcode renderers use for <see cref="encBin"/>.</summary>
			Binary = encBin,
		}

		private const string Code39Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
		private readonly bool _forceEan13ChecksumCaption;

		public BarEngine(bool forceEan13ChecksumCaption)
		{
			_forceEan13ChecksumCaption = forceEan13ChecksumCaption;
			Style = BarStyle.cbsAnsi39;
			CaptionAlign = global::GrapeCity.QuaveRen.Drawing.TextAlignment.Center;
			NWRatio = 3;
		}

		public BarStyle Style { get; set; }
		public EncodingMode Mode { get; set; }
		/// <summary>The narrow bar width in twips; 0 fits the bars to the width given.</summary>
		public float BarWidth { get; set; }
		public float NWRatio { get; set; }
		public bool CheckSum { get; set; }
		public BarCodeCaptionPosition CaptionPos { get; set; }
		public global::GrapeCity.QuaveRen.Drawing.TextAlignment CaptionAlign { get; set; }
		public bool CaptionGrouping { get; set; }
		/// <summary>The caption a composite component shows in place of its own.</summary>
		public string CompositeCaptionLabel { get; set; }
		public bool IsAutoModuleSize { get; set; }
		/// <summary>The module size in twips when not automatic.</summary>
		public double FixedModuleSize { get; set; }
		public GS1CompositeType GS1CompositeType { get; set; }
		public int GS1CompositeColumn { get; set; }

		public int PDF417Col { get; set; }
		public int PDF417Row { get; set; }
		public int PDF417ErrorLevel { get; set; }
		public int PDF417Type { get; set; }
		public Encoding PDF417Encoding { get; set; }
		public MicroPDF417SymbolCompactionMode MicroPDF417CompactionMode { get; set; }
		public int MicroPDF417FileID { get; set; }
		public int MicroPDF417SegmentCount { get; set; }
		public int MicroPDF417SegmentIndex { get; set; }
		public MicroPDF417SymbolVersion MicroPDF417Version { get; set; }
		public Encoding MicroPDF417Encoding { get; set; }
		public int QRCodeModel { get; set; }
		public int QRCodeMask { get; set; }
		public int QRVersion { get; set; }
		public bool QRConnection { get; set; }
		public int QRConnectionNo { get; set; }
		public int QRErrorLevel { get; set; }
		public Encoding QRCodeEncoding { get; set; }
		public int microQRMask { get; set; }
		public int microQRVersion { get; set; }
		public int microQRErrorLevel { get; set; }
		public int microQREncoding { get; set; }
		public int Code49Group { get; set; }
		public bool Code49Grouping { get; set; }
		public int Code128Dpi { get; set; }
		public int Code128ModuleSize { get; set; }
		public int Code128BarAdjust { get; set; }
		public int RSSRowCount { get; set; }
		public DataMatrixEcc000_140SymbolSize DataMatrixEcc000_140SymbolSize { get; set; }
		public DataMatrixEcc200EncodingMode DataMatrixEcc200EncodingMode { get; set; }
		public DataMatrixEcc200SymbolSize DataMatrixEcc200SymbolSize { get; set; }
		public DataMatrixEccMode DataMatrixEccMode { get; set; }
		public int DataMatrixFileIdentifier { get; set; }
		public int DataMatrixStructureNumber { get; set; }
		public bool DataMatrixStructuredAppend { get; set; }
		public Encoding DataMatrixEncoding { get; set; }
		public MaxiCodeMode MaxiCodeMode { get; set; }

		/// <summary>Whether the style is a linear (one-row) symbology.</summary>
		public static bool IsRegularBarcode(BarStyle style)
		{
			return !Is2D(style) && style != BarStyle.cbsNone;
		}

		private static bool Is2D(BarStyle style)
		{
			switch (style)
			{
				case BarStyle.cbsQRCode:
				case BarStyle.cbsGS1QRCode:
				case BarStyle.cbsMicroQRCode:
				case BarStyle.cbsPdf417:
				case BarStyle.cbsMicroPDF417:
				case BarStyle.cbsDataMatrix:
				case BarStyle.cbsGS1DataMatrix:
				case BarStyle.cbsMaxiCode:
				case BarStyle.cbsCode49:
				case BarStyle.cbsRSS14Stacked:
				case BarStyle.cbsRSS14StackedOmnidirectional:
				case BarStyle.cbsRSSExpandedStacked:
				case BarStyle.cbsCCA:
				case BarStyle.cbsCCB:
					return true;
				default:
					return false;
			}
		}

		#region Encoding

		/// <summary>The encoded symbol: a row of modules (1D) or a matrix (2D).</summary>
		private BitMatrix Encode(string data)
		{
			if (string.IsNullOrEmpty(data))
				throw new BarCodeException(BarCodeException.ErrorCodes.HaveNoValue);
			try
			{
				bool[] row = EncodeLinear(data);
				if (row != null)
				{
					var matrix = new BitMatrix(row.Length, 1);
					for (int i = 0; i < row.Length; i++)
						if (row[i])
							matrix[i, 0] = true;
					return matrix;
				}
				return EncodeMatrix(data);
			}
			catch (BarCodeException)
			{
				throw;
			}
			catch (ArgumentException)
			{
				throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
			}
			catch (WriterException)
			{
				throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
			}
		}

		private bool[] EncodeLinear(string data)
		{
			switch (Style)
			{
				case BarStyle.cbsAnsi39:
				case BarStyle.cbsCode39:
					if (data.ToUpperInvariant().Any(c => Code39Alphabet.IndexOf(c) < 0))
						throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
					return new Code39Writer().encode(WithCode39Check(data.ToUpperInvariant()));
				case BarStyle.cbsAnsi39x:
				case BarStyle.cbsCode39x:
					return new Code39Writer().encode(data);
				case BarStyle.cbsCode93:
				case BarStyle.cbsCode93x:
					return new Code93Writer().encode(data);
				case BarStyle.cbsCode128A:
				case BarStyle.cbsCode128B:
				case BarStyle.cbsCode128C:
					// The code set is the style's last letter; ZXing refuses what the set can't hold.
					return new Code128Writer().encode(data, new Dictionary<EncodeHintType, object> { { EncodeHintType.FORCE_CODE_SET, Style.ToString().Substring(10) } });
				case BarStyle.cbsCode128Auto:
					return new Code128Writer().encode(data);
				case BarStyle.cbsUccEan128:
				case BarStyle.cbsEAN128FNC1:
				case BarStyle.cbsSSCC18:
					return new Code128Writer().encode("\u00f1" + data);
				case BarStyle.cbsCode25Intlv:
				case BarStyle.cbsITF14:
					return new ITFWriter().encode(data);
				case BarStyle.cbsCodabar:
					return new CodaBarWriter().encode(data);
				case BarStyle.cbsMsi:
					return new MSIWriter().encode(data);
				case BarStyle.cbsPlessey:
					return new PlesseyWriter().encode(data);
				case BarStyle.cbsEan8:
					return new EAN8Writer().encode(data);
				case BarStyle.cbsEan13:
					return new EAN13Writer().encode(data);
				case BarStyle.cbsUpcA:
					return new EAN13Writer().encode("0" + data);
				case BarStyle.cbsUpcE0:
				case BarStyle.cbsUpcE1:
					return new UPCEWriter().encode(data);
				default:
					if (Is2D(Style))
						return null;
					throw new BarCodeException(BarCodeException.ErrorCodes.ParameterError);
			}
		}

		private BitMatrix EncodeMatrix(string data)
		{
			var hints = new Dictionary<EncodeHintType, object> { { EncodeHintType.MARGIN, 0 } };
			switch (Style)
			{
				case BarStyle.cbsQRCode:
				case BarStyle.cbsGS1QRCode:
					return EncodeQRCode(data);
				case BarStyle.cbsDataMatrix:
				case BarStyle.cbsGS1DataMatrix:
					if (Style == BarStyle.cbsGS1DataMatrix)
						hints[EncodeHintType.GS1_FORMAT] = true;
					return new MultiFormatWriter().encode(data, BarcodeFormat.DATA_MATRIX, 0, 0, hints);
				case BarStyle.cbsPdf417:
					hints[EncodeHintType.ERROR_CORRECTION] = Math.Max(0, Math.Min(8, PDF417ErrorLevel));
					hints[EncodeHintType.PDF417_COMPACT] = PDF417Type != 0;
					hints[EncodeHintType.CHARACTER_SET] = (PDF417Encoding ?? Encoding.UTF8).WebName;
					return new MultiFormatWriter().encode(data, BarcodeFormat.PDF_417, 0, 0, hints);
				default:
					throw new BarCodeException(BarCodeException.ErrorCodes.ParameterError);
			}
		}

		/// <summary>
		/// The report engine's own encoder where it draws the symbol itself (Data Matrix ECC 200,
		/// with its symbol size, encoding mode and structured append; Micro QR); null where the modules come
		/// from <see cref="Encode"/>.
		/// </summary>
		private BarcodeBase CreateSymbolEngine(string data)
		{
			if (Style == BarStyle.cbsMicroQRCode && !string.IsNullOrEmpty(data))
				return new MicroQRCodeEngine
				{
					ErrorLevel = (MicroQRCodeErrorLevel)microQRErrorLevel,
					Version = (MicroQRVersion)microQRVersion,
					Mask = (MicroQRCodeMask)microQRMask,
					EncodingCodePage = microQREncoding,
					IsAutoModuleSize = IsAutoModuleSize || FixedModuleSize <= 0,
					FixedMoudleSize = FixedModuleSize,
					Value = data,
				};
			if ((Style == BarStyle.cbsRSSExpanded || Style == BarStyle.cbsRSSExpandedStacked) && !string.IsNullOrEmpty(data))
			{
				var expanded = Style == BarStyle.cbsRSSExpanded
					? new BarcodeRendererBase()
					: new CompositeBarcodeRenderer { MinHeight = 1, RowCount = RSSRowCount };
				expanded.GS1CompositeType = GS1CompositeType;
				expanded.Encoding = Encoding.ASCII;
				expanded.IsAutoModuleSize = IsAutoModuleSize || FixedModuleSize <= 0;
				expanded.FixedMoudleSize = FixedModuleSize;
				expanded.Value = data;
				return expanded;
			}
			if (Style != BarStyle.cbsDataMatrix || DataMatrixEccMode != DataMatrixEccMode.ECC200 || string.IsNullOrEmpty(data))
				return null;
			return new DataMatrixEncoder
			{
				Ecc200SymbolSize = DataMatrixEcc200SymbolSize,
				Ecc200EncodingMode = DataMatrixEcc200EncodingMode,
				FileIdentifier = (byte)DataMatrixFileIdentifier,
				StructuredAppend = DataMatrixStructuredAppend,
				StructureNumber = DataMatrixStructureNumber,
				Encoding = DataMatrixEncoding,
				IsAutoModuleSize = IsAutoModuleSize || FixedModuleSize <= 0,
				FixedMoudleSize = FixedModuleSize,
				Value = data,
			};
		}

		/// <summary>A QR code of the model set, by the report engine's own QR encoders.</summary>
		private BitMatrix EncodeQRCode(string data)
		{
			var qr = Style == BarStyle.cbsGS1QRCode ? new Gs1QrCode()
				: QRCodeModel == (int)BarCodes.QRCodeModel.Model1
				? (QRCodeEngine)new QrCodeEncoder()
				: new QrCodeSymbol();
			qr.ErrorLevel = (QRCodeErrorLevel)QRErrorLevel;
			qr.Version = QRVersion;
			qr.Mask = (QRCodeMask)QRCodeMask;
			qr.Encoding = QRCodeEncoding;
			qr.ForceBinaryMode = Mode == EncodingMode.Binary;
			qr.Value = data;
			qr.ConvertCode();
			return qr.Matrix;
		}

		/// <summary>Adds the mod-43 check character when the check sum is on.</summary>
		private string WithCode39Check(string data)
		{
			if (!CheckSum)
				return data;
			int sum = data.Sum(c => Code39Alphabet.IndexOf(c));
			return data + Code39Alphabet[sum % 43];
		}

		#endregion

		/// <summary>
		/// The text drawn with the symbol: the composite label when one is given, the digits with
		/// their check digit for EAN-13 (when asked for), else the value.
		/// </summary>
		public string GetCaption(string data)
		{
			if (!string.IsNullOrEmpty(CompositeCaptionLabel))
				return CompositeCaptionLabel;
			if (data == null)
				return string.Empty;
			if (Style == BarStyle.cbsEan13 && _forceEan13ChecksumCaption && data.Length == 12 && data.All(char.IsDigit))
			{
				int sum = 0;
				for (int i = 0; i < 12; i++)
					sum += (data[i] - '0') * (i % 2 == 0 ? 1 : 3);
				return data + (char)('0' + (10 - sum % 10) % 10);
			}
			return data;
		}

		/// <summary>The width in twips the bars take with the narrow bar width set.</summary>
		public float MeasureBarWidth(ITextMeasurer dc, RectangleF bounds, string data)
		{
			var engine = CreateSymbolEngine(data);
			if (engine != null)
			{
				engine.ClipSize = bounds.Size;
				return engine.CalculateSize().Width;
			}
			var symbol = Encode(data);
			return BarWidth > 0 ? symbol.Width * BarWidth : bounds.Width;
		}

		/// <summary>
		/// The size in twips the symbol needs within a maximum size: linear symbols keep the height
		/// and take the bars' width; 2D symbols take square modules of the fixed module size, or the
		/// largest that fits.
		/// </summary>
		public SizeF CalculateSize(string data, SizeF maxSize)
		{
			if (string.IsNullOrEmpty(data))
				return SizeF.Empty;
			var engine = CreateSymbolEngine(data);
			if (engine != null)
			{
				engine.ClipSize = maxSize;
				return engine.CalculateSize();
			}
			var symbol = Encode(data);
			if (symbol.Height == 1)
				return new SizeF(BarWidth > 0 ? symbol.Width * BarWidth : maxSize.Width, maxSize.Height);
			double module = IsAutoModuleSize
				? Math.Min(maxSize.Width / symbol.Width, maxSize.Height / symbol.Height)
				: FixedModuleSize;
			return new SizeF((float)(module * symbol.Width), (float)(module * symbol.Height));
		}

		/// <summary>
		/// Lays out a composite symbol: the composite component above the linear one, both with the
		/// module size that lets the wider of them fit the width. Returns the size they take.
		/// </summary>
		public static SizeF CalculateCompositeBarcodeSize(RectangleF bounds, BarCodeCaptionPosition captionPosition, float captionHeight,
			Direction direction, BarEngine[] engines, string[] data, bool measureOnly, out RectangleF[] rects, out double moduleSize)
		{
			var symbols = engines.Select((engine, i) => engine.Encode(data[i])).ToArray();
			int columns = symbols.Max(s => s.Width);
			int rows = symbols.Sum(s => s.Height);
			float barsHeight = bounds.Height - (captionPosition == BarCodeCaptionPosition.None ? 0 : captionHeight);
			moduleSize = Math.Min(bounds.Width / columns, Math.Max(0, barsHeight) / Math.Max(rows, 1));
			rects = new RectangleF[engines.Length];
			float top = bounds.Top + (captionPosition == BarCodeCaptionPosition.Above ? captionHeight : 0);
			for (int i = 0; i < symbols.Length; i++)
			{
				float height = symbols[i].Height == 1 && i == symbols.Length - 1
					? bounds.Bottom - top
					: (float)(moduleSize * symbols[i].Height);
				rects[i] = new RectangleF(bounds.Left, top, (float)(moduleSize * columns), height);
				top += height;
			}
			return new SizeF((float)(moduleSize * columns), top - bounds.Top);
		}

		/// <summary>Draws the symbol and its caption in the bounds (twips).</summary>
		public void DrawEx(IDrawingDevice dc, RectangleF bounds, string data)
		{
			var engine = CreateSymbolEngine(data);
			var symbol = engine == null ? Encode(data) : null;
			string caption = CaptionPos == BarCodeCaptionPosition.None ? null : GetCaption(data);
			float captionHeight = string.IsNullOrEmpty(caption) ? 0 : dc.MeasureString(caption).Height;
			var bars = new RectangleF(bounds.Left, bounds.Top, bounds.Width, Math.Max(0, bounds.Height - captionHeight));
			if (CaptionPos == BarCodeCaptionPosition.Above)
				bars.Y += captionHeight;

			if (engine != null)
			{
				engine.ClipSize = bars.Size;
				var size = engine.CalculateSize();
				engine.Render(dc, new PointF(bars.Left + Math.Max(0, (bars.Width - size.Width) / 2), bars.Top));
			}
			else if (symbol.Height == 1)
			{
				float module = BarWidth > 0 ? BarWidth : bars.Width / symbol.Width;
				float left = bars.Left + Math.Max(0, (bars.Width - module * symbol.Width) / 2);
				DrawRuns(dc, symbol, 0, left, bars.Top, module, bars.Height);
			}
			else
			{
				double module = IsAutoModuleSize || FixedModuleSize <= 0
					? Math.Min(bars.Width / symbol.Width, bars.Height / symbol.Height)
					: Math.Min(FixedModuleSize, Math.Min(bars.Width / symbol.Width, bars.Height / symbol.Height));
				float left = bars.Left + (float)((bars.Width - module * symbol.Width) / 2);
				float top = bars.Top + (float)((bars.Height - module * symbol.Height) / 2);
				for (int y = 0; y < symbol.Height; y++)
					DrawRuns(dc, symbol, y, left, (float)(top + y * module), (float)module, (float)module);
			}

			if (captionHeight > 0)
			{
				float captionTop = CaptionPos == BarCodeCaptionPosition.Above ? bounds.Top : bars.Bottom;
				dc.DrawString(caption, new RectangleF(bounds.Left, captionTop, bounds.Width, captionHeight));
			}
		}

		/// <summary>Fills each run of dark modules of a row as one rectangle.</summary>
		private static void DrawRuns(IDrawingDevice dc, BitMatrix symbol, int y, float left, float top, float module, float height)
		{
			int x = 0;
			while (x < symbol.Width)
			{
				if (!symbol[x, y])
				{
					x++;
					continue;
				}
				int start = x;
				while (x < symbol.Width && symbol[x, y])
					x++;
				dc.FillRectangle(new RectangleF(left + start * module, top, (x - start) * module, height));
			}
		}
	}
}
