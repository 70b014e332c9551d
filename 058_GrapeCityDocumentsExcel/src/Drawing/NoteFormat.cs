/*
 * Holds the settings of one note: its text and title, optional placement values, font and style
 * flags, frame and border, and the Lines and Indexes lists. The constructor sets Text to "Note"
 * and turns on Resizable, Movable, ShowBorder, IsReadOnly and HasFrame. Field initializers turn on
 * Visible and IsEnabled, and every other setting starts at its type's default. Properties only
 * store and return values, with no checks and no links between them. Assigning a NoteFormat to
 * another variable shares the same object, lists included, so an independent copy needs Clone.
 */
using System;
using GrapeCity.Documents.Excel.Forms;

namespace GrapeCity.Documents.Excel.Drawing
{
	internal class NoteFormat
	{
		/// <summary>
		/// Text goes through its property here, so a new note never has a null Text. Title, Tag,
		/// Border and all the nullable ints stay null.
		/// </summary>
		public NoteFormat() {
			this.Text = "Note";
			this.Resizable = true;
			this.Movable = true;
			this.ShowBorder = true;
			this.IsReadOnly = true;
			this.HasFrame = true;
		}

		public string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}

		/// <summary>
		/// Starts as "Note" from the constructor. A null assigned later is stored as given, with no
		/// fallback to the default.
		/// </summary>
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}

		/// <summary>
		/// Starts null because the constructor never sets it, even though ShowBorder starts true.
		/// </summary>
		public AnchorRecord Border
		{
			get
			{
				return border;
			}
			set
			{
				border = value;
			}
		}

		/// <summary>
		/// Three-state value that stays null until assigned, so an unset value reads differently
		/// from an explicit false.
		/// </summary>
		public System.Nullable<bool> AutoSize
		{
			get
			{
				return autoSize;
			}
			set
			{
				autoSize = value;
			}
		}

		public HorizontalAlignment HorizontalAlign
		{
			get
			{
				return horizontalAlign;
			}
			set
			{
				horizontalAlign = value;
			}
		}

		public VerticalAlignment VerticalAlign
		{
			get
			{
				return verticalAlign;
			}
			set
			{
				verticalAlign = value;
			}
		}

		/// <summary>
		/// Null until assigned, like Top, Width and the margin values. No default position is
		/// filled in, so readers must handle the null case.
		/// </summary>
		public System.Nullable<int> Left
		{
			get
			{
				return left;
			}
			set
			{
				left = value;
			}
		}

		public System.Nullable<int> Top
		{
			get
			{
				return top;
			}
			set
			{
				top = value;
			}
		}

		public bool Bold
		{
			get
			{
				return bold;
			}
			set
			{
				bold = value;
			}
		}

		/// <summary>
		/// Starts true from its field initializer rather than the constructor, as IsEnabled does.
		/// </summary>
		public bool Visible
		{
			get
			{
				return this.visible;
			}
			set
			{
				this.visible = value;
			}
		}

		public bool IsEnabled
		{
			get
			{
				return this.isEnabled;
			}
			set
			{
				this.isEnabled = value;
			}
		}

		public bool Resizable
		{
			get
			{
				return resizable;
			}
			set
			{
				resizable = value;
			}
		}

		public bool Movable
		{
			get
			{
				return movable;
			}
			set
			{
				movable = value;
			}
		}

		/// <summary>
		/// Most setters from here down are internal. Because NoteFormat itself is internal, they
		/// reach the same callers as the public setters above.
		/// </summary>
		public bool HasFrame
		{
			get
			{
				return hasFrame;
			}
			internal set {
				hasFrame = value;
			}
		}

		public string Tag
		{
			get
			{
				return tag;
			}
			internal set {
				tag = value;
			}
		}

		/// <summary>
		/// True for every new instance via the constructor; only code in this assembly can clear
		/// it.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return isReadOnly;
			}
			internal set {
				isReadOnly = value;
			}
		}

		public System.Nullable<int> Width
		{
			get
			{
				return width;
			}
			internal set {
				width = value;
			}
		}

		public string FontName
		{
			get
			{
				return fontName;
			}
			internal set {
				fontName = value;
			}
		}

		public string FontColor
		{
			get
			{
				return fontColor;
			}
			internal set {
				fontColor = value;
			}
		}

		public ListSelectionMode Font
		{
			get
			{
				return font;
			}
			internal set {
				font = value;
			}
		}

		public bool ShowBorder
		{
			get
			{
				return showBorder;
			}
			internal set {
				showBorder = value;
			}
		}

		public bool Wrap
		{
			get
			{
				return wrap;
			}
			internal set {
				wrap = value;
			}
		}

		/// <summary>
		/// Row, Column, RowSpan and ColumnSpan are independent nullables. No check keeps the spans
		/// positive or consistent with Row and Column.
		/// </summary>
		public System.Nullable<int> Row
		{
			get
			{
				return row;
			}
			internal set {
				row = value;
			}
		}

		public System.Nullable<int> Column
		{
			get
			{
				return column;
			}
			internal set {
				column = value;
			}
		}

		public System.Nullable<int> RowSpan
		{
			get
			{
				return rowSpan;
			}
			internal set {
				rowSpan = value;
			}
		}

		public System.Nullable<int> ColumnSpan
		{
			get
			{
				return columnSpan;
			}
			internal set {
				columnSpan = value;
			}
		}

		public System.Nullable<int> MarginLeft
		{
			get
			{
				return marginLeft;
			}
			internal set {
				marginLeft = value;
			}
		}

		public System.Nullable<int> MarginTop
		{
			get
			{
				return marginTop;
			}
			internal set {
				marginTop = value;
			}
		}

		public System.Nullable<int> MarginRight
		{
			get
			{
				return marginRight;
			}
			internal set {
				marginRight = value;
			}
		}

		public string Format
		{
			get
			{
				return this.format;
			}
			internal set {
				this.format = value;
			}
		}

		public string Suffix
		{
			get
			{
				return this.suffix;
			}
			internal set {
				this.suffix = value;
			}
		}

		/// <summary>
		/// Plain int with no range check. A new instance holds 0 because the constructor never sets
		/// it.
		/// </summary>
		public int Opacity
		{
			get
			{
				return this.opacity;
			}
			internal set {
				this.opacity = value;
			}
		}

		public bool Italic
		{
			get
			{
				return this.italic;
			}
			internal set {
				this.italic = value;
			}
		}

		public bool Underline
		{
			get
			{
				return this.underline;
			}
			internal set {
				this.underline = value;
			}
		}

		public string Hint
		{
			get
			{
				return this.hint;
			}
			internal set {
				this.hint = value;
			}
		}

		public bool Rotated
		{
			get
			{
				return rotated;
			}
			internal set {
				rotated = value;
			}
		}

		public bool Selected
		{
			get
			{
				return this.selected;
			}
			internal set {
				this.selected = value;
			}
		}

		public bool Focused
		{
			get
			{
				return this.focused;
			}
			internal set {
				this.focused = value;
			}
		}

		/// <summary>
		/// Active, ShowHeader, ShowFooter, Snap and Grouped have public setters, unlike the block
		/// above, and all five start false.
		/// </summary>
		public bool Active
		{
			get
			{
				return this.active;
			}
			set {
				this.active = value;
			}
		}

		public bool ShowHeader
		{
			get
			{
				return this.showHeader;
			}
			set {
				this.showHeader = value;
			}
		}

		public bool ShowFooter
		{
			get
			{
				return this.showFooter;
			}
			set {
				this.showFooter = value;
			}
		}

		public bool Snap
		{
			get
			{
				return this.snap;
			}
			set {
				this.snap = value;
			}
		}

		public bool Grouped
		{
			get
			{
				return this.grouped;
			}
			set {
				this.grouped = value;
			}
		}

		/// <summary>
		/// The list has no setter, so callers edit it in place. It is
		/// never null.
		/// </summary>
		public System.Collections.Generic.List<string> Lines
		{
			get
			{
				return this.lines;
			}
		}

		/// <summary>
		/// Like Lines, it has no setter and its field is created with the instance, so it is never
		/// null, and callers change its contents in place. Nothing here ties its entries to the
		/// entries of Lines.
		/// </summary>
		public System.Collections.Generic.List<int> Indexes
		{
			get
			{
				return this.indexes;
			}
		}

		public NoteFormat Clone() {
			// MemberwiseClone leaves Lines and Indexes shared with the original, so the clone is
			// given its own copies of them, and of Border.
			NoteFormat clone = (NoteFormat)MemberwiseClone();
			clone.lines = new System.Collections.Generic.List<string>(this.lines);
			clone.indexes = new System.Collections.Generic.List<int>(this.indexes);
			// When Border is null, the memberwise copy already holds null, so the clone keeps no
			// Border either.
			if (this.Border != null) {
				clone.Border = this.Border.Clone();
			}
			// All other fields carry over from the memberwise copy. Shared strings tie nothing
			// together, because a string cannot be changed in place.
			return clone;
		}

		private bool visible = true;

		private bool isEnabled = true;

		private string title;

		private string text;

		private AnchorRecord border;

		private System.Nullable<bool> autoSize;

		private HorizontalAlignment horizontalAlign;

		private VerticalAlignment verticalAlign;

		private System.Nullable<int> left;

		private System.Nullable<int> top;

		private bool bold;

		private bool resizable;

		private bool movable;

		private bool hasFrame;

		private string tag;

		private bool isReadOnly;

		private System.Nullable<int> width;

		private string fontName;

		private string fontColor;

		private ListSelectionMode font;

		private bool showBorder;

		private bool wrap;

		private System.Nullable<int> row;

		private System.Nullable<int> column;

		private System.Nullable<int> rowSpan;

		private System.Nullable<int> columnSpan;

		private System.Nullable<int> marginLeft;

		private System.Nullable<int> marginTop;

		private System.Nullable<int> marginRight;

		private string format;

		private string suffix;

		private int opacity;

		private bool italic;

		private bool underline;

		private string hint;

		private bool rotated;

		private bool selected;

		private bool focused;

		private bool active;

		/// <summary>
		/// Created once per instance and only replaced by a copy in Clone, so the Lines getter never returns null.
		/// </summary>
		private System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();

		/// <summary>
		/// These four flags have no initializer and the constructor sets none of them, so each new
		/// note starts with them false.
		/// </summary>
		private bool showHeader;

		private bool showFooter;

		private bool snap;

		private bool grouped;

		/// <summary>
		/// Created with the instance and replaced only by the fresh list that Clone assigns, so
		/// Indexes never returns null.
		/// </summary>
		private System.Collections.Generic.List<int> indexes = new System.Collections.Generic.List<int>();
	}
}
