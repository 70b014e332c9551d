/*
 * Draws a vertical band to the right of the chart designer's client area. The band lists the
 * enabled encoding groups (details, color, shape, size) with their item counts and expands only
 * the active group into field buttons. Paint rebuilds the menu from the designer each time and
 * stores every drawn rectangle on the menu items. GetObjectAtPoint hit-tests those stored
 * rectangles, so it needs a prior Paint to have filled _menu. A header click makes that group
 * active. A field click selects the matching component and reports the group's encoding type
 * through the callback, then invalidates so the next Paint shows the change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI
{
    using GrapeCity.QuaveRen.Design.Resources.Ddr;

    internal sealed class EncodingsGlyph : BaseDataAdornerGlyph
    {
        #region Private Fields

        /// <summary>
        /// Index into _menu of the expanded group. Paint clamps it when the number of groups
        /// shrinks.
        /// </summary>
        private int _activeMenuIndex;
        /// <summary>
        /// Rebuilt on every Paint and null before the first one.
        /// </summary>
        private List<MainMenuItem> _menu;
        /// <summary>
        /// Receives the encoding type of the group whose field the user clicked.
        /// </summary>
        private readonly Action<PlotEncodingsType> _changeSelectedEncodingType;


        #endregion

        public EncodingsGlyph(DvChartDesigner designer, Action<PlotEncodingsType> changeSelectedEncodingType) : base(designer)
        {
            _text = Resources.GetString(Resources.ResourceKey.DvChartEncodingsHeaderText);
            _image = Resources.MakeTransparent(CommonResources.DvChartEncodings);
            _changeSelectedEncodingType = changeSelectedEncodingType;
        }

        #region Public Properties

        /// <summary>
        /// Reads the group at _activeMenuIndex, so it needs a menu built by Paint with at least one
        /// group.
        /// </summary>
        public PlotEncodingsType ActiveMenu => _menu[_activeMenuIndex].PlotEncodingsType;

        /// <summary>
        /// The Show flags decide which groups GetMenu includes. The order stays Details, Color,
        /// Shape, Size.
        /// </summary>
        public bool ShowDetails { get; set; }

        public bool ShowColor { get; set; }

        public bool ShowShape { get; set; }

        public bool ShowSize { get; set; }

        public override Rectangle Bounds
        {
            get
            {
                if (_designer == null)
                {
                    return new Rectangle();
                }

                var clientBounds = Utils.GetClientRectangle(_designer);
                // The band takes the client height and DataAdornerWidth. It is then moved right by
                // the client width so it starts at the client's right edge. For example, a client
                // at left 10 with width 300 gives X = 310.
                Rectangle bounds = new Rectangle(clientBounds.Left, clientBounds.Top, DataAdornerWidth, clientBounds.Height);
                bounds.X += clientBounds.Width;

                return bounds;
            }
        }

        public override Guid UIContext
        {
            get
            {
                // Maps the active group to its command UI context. Any other encoding type throws.
                switch (ActiveMenu)
                {
                    case PlotEncodingsType.Details:
                        return CommandConstants.DvChartDetailsUIContext;
                    case PlotEncodingsType.Color:
                        return CommandConstants.DvChartColorUIContext;
                    case PlotEncodingsType.Shape:
                        return CommandConstants.DvChartShapeUIContext;
                    case PlotEncodingsType.Size:
                        return CommandConstants.DvChartSizeUIContext;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        #endregion

        #region Internal Methods

        internal override object GetObjectAtPoint(Point point)
        {
            int itemIndex = -1;
            // Each group's header is tested first; a hit makes that group active and ends the
            // search. Otherwise that group's field rectangles are tested, and the first hit
            // records its index.
            for (int i = 0; i < _menu.Count; i++)
            {
                var mainMenuItem = _menu[i];
                if (mainMenuItem.Bounds.Contains(point))
                {
                    _activeMenuIndex = i;
                    break;
                }

                for (var j = 0; j < mainMenuItem.Items.Count; j++)
                {
                    if (mainMenuItem.Items[j].Bounds.Contains(point))
                    {
                        itemIndex = j;
                        break;
                    }
                }
            }

            if (_activeMenuIndex >= 0)
            {
                // A field hit selects the component at that position within the active group and
                // notifies the callback.
                if (itemIndex >= 0)
                {
                    _designer.SelectedItem = GetSelectedComponent(ActiveMenu, itemIndex);
                    _changeSelectedEncodingType(ActiveMenu);
                }
                else
                {
                    // A header click or a click on empty space selects the chart component itself.
                    _designer.SelectedItem = _designer.Component;
                }

                // Invalidating redraws the band, so the new active group and selection outline
                // appear.
                _designer.BehaviorService.Invalidate();
            }

            // Callers get the chart component when no field was hit, otherwise the newly selected
            // item.
            return itemIndex < 0 ? _designer.Component : (object)_designer.SelectedItem;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Dispatches to the designer getter for the encoding type; index is the field's position
        /// within that group.
        /// </summary>
        private IComponent GetSelectedComponent(PlotEncodingsType type, int index)
        {
            switch (type)
            {
                case PlotEncodingsType.Details:
                    return _designer.GetPlotDetails(index);
                case PlotEncodingsType.Color:
                    return _designer.GetPlotColorValue(index);
                case PlotEncodingsType.Shape:
                    return _designer.GetPlotShapeValue(index);
                case PlotEncodingsType.Size:
                    return _designer.GetPlotSizeValue(index);
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        public override void Paint(PaintEventArgs pe)
        {
            // The band is inset on the left by AdornerPaddingWidth. It is filled with the border
            // colour and then shrunk by half the border width on each side, so a border remains
            // visible.
            var rect = new Rectangle(Bounds.Left + AdornerPaddingWidth, Bounds.Top, DataAdornerWidth - AdornerPaddingWidth, Bounds.Height);
            pe.Graphics.FillRectangle(AdornerBorderBrush, rect);

            rect.Inflate(-AdornerBorderWidth / 2, -AdornerBorderWidth / 2);

            // The menu is rebuilt before layout. If it now has fewer groups, the active index
            // moves to the last group, or 0 when empty. For example, index 3 with two groups
            // becomes 1.
            _menu = GetMenu();
            if (_activeMenuIndex >= _menu.Count)
            {
                _activeMenuIndex = Math.Max(0, _menu.Count - 1);
            }

            // DrawHeader returns the area left below the header.
            rect = DrawHeader(pe.Graphics, rect);

            pe.Graphics.FillRectangle(AdornerBackgroundBrush, rect);

            if (_menu != null && _menu.Count > 0)
            {
                var itemHeight = GetItemHeight();
                int rectLeft = rect.Left;
                int rectTop = rect.Top;
                int rectWidth = rect.Width;
                // Group headers are stacked top-down, each itemHeight tall, and labelled with
                // their field count such as "Color [2]".
                for (var i = 0; i < _menu.Count; i++)
                {
                    var mainMenuItem = _menu[i];
                    var isActive = _activeMenuIndex == i;
                    var itemRect = new Rectangle(rectLeft, rectTop, rectWidth, itemHeight);
                    // The stored bounds are what GetObjectAtPoint hit-tests.
                    mainMenuItem.Bounds = itemRect;

                    pe.Graphics.FillRectangle(new SolidBrush(isActive ? Color.FromKnownColor(KnownColor.ActiveCaption) : Color.LightGray), itemRect);
                    itemRect.Inflate(-ItemTextPadding.Width, -ItemTextPadding.Height);
                    pe.Graphics.DrawString($@"{mainMenuItem.Text} [{mainMenuItem.Items.Count}]", AdornerFont, AdornerItemTextBrush, itemRect, HorizontalTextFormat);
                    rectTop += itemHeight;

                    if (isActive)
                    {
                        for (int j = 0; j < mainMenuItem.Items.Count; j++)
                        {
                            var field = mainMenuItem.Items[j];
                            // Fields are indented by the horizontal padding on both sides and
                            // offset down by the vertical padding.
                            var fieldRect = new Rectangle(rectLeft + FieldItemsHorzPadding, rectTop + FieldItemsVertPadding,
                                rectWidth - 2 * FieldItemsHorzPadding, itemHeight);
                            field.Bounds = fieldRect;

                            ControlPaint.DrawButton(pe.Graphics, fieldRect, ButtonState.Flat);
                            fieldRect.Inflate(-ItemTextPadding.Width, -ItemTextPadding.Height);
                            pe.Graphics.DrawString(field.Text, AdornerFont, AdornerItemTextBrush, fieldRect, HorizontalTextFormat);
                            rectTop += itemHeight;

                            // The selection outline uses the rectangle after the text inset.
                            if (mainMenuItem.SelectedItemIndex == j)
                            {
                                pe.Graphics.DrawRectangle(SelectedAdornerPen, fieldRect);
                            }
                        }

                        // Pushes the headers after the active group down so the last one ends at
                        // the bottom of the area. For example, height 200, itemHeight 20, three
                        // groups and two fields give delta = 200 - 100 = 100. Groups 2 and 3 then
                        // sit at 160 and 180. When the items exceed the area, delta is negative
                        // and later headers move up.
                        var delta = rect.Height - itemHeight * (_menu.Count + mainMenuItem.Items.Count);
                        rectTop += delta;
                    }
                }
            }
        }

        private List<MainMenuItem> GetMenu()
        {
            // All four label lists are fetched whatever the flags; each out value is that group's
            // selected field index.
            var details = _designer.GetPlotDetailsLabel(out var detailsSelectedItemIndex);
            var colorValues = _designer.GetPlotColorValueLabel(out var colorValueSelectedItemIndex);
            var shapeValues = _designer.GetPlotShapeValueLabel(out var shapeValueSelectedItemIndex);
            var sizeValues = _designer.GetPlotSizeValueLabel(out var sizeValueSelectedItemIndex);
            var result = new List<MainMenuItem>();
            if (ShowDetails)
            {
                result.Add(new MainMenuItem(PlotEncodingsType.Details)
                {
                    Text = Resources.GetString(Resources.ResourceKey.DvChartEncodingsDetails),
                    Items = details.Select(label => new MenuItem { Text = label }).ToList(),
                    SelectedItemIndex = detailsSelectedItemIndex,
                });
            }

            if (ShowColor)
            {
                result.Add(new MainMenuItem(PlotEncodingsType.Color)
                {
                    Text = Resources.GetString(Resources.ResourceKey.DvChartEncodingsColor),
                    Items = colorValues.Select(label => new MenuItem { Text = label }).ToList(),
                    SelectedItemIndex = colorValueSelectedItemIndex,
                });
            }

            if (ShowShape)
            {
                result.Add(new MainMenuItem(PlotEncodingsType.Shape)
                {
                    Text = Resources.GetString(Resources.ResourceKey.DvChartEncodingsShape),
                    Items = shapeValues.Select(label => new MenuItem { Text = label }).ToList(),
                    SelectedItemIndex = shapeValueSelectedItemIndex,
                });
            }

            if (ShowSize)
            {
                result.Add(new MainMenuItem(PlotEncodingsType.Size)
                {
                    Text = Resources.GetString(Resources.ResourceKey.DvChartEncodingsSize),
                    Items = sizeValues.Select(label => new MenuItem { Text = label }).ToList(),
                    SelectedItemIndex = sizeValueSelectedItemIndex,
                });
            }

            return result;
        }

        #endregion

        /// <summary>
        /// A group header carrying its encoding type, its fields and the selected field index,
        /// where -1 means none.
        /// </summary>
        private class MainMenuItem : MenuItem
        {
            public MainMenuItem(PlotEncodingsType plotEncodingsType)
            {
                PlotEncodingsType = plotEncodingsType;
            }

            public PlotEncodingsType PlotEncodingsType { get; }

            public int SelectedItemIndex { get; set; } = -1;

            public List<MenuItem> Items { get; set; } = new List<MenuItem>();
        }

        /// <summary>
        /// A label plus the rectangle where Paint last drew it, used for hit testing.
        /// </summary>
        private class MenuItem
        {
            public string Text { get; set; }

            public Rectangle Bounds { get; set; }
        }
    }
}
