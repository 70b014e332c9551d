/*
 * Lays out a list item as a block and manages its marker. The constructor widens one margin entry
 * by ListItemMargin, picked by text direction, so the marker has room. EnsureMarkerBox builds the
 * ListMarkerBox from the computed list-style properties, and it must run before measuring or line
 * requests, because both skip a null marker. An inside marker is added as the first box of the
 * first line in RequestLineBox. An outside marker is positioned in OnMeasure and painted
 * separately in Draw.
 */
using System.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Utils;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Rendering.Graphics;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
	internal sealed class ListItemBox : ContainingBlock
	{
		/// <summary>
		/// Start-side space reserved for the marker. The same value also serves as the width of
		/// bullet markers and sets the marker's X offset in right-to-left layout.
		/// </summary>
		internal static readonly float ListItemMargin = 200.0f;
		private bool _isListInside = false;
		private ListMarkerBox _listMarkerBox = null;

		public ListItemBox(CssXmlElement element, IContainer container) : base(element, container, BoxType.Block)
		{
			ICssStyleDeclaration computedStyle = this.ComputedStyle();

			string direction = computedStyle.GetPropertyValue("direction");
			
			// Only a case-insensitive "rtl" selects right-to-left; any other value, including an
			// empty one, counts as left-to-right.
			this.LeftToRight = !(string.Compare(direction, "rtl", true, System.Globalization.CultureInfo.InvariantCulture) == 0);

			// The flow offsets are recomputed right after this, so the widened margin moves where
			// content starts.
			if (this.LeftToRight)
				this.BoxInfo.MarginWidths[3] += ListItemMargin;
			else
				this.BoxInfo.MarginWidths[1] += ListItemMargin;

			Flow.ResetOffsets(CalculateTopLeftOffset(BoxInfo), CalculateRightBottomOffset(BoxInfo));
		}
		
		public override LineBox RequestLineBox(Box box)
		{
			// This is read before the base call, which can add the line and make Count nonzero;
			// only the item's first line receives an inside marker.
			bool makeInsideMarkerBoxFirstBox = Lines.Count == 0;

			LineBox line = base.RequestLineBox(box);

			if (makeInsideMarkerBoxFirstBox && this._listMarkerBox != null && this._isListInside)
			{
				line.AddBox(_listMarkerBox, null);
			}

			return line;
		}

		protected override SizeF OnMeasure(FormattedTextContext context, SizeF maxSize)
		{
			// Stays empty when there is no marker; for bullets its height feeds the fallback Y
			// below.
			SizeF markerBoxSize = new SizeF();

			if (this._listMarkerBox != null)
				markerBoxSize = this._listMarkerBox.Measure(context, maxSize);

			SizeF outerSize = base.OnMeasure(context, maxSize);

			if (this._listMarkerBox != null && !this._isListInside)
			{
				PointF origin = PointF.Empty;

				// With a nonzero marker baseline, the marker's baseline is aligned to the first
				// line's: line baseline 300 and marker baseline 250 give Y = 50. With a zero
				// baseline, Y is the measured height minus the natural content height.
				if (this._listMarkerBox.Baseline != 0.0f)
				{
					if (this.Lines.Count > 0)
						origin.Y = this.Lines[0].Baseline - this._listMarkerBox.Baseline;
				}
				else
					origin.Y = markerBoxSize.Height - this._listMarkerBox.ContentSize(context).Height;

				// In right-to-left layout the marker sits at the far edge: an outer width of 5000
				// gives X = 4800.
				if(!LeftToRight)
					origin.X = outerSize.Width - ListItemMargin;

				this._listMarkerBox.Location = origin;
				this._listMarkerBox.EmbeddingLevel = this.EmbeddingLevel;
				this._listMarkerBox.LeftToRight = this.LeftToRight;
			}

			return outerSize;
		}

		internal ListMarkerBox ListMarkerBox
		{
			get { return this._listMarkerBox; }
		}

		/// <summary>
		/// list-style-position is read again on every call, but the marker is built only once, so a
		/// later list-style-type change does not replace it. Numbered styles get their 1-based
		/// position and the item count; bullets get -1 for both.
		/// </summary>
		internal void EnsureMarkerBox()
		{
			ICssStyleDeclaration computedStyle = ComputedStyle();
			string position = computedStyle.GetPropertyValue("list-style-position");
			_isListInside = string.Compare(position, "inside", true, System.Globalization.CultureInfo.InvariantCulture) == 0;
			if (_listMarkerBox == null)
			{
				ListStyleType listStyleType = ListMarkerBox.ConvertToListStyleType(computedStyle.GetPropertyValue("list-style-type"));
				switch (listStyleType)
				{
					case ListStyleType.None:
						// no marker box
						break;
					case ListStyleType.Decimal:
					case ListStyleType.DecimalLeadingZero:
					case ListStyleType.UpperLatin:
					case ListStyleType.LowerLatin:
					case ListStyleType.LowerGreek:
					case ListStyleType.Armenian:
					case ListStyleType.Georgian:
					case ListStyleType.UpperRoman:
					case ListStyleType.LowerRoman:
						_listMarkerBox = new ListMarkerBox(this, listStyleType, ListItemIndex(this.Container, this), ListItemChildrenCount(this.Container), Content.Element);
						break;
					case ListStyleType.Disc:
					case ListStyleType.Circle:
					case ListStyleType.Square:
					default:
						_listMarkerBox = new ListMarkerBox(this, listStyleType, -1, -1, Content.Element);
						break;
				}
			}
		}

		public override void Draw(GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.IGraphicsRenderContext context, FormattedTextContentRange content)
		{
			// Nothing is drawn when the layout status is Complete or Unset.
			if (content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.Complete || 
				content.CurrentBoxStatus.LayoutStatus == BoxLayoutStatus.Unset)
				return;

			base.Draw(context, content);

			// The canvas is translated to the item's location because the marker's Location is
			// relative to the item. An outside marker is drawn only where the item starts in this
			// range; an inside marker is drawn with its line.
			var r = new RectangleF(Location, Size);
			context.Canvas.PushState();
			context.Canvas.TranslateTransform(r.Location.X, r.Location.Y);
			if (SortedChildren.Count > 0 && DrawingHelper.IsFirstBoxInRange(this, content.CurrentBoxStatus))
			{
				if (!this._isListInside && this._listMarkerBox != null)
					this._listMarkerBox.Draw(context, content);
			}
			context.Canvas.PopState();
		}

		/// <summary>
		/// Counts the ListItemBox siblings that come before the given item, starting at 1 and
		/// skipping other children. If the item is not found, the result is the number of list
		/// items plus one.
		/// </summary>
		internal static int ListItemIndex(IContainer container, ListItemBox listItemBox)
		{
			int itemIndex = 1;
			foreach (Box box in container.Children)
			{
				if (box is ListItemBox)
				{
					if (box == listItemBox)
						break;
					itemIndex++;
				}
			}
			return itemIndex;
		}

		/// <summary>
		/// Uses the block's ListLineCount when the container is a ContainingBlock; otherwise it
		/// counts the ListItemBox children.
		/// </summary>
		internal static int ListItemChildrenCount(IContainer container)
		{
			ContainingBlock block = container as ContainingBlock;
			if (block != null)
				return block.ListLineCount;

			int count = 0;
			foreach (Box box in container.Children)
			{
				if (box is ListItemBox)
					count++;
			}
			return count;
		}

		/// <summary>
		/// Returns -1 as a "no shared width" value when the container is not a ContainingBlock.
		/// </summary>
		internal static float ListItemMarkerWidth(IContainer container)
		{
			ContainingBlock block = container as ContainingBlock;
			if (block != null)
				return block.MaxListMarkerWidth;

			return -1f;
		}
	}
}
