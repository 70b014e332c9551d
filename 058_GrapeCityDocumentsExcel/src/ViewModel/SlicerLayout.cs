/*
 * Draws a slicer's items as a grid of rounded buttons inside a clipped container. Colours come
 * from the slicer's table style for each kind of item, with built-in defaults when the style,
 * element or colour source is missing. OnUpdateLayout walks the slicer cache items in row-major
 * order. For each item, AddItem picks the colours, measures the caption, sizes an ItemShape from
 * the column width and the text height, and adds the built shape and the caption to the container.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.ViewModel;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class SlicerLayout : ViewModelItem
    {
        internal const int ItemPadding = 2;

        internal const int ZeroOffset = 0;

        internal const int ItemSpacing = 2;

        internal const int MaxItemsPadding = 6;

        private const int ShapeOffsetX = 2;

        private const int ShapeOffsetY = 2;

        private const int ShapeInsetX = 1;

        private const int ShapeInsetY = 1;

        private const int TextOffsetX = 10;

        private const int TextOffsetY = 5;

        private const int TextRightPadding = 9;

        private const int TextBottomPadding = 4;

        private const int CornerRadius = 3;

        private const int LineWeight = 1;

        private static readonly Color2 DefaultUnselectedDataBorder = Color2.FromArgb(-3355444);

        private static readonly Color2 DefaultSelectedDataBorder = Color2.FromArgb(-6710887);

        private static readonly Color2 DefaultUnselectedNoDataBorder = Color2.FromArgb(-2039584);

        private static readonly Color2 DefaultSelectedNoDataBorder = Color2.FromArgb(-3355444);

        private static readonly Color2 DefaultSelectedDataBackground = Color2.FromArgb(-4929817);

        private static readonly Color2 DefaultSelectedNoDataBackground = Color2.FromArgb(-2498062);

        private static readonly Color2 DefaultDataFont = Color2.FromArgb(-16777216);

        private static readonly Color2 DefaultNoDataFont = Color2.FromArgb(-8224126);

        private readonly ISlicer slicer;

        private readonly IValueFactory valueFactory;

        private readonly FontStyle2 font;

        private readonly double availableHeight;

        private readonly double availableWidth;

        /// <summary>
        /// Each colour property reads the slicer's style on every access, so nothing is cached
        /// between layouts.
        /// </summary>
        internal Color2 SelectedNoDataFont => GetFontColor(TableStyleElementType.SelectedItemWithNoData, DefaultNoDataFont);

        internal Color2 SelectedNoDataBorder => GetBorderColor(TableStyleElementType.SelectedItemWithNoData, DefaultSelectedNoDataBorder);

        internal Color2 UnselectedNoDataBorder => GetBorderColor(TableStyleElementType.UnselectedItemWithNoData, DefaultUnselectedNoDataBorder);

        public Color2 IsGroup => GetBackgroundColor(System.Drawing.Color.Transparent, TableStyleElementType.UnselectedItemWithData);

        internal Color2 UnselectedDataFont => GetFontColor(TableStyleElementType.UnselectedItemWithData, DefaultDataFont);

        public Color2 UnselectedNoDataBackground => GetBackgroundColor(System.Drawing.Color.Transparent, TableStyleElementType.UnselectedItemWithNoData);

        internal Color2 SelectedNoDataBackground => GetBackgroundColor((System.Drawing.Color)DefaultSelectedNoDataBackground, TableStyleElementType.SelectedItemWithNoData);

        internal Color2 SelectedDataBackground => GetBackgroundColor((System.Drawing.Color)DefaultSelectedDataBackground, TableStyleElementType.SelectedItemWithData);

        internal Color2 SelectedDataFont => GetFontColor(TableStyleElementType.SelectedItemWithData, DefaultDataFont);

        internal Color2 Width => GetBorderColor(TableStyleElementType.SelectedItemWithData, DefaultSelectedDataBorder);

        internal Color2 Height => GetBorderColor(TableStyleElementType.UnselectedItemWithData, DefaultUnselectedDataBorder);

        internal Color2 UnselectedNoDataFont => GetFontColor(TableStyleElementType.UnselectedItemWithNoData, DefaultNoDataFont);

        /// <summary>
        /// Items get the width less 2 on each side and the height less 6. Example: 200 by 100
        /// leaves 196 wide and 94 high.
        /// </summary>
        public SlicerLayout(ISlicer slicer, IValueFactory valueFactory, FontStyle2 font, double width, double height)
        {
            this.slicer = slicer;
            this.valueFactory = valueFactory;
            this.font = font;
            availableHeight = height - 0.0 - 6.0;
            availableWidth = width - 2.0 - 2.0;
        }

        protected override void OnUpdateLayout()
        {
            base.OnUpdateLayout();
            // A new container replaces Content on every pass, and its clip keeps items outside the
            // available area from being drawn.
            DrawingContainer group = new DrawingContainer();
            base.Content = group;
            group.Clip = new DoubleRect(0.0, 0.0, availableWidth, availableHeight);
            ISlicerItems slicerItems = slicer.SlicerCache.SlicerItems;
            int numberOfColumns = slicer.NumberOfColumns;
            // All columns have the same width. With NumberOfColumns at 0, the integer division
            // below throws DivideByZeroException on the first item.
            double columnWidth = availableWidth / (double)numberOfColumns;
            double usedHeight = 0.0;
            for (int i = 0; i < slicerItems.Count; i++)
            {
                // The check runs before each item and counts only completed rows, so the row that
                // crosses availableHeight is still drawn in full and clipped by the container; the
                // loop stops at the next item.
                if (usedHeight > availableHeight)
                {
                    break;
                }
                ISlicerItem slicerItem = slicerItems[i];
                // Placement is row-major: with 3 columns, item 7 goes to row 2, column 1.
                int row = i / numberOfColumns;
                int column = i - row * numberOfColumns;
                AddItem(columnWidth, out var itemHeight, row, column, slicerItem.Value, true, slicerItem.Selected, group.Elements);
                // Only the last column of a row adds height, using that item's own height. Items
                // are positioned by multiplying their own height by their row, so rows line up
                // only when all items measure the same.
                if (column == numberOfColumns - 1)
                {
                    usedHeight += itemHeight;
                }
            }
        }

        /// <summary>
        /// Uses the font colour of the style element for this kind of item; a null style, element
        /// or font falls back to defaultColor.
        /// </summary>
        private Color2 GetFontColor(TableStyleElementType elementType, Color2 defaultColor)
        {
            ITableStyle style = slicer.Style;
            if (style != null)
            {
                ITableStyleElement tableStyleElement = style.TableStyleElements[elementType];
                if (tableStyleElement != null)
                {
                    IFont font = tableStyleElement.Font;
                    if (font != null)
                    {
                        return Color2.FromArgb(font.Color.ToArgb());
                    }
                }
            }
            return defaultColor;
        }

        /// <summary>
        /// The same lookup through the element's Interior; unlike the other two helpers, this one
        /// takes the default colour first.
        /// </summary>
        private Color2 GetBackgroundColor(System.Drawing.Color defaultColor, TableStyleElementType elementType)
        {
            ITableStyle style = slicer.Style;
            if (style != null)
            {
                ITableStyleElement tableStyleElement = style.TableStyleElements[elementType];
                if (tableStyleElement != null)
                {
                    IInterior interior = tableStyleElement.Interior;
                    if (interior != null)
                    {
                        return Color2.FromArgb(interior.Color.ToArgb());
                    }
                }
            }
            return (Color2)defaultColor;
        }

        private Color2 GetBorderColor(TableStyleElementType elementType, Color2 defaultColor)
        {
            ITableStyle style = slicer.Style;
            if (style != null)
            {
                ITableStyleElement tableStyleElement = style.TableStyleElements[elementType];
                if (tableStyleElement != null)
                {
                    IBorders borders = tableStyleElement.Borders;
                    if (borders != null)
                    {
                        return Color2.FromArgb(borders.Color.ToArgb());
                    }
                }
            }
            return defaultColor;
        }

        /// <summary>
        /// Builds one item: colours, caption, measured height, then a shape 3 smaller than the cell
        /// in each direction; the shape is added before its caption. Example: text 15 high, column
        /// width 98, row 1, column 1. That gives itemHeight 24, the shape at (100, 26) sized 95 by
        /// 21, and the caption at (108, 29) clipped to 79 by 15.
        /// </summary>
        private void AddItem(double columnWidth, out double itemHeight, int row, int column, string text, bool hasData, bool selected, ICollection<DrawingElement> elements)
        {
            GetItemColors(hasData, selected, out var border, out var background, out var foreground);
            TextElement caption = new TextElement();
            caption.Text = text;
            caption.Foreground = foreground;
            caption.FontSize = font.Size;
            caption.Format = new FontStyleKey
            {
                FontName = font.Name
            };
            // Captions wider than their clip are trimmed at character granularity.
            caption.Trimming = GrapeCity.Documents.Text.TrimmingGranularity.Character;
            // Corner radius 3 and line weight 1, in points; position and size are filled in by
            // PlaceShape.
            ItemShape itemShape = new ItemShape(3.0, 1.0, border, background);
            DoubleSize textSize = MeasureText(caption);
            itemHeight = GetItemHeight(textSize);
            DoubleSize shapeSize = GetShapeSize(columnWidth, itemHeight);
            PlaceCaption(caption, row, column, columnWidth, itemHeight, textSize);
            PlaceShape(itemShape, row, column, columnWidth, itemHeight, shapeSize);
            FreeformScaler shape = itemShape.BuildShape();
            elements.Add(shape);
            elements.Add(caption);
        }

        private static void PlaceShape(ItemShape shape, int row, int column, double columnWidth, double itemHeight, DoubleSize size)
        {
            shape.X = columnWidth * (double)column + 2.0;
            shape.Y = itemHeight * (double)row + 2.0;
            shape.Width = size.Width;
            shape.Height = size.Height;
        }

        private static DoubleSize GetShapeSize(double columnWidth, double itemHeight)
        {
            return new DoubleSize(columnWidth - 2.0 - 1.0, itemHeight - 2.0 - 1.0);
        }

        private static double GetItemHeight(DoubleSize textSize)
        {
            return textSize.Height + 5.0 + 4.0;
        }

        /// <summary>
        /// The caption's size comes from valueFactory.CreateTypedValue for the caption text in the
        /// layout font.
        /// </summary>
        private DoubleSize MeasureText(TextElement caption)
        {
            return valueFactory.CreateTypedValue(caption.Text, font, null, false, 0.0);
        }

        private static void PlaceCaption(TextElement caption, int row, int column, double columnWidth, double itemHeight, DoubleSize textSize)
        {
            double num = columnWidth * (double)column + 10.0;
            double num2 = itemHeight * (double)row + 5.0;
            caption.TextBounds = new DoubleRect(num, num2, textSize.Width, textSize.Height);
            caption.ClipBounds = new DoubleRect(num, num2, columnWidth - 10.0 - 9.0, itemHeight - 5.0 - 4.0);
        }

        /// <summary>
        /// Chooses the border, background and font colour for the four combinations of data and
        /// selection. Unselected backgrounds default to transparent, and selected ones default to
        /// fixed colours.
        /// </summary>
        private void GetItemColors(bool hasData, bool selected, out Color2 border, out Color2 background, out Color2 foreground)
        {
            if (hasData)
            {
                if (selected)
                {
                    border = Width;
                    background = SelectedDataBackground;
                    foreground = SelectedDataFont;
                }
                else
                {
                    border = Height;
                    background = IsGroup;
                    foreground = UnselectedDataFont;
                }
            }
            else if (selected)
            {
                border = SelectedNoDataBorder;
                background = SelectedNoDataBackground;
                foreground = SelectedNoDataFont;
            }
            else
            {
                border = UnselectedNoDataBorder;
                background = UnselectedNoDataBackground;
                foreground = UnselectedNoDataFont;
            }
        }
    }
}
