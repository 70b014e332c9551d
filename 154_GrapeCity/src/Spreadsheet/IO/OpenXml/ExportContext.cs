/*
 * Carries the state of one export of a workbook into a package. Private counters hand out IDs for
 * drawings, charts, comments, threaded comments, controls, media and custom properties across the
 * whole context. Per-sheet lists of comments, VML pictures, data validations, shapes and
 * sparklines are filled while a sheet is written and emptied by CleanSheetData. Media parts are
 * written through ExportMedia, image brushes are shared per part through a cache, and a stack
 * remembers the current namespace. Virtual members let derived contexts supply converters and
 * change references, defined names and sheet handling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Imaging;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.IO.Packaging;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
	/// <summary>
	/// This type supports the GrapeCity.Spreadsheet infrastructure and could not be used directly from your code.
	/// </summary>
	public class ExportContext
	{
		internal ColorManager _colorManager;

		private UnitConverter _unitConverter;

		internal int _exportedTableID;

		internal int _exportedPivotTableID;

		internal int _exportedPivotCacheID;

		/// <summary>
		/// Holds the next drawing ID to hand out. It starts at 1 and counts up, or starts at
		/// int.MaxValue and counts down once StartCompatibleMode has run.
		/// </summary>
		private int _lastOfficeDrawingID;

		private int _exportedThreadedCommentsID;

		private int _exportedCommentID;

		private int _exportedControlID;

		private int _exportedChartID;

		private int _exportedMediaID;

		private int _exportedCustomPropertyID;

		private Workbook _workbook;

		internal Worksheet _worksheet;

		internal Package _package;

		internal PackagePart _contextPackagePart;

		internal char[] _hexaColorBuffer;

		internal FormulaEngine _formulaEngine;

		/// <summary>
		/// Shared by all ExportMedia calls, so media file numbers keep rising across sheets within
		/// one context.
		/// </summary>
		private int _exportedMediaCounter;

		internal IDataConverter<Border> _borderConverter;

		internal Dictionary<string, ColumnData[]> _dataSourceColumnDatas;

		internal ICellExporter _cellConverter;

		internal bool _propertiesExtended;

		private Stack<string> _namespaces;

		internal string _namespace;

		internal Dictionary<Guid, BuiltInCfRule> _cfExtensionRules;

		internal Dictionary<Guid, BuiltInDataValidation> _dvExtensionItems;

		internal Func<string> _passwordRequest;

		private ExportOptions _options;

		internal Formatter CorrectFormatter;

		internal bool _spreadWinDrawingCompatible;

		internal DynamicArray<Slicer> Slicers = new DynamicArray<Slicer>(0);

		internal DynamicArray<GrapeCity.Spreadsheet.Drawing.Shape> CustomShapes = new DynamicArray<GrapeCity.Spreadsheet.Drawing.Shape>(0);

		internal SparklineStorage Sparklines;

		internal DynamicArray<Comment> Comments = new DynamicArray<Comment>(0);

		internal DynamicArray<GrapeCity.Spreadsheet.Drawing.Picture> VmlPictures = new DynamicArray<GrapeCity.Spreadsheet.Drawing.Picture>(0);

		internal DynamicArray<BuiltInDataValidation> DataValidations = new DynamicArray<BuiltInDataValidation>(0);

		/// <summary>
		/// Keyed through BlipComparer. Each entry holds the image type, the source URI and a map
		/// from a package part URI to the relationship ID already made in that part.
		/// </summary>
		internal Dictionary<ChartTextStyle, Tuple<string, string, Dictionary<string, string>>> _embeddedImageBrushes;

		internal Dictionary<int, Tuple<string, GrapeCity.Drawing.IMediaContainer>> MediaCache;

		internal bool _clipboard;

		/// <summary>
		/// Counts the entries at the front of DataValidations that are whole-row or whole-column
		/// validations; clearing a cell only walks these.
		/// </summary>
		private int _dvCount;

		internal FileFormat _fileFormat;

		internal ExcelPackageWriter ExcelPackageWriter;

		private object _customObject;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool Clipboard => _clipboard;

		internal ChartExportContext ChartContext { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PackagePart ContextPackagePart => _contextPackagePart;

		/// <summary>
		/// Returns how many media are cached, so the next ID equals the count: with three entries
		/// it returns 3. After Clean drops the cache it returns 0.
		/// </summary>
		internal int RequestSharedMediaID()
		{
			if (MediaCache != null)
			{
				return MediaCache.Count;
			}
			return 0;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual void OnCalculatedBeforeSave()
		{
		}

		/// <summary>
		/// User shapes skip the cache and always write. Otherwise the brush key is looked up. If
		/// this part already has a relationship for it, rEmbed is reused and nothing is recorded.
		/// If another part wrote it, the stored image type and source URI are passed on and only
		/// this part's rEmbed is added afterwards. If the key is new, a fresh entry is stored after
		/// writing.
		/// </summary>
		internal void ExportImageBrush(XmlWriter writer, PackagePart packagePart, bool isUserShape, ImageBrush brush, bool hyperlink, ref int rId, out string rEmbed)
		{
			string imageType = null;
			string sourceUri = null;
			Dictionary<ChartTextStyle, Tuple<string, string, Dictionary<string, string>>> embeddedImageBrushes = _embeddedImageBrushes;
			bool flag = !isUserShape;
			rEmbed = null;
			bool flag2 = false;
			if (flag)
			{
				if (embeddedImageBrushes == null)
				{
					// First use creates the cache with BlipComparer, so named keys match by font
					// name and unnamed ones by content type and the same data stream. An empty
					// cache needs no lookup.
					Dictionary<ChartTextStyle, Tuple<string, string, Dictionary<string, string>>> dictionary = (_embeddedImageBrushes = new Dictionary<ChartTextStyle, Tuple<string, string, Dictionary<string, string>>>(new BlipComparer()));
					embeddedImageBrushes = dictionary;
				}
				else if (embeddedImageBrushes.TryGetValue(brush._x, out var value))
				{
					imageType = value.Item1;
					sourceUri = value.Item2;
					if (value.Item3.TryGetValue(packagePart.Uri.OriginalString, out var value2))
					{
						rEmbed = value2;
						flag = false;
					}
					else
					{
						flag2 = true;
					}
				}
			}
			if (writer != null)
			{
				// With an XmlWriter the static overload writes and may update brush._x through
				// ref; the key read after this call is the one that gets cached.
				ImageBrush.WriteEmbedded(writer, packagePart, this, brush, ref brush._x, ref rEmbed, ref imageType, ref rId, ref sourceUri);
			}
			else
			{
				brush.WriteEmbedded(packagePart, this, hyperlink, ref rEmbed, ref imageType, ref rId, ref sourceUri);
			}
			if (flag)
			{
				if (!flag2)
				{
					embeddedImageBrushes.Add(brush._x, new Tuple<string, string, Dictionary<string, string>>(imageType, sourceUri, new Dictionary<string, string>()));
				}
				// Runs for both new and known keys, recording this part so that a later call for
				// the same part takes the reuse path above.
				embeddedImageBrushes[brush._x].Item3.Add(packagePart.Uri.OriginalString, rEmbed);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public object CustomData
		{
			get
			{
				return _customObject;
			}
			set
			{
				_customObject = value;
			}
		}

		/// <summary>
		/// Returns the current value, then steps it: in normal mode 1, 2, 3 and so on, and in
		/// compatible mode int.MaxValue, int.MaxValue - 1 and so on.
		/// </summary>
		internal int RequestExportedDrawingID()
		{
			int lastOfficeDrawingID = _lastOfficeDrawingID;
			if (_spreadWinDrawingCompatible)
			{
				_lastOfficeDrawingID = lastOfficeDrawingID - 1;
			}
			else
			{
				_lastOfficeDrawingID = lastOfficeDrawingID + 1;
			}
			return lastOfficeDrawingID;
		}

		internal int RequestExportedControlID()
		{
			// These counters pre-increment, so the first ID each returns is 1, and nothing shown
			// here resets them.
			return ++_exportedControlID;
		}

		internal int RequestExportedThreadedCommentsId()
		{
			return ++_exportedThreadedCommentsID;
		}

		internal int RequestExportedChartId()
		{
			return ++_exportedChartID;
		}

		internal int RequestExportedBlipId()
		{
			return ++_exportedMediaID;
		}

		internal int RequestExportedCommentsId()
		{
			return ++_exportedCommentID;
		}

		internal int RequestExportedCustomPropertyId()
		{
			return ++_exportedCustomPropertyID;
		}

		/// <summary>
		/// Overwrites the drawing counter, so it must run before the first RequestExportedDrawingID
		/// call to apply from the start.
		/// </summary>
		internal void StartCompatibleMode()
		{
			_spreadWinDrawingCompatible = true;
			_lastOfficeDrawingID = int.MaxValue;
		}

		internal Workbook Workbook
		{
			get
			{
				return _workbook;
			}
			set
			{
				// Setting the workbook also refreshes CorrectFormatter from it, or clears the
				// formatter when the workbook is set to null.
				_workbook = value;
				if (value != null)
				{
					CorrectFormatter = ImportContext.RequestCorrectFormatter(value);
				}
				else
				{
					CorrectFormatter = null;
				}
			}
		}

		/// <summary>
		/// Disposes every non-null ColumnData in every cached array, skipping null or empty arrays,
		/// then drops the dictionary. With nothing cached it just leaves the field null.
		/// </summary>
		internal void ReleaseDataSourceColumnDatas()
		{
			if (_dataSourceColumnDatas != null && _dataSourceColumnDatas.Count > 0)
			{
				foreach (ColumnData[] value in _dataSourceColumnDatas.Values)
				{
					if (value == null || value.Length == 0)
					{
						continue;
					}
					int num = value.Length;
					for (int i = 0; i < num; i++)
					{
						ColumnData columnData = value[i];
						if (columnData != null)
						{
							columnData.Dispose();
						}
					}
				}
			}
			_dataSourceColumnDatas = null;
		}

		/// <summary>
		/// Releases each cached media through ResetExportCache. Afterwards RequestSharedMediaID
		/// returns 0.
		/// </summary>
		internal void Clean()
		{
			if (MediaCache != null)
			{
				foreach (Tuple<string, GrapeCity.Drawing.IMediaContainer> value in MediaCache.Values)
				{
					value.Item2.ResetExportCache();
				}
				MediaCache = null;
			}
		}

		/// <summary>
		/// Resets only per-sheet state, including the image-brush cache. MediaCache, the ID
		/// counters and the namespace stack are left as they are.
		/// </summary>
		internal void CleanSheetData()
		{
			if (_cfExtensionRules != null)
			{
				_cfExtensionRules.Clear();
			}
			if (_dvExtensionItems != null)
			{
				_dvExtensionItems.Clear();
			}
			CustomShapes.Clear();
			Sparklines = null;
			Comments.Clear();
			VmlPictures.Clear();
			DataValidations.Clear();
			_dvCount = 0;
			_embeddedImageBrushes = null;
		}

		internal virtual Reference[] AdjustCFRerefences(Reference[] refs, Worksheet worksheet)
		{
			return refs;
		}

		internal void Add(Guid guid, BuiltInCfRule rule)
		{
			if (_cfExtensionRules == null)
			{
				_cfExtensionRules = new Dictionary<Guid, BuiltInCfRule>(8);
			}
			// Dictionary.Add throws if the same GUID is added twice. The dictionary is created
			// lazily, with room for eight rules.
			_cfExtensionRules.Add(guid, rule);
		}

		internal void Add(Guid guid, BuiltInDataValidation dv)
		{
			if (_dvExtensionItems == null)
			{
				_dvExtensionItems = new Dictionary<Guid, BuiltInDataValidation>();
			}
			_dvExtensionItems.Add(guid, dv);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Add(Comment comment)
		{
			Comments.Add(comment);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Add(GrapeCity.Spreadsheet.Drawing.Picture pic)
		{
			VmlPictures.Add(pic);
		}

		/// <summary>
		/// Keeps whole-row and whole-column validations at the front of DataValidations, counted by
		/// _dvCount, and single-cell ones after them. A null validation adds nothing; instead it
		/// clears the given cell from each front entry.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Add(int row, int column, BuiltInDataValidation dataValidation)
		{
			if (dataValidation == null)
			{
				if (_dvCount == 0)
				{
					return;
				}
				BuiltInDataValidation[] innerArray = DataValidations._innerArray;
				// Walks backwards so that RemoveAt never shifts an entry not yet visited. An entry
				// with nothing left after removing the cell is dropped; otherwise its range is
				// narrowed.
				for (int num = _dvCount - 1; num >= 0; num--)
				{
					dataValidation = innerArray[num];
					Reference[] remainedClearRange = ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.ConditionalObject.GetRemainedClearRange(dataValidation._refs, new Reference(row, column));
					if (remainedClearRange == null)
					{
						DataValidations.RemoveAt(num);
						_dvCount--;
					}
					else
					{
						dataValidation._refs = remainedClearRange;
					}
				}
			}
			else if (row == -1 || column == -1)
			{
				// A -1 row or column means the whole column or row. Row -1 with column 3 gives
				// Reference(0, 3, 1048575, 3), and both -1 give the whole sheet (0, 0, 1048575,
				// 16383).
				_dvCount++;
				int maxRowValue = row;
				int maxColumnValue = column;
				if (row == -1)
				{
					row = 0;
					maxRowValue = 1048575;
				}
				if (column == -1)
				{
					column = 0;
					maxColumnValue = 16383;
				}
				DataValidations.Insert(0, dataValidation);
				dataValidation._refs = new Reference[1]
				{
					new Reference(row, column, maxRowValue, maxColumnValue)
				};
			}
			else
			{
				// A single cell becomes a one-cell range appended after the front entries, where
				// clearing by cell does not reach it.
				dataValidation._refs = new Reference[1]
				{
					new Reference(row, column, row, column)
				};
				DataValidations.Add(dataValidation);
			}
		}

		internal void Add(GrapeCity.Spreadsheet.Drawing.Shape shape)
		{
			CustomShapes.Add(shape);
		}

		internal void Add(SparklineGroup sparklineGroup)
		{
			SparklineStorage sparklineStorage = Sparklines;
			if (sparklineStorage == null)
			{
				// Creates the storage on the first sparkline group of a sheet; CleanSheetData sets
				// it back to null.
				sparklineStorage = (Sparklines = new SparklineStorage(null));
			}
			sparklineStorage.AddSparklineGroup(sparklineGroup);
		}

		/// <summary>
		/// Saves the current namespace only when it is non-null. Starting from null, Enter("a")
		/// pushes nothing and Enter("b") pushes "a"; two ExitNamespace calls then give "a" and
		/// null.
		/// </summary>
		internal void EnterNamespace(string ns)
		{
			string text = _namespace;
			if (text != null)
			{
				if (_namespaces == null)
				{
					_namespaces = new Stack<string>();
				}
				_namespaces.Push(text);
			}
			_namespace = ns;
		}

		internal void ExitNamespace()
		{
			if (_namespaces != null && _namespaces.Count >= 1)
			{
				_namespace = _namespaces.Pop();
			}
			else
			{
				_namespace = null;
			}
		}

		/// <summary>
		/// Gets the ExportOptions specified for this ExportContext.
		/// </summary>
		public ExportOptions Options
		{
			get
			{
				return _options;
			}
			set
			{
				// The Exchangeable flag is stripped on set, so reading Options never returns it.
				if ((value & ExportOptions.Exchangeable) != 0)
				{
					_options = value & ~ExportOptions.Exchangeable;
				}
				else
				{
					_options = value;
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public IWorksheet ExportedWorksheet
		{
			get
			{
				// Returns a sheet only when exactly one sheet is exported and it is a Worksheet of
				// the plain worksheet type; otherwise it returns null.
				if (ExportedSheets != null && ExportedSheets.Count == 1 && ExportedSheets[0] is Worksheet { Type: _WorksheetType.Worksheet } worksheet)
				{
					return worksheet;
				}
				return null;
			}
			set
			{
				if (value == null)
				{
					ExportedSheets = null;
				}
				else
				{
					// The cast throws InvalidCastException for an IWorksheet that is not a
					// Worksheet.
					ExportedSheets = new Worksheets(new Worksheet[1]
					{
						(Worksheet)value
					});
				}
			}
		}

		public ISheets ExportedSheets { get; set; }

		/// <summary>
		/// Constructs a new instance of the ExportContext class initialized with the specified properties.
		/// </summary>
		/// <param name="unitConverter">The unit converter used by this instance.</param>
		/// <param name="passwordRequest">The callback for password.</param>
		public ExportContext(UnitConverter unitConverter = null, Func<string> passwordRequest = null)
		{
			// Drawing IDs start at 1 and MediaCache starts empty. CacheDataConverters calls
			// virtual methods here, so a derived override runs before the derived constructor's
			// body.
			_unitConverter = unitConverter ?? UnitConverter.DefaultInternal;
			_hexaColorBuffer = new char[8];
			_passwordRequest = passwordRequest;
			_lastOfficeDrawingID = 1;
			MediaCache = new Dictionary<int, Tuple<string, GrapeCity.Drawing.IMediaContainer>>();
			CacheDataConverters();
		}

		/// <summary>
		/// Gets the UnitConvert property of this ExportContext.
		/// </summary>
		public UnitConverter UnitConverter => _unitConverter;

		/// <summary>
		/// Gets the Worksheet property of this ExportContext.
		/// </summary>
		public IWorksheet Worksheet => _worksheet;

		internal void CacheDataConverters()
		{
			_borderConverter = GetDataConverter<Border>();
			_cellConverter = GetCellExporter();
		}

		/// <summary>
		/// The base versions return null, which leaves _cellConverter and _borderConverter null
		/// unless a derived context overrides them.
		/// </summary>
		protected virtual ICellExporter GetCellExporter()
		{
			return null;
		}

		protected virtual IDataConverter<T> GetDataConverter<T>()
		{
			return null;
		}

		internal string GetPassword()
		{
			// Returns null when no password callback was given.
			return _passwordRequest?.Invoke();
		}

		/// <summary>
		/// Workbook must be set beforehand, because its Metadata and _richData are cleared through
		/// it. Afterwards the package, workbook, border converter and color manager are all null.
		/// </summary>
		internal virtual void Finalize(Package package)
		{
			_borderConverter = null;
			_package = null;
			_workbook.Metadata = null;
			_workbook._richData = null;
			_workbook = null;
			_colorManager = null;
		}

		internal virtual Worksheet GetCornerWorksheet(string worksheetName)
		{
			return null;
		}

		internal virtual bool RequiresCustomizingExport(Worksheet worksheet)
		{
			// Sheets of DialogSheet type or later return false only when DataOnly is set; every
			// other sheet type returns true.
			if (worksheet.Type >= _WorksheetType.DialogSheet)
			{
				return (Options & ExportOptions.DataOnly) == 0;
			}
			return true;
		}

		internal string ExportMedia(ref GrapeCity.Drawing.Media media, bool isClipboard, string fileNamePrefix)
		{
			// Rewinds the stream so the copy below starts at the first byte, even if the stream
			// was read before.
			media.Data.Seek(0L, SeekOrigin.Begin);
			string text = media.ContentType;
			if (string.IsNullOrEmpty(text))
			{
				// Falls back to sniffing the bytes, and then to image/jpeg, when no content type
				// is known.
				text = ImagingHelper.GetContentType(media.Data) ?? "image/jpeg";
			}
			int length = text.Length;
			// The extension is the text after the last '/': image/png gives png. With no '/' the
			// index is -1 and the whole type is used.
			int num = text.LastIndexOf('/', length - 1, length);
			string extension = text.Substring(num + 1);
			string mediaFileName;
			PackUriHelper.PackUri msUri;
			// Tries numbered names until one is free. Prefix image with the counter at 4 gives
			// image5.png under /xl/media/ or /clipboard/media/; if that part exists, image6.png is
			// tried next.
			do
			{
				_exportedMediaCounter++;
				mediaFileName = fileNamePrefix + _exportedMediaCounter.ToString(SpreadsheetHelper.InvariantCultureInfo) + "." + extension;
				msUri = PackUriHelper.CreatePartUri(new Uri("/" + (isClipboard ? "clipboard" : "xl") + "/media/" + mediaFileName, UriKind.Relative));
			}
			while (_package.GetPart(msUri) != null);
			PackagePart packagePart = _package.CreatePart(msUri, text, CompressionOption.Normal);
			Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.Write);
			media.Data.CopyTo(stream);
			stream.Close();
			// Only the file name is returned, not the full part URI.
			return mediaFileName;
		}

		internal virtual bool ShouldWriteDefineName(DefinedName defineName)
		{
			return true;
		}

		internal virtual Expression GetDefinedNameExpression(DefinedName defineName)
		{
			return defineName.Expression;
		}

		/// <summary>
		/// Shifts anchors down by the visible column-header row count and right by the visible
		/// row-header column count when Options ask for those headers, clamping to row 1048575 and
		/// column 16383. With 2 header rows, a start row of 1048574 becomes 1048575, not 1048576.
		/// </summary>
		internal void TranslateAnchorPointsByHeaders(ref GrapeCity.Spreadsheet.Drawing.AnchorPoint startAnchorPoint, ref GrapeCity.Spreadsheet.Drawing.AnchorPoint endAnchorPoint)
		{
			Worksheet activeSheet = _worksheet;
			int num = (((Options & ExportOptions.ColumnHeader) != 0 && activeSheet.ColumnHeader.Visible) ? activeSheet.ColumnHeader.RowCount : 0);
			int num2 = (((Options & ExportOptions.RowHeader) != 0 && activeSheet.RowHeader.Visible) ? activeSheet.RowHeader.ColumnCount : 0);
			if (num > 0)
			{
				int num3 = startAnchorPoint.Row + num;
				int num4 = endAnchorPoint.Row + num;
				if (num3 >= 1048576)
				{
					num3 = 1048575;
				}
				if (num4 >= 1048576)
				{
					num4 = 1048575;
				}
				startAnchorPoint.Row = num3;
				endAnchorPoint.Row = num4;
			}
			if (num2 <= 0)
			{
				return;
			}
			int num5 = startAnchorPoint.Column + num2;
			int num6 = endAnchorPoint.Column + num2;
			if (num5 >= 16384)
			{
				num5 = 16383;
			}
			if (num6 >= 16384)
			{
				num6 = 16383;
			}
			startAnchorPoint.Column = num5;
			endAnchorPoint.Column = num6;
		}

		internal void GetTranslatedRowsColumns(Worksheet refersWorksheet, out int translatedRows, out int translatedColumns)
		{
			// A null sheet means the current one. Unlike the anchor shift, this reports header
			// counts without checking visibility, and gives 0 and 0 for non-worksheet sheets or
			// when neither header option is set.
			Worksheet worksheet = refersWorksheet ?? _worksheet;
			if (worksheet.Type == _WorksheetType.Worksheet)
			{
				switch (_options & (ExportOptions.ColumnHeader | ExportOptions.RowHeader))
				{
				case ExportOptions.ColumnHeader:
					translatedRows = worksheet._columnHeader._rowCount;
					translatedColumns = 0;
					return;
				case ExportOptions.RowHeader:
					translatedRows = 0;
					translatedColumns = worksheet._rowHeader._columnCount;
					return;
				case ExportOptions.ColumnHeader | ExportOptions.RowHeader:
					translatedRows = worksheet._columnHeader._rowCount;
					translatedColumns = worksheet._rowHeader._columnCount;
					return;
				}
			}
			translatedRows = (translatedColumns = 0);
		}
	}
}
