/*
 * Disposable group of buttons with alignment, orientation, margin, optional spacing, an active
 * flag, bounds and a _refresh method.
 */
using GrapeCity.DataVisualization.Options;
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IUIControl:IDisposable
    {
        /// <summary>
        /// The button list property is get-only, so buttons are added or removed by changing the
        /// list itself.
        /// </summary>
        List<IUIButton> _buttons { get; }
        VAlign _vAlign { get; set; }
        HAlign _hAlign { get; set; }
        Orientation _orientation { get; set; }
        IMarginOption _margin { get; set; }
        double? _space { get; set; }
        bool _isActive { get; set; }
        IRectangle _bounds { get; set; }

        void _refresh();
    }
}
