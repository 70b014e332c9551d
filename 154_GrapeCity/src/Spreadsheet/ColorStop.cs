/*
 * Acts as a handle to one entry of a gradient's stop list, found by its index. When built over a
 * FillImpl, each getter re-reads the current gradient effect. Each setter clones the stop list,
 * edits the clone and passes the whole effect to ApplyChanged. When built from a
 * GradientFillEffect value, getters read that stored effect and setters do nothing.
 */
using GrapeCity.Spreadsheet.API;

namespace GrapeCity.Spreadsheet;

public sealed class ColorStop
{
    /// <summary>
    /// A non-null _fillImpl selects the live mode. Otherwise _gradientFillEffect is the only source
    /// of stop data.
    /// </summary>
    FillImpl _fillImpl;
    int _colorStopIndex;
    GradientFillEffect _gradientFillEffect;

    internal ColorStop(FillImpl fillImpl, int colorStopIndex)
    {
        _fillImpl = fillImpl;
        _colorStopIndex = colorStopIndex;
    }

    internal ColorStop(ref GradientFillEffect gradientFillEffect, int colorStopIndex)
    {
        _gradientFillEffect = gradientFillEffect;
        _colorStopIndex = colorStopIndex;
    }

    public double Position { get => (_fillImpl != null ? _fillImpl.GetGradientFillEffect() : _gradientFillEffect)._stops._innerArray[_colorStopIndex].Position;
        set
        {
            if (_fillImpl != null)
            {
                var fillEffect = _fillImpl.GetGradientFillEffect();
                // Edits go to a cloned list, so the list that GetGradientFillEffect returned is
                // not changed in place before ApplyChanged runs.
                fillEffect._stops = fillEffect._stops.Clone();

                var gradientStop = fillEffect._stops._innerArray[_colorStopIndex];
                // A stop moves by being removed and then re-added at the new position.
                // AddColorStop returns the stop's new index, which replaces _colorStopIndex so
                // this handle keeps pointing at the moved stop. The saved color is then written
                // back onto it.
                fillEffect._stops.RemoveAt(_colorStopIndex);
                _colorStopIndex = _fillImpl.AddColorStop(value, ref fillEffect._stops);
                fillEffect._stops._innerArray[_colorStopIndex]._color = gradientStop._color;

                _fillImpl.ApplyChanged(ref fillEffect);
            }
        }
    }
    public Color Color
    {
        get => (_fillImpl != null ? _fillImpl.GetGradientFillEffect() : _gradientFillEffect)._stops._innerArray[_colorStopIndex].Color;
        set
        {
            if (_fillImpl != null)
            {
                var fillEffect = _fillImpl.GetGradientFillEffect();
                fillEffect._stops = fillEffect._stops.Clone();

                ref var gradientStop = ref fillEffect._stops._innerArray[_colorStopIndex];
                // An empty color is stored as AutoInternal, so a stop never keeps an empty color.
                gradientStop._color = value.IsEmpty() ? GrapeCity.Spreadsheet.Color.AutoInternal : value;

                _fillImpl.ApplyChanged(ref fillEffect);
            }
        }
    }
    public GrapeCity.Core.ThemeColors ThemeColor
    {
        // Returns -1 cast to ThemeColors when the stop's color is not a theme color.
        get => (_fillImpl != null ? _fillImpl.GetGradientFillEffect() : _gradientFillEffect)._stops._innerArray[_colorStopIndex].Color is Color color2 && color2._colorType == ColorType.Theme ? (GrapeCity.Core.ThemeColors)color2._value : (GrapeCity.Core.ThemeColors)(-1);
        set
        {
            if (_fillImpl != null)
            {
                var fillEffect = _fillImpl.GetGradientFillEffect();
                fillEffect._stops = fillEffect._stops.Clone();
                fillEffect._stops._innerArray[_colorStopIndex]._color = Color.FromThemeColor(value);
                _fillImpl.ApplyChanged(ref fillEffect);
            }
        }
    }
    public double TintAndShade
    {
        get => (_fillImpl != null ? _fillImpl.GetGradientFillEffect() : _gradientFillEffect)._stops._innerArray[_colorStopIndex].Color.Tint;
        set
        {
            if (_fillImpl != null)
            {
                var fillEffect = _fillImpl.GetGradientFillEffect();
                fillEffect._stops = fillEffect._stops.Clone();

                // Only the tint of the cloned stop's color changes; the color itself stays the
                // same.
                fillEffect._stops._innerArray[_colorStopIndex]._color.Tint = value;
                _fillImpl.ApplyChanged(ref fillEffect);
            }
        }
    }

    public void Delete()
    {
        if (_fillImpl != null)
        {
            var fillEffect = _fillImpl.GetGradientFillEffect();
            fillEffect._stops = fillEffect._stops.Clone();

            fillEffect._stops.RemoveAt(_colorStopIndex);
            _fillImpl.ApplyChanged(ref fillEffect);
        }
    }
}
