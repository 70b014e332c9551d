/*
 * Draws a list of vector paths stretched to fill the annotation's rectangle, and hit-tests their
 * strokes. _initTransform scales the shared transform info so that the union of the path bounds
 * maps onto width by height. _renderAnnotation then draws every path inside a group that uses
 * _matrix. _containStroke maps a point back through the inverse of _matrix before testing it.
 * _junction chooses an attach point in this order: the explicit join point, then the centre of the
 * bounds, then (50, 50).
 */
using System;
using System.Collections.Generic;

using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{

public class _PathsAnnotation : _PositionRectangleAnnotation
{
    /// <summary>
    /// Inverting _matrix moves the hit point into untransformed path coordinates, so the same
    /// coordinates used for drawing can be tested. The method returns true at the first path whose
    /// stroke contains the point.
    /// </summary>
    public override bool _containStroke(IPoint p)
    {
        if (_matrix != null)
            p = _MatrixUtility._transformPoint(_matrix.invert(), p);

        var pathUtil = new _PathUtil();
        var strokeWidth = _annotationStyle().strokeWidth;
        foreach (var path in _pathList)
        {
            // A missing, zero or negative stroke width skips every path, so the result is false.
            if (strokeWidth.HasValue && strokeWidth.Value > 0)
            {
                if (pathUtil.containStroke(path, strokeWidth.Value, p.x, p.y))
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// This stays null until the paths setter receives an array. Rendering and the bounds
    /// calculation both check for null.
    /// </summary>
    private List<IPath> _pathList;

    public List<IPath> paths
    {
        set
        {
            // A value that is not an array is ignored, and the previous list is kept.
            if (GrapeCity.DataVisualization.TypeScript.Array.isArray(value))
                _pathList = value.slice();
        }
    }

    /// <summary>
    /// This is an optional attach point in path coordinates. The setter ignores null, so once a
    /// point is set it cannot be cleared through the property.
    /// </summary>
    IPoint _join;

    public IPoint join
    {
        get
        {
            return _join;
        }
        set
        {
            if (value != null)
                _join = new _Point(value.x, value.y);
        }
    }

    private LineCap _lineCap;

    public LineCap lineCap
    {
        get
        {
            return _lineCap;
        }
        set
        {
            if (_lineCap != value)
            {
                _lineCap = value;
            }
        }
    }

    private LineJoin _lineJoin;

    public LineJoin lineJoin
    {
        get
        {
            return _lineJoin;
        }
        set
        {
            if (_lineJoin != value)
            {
                _lineJoin = value;
            }
        }
    }

    private PathFillType _fillType;

    public PathFillType fillType
    {
        get
        {
            return _fillType;
        }
        set
        {
            if (_fillType != value)
            {
                _fillType = value;
            }
        }
    }

    /// <summary>
    /// The defaults are an even-odd fill, butt caps and miter joins.
    /// </summary>
    public _PathsAnnotation()
    {
        _fillType = PathFillType.EvenOdd;
        _lineCap = LineCap.Butt;
        _lineJoin = LineJoin.Miter;
    }

    IStyle _style;

    /// <summary>
    /// The style is built on the first call and cached. Later changes to the default or custom
    /// style are not picked up. scalingStroke is set to false before the custom style is applied.
    /// </summary>
    public override IStyle _annotationStyle()
    {
        if (_style == null)
        {
            var style = _defaultStyle() != null ? _defaultStyle() :
                _StyleUtility._buildStyle(null, null, null, null, null, null, null);

            style.scalingStroke = false;
            _StyleUtility._applyAllStyle(style, _customStyle());


            _style = style;
        }

        return _style;
    }

    /// <summary>
    /// Example: with width 200, a path bounds width of 50 and scaleX 1, scaleX becomes 4. Bounds
    /// with zero size leave that axis unscaled, which avoids dividing by zero. A null bounds result
    /// returns after only the width and height have been set.
    /// </summary>
    protected override void _initTransform(IRender render)
    {
        var bounds = _getMatrixTransformInfo() as IAnchoredTransformInfo;
        bounds._setWidth(width);
        bounds._setHeight(height);
        var rect = _getPathBoundRect(_pathList);
        if (rect == null)
            return;

        if (rect.width > 0)
            bounds._setScaleX((bounds._getScaleX()) * width / rect.width);
        if (rect.height > 0)
            bounds._setScaleY((bounds._getScaleY()) * height / rect.height);

        return;
    }

    /// <summary>
    /// The result is the union of each path's bounding rectangle. It is null when the list is null
    /// or empty.
    /// </summary>
    private IRectangle _getPathBoundRect(List<IPath> paths)
    {
        IRectangle retval = null;
        if (paths == null)
            return retval;
        foreach (var p in paths)
        {
            var rect = _PathBoundRectangleBuilder._defaultPathBoundRectangleBuilder._buildPathBoundRectangle(p);
            if (retval == null)
                retval = rect;
            else
                retval = _RectangleUtility._unionOfRectangles(retval, rect);
        }

        return retval;
    }

    protected override IPoint _junction(PointAttachInfo info, IMatrix matrix)
    {
        if (join != null)
            return _MatrixUtility._transformPoint(matrix, join.clone());

        var rc = _getPathBoundRect(_pathList);
        if (rc != null)
            return _MatrixUtility._transformPoint(matrix, rc.center);

        // When there are neither paths nor a join point, the fallback (50, 50) is still
        // transformed by the matrix.
        return _MatrixUtility._transformPoint(matrix, new _Point(50, 50));
    }

    protected override double _strokeWidth()
    {
        return 0;
    }

    protected override void _renderAnnotation(IRender render, IRenderContext context)
    {
        // Nothing is drawn unless the list exists and the width is positive. The transform is
        // always restored once begun, even when a height of zero skips drawing.
        if (_pathList != null && width > 0)
        {
            render.beginTransform();
            if (height > 0)
            {
                render.drawGroup(null, null, _matrix, new CallbackGroupContentDraw(groupRender =>
                {
                    foreach (var p in _pathList)
                        groupRender.drawPath(p, this.fillType, lineCap, lineJoin, null, null);
                }));
            }
            render.restoreTransform();
        }
    }
}

public class _PathAnnotationDefinition : _BaseAnnotationOverlayDefinition<IPathAnnotationOption>
{
    public _PathAnnotationDefinition(IPlotDefinition plotDefinition, IPathAnnotationOption option) :
        base(plotDefinition, option)
    {
    }
}
}
