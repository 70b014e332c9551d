/*
 * Draws a horizontal band directly above the chart designer's client area, holding a header and
 * the plot's value fields as buttons laid left to right. Paint asks the designer for labels and
 * the selected index, then records the item area and each button's width. GetObjectAtPoint replays
 * that layout from the stored area and widths to find the clicked button, so hits reflect the most
 * recent Paint. A hit selects that plot value and reports Values through the callback; a miss
 * selects the chart component.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI
{
    using GrapeCity.QuaveRen.Design.Resources.Ddr;

    internal sealed class ValuesGlyph : BaseDataAdornerGlyph
    {
        #region Private Fields

        /// <summary>
        /// Button widths from the last Paint. The array is empty before then or when there are no
        /// values, so hit tests find nothing.
        /// </summary>
        private int[] _itemWidths;
        /// <summary>
        /// Area below the header where the last Paint laid out the items.
        /// </summary>
        private Rectangle _itemsArea;
        /// <summary>
        /// Receives Values when a value button is clicked.
        /// </summary>
        private readonly Action<PlotEncodingsType> _changeSelectedEncodingType;


        #endregion

        public ValuesGlyph(DvChartDesigner designer, Action<PlotEncodingsType> changeSelectedEncodingType) : base(designer)
        {
            _text = Resources.GetString("DvChartValuesHeaderText");
            _image = Resources.MakeTransparent(CommonResources.DvChartValues);
            _itemWidths = new int[0];
            _changeSelectedEncodingType = changeSelectedEncodingType;
        }

        #region Public Properties

        public override Rectangle Bounds
        {
            get
            {
                if (_designer == null)
                {
                    return new Rectangle();
                }

                var clientBounds = Utils.GetClientRectangle(_designer);
                // The band spans the client width and is moved up by its own height so it ends at
                // the client's top edge. For example, client top 50 with height 40 gives Y = 10.
                Rectangle bounds = new Rectangle(clientBounds.Left, clientBounds.Top, clientBounds.Width, DataAdornerHeight);
                bounds.Y -= bounds.Height;

                return bounds;
            }
        }

        public override Guid UIContext => CommandConstants.DvChartValuesUIContext;

        #endregion

        #region Internal Methods

        internal override object GetObjectAtPoint(Point point)
        {
            int itemIndex = -1;
            var bounds = _itemsArea;
            // The same padding and spacing as Paint, so the rebuilt rectangles match the drawn
            // buttons.
            var left = bounds.Left + FieldItemsHorzPadding;
            var top = bounds.Top + FieldItemsVertPadding;
            var height = bounds.Height - 2 * FieldItemsVertPadding;

            for (var i = 0; i < _itemWidths.Length; i++)
            {
                var rect = new Rectangle(left, top, _itemWidths[i], height);
                if (rect.Contains(point))
                {
                    itemIndex = i;
                    break;
                }

                // Advances past this button and the gap before the next one.
                left += _itemWidths[i] + FieldItemsHorzSpace;
            }

            if (itemIndex >= 0)
            {
                _designer.SelectedItem = _designer.GetPlotValue(itemIndex);
                _changeSelectedEncodingType(PlotEncodingsType.Values);
            }
            else
            {
                _designer.SelectedItem = _designer.Component;
            }

            return itemIndex < 0 ? _designer.Component : (object)_designer.SelectedItem;
        }

        public override void Paint(PaintEventArgs pe)
        {
            // The height leaves AdornerPaddingWidth free between the band and the chart.
            var rect = new Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, DataAdornerHeight - AdornerPaddingWidth);
            pe.Graphics.FillRectangle(AdornerBorderBrush, rect);

            rect.Inflate(-AdornerBorderWidth / 2, -AdornerBorderWidth / 2);

            var data = _designer.GetPlotValuesLabel(out var selectedItemIndex);

            rect = DrawHeader(pe.Graphics, rect);
            // Saved for GetObjectAtPoint.
            _itemsArea = rect;

            pe.Graphics.FillRectangle(AdornerBackgroundBrush, rect);

            if (data != null && data.Count > 0)
            {
                // The loop below indexes data by the same position, so the width array must not be
                // longer than data.
                _itemWidths = GetItemWidths(data, rect.Width);

                var left = rect.Left + FieldItemsHorzPadding;
                var top = rect.Top + FieldItemsVertPadding;
                var itemHeight = rect.Height - 2 * FieldItemsVertPadding;

                for (var i = 0; i < _itemWidths.Length; i++)
                {
                    var itemRect = new Rectangle(left, top, _itemWidths[i], itemHeight);
                    ControlPaint.DrawButton(pe.Graphics, itemRect, ButtonState.Flat);

                    // The selection outline uses the full button rectangle, before the text inset.
                    if (selectedItemIndex == i)
                    {
                        pe.Graphics.DrawRectangle(SelectedAdornerPen, itemRect);
                    }

                    itemRect.Inflate(-ItemTextPadding.Width, -ItemTextPadding.Height);
                    pe.Graphics.DrawString(data[i], AdornerFont, AdornerItemTextBrush, itemRect, HorizontalTextFormat);
                    left += _itemWidths[i] + FieldItemsHorzSpace;
                }
            }
            else
            {
                // Clearing the widths makes later clicks in the band select the chart component.
                _itemWidths = new int[0];
            }
        }

        #endregion
    }
}
