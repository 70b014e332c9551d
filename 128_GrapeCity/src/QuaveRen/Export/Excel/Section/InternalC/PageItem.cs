/*
 * Defines the items placed on an export page and the orders they are sorted in. Each PageItem
 * keeps its bounds, a copied style, an optional border and links to the layout row and column it
 * belongs to, and subclasses decide how it renders into sheet cells and whether it may overlap
 * other items. PageItemStyle is an immutable value copied from an export context or from another
 * style, and its Empty value marks the absence of a style. The comparers order items by top edge,
 * by left edge, or by both. Within a row, the row comparer puts overlap-permitted items ahead of
 * others that share the same left edge.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Document.Drawing;
using DataDynamics.QuaveRen;
using DataDynamics.QuaveRen.Export.InternalC;
using GrapeCity.SpreadBuilder;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Export.Excel.Section.InternalC {
	internal  abstract class PageItem {
		/// <summary>
		/// Throws ArgumentNullException because every style field is read directly from the
		/// context.
		/// </summary>
		public PageItem(RectangleF bounds, ExportContext styleContext) {
			if(styleContext == null) {
				throw new ArgumentNullException("styleContext");
			}
			this.bounds = bounds;
			this.style  = new PageItemStyle(styleContext);
		}
		/// <summary>
		/// Copies the given style together with its HasStyle flag, so an item built from
		/// PageItemStyle.Empty has no style.
		/// </summary>
		public PageItem(RectangleF bounds, PageItemStyle styleContext) {
			this.bounds = bounds;
			this.style  = new PageItemStyle(styleContext);
		}

		public RectangleF Bounds {
			get{ return this.bounds; }
			set{ this.bounds = value; }
		}
		public PageItemStyle Style {
			get{ return this.style; }
			set{ this.style = value; }
		}
		public Border Border {
			get{ return this.border; }
			set{ this.border = value; }
		}
		public abstract void Render(DDSheet sheet, int xlStartRow, int xlStartCol, int xlEndRow, int xlEndCol, bool useCellMerging);
		public abstract void RenderStyle(XlsCellRenderer cell);
		public abstract bool IsTextRecord { get; }
		public abstract bool IsBackColor { get; }
		public abstract bool IsOverlapPermitted { get; }

		protected RectangleF bounds;
		protected PageItemStyle style;
		protected Border border;
		
		/// <summary>
		/// Links to the row and column the item is assigned to. The constructors do not set them,
		/// so they stay null until they are assigned.
		/// </summary>
		internal LayoutRow parentRow;
		internal LayoutColumn parentColumn;
		internal bool ForceMergeCell = false;

	}

	/// <summary>
	/// All fields are readonly, so changing a style means building a new one. The copy constructor
	/// keeps HasStyle from its source, while the other two constructors set it to true.
	/// </summary>
	internal struct PageItemStyle {
		public PageItemStyle(ExportContext context)
		{
			BackColor = context.BackColor;
			BackStyleTransparent = context.BackStyleTransparent;
			TextAlignment = context.TextAlignment;
			VerticalTextAlignment = context.VerticalTextAlignment;
			TextAngle = context.TextAngle;
			ForeColor = context.ForeColor;
			Font = context.Font;
			CharacterSpacing = context.CharacterSpacing;
			Padding = context.Padding;
			_hasStyle = true;
		}
		public PageItemStyle(PageItemStyle context)
		{
			BackColor = context.BackColor;
			BackStyleTransparent = context.BackStyleTransparent;
			TextAlignment = context.TextAlignment;
			VerticalTextAlignment = context.VerticalTextAlignment;
			TextAngle = context.TextAngle;
			ForeColor = context.ForeColor;
			Font = context.Font;
			CharacterSpacing = context.CharacterSpacing;
			Padding = context.Padding;
			_hasStyle = context.HasStyle;
		}
		public PageItemStyle(Color backColor, bool backStyleTransparent, TextAlignment textAlignment, VerticalTextAlignment verticalTextAlignment, int textAngle, Color foreColor, Document.Drawing.Font font, float characterSpacing, PaddingEx padding) {
			BackColor = backColor;
			BackStyleTransparent = backStyleTransparent;
			TextAlignment = textAlignment;
			VerticalTextAlignment = verticalTextAlignment;
			TextAngle = textAngle;
			ForeColor = foreColor;
			Font = font;
			CharacterSpacing = characterSpacing;
			Padding = padding;
			_hasStyle = true;
		}
		public bool HasStyle {
			get { return _hasStyle; }
		}
		public readonly Color BackColor;
		public readonly bool BackStyleTransparent;
		public readonly TextAlignment TextAlignment;
		public readonly VerticalTextAlignment VerticalTextAlignment;
		public readonly int TextAngle;
		public readonly Color ForeColor;
		public readonly Document.Drawing.Font Font;
		public readonly float CharacterSpacing;
		public readonly PaddingEx Padding;

		private bool _hasStyle;
		/// <summary>
		/// The object initializer resets the private _hasStyle to false after the constructor has
		/// set it to true. This is allowed because the initializer runs inside the struct. Only
		/// Empty and copies of it carry HasStyle false.
		/// </summary>
		public static readonly PageItemStyle Empty = new PageItemStyle(Color.Empty, false, 0, 0, 0, Color.Empty, null, 0, PaddingEx.Empty) {_hasStyle = false};
	}
	internal class SortPageItemsTopToBottomLeftToRightComparer : IComparer<PageItem> {
		private SortPageItemsTopToBottomLeftToRightComparer(){}

		/// <summary>
		/// A null x sorts first, and otherwise a null y sorts after x. Left is compared only when
		/// the Top values are exactly equal. Example: both tops are 10 and the lefts are 30 and 5,
		/// so the result is 25 and the method returns 1, putting y first.
		/// </summary>
		public int Compare(PageItem x, PageItem y)
		{
			if(x == null){return -1;}
			if(y == null){return 1;}
			float result;
			if(x.Bounds.Top == y.Bounds.Top){
				result = x.Bounds.Left - y.Bounds.Left;
			}
			else{
				result = x.Bounds.Top - y.Bounds.Top;
			}
			if(result < 0){return -1;}
			if(result > 0){return 1;}
			return 0;
		}
		public static readonly SortPageItemsTopToBottomLeftToRightComparer Singlton = new SortPageItemsTopToBottomLeftToRightComparer();

	}
	internal class SortPageItemsOnLayoutRowComparer : IComparer<PageItem>{
		private SortPageItemsOnLayoutRowComparer(){}
		/// <summary>
		/// Nulls sort first, and two nulls are equal. When Left ties, an item whose
		/// IsOverlapPermitted is true comes before one where it is false. For example, a border at
		/// Left 12 sorts before a non-overlapping item at Left 12.
		/// </summary>
		public int Compare(PageItem x, PageItem y)
		{
			if (x == null){
				if(y == null){
					return 0;
				}
				return -1;
			}
			if(y == null){
				return 1;
			}
			var result = x.Bounds.Left - y.Bounds.Left;
			if(result < 0){return -1;}
			if(result > 0){return 1;}
			if (x.IsOverlapPermitted) {
				if (y.IsOverlapPermitted) {
					return 0;
				}
				return -1;
			}
			if (y.IsOverlapPermitted) {
				return 1;
			}
			return 0;
		}
		public static readonly SortPageItemsOnLayoutRowComparer Singlton = new SortPageItemsOnLayoutRowComparer();
	}
	internal class SortPageItemsTopToBottomComparer : IComparer{
		private SortPageItemsTopToBottomComparer(){} 
		/// <summary>
		/// Implements the non-generic IComparer, so it works with untyped sorts such as
		/// ArrayList.Sort. A non-null argument that is not a PageItem throws ArgumentException.
		/// Only Top is compared, so items on the same line compare as equal.
		/// </summary>
		public int Compare(object x, object y) {
			if(x == null){return -1;}
			if(y == null){return 1;}
			if(!(x is PageItem)){
				throw new ArgumentException("x");
			}
			if(!(y is PageItem)){
				throw new ArgumentException("y");
			}
			PageItem xPageItem = (PageItem)x;
			PageItem yPageItem = (PageItem)y;
			float result = xPageItem.Bounds.Top - yPageItem.Bounds.Top;
			if(result < 0){return -1;}
			if(result > 0){return 1;}
			return 0;
		}

		public static readonly SortPageItemsTopToBottomComparer Singlton = new SortPageItemsTopToBottomComparer();
	}
	internal class SortPageItemsLeftToRightComparer : IComparer<PageItem>{
		private SortPageItemsLeftToRightComparer(){}
		/// <summary>
		/// Has no null check, so a null argument throws NullReferenceException when Bounds is read.
		/// </summary>
		public int Compare(PageItem x, PageItem y) {
			float result = x.Bounds.Left - y.Bounds.Left;
			if(result < 0){return -1;}
			if(result > 0){return 1;}
			return 0;
		}

		public static readonly SortPageItemsLeftToRightComparer Singlton = new SortPageItemsLeftToRightComparer();
	}

	/// <summary>
	/// Marks a background-color area. Render and RenderStyle do nothing here, so the item takes
	/// part in layout only through its bounds and flags. OriginalBounds holds a rectangle passed in
	/// separately from Bounds.
	/// </summary>
	internal class PageItemBackColor : PageItem{
		public PageItemBackColor(RectangleF bounds, ExportContext styleContext, RectangleF originalBounds)
			:base(bounds, styleContext){
			this.originalBounds = originalBounds;
		}
		public RectangleF OriginalBounds {
			get{ return this.originalBounds; }
		}
		public override void Render(DDSheet sheet, int xlStartRow, int xlStartCol, int xlEndRow, int xlEndCol, bool useCellMerging)
		{
		}
		public override void RenderStyle(XlsCellRenderer cell)
		{
		}
		override public bool IsTextRecord {
			get{ return false; }
		}
		public override bool IsBackColor
		{
			get { return true; }
		}
		public override bool IsOverlapPermitted
		{
			get { return true; }
		}
		private RectangleF originalBounds;
	}
	internal class PageItemBorder : PageItem{
		/// <summary>
		/// The originalBounds argument is not stored; only originalBorder is kept, in the base
		/// border field.
		/// </summary>
		public PageItemBorder(RectangleF bounds, ExportContext styleContext, RectangleF originalBounds, Border originalBorder)
			:base(bounds, styleContext){
			this.border = originalBorder;
		}
		public override void Render(DDSheet sheet, int xlStartRow, int xlStartCol, int xlEndRow, int xlEndCol, bool useCellMerging)
		{
		}
		public override void RenderStyle(XlsCellRenderer cell)
		{
			// The first border to reach a cell gives the cell its own Border object, so later
			// merges change only that cell's Border.
			if(cell.Border == null) {
				cell.Border = new Border();
			}
			Border cellBorder = cell.Border;
			// Only sides whose style is not None are copied, so a side set by an earlier border
			// survives when this border leaves it None. Example: the first border sets Top and the
			// second sets only Left, so the cell ends up with both sides.
			if(this.Border.TopStyle != BorderLineStyle.None){
				cellBorder.TopStyle = this.Border.TopStyle;
				cellBorder.TopColor = this.Border.TopColor;
			}
			if(this.Border.LeftStyle != BorderLineStyle.None) {
				cellBorder.LeftStyle = this.Border.LeftStyle;
				cellBorder.LeftColor = this.Border.LeftColor;
			}
			if(this.Border.RightStyle != BorderLineStyle.None) {
				cellBorder.RightStyle = this.Border.RightStyle;
				cellBorder.RightColor = this.Border.RightColor;
			}
			if(this.Border.BottomStyle != BorderLineStyle.None) {
				cellBorder.BottomStyle = this.Border.BottomStyle;
				cellBorder.BottomColor = this.Border.BottomColor;
			}
		}
		public override bool IsTextRecord {
			get{ return false; }
		}
		public override bool IsBackColor
		{
			get { return false; }
		}

		public override bool IsOverlapPermitted
		{
			get { return true; }
		}
	}
}
