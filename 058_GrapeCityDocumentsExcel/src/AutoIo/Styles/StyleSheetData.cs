/*
 * Plain container for the lists that make up a style sheet: fonts, fills, alignments, borders,
 * protections, three format lists, colours, name lists, extensions, tables, images, tags and
 * comments. It also holds a theme, a settings object and raw JSON extension data. It has no logic.
 * Every property starts null and is set and read as a whole, with no checks or copying, and with
 * no equality override two instances compare by reference.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
	internal class StyleSheetData
	{
		private IReadOnlyList<GridSettings> _fonts;
		public IReadOnlyList<GridSettings> Fonts
		{
			get { return _fonts; }
			set { _fonts = value; }
		}

		private IReadOnlyList<ParagraphSettings> _fills;
		public IReadOnlyList<ParagraphSettings> Fills
		{
			get { return _fills; }
			set { _fills = value; }
		}

		private IReadOnlyList<ValueContainer> _alignments;
		public IReadOnlyList<ValueContainer> Alignments
		{
			get { return _alignments; }
			set { _alignments = value; }
		}

		private IReadOnlyList<ValueKey> _borders;
		public IReadOnlyList<ValueKey> Borders
		{
			get { return _borders; }
			set { _borders = value; }
		}

		private IReadOnlyList<GridMetrics> _protections;
		public IReadOnlyList<GridMetrics> Protections
		{
			get { return _protections; }
			set { _protections = value; }
		}

		/// <summary>
		/// CellXfs, CellStyleXfs and DifferentialFormats share the element type StyleOptions3, so
		/// the type system does not stop an entry meant for one list from being placed in another.
		/// </summary>
		private IReadOnlyList<StyleOptions3> _cellXfs;
		public IReadOnlyList<StyleOptions3> CellXfs
		{
			get { return _cellXfs; }
			set { _cellXfs = value; }
		}

		private IReadOnlyList<StyleOptions3> _cellStyleXfs;
		public IReadOnlyList<StyleOptions3> CellStyleXfs
		{
			get { return _cellStyleXfs; }
			set { _cellStyleXfs = value; }
		}

		private IReadOnlyList<StyleOptions3> _differentialFormats;
		public IReadOnlyList<StyleOptions3> DifferentialFormats
		{
			get { return _differentialFormats; }
			set { _differentialFormats = value; }
		}

		/// <summary>
		/// The only mutable collection here, so callers holding the same dictionary see each
		/// other's additions. Reading a missing key through the indexer throws
		/// KeyNotFoundException.
		/// </summary>
		private Dictionary<string, int> _indexByKey;
		public Dictionary<string, int> IndexByKey
		{
			get { return _indexByKey; }
			set { _indexByKey = value; }
		}

		/// <summary>
		/// May point to a StyleLists, which is itself a StyleSheetData and so can carry a Lists of
		/// its own.
		/// </summary>
		private StyleLists _lists;
		public StyleLists Lists
		{
			get { return _lists; }
			set { _lists = value; }
		}

		private ChartDefinition _theme;
		public ChartDefinition Theme
		{
			get { return _theme; }
			set { _theme = value; }
		}

		private IReadOnlyList<FontKey> _colors;
		public IReadOnlyList<FontKey> Colors
		{
			get { return _colors; }
			set { _colors = value; }
		}

		/// <summary>
		/// FontNames, FillNames, BorderNames and CellStyleNames are independent string lists;
		/// nothing here ties their length or order to Fonts, Fills, Borders or the format lists.
		/// </summary>
		private IReadOnlyList<string> _fontNames;
		public IReadOnlyList<string> FontNames
		{
			get { return _fontNames; }
			set { _fontNames = value; }
		}

		private IReadOnlyList<string> _fillNames;
		public IReadOnlyList<string> FillNames
		{
			get { return _fillNames; }
			set { _fillNames = value; }
		}

		private IReadOnlyList<string> _borderNames;
		public IReadOnlyList<string> BorderNames
		{
			get { return _borderNames; }
			set { _borderNames = value; }
		}

		private IReadOnlyList<string> _cellStyleNames;
		public IReadOnlyList<string> CellStyleNames
		{
			get { return _cellStyleNames; }
			set { _cellStyleNames = value; }
		}

		private IReadOnlyList<BorderSettings> _extensions;
		public IReadOnlyList<BorderSettings> Extensions
		{
			get { return _extensions; }
			set { _extensions = value; }
		}

		private IReadOnlyList<TextValue> _tables;
		public IReadOnlyList<TextValue> Tables
		{
			get { return _tables; }
			set { _tables = value; }
		}

		private IReadOnlyList<ReferencePair> _images;
		public IReadOnlyList<ReferencePair> Images
		{
			get { return _images; }
			set { _images = value; }
		}

		/// <summary>
		/// Raw JSON kept as a JToken, so it may hold an object, an array or a single value.
		/// </summary>
		private JToken _extensionData;
		public JToken ExtensionData
		{
			get { return _extensionData; }
			set { _extensionData = value; }
		}

		private IReadOnlyList<string> _tags;
		public IReadOnlyList<string> Tags
		{
			get { return _tags; }
			set { _tags = value; }
		}

		private StyleSheet _settings;
		public StyleSheet Settings
		{
			get { return _settings; }
			set { _settings = value; }
		}

		private IReadOnlyList<string> _comments;
		public IReadOnlyList<string> Comments
		{
			get { return _comments; }
			set { _comments = value; }
		}
	}
}
