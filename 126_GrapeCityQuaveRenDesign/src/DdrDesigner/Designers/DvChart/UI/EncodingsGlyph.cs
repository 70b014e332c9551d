/*
 * Draws a vertical encodings panel docked to the right of the chart designer's client area and
 * turns clicks on it into designer selections. Each Paint rebuilds the menu from the designer's
 * current plot labels, lays out one header row per encoding kind, and expands the active header's
 * label list beneath it. Paint also records every row's Bounds, which GetObjectAtPoint later
 * hit-tests, so Paint must run before any hit-test or any read of ActiveMenu or UIContext. A click
 * on a label selects the matching plot component and reports the encoding kind through the
 * constructor callback; any other click selects the chart component.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI
{
    using Resources = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;

    internal sealed class EncodingsGlyph : BaseDataAdornerGlyph
    {
        /// <summary>
        /// One header row in the panel: the encoding kind it stands for, its label entries, and the
        /// entry to outline, where -1 outlines none.
        /// </summary>
        private class MainMenuItem : MenuItem
        {
            public PlotGlyphType PlotEncodingsType { get; }
            public int SelectedItemIndex { get; set; } = -1;
            public List<MenuItem> Items { get; set; } = new List<MenuItem>();

            public MainMenuItem(PlotGlyphType plotEncodingsType)
            {
                PlotEncodingsType = plotEncodingsType;
            }
        }

        /// <summary>
        /// A clickable row; Bounds stays empty until Paint lays the row out.
        /// </summary>
        private class MenuItem
        {
            public string Text { get; set; }
            public Rectangle Bounds { get; set; }
        }

        /// <summary>
        /// Position in _menu, not an encoding kind, so showing or hiding a kind between paints can
        /// shift which kind is active.
        /// </summary>
        private int _activeMenuIndex;
        /// <summary>
        /// Rebuilt on every Paint, so its Bounds always match the most recent layout.
        /// </summary>
        private List<MainMenuItem> _menu;
        /// <summary>
        /// Called with the active encoding kind whenever a label entry is clicked.
        /// </summary>
        private readonly Action<PlotGlyphType> _changeSelectedEncodingType;

        public EncodingsGlyph(DvChartDesigner designer, Action<PlotGlyphType> changeSelectedEncodingType)
            : base(designer)
        {
            _text = Resources.DvChartEncodingsHeaderText;
            _image = CommonResources.DvChartEncodings.MakeTransparentCopy();
            _changeSelectedEncodingType = changeSelectedEncodingType;
        }

        /// <summary>
        /// Throws if Paint has not yet built _menu.
        /// </summary>
        public PlotGlyphType ActiveMenu => _menu[_activeMenuIndex].PlotEncodingsType;

        public bool ShowDetails { get; set; }
        public bool ShowColor { get; set; }
        public bool ShowShape { get; set; }
        public bool ShowSize { get; set; }

        /// <summary>
        /// The panel sits just past the client area's right edge (X ends up at r.Right), is
        /// DataAdornerWidth wide and spans the full client height; without a designer it is an
        /// empty rectangle.
        /// </summary>
        public override Rectangle Bounds
        {
            get
            {
                if (_designer != null)
                {
                    var r = _designer.GetClientRectangle();
                    var b = new Rectangle(r.Left, r.Top, DataAdornerWidth, r.Height);
                    b.X += r.Width;
                    return b;
                }
                else
                {
                    return default;
                }
            }
        }

        /// <summary>
        /// Any kind outside the five handled here throws rather than returning an empty context.
        /// </summary>
        public override Guid UIContext => ActiveMenu switch
        {
            PlotGlyphType.Details => UIContextIds.DvChartDetailsUIContext,
            PlotGlyphType.Color => UIContextIds.DvChartColorUIContext,
            PlotGlyphType.Shape => UIContextIds.DvChartShapeUIContext,
            PlotGlyphType.Size => UIContextIds.DvChartSizeUIContext,
            PlotGlyphType.Text => UIContextIds.DvChartTextUIContext,
            _ => throw new ArgumentOutOfRangeException()
        };

        /// <summary>
        /// Hit-tests the rows laid out by the last Paint, updates the active header or the designer
        /// selection, and returns the object now selected.
        /// </summary>
        internal override object GetObjectAtPoint(Point point)
        {
            int index = -1;
            // A hit on a header makes it active and stops the search; otherwise the entries are
            // checked, and only the active header's entries have non-empty Bounds, because
            // inactive headers' entries are recreated by GetMenu without being laid out.
            for (int i = 0; i < _menu.Count; i++)
            {
                var item = _menu[i];
                var r = item.Bounds;
                if (r.Contains(point))
                {
                    _activeMenuIndex = i;
                    break;
                }
                for (int j = 0; j < item.Items.Count; j++)
                {
                    r = item.Items[j].Bounds;
                    if (r.Contains(point))
                    {
                        index = j;
                        break;
                    }
                }
            }

            // A header hit leaves index at -1, so the selection falls back to the chart component
            // just as it does for a click on empty space.
            if (_activeMenuIndex >= 0)
            {
                if (index >= 0)
                {
                    _designer.SelectedItem = GetSelectedComponent(ActiveMenu, index);
                    _changeSelectedEncodingType(ActiveMenu);
                }
                else
                {
                    _designer.SelectedItem = _designer.Component;
                }

                // Repaints so the new active header and its expanded entries are drawn.
                _designer.BehaviorService.Invalidate();
            }

            if (index >= 0)
                return _designer.SelectedItem;
            return _designer.Component;
        }

        /// <summary>
        /// Maps the clicked entry position to the plot component of the matching kind; index is the
        /// entry's position within its header's list.
        /// </summary>
        private IComponent GetSelectedComponent(PlotGlyphType type, int index)
        {
            switch (type)
            {
                case PlotGlyphType.Details: return _designer.GetPlotDetails(index);
                case PlotGlyphType.Color: return _designer.GetPlotColorValue(index);
                case PlotGlyphType.Shape: return _designer.GetPlotShapeValue(index);
                case PlotGlyphType.Size: return _designer.GetPlotSizeValue(index);
                case PlotGlyphType.Text: return _designer.GetPlotLabels(index);
                default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        public override void Paint(PaintEventArgs pe)
        {
            var adornerRectangle = new Rectangle(Bounds.Left + AdornerPaddingWidth, Bounds.Top,
                DataAdornerWidth - AdornerPaddingWidth, Bounds.Height);

            pe.Graphics.FillRectangle(AdornerBorderBrush, adornerRectangle);

            // Shrinks by half the border width on each side so the border fill stays visible
            // around the content.
            adornerRectangle.Inflate(-AdornerBorderWidth / 2, -AdornerBorderWidth / 2);

            //draw adorner background
            _menu = GetMenu();
            // The rebuilt menu may be shorter than the last one; clamping keeps ActiveMenu from
            // indexing past the end.
            if (_activeMenuIndex >= _menu.Count)
                _activeMenuIndex = _menu.Count - 1;
            // DrawHeader returns the area left below the panel title, which becomes the menu area.
            adornerRectangle = DrawHeader(pe.Graphics, adornerRectangle);
            pe.Graphics.FillRectangle(AdornerBackgroundBrush, adornerRectangle);

            if (_menu != null && _menu.Count > 0)
            {
                var rowHeight = GetItemHeight();
                int y = adornerRectangle.Top, x = adornerRectangle.Left, width = adornerRectangle.Width;
                for (int i = 0; i < _menu.Count; i++)
                {
                    var menu = _menu[i];
                    bool isActive = _activeMenuIndex == i;
                    var subViewButtonsRect = new Rectangle(x, y, width, rowHeight);
                    // Stored for hit-testing in GetObjectAtPoint.
                    menu.Bounds = subViewButtonsRect;

                    var brush = new SolidBrush(isActive
                        ? Color.FromKnownColor(KnownColor.ActiveCaption)
                        : Color.LightGray);

                    pe.Graphics.FillRectangle(brush, subViewButtonsRect);

                    var itemRect = subViewButtonsRect;
                    itemRect.Inflate(-ItemTextPadding.Width, -ItemTextPadding.Height);
                    // The header shows its entry count, for example "Color [3]".
                    pe.Graphics.DrawString($"{menu.Text} [{menu.Items.Count}]", AdornerFont, AdornerItemTextBrush,
                        itemRect, HorizontalTextFormat);

                    y += rowHeight;

                    if (isActive)
                    {
                        for (int j = 0; j < menu.Items.Count; j++)
                        {
                            var item = menu.Items[j];
                            // Entries are indented on both sides; the vertical padding shifts each
                            // drawn button but is not added to y.
                            var subRect = new Rectangle(x + FieldItemsHorzPadding, y + FieldItemsVertPadding,
                                width - 2 * FieldItemsHorzPadding, rowHeight);
                            item.Bounds = subRect;

                            ControlPaint.DrawButton(pe.Graphics, subRect, ButtonState.Inactive);

                            itemRect = subRect;
                            itemRect.Inflate(-ItemTextPadding.Width, -ItemTextPadding.Height);
                            pe.Graphics.DrawString(item.Text, AdornerFont, AdornerItemTextBrush,
                                itemRect, HorizontalTextFormat);

                            y += rowHeight;

                            if (menu.SelectedItemIndex == j)
                                pe.Graphics.DrawRectangle(SelectedAdornerPen, subRect);
                        }

                        // Pushes the headers that follow the active one to the bottom of the
                        // panel. Example: height 400, rowHeight 20, three headers, the first
                        // active with 4 entries: y reaches 100 after the entries, remainingHeight
                        // is 400 - 20 * 7 = 260, so y becomes 360 and the remaining two headers
                        // fill 360 to 400.
                        int remainingHeight = adornerRectangle.Height - rowHeight * (_menu.Count + menu.Items.Count);

                        y += remainingHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the headers in a fixed order: Details, Color, Shape, Size, then Text. The Show
        /// flags gate the first four, while Text is always added, so the list is never empty.
        /// </summary>
        private List<MainMenuItem> GetMenu()
        {
            // Every label list and selected index is fetched even for hidden kinds; each out index
            // becomes that header's outlined entry.
            var detailsEncodings = _designer.GetPlotDetailsLabel(out int detailsIndex);
            var textEncodings = _designer.GetPlotTextLabel(out int textIndex);
            var colorEncodings = _designer.GetPlotColorValueLabel(out int colorIndex);
            var shapeEncodings = _designer.GetPlotShapeValueLabel(out int shapeIndex);
            var sizeEncodings = _designer.GetPlotSizeValueLabel(out int sizeIndex);

            var m = new List<MainMenuItem>();

            if (ShowDetails)
            {
                m.Add(new MainMenuItem(PlotGlyphType.Details)
                {
                    Text = Resources.DvChartEncodingsDetails,
                    Items = detailsEncodings.Select(label => new MenuItem() { Text = label }).ToList(),
                    SelectedItemIndex = detailsIndex
                });
            }

            if (ShowColor)
            {
                m.Add(new MainMenuItem(PlotGlyphType.Color)
                {
                    Text = Resources.DvChartEncodingsColor,
                    Items = colorEncodings.Select(label => new MenuItem() { Text = label }).ToList(),
                    SelectedItemIndex = colorIndex
                });
            }

            if (ShowShape)
            {
                m.Add(new MainMenuItem(PlotGlyphType.Shape)
                {
                    Text = Resources.DvChartEncodingsShape,
                    Items = shapeEncodings.Select(label => new MenuItem() { Text = label }).ToList(),
                    SelectedItemIndex = shapeIndex
                });
            }

            if (ShowSize)
            {
                m.Add(new MainMenuItem(PlotGlyphType.Size)
                {
                    Text = Resources.DvChartEncodingsSize,
                    Items = sizeEncodings.Select(label => new MenuItem() { Text = label }).ToList(),
                    SelectedItemIndex = sizeIndex
                });
            }

            // Added unconditionally, so at least one header always exists and the clamp in Paint
            // never drops _activeMenuIndex below zero.
            m.Add(new MainMenuItem(PlotGlyphType.Text)
            {
                Text = Resources.DvChartEncodingsText,
                Items = textEncodings.Select(label => new MenuItem() { Text = label }).ToList(),
                SelectedItemIndex = textIndex
            });

            return m;
        }
    }
}
