/*
 * Exposes the color of one or more shapes through a single color-format object: the color itself,
 * its theme slot, ARGB value, nearest palette index, brightness and tint/shade. It works in one of
 * two modes. In shape mode it reads or writes the brush of the fill, outline, text fill or text
 * outline chosen by the flags; reads look only at the first shape, while writes visit every shape
 * and recurse into groups. In container mode it edits the color of an effect object and puts that
 * effect, or updates a same-typed one, in each shape's effect list. Brightness and tint/shade are
 * stored as luminance and tint/shade transforms on the color, and the getters turn them back into
 * signed values.
 */
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;

namespace GrapeCity.Spreadsheet.Drawing.Internals
{
    internal sealed class ColorFormatImpl : ColorFormatImplBase
    {
        public const GrapeCity.Core.ThemeColors ThemeColorsNone = (ThemeColors)(-1);

        /// <summary>
        /// The effect whose color is edited in container mode; it is cast to Effect when it is
        /// added to the shapes' effect lists.
        /// </summary>
        private IColorContainer _colorContainer;
        /// <summary>
        /// Taken from the first shape; it supplies the theme and palette used when brushes are
        /// created and colors are turned into RGB.
        /// </summary>
        private Workbook _workbook;
        private Shape[] _shapes;
        /// <summary>
        /// Chooses which color of a two-color brush is used: the pattern foreground and first
        /// gradient stop when true, the pattern background and last stop when false. Solid brushes
        /// yield their color only when it is true.
        /// </summary>
        private bool _isForeColor;
        private bool _isText;
        private bool _isFill;
        /// <summary>
        /// True only after the container constructor runs, even when the container passed in is
        /// null; most getters then check the container for null themselves.
        /// </summary>
        private bool _hasContainer;
        /// <summary>
        /// Shape mode. The array must hold at least one shape, because the workbook is read from
        /// its first element.
        /// </summary>
        public ColorFormatImpl(Shape[] shapes, bool isFill = true, bool isText = false, bool isForeColor = false)
        {
            _shapes = shapes;
            _isForeColor = isForeColor;
            _isText = isText;
            _isFill = isFill;
            _workbook = _shapes[0].AssociatedWorkbook;
        }

        /// <summary>
        /// Container mode always targets the fill side and leaves _isForeColor false. The shapes
        /// array is still needed, because effects are attached to each shape and the workbook comes
        /// from the first one.
        /// </summary>
        public ColorFormatImpl(Shape[] shapes, IColorContainer colorContainer, bool isText = false)
        {
            _hasContainer = true;
            _colorContainer = colorContainer;
            _shapes = shapes;
            _workbook = _shapes[0].AssociatedWorkbook;
            _isText = isText;
            _isFill = true;
        }

        /// <summary>
        /// Looks up the brush currently in effect and creates nothing, except that isCreate lets
        /// the text format be created. Text targets use the text format's fill or stroke brush;
        /// withRef falls back to the shape's default text fill when no fill is set. Shape targets
        /// resolve the fill or outline pen against the workbook theme. The result may be null when
        /// nothing is set.
        /// </summary>
        internal static Brush GetBrush(Shape shape, bool isText, bool isFill, bool withRef = false, bool ignoreGroupBrush = false, bool isCreate = false, bool preferPictureBrush = false, bool directBrush = false)
        {
            Brush currBrush = null;

            if (isText)
            {
                var textFormat = WorksheetDrawing.GetOrCreateTextFormat(shape, isCreate);

                if (textFormat != null)
                {
                    if (isFill)
                    {
                        currBrush = textFormat.Fill;

                        if (withRef && currBrush == null)
                        {
                            currBrush = shape.ShapeProperties?.GetDefaultTextFill();
                        }
                    }
                    else if (textFormat != null && textFormat.Stroke != null)
                    {
                        currBrush = textFormat.Stroke.Brush;
                    }
                }
            }
            else
            {
                var wsDrawing = shape.WorksheetDrawing;
                // Without a worksheet drawing the theme is null, so theme-based brushes are
                // resolved without a theme.
                Theme theme = wsDrawing == null ? null : wsDrawing.Worksheet._workbook.Theme;
                if (isFill)
                {
                    // Pictures can report their image fill directly, ahead of the shape's resolved
                    // fill, when the caller asks for it.
                    if (preferPictureBrush && shape is Picture pic && pic._blipFill != null)
                    {
                        return pic._blipFill;
                    }
                    currBrush = shape.GetFillBrush(theme, shape, withRef, false, ignoreGroupBrush, directBrush);
                }
                else
                {
                    var pen = shape.GetOutlinePen(shape, theme, withRef, false, 1);

                    currBrush = pen?.Brush;
                }
            }

            return currBrush;
        }
        /// <summary>
        /// Resolved again on every read, from the first shape only, with references followed
        /// (withRef true) so that inherited and default brushes count as the current color.
        /// </summary>
        private Brush Fill
        {
            get
            {
                var obj = this._shapes[0];

                return GetBrush(obj, this._isText, this._isFill, true);
            }
        }
        /// <summary>
        /// Maps the color space to a type. A color with an undefined space that is not the default
        /// gives Unspecified. The default color gives ARGB on the background side and SchemeColor
        /// on the foreground side. Theme space gives SchemeColor, and any other space gives ARGB.
        /// In container mode with no container the result is Unspecified.
        /// </summary>
        public override GrapeCity.Core.ColorType Type
        {
            get
            {
                SchemeColor color;
                if (_hasContainer)
                {
                    if (_colorContainer != null)
                    {
                        color = _colorContainer.Color;
                    }
                    else
                    {
                        return GrapeCity.Core.ColorType.Unspecified;
                    }
                }
                else
                {
                    color = GetColor(this.Fill, _isForeColor);
                }

                switch (color.Space)
                {
                    case ColorDefaults.Undefined:
                        if (!color.IsDefault())
                        {
                            return GrapeCity.Core.ColorType.Unspecified;
                        }
                        else if (!_isForeColor)
                        {
                            return GrapeCity.Core.ColorType.ARGB;
                        }
                        else
                        {
                            return GrapeCity.Core.ColorType.SchemeColor;
                        }
                    case ColorDefaults.Theme:
                        return GrapeCity.Core.ColorType.SchemeColor;
                    default:
                        return GrapeCity.Core.ColorType.ARGB;
                }
            }
        }
        /// <summary>
        /// Adds eff to the first shape's effect list unless that same reference is already in it.
        /// The list is taken by ref so that Add changes the stored list rather than a copy.
        /// </summary>
        private void AddEffect(Effect eff)
        {
            ref var effList = ref ShadowFormatImpl.GetEffects(_shapes[0], _isText, false);
            var isContain = false;
            for (int i = 0, length = effList.Length; i < length; i++)
            {
                if (effList._innerArray[i] == eff)
                {
                    isContain = true;
                    break;
                }
            }
            if (effList.Length == 0 || !isContain)
            {
                effList.Add(eff);
            }

        }
        /// <summary>
        /// Both paths assign the color with the same routine: container mode changes the effect
        /// color and syncs each shape's effect list, while shape mode rewrites each shape's brush.
        /// </summary>
        internal void SetColor(SchemeColor schemeColor)
        {
            if (_hasContainer)
            {
                AddEffect(_colorContainer as Effect);
                UpdateContainerColor(UpdateColorFormatType.Color, schemeColor);
            }
            else
            {
                this.SetColorFormatInfor(UpdateColorFormatType.Color, schemeColor);
            }
        }
        /// <summary>
        /// Computes a new color from the container's current one without assigning it; callers
        /// store the result. With a null container it returns the default color.
        /// </summary>
        private SchemeColor UpdateContainerColor(IColorContainer colorContainer, UpdateColorFormatType updateType, object value)
        {
            if (colorContainer != null)
            {
                var color = colorContainer.Color;

                switch (updateType)
                {
                    // Brightness 0.25 gives LumMod 0.75 and LumOff 0.25. Brightness -0.25 sets
                    // LumOff to 0 and LumMod to 0.75. GetBrightness reverses both forms.
                    case UpdateColorFormatType.Brightness:
                        {
                            var lumOff = (double)value;
                            if (lumOff > 0.0)
                            {
                                color = SetColorTransform(color, ColorTransformType.LuminanceModulation, (float)(1.0 - lumOff));
                                color = SetColorTransform(color, ColorTransformType.LuminanceOffset, (float)lumOff);
                            }
                            else
                            {
                                color = SetColorTransform(color, ColorTransformType.LuminanceOffset, 0.0);
                                color = SetColorTransform(color, ColorTransformType.LuminanceModulation, (float)(1.0 + lumOff));
                            }
                        }
                        break;
                    case UpdateColorFormatType.Color:
                        {
                            // The previous alpha is carried over, so setting a color through an
                            // effect keeps the effect's transparency.
                            var alpha = colorContainer.Color.Alpha;

                            color = (SchemeColor)value;

                            color.Alpha = alpha;
                            break;
                        }
                    // Tint -0.3 stores Shade 0.7, and 0.4 stores Tint 0.6. Zero removes both
                    // transforms rather than storing an identity value.
                    case UpdateColorFormatType.TintAndShade:
                        {
                            var tint = (double)value;

                            if (tint < 0)
                            {
                                color = SetColorTransform(color, ColorTransformType.Shade, 1.0 + tint);
                            }
                            else if (tint != 0)
                            {
                                color = SetColorTransform(color, ColorTransformType.Tint, 1.0 - tint);
                            }
                            else
                            {
                                color = RemoveColorTransform(color, ColorTransformType.Shade);
                                color = RemoveColorTransform(color, ColorTransformType.Tint);
                            }
                        }
                        break;
                }

                return color;
            }
            return GrapeCity.Core.SchemeColor.Default;
        }
        /// <summary>
        /// Updates the root container first and then walks every shape. For each shape it brackets
        /// the change with NotifyUI(layout: false) and NotifyUI(true), and clears the cached
        /// painting layout so the new color is drawn. The loop body always runs for the first shape
        /// before the count is checked.
        /// </summary>
        private void UpdateContainerColor(UpdateColorFormatType updateType, object value)
        {
            if (_hasContainer)
            {
                AddEffect(_colorContainer as Effect);
                _colorContainer.Color = UpdateContainerColor(_colorContainer, updateType, value);
                var obj = this._shapes[0];
                int count = _shapes == null ? 0 : _shapes.Length;
                int index = 0;
                while (true)
                {
                    obj.NotifyUI(layout: false);
                    this.UpdateContainerColor(obj, _colorContainer, updateType, _isText, _isFill, _isForeColor, value);

                    //refresh cached rendering
                    obj.WorksheetDrawing?.ClearCachePaintingLayout(obj);

                    obj.NotifyUI(true);
                    if (++index >= count)
                    {
                        break;
                    }
                    obj = this._shapes[index];
                }
            }
        }
        /// <summary>
        /// Finds the first effect on the shape with the same runtime type as the root container and
        /// recomputes that effect's color from its own current color. If the shape has no such
        /// effect, it adds the root container object itself and reapplies the list, so several
        /// shapes can then share one effect instance.
        /// </summary>
        private void UpdateContainerColor(Shape shape, IColorContainer rootColorContainer, UpdateColorFormatType updateType, bool isText, bool isFill, bool isForeColor, object value)
        {
            if (shape == null)
            {
                return;
            }

            if (rootColorContainer != null)
            {
                var shapeEffectType = (rootColorContainer as Effect).GetType();
                ref var effects = ref ShadowFormatImpl.GetEffects(shape, _isText, true);
                var effectLength = effects.Length;
                var isContain = false;

                for (int j = 0; j < effectLength; j++)
                {
                    var effectcolor = effects._innerArray[j] as IColorContainer;
                    var currentType = effects._innerArray[j].GetType();
                    if (currentType == shapeEffectType)
                    {
                        effectcolor.Color = UpdateContainerColor(effectcolor, updateType, value);
                        isContain = true;
                        break;
                    }
                }
                if (!isContain)
                {
                    var effect = rootColorContainer as Effect;
                    effects.Add(effect);
                    ShadowFormatImpl.ApplyEffects(shape, effects, _isText);
                }
            }
        }
        /// <summary>
        /// Makes sure an editable brush exists for the chosen target and returns it, so that
        /// callers can change its color in place. With directBrush, the shape's direct properties
        /// are used and created when missing; otherwise the modifiable shape properties are used.
        /// When overrideEmpty is set, Brush.Empty is treated like a missing brush and replaced.
        /// </summary>
        internal static Brush CreateShapeBrush(Workbook workbook, Shape shape, bool isText, bool isFill, bool isForeColor, bool overrideEmpty = false, bool directBrush = false)
        {
            ShapeProperties shapeProperties;
            if (directBrush)
            {
                shapeProperties = shape.DirectSpPr;
                if (shapeProperties == null)
                    shape.DirectSpPr = shapeProperties = ChartStyle.CreateSpPr();
            }
            else
                shapeProperties = shape.ModifiableShapeProperties;
            
            if (isText)
            {
                var textFormat = WorksheetDrawing.GetOrCreateTextFormat(shape, true);

                if (isFill)
                {
                    // Text targets that have no brush of their own get the shape's default text
                    // fill, so a color change starts from the color the text shows now.
                    if (textFormat.Fill == null || (overrideEmpty && textFormat.Fill == Brush.Empty))
                    {
                        textFormat.Fill = shapeProperties.GetDefaultTextFill();
                    }

                    return textFormat.Fill;
                }
                else
                {
                    var textPen = textFormat.Stroke;
                    if (textPen == null)
                    {
                        // A new text outline gets width 1, so that the colored stroke shows once
                        // it is set.
                        textFormat.Stroke = textPen = new Pen(shapeProperties.GetDefaultTextFill(), 1);
                    }
                    else if (textPen.Brush == null || (overrideEmpty && textPen.Brush == Brush.Empty))
                    {
                        textPen.Brush = shapeProperties.GetDefaultTextFill();
                    }

                    return textPen.Brush;
                }
            }
            else
            {
                if (isFill)
                {
                    // Clearing an Empty fill first makes the null check below build a real brush
                    // in its place.
                    if (overrideEmpty && shapeProperties._fill == Brush.Empty)
                    {
                        shapeProperties = shape.ModifyFill(null);
                    }

                    // Predefined brushes are resolved through the theme and then cloned, or
                    // replaced by a new solid brush, so later color edits change a copy and not
                    // the resolved brush. An Empty fill that is not being overridden is returned
                    // unchanged.
                    if (shapeProperties._fill == null || (shapeProperties._fill != Brush.Empty && shapeProperties._fill.IsPredefined()))
                    {
                        shapeProperties = shape.ModifyFill(shapeProperties.GetFillBrush(workbook?.Theme, shape, true));
                        if (shapeProperties._fill == null || shapeProperties._fill.IsPredefined())
                        {
                            shapeProperties._fill = new SolidColorBrush();
                        }
                        else
                        {
                            shapeProperties._fill = shapeProperties._fill.Clone();
                        }
                    }

                    return shapeProperties._fill;
                }
                else
                {
                    // A missing outline is first resolved from the theme's outline pen; if that
                    // still gives nothing, a new default pen is used.
                    if (shapeProperties._lineProperties == null)
                    {
                        shapeProperties = shape.ModifyLine(shapeProperties.GetOutlinePen(shape, workbook?.Theme));
                        if (shapeProperties._lineProperties == null)
                        {
                            shapeProperties._lineProperties = new Pen();
                        }
                    }

                    var brush = shapeProperties._lineProperties.Brush;
                    var empty = brush == Brush.Empty;

                    // A new solid brush is needed when there is none, when Empty should be
                    // overridden, or when the current one is predefined. The pen is cloned first
                    // unless it is mutable.
                    if (brush == null || (overrideEmpty & empty) || (!empty && brush.IsPredefined()))
                    {
                        var line = shapeProperties._lineProperties.IsMutable ? shapeProperties._lineProperties : shapeProperties._lineProperties.Clone(false, false, false);
                        line.Brush = new SolidColorBrush();
                        shapeProperties = shape.ModifyLine(line);
                        // A zero-width pen would show no color, so a freshly colored line gets the
                        // default width.
                        if (shapeProperties._lineProperties.Width == 0)
                        {
                            shapeProperties._lineProperties.SetDefaultWidth();
                        }
                    }

                    return shapeProperties._lineProperties.Brush;
                }
            }
        }
        /// <summary>
        /// Applies the update to the shape and then, depth first, to every child when the shape is
        /// a group, so a group's members change along with it.
        /// </summary>
        private void SetColorFormatInfor(Shape shape, UpdateColorFormatType updateType, bool isText, bool isFill, bool isForeColor, object value)
        {
            SetColorFormatInforCore(shape, updateType, isText, isFill, isForeColor, value);

            if (shape is IShapeElementContainer group)
            {
                for (int i = 0, count = group.Count; i < count; i++)
                {
                    SetColorFormatInfor(group[i], updateType, isText, isFill, isForeColor, value);
                }
            }
        }

        /// <summary>
        /// Reads the shape's own direct brush (no reference fallback, group brush ignored) so that
        /// inherited brushes are not edited in place. Brightness and tint/shade create a brush when
        /// none exists. Color also writes the possibly replaced brush back to the shape. Afterwards
        /// the matching text, fill or line update hook runs.
        /// </summary>
        private void SetColorFormatInforCore(Shape shape, UpdateColorFormatType updateType, bool isText, bool isFill, bool isForeColor, object value)
        {
            Brush currBrush = GetBrush(shape, isText, isFill, false, true, isText && isFill, directBrush: true);
            switch (updateType)
            {
                case UpdateColorFormatType.Brightness:
                    {
                        if (currBrush == null)
                        {
                            currBrush = CreateShapeBrush(_workbook, shape, isText, isFill, isForeColor);
                        }

                        var relLuminance = (double)value;
                        // Brightness 0.3 gives LumMod 0.7 and LumOff 0.3. Brightness -0.3 gives
                        // LumMod 0.7 and removes the offset, whereas the container path stores an
                        // offset of 0 instead.
                        if (relLuminance > 0.0)
                        {
                            SetColorTransform(currBrush, ColorTransformType.LuminanceModulation, isForeColor, 1.0 - relLuminance);
                            SetColorTransform(currBrush, ColorTransformType.LuminanceOffset, isForeColor, relLuminance);
                        }
                        else
                        {
                            SetColorTransform(currBrush, ColorTransformType.LuminanceModulation, isForeColor, 1.0 + relLuminance);
                            RemoveColorTransform(currBrush, ColorTransformType.LuminanceOffset, isForeColor);
                        }
                        break;
                    }
                case UpdateColorFormatType.Color:
                    {
                        SchemeColor schemeColor = (SchemeColor)value;

                        // The default color means "reset to automatic" and is not stored as a
                        // color. Comment text has its whole rich-text range set to the automatic
                        // font color. Other text and shape brushes that are solid become
                        // Brush.Empty, and non-solid text brushes become null.
                        if (schemeColor.IsDefault())
                        {
                            if (isText)
                            {
                                if(shape.Type == ShapeType.Comment)
                                {
                                    var text = (shape as CellNote)._comment._richText;
                                    if (text != null)
                                    {
                                        var font = GrapeCity.Spreadsheet.Font.Empty;
                                        font.Color = GrapeCity.Spreadsheet.Color.AutoInternal;
                                        text.Format(0, text.Length, font);
                                    }
                                }
                                else
                                {
                                    var textFormat = WorksheetDrawing.GetOrCreateTextFormat(shape, false);
                                    if (textFormat != null)
                                    {
                                        if (isFill)
                                        {
                                            if (currBrush is SolidColorBrush)
                                            {
                                                textFormat.Fill = Brush.Empty;
                                            }
                                            else
                                            {
                                                textFormat.Fill = null;
                                            }
                                        }
                                        else if (textFormat.Stroke != null)
                                        {
                                            if (currBrush is SolidColorBrush)
                                            {
                                                textFormat.Stroke.Brush = Brush.Empty;
                                            }
                                            else
                                            {
                                                textFormat.Stroke.Brush = null;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (isFill)
                                {
                                    // The break leaves the switch, so the update hook below still
                                    // runs.
                                    if (currBrush is SolidColorBrush)
                                    {
                                        shape.ShapeProperties._fill = Brush.Empty;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (shape.ShapeProperties._lineProperties != null &&
                                        shape.ShapeProperties._lineProperties.Brush is SolidColorBrush)
                                    {
                                        shape.ShapeProperties._lineProperties.Brush = Brush.Empty;
                                        break;
                                    }
                                }
                                // A non-solid fill, or a line that is not solid, keeps its brush
                                // but has the selected color reset to the default.
                                if (currBrush != null)
                                {
                                    this.UpdateBrush(ref currBrush, schemeColor, isForeColor);
                                }
                            }
                        }
                        else
                        {
                            // Predefined brushes are never edited directly; a fresh brush is made
                            // with Empty overridden. It goes into the direct properties when the
                            // shape's style is composable.
                            if (currBrush == null || currBrush.IsPredefined())
                            {
                                currBrush = CreateShapeBrush(_workbook, shape, isText, isFill, isForeColor, true, shape.IsComposableStyle);
                            }
                            // UpdateBrush may replace a scheme-based brush with a new solid one,
                            // which is why the brush is written back to the shape below instead of
                            // being relied on to change in place.
                            if (currBrush != Brush.Empty)
                            {
                                this.UpdateBrush(ref currBrush, schemeColor, isForeColor);
                            }

                            if (isFill)
                            {
                                if (!isText)
                                {
                                    shape.ShapeProperties._fill = currBrush;
                                }
                                else
                                {
                                    var textData = shape._txBody;

                                    if (textData != null)
                                    {
                                        // Text fill is applied as a format over the whole text
                                        // body, and the returned body replaces the old one.
                                        TextFormat textFormat = new TextFormat();
                                        textFormat.Fill = currBrush;
                                        shape._txBody = textData.ApplyFormat(textFormat);
                                        shape._txBody.EditInPlace = false;
                                    }
                                }
                            }
                            else
                            {
                                if (isText)
                                {
                                    var textFormat = WorksheetDrawing.GetOrCreateTextFormat(shape, false);
                                    if (textFormat != null)
                                    {
                                        // The pen exists here because either GetBrush found its
                                        // brush or CreateShapeBrush created the pen above.
                                        textFormat.Stroke.Brush = currBrush;
                                        if (currBrush != null && currBrush != Brush.Empty && textFormat.Stroke.Width <= 0)
                                        {
                                            // A stroke with width 0 or less would not show the new
                                            // color, so it gets width 1.
                                            textFormat.Stroke.Width = 1;
                                        }
                                    }
                                }
                                else
                                {
                                    var lineProperties = shape.ModifiableShapeProperties;

                                    var line = lineProperties._lineProperties;
                                    if (line == null)
                                    {
                                        // Any missing pen is created before the brush is assigned;
                                        // SetLineBrush then passes the brush on through
                                        // FillFormatImpl.
                                        lineProperties._lineProperties = line = Pen.CreateDefault();
                                    }
                                    line.Brush = currBrush;
                                    FillFormatImpl.SetLineBrush(shape, currBrush);
                                }

                            }
                        }
                        break;
                    }
                case UpdateColorFormatType.TintAndShade:
                    if (currBrush == null)
                    {
                        currBrush = CreateShapeBrush(_workbook, shape, isText, isFill, isForeColor);
                    }

                    var tintAndShade = (double)value;

                    // Uses the same mapping as the container path: -0.3 gives Shade 0.7, 0.4 gives
                    // Tint 0.6, and 0 removes both.
                    if (tintAndShade < 0)
                    {
                        SetColorTransform(currBrush, ColorTransformType.Shade, isForeColor, 1.0 + tintAndShade);
                    }
                    else if (tintAndShade != 0)
                    {
                        SetColorTransform(currBrush, ColorTransformType.Tint, isForeColor, 1.0 - tintAndShade);
                    }
                    else
                    {
                        RemoveColorTransform(currBrush, ColorTransformType.Shade, isForeColor);
                        RemoveColorTransform(currBrush, ColorTransformType.Tint, isForeColor);
                    }
                    break;
            }

            if (isText)
            {
                shape.OnUpdatedText();
            }
            else if (isFill)
            {
                shape.OnUpdatedFill();
            }
            else
            {
                shape.OnUpdatedLine();
            }
        }

        /// <summary>
        /// Visits every shape in the array. In text mode, shapes that do not support text are
        /// skipped. Fill changes on shapes are also passed to FillFormatImpl.SetGroupFill, and each
        /// shape's cached painting layout is cleared between the two NotifyUI calls.
        /// </summary>
        private void SetColorFormatInfor(UpdateColorFormatType updateType, object value)
        {
            var obj = this._shapes[0];
            int count = _shapes == null ? 0 : _shapes.Length;
            int index = 0;
            while (true)
            {
                if (!this._isText || obj.IsSupportedText())
                {
                    obj.NotifyUI(layout: false);
                    this.SetColorFormatInfor(obj, updateType, _isText, _isFill, _isForeColor, value);
                    if (this._isFill && !this._isText)
                    {
                        FillFormatImpl.SetGroupFill(obj);
                    }
                    //refresh cached rendering
                    obj.ClearCachePaintingLayout();

                    obj.NotifyUI(true);
                }

                if (++index >= count)
                {
                    break;
                }
                obj = this._shapes[index];
            }
        }
        /// <summary>
        /// Scheme-based brushes cannot take a direct color, so they are swapped for a new solid
        /// brush; the ref parameter hands that swap back to the caller. For gradients the first or
        /// last stop is replaced and its position kept. Brush types not listed are left as they
        /// are.
        /// </summary>
        private void UpdateBrush(ref Brush brush, SchemeColor schemeColor, bool foreColor)
        {
            if (brush.IsSchemeBased())
            {
                brush = new SolidColorBrush(schemeColor);
                return;
            }

            switch (brush)
            {
                case SolidColorBrush solidBrush:
                    solidBrush.color = schemeColor;
                    break;
                case PatternBrush patternBrush:
                    if (foreColor)
                    {
                        patternBrush.foregroundColor = schemeColor;
                    }
                    else
                    {
                        patternBrush.backgroundColor = schemeColor;
                    }
                    break;
                case GradientBrush gradBrush:
                    if (foreColor)
                    {
                        gradBrush.Stops[0] = new SchemeGradientStop(schemeColor, gradBrush.Stops[0].positionUnits);
                    }
                    else
                    {
                        gradBrush.Stops[gradBrush.Stops.Length - 1] = new SchemeGradientStop(schemeColor, gradBrush.Stops[gradBrush.Stops.Length - 1].positionUnits);
                    }
                    break;
            }
        }
        /// <summary>
        /// Reads the selected color, applies the transform and writes the color back with
        /// UpdateBrush. For a solid brush the color is read only when foreColor is true; otherwise
        /// the transform starts from the default color.
        /// </summary>
        private void SetColorTransform(Brush brush, ColorTransformType type, bool foreColor, double value)
        {
            SchemeColor color = GrapeCity.Core.SchemeColor.Default;
            if (brush is SolidColorBrush && foreColor)
            {
                var solidBrush = brush as SolidColorBrush;
                color = solidBrush.Color;
            }
            else if (brush is PatternBrush)
            {
                var patternBrush = brush as PatternBrush;
                color = foreColor ? patternBrush.ForegroundThemeColor : patternBrush.BackgroundThemeColor;
            }
            else if (brush is GradientBrush)
            {
                var gradBrush = brush as GradientBrush;
                color = foreColor ? gradBrush.Stops[0].Color : gradBrush.Stops[gradBrush.Stops.Length - 1].Color;
            }

            color = SetColorTransform(color, type, value);
            this.UpdateBrush(ref brush, color, foreColor);
        }
        /// <summary>
        /// Uses the same read, change and write sequence as SetColorTransform, but drops one
        /// transform type instead of setting it.
        /// </summary>
        private void RemoveColorTransform(Brush brush, ColorTransformType type, bool foreColor)
        {
            SchemeColor color = GrapeCity.Core.SchemeColor.Default;
            if (brush is SolidColorBrush && foreColor)
            {
                var solidBrush = brush as SolidColorBrush;
                color = solidBrush.Color;
            }
            else if (brush is PatternBrush)
            {
                var patternBrush = brush as PatternBrush;
                color = foreColor ? patternBrush.ForegroundThemeColor : patternBrush.BackgroundThemeColor;
            }
            else if (brush is GradientBrush)
            {
                var gradBrush = brush as GradientBrush;
                color = foreColor ? gradBrush.Stops[0].Color : gradBrush.Stops[gradBrush.Stops.Length - 1].Color;
            }

            color = RemoveColorTransform(color, type);
            this.UpdateBrush(ref brush, color, foreColor);
        }
        /// <summary>
        /// Reports whether the selected color of the brush carries the transform; value holds the
        /// transform's stored amount.
        /// </summary>
        private bool GetColorTransform(Brush brush, ColorTransformType type, bool foreColor, out double value)
        {
            if (GetColorTransform(GetColor(brush, foreColor), type, out value))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Gives the default color for a null brush, for other brush types, and for a solid brush
        /// read on the background side. Gradients give GetColor() for the foreground and a
        /// representative color for the background, not simply the last stop.
        /// </summary>
        private SchemeColor GetColor(Brush brush, bool foreColor)
        {
            var color = GrapeCity.Core.SchemeColor.Default;
            if (brush is SolidColorBrush)
            {
                if (foreColor)
                {
                    color = (brush as SolidColorBrush).Color;
                }
            }
            else if (brush is PatternBrush)
            {
                var patternBrush = brush as PatternBrush;
                color = foreColor ? patternBrush.ForegroundThemeColor : patternBrush.BackgroundThemeColor;
            }
            else if (brush is GradientBrush)
            {
                var gradBrush = brush as GradientBrush;
                if (foreColor)
                    return gradBrush.GetColor();
                else
                    return gradBrush.GetRepresentativeColor();
            }

            return color;
        }
        /// <summary>
        /// Turns stored transforms back into brightness: LumOff 0.3 gives 0.3, and LumMod 0.75
        /// alone gives -0.25. In container mode the offset counts only when it is positive, so the
        /// stored pair LumOff 0, LumMod 0.75 gives -0.25. With no transform the result is 0.
        /// </summary>
        private double GetBrightness()
        {
            var val = 0.0;

            if (_hasContainer)
            {
                if (_colorContainer == null)
                {
                    return val;
                }
                if (GetColorTransform(_colorContainer.Color, ColorTransformType.LuminanceOffset, out val) && val > 0.0)
                {
                    return val;
                }
                if (GetColorTransform(_colorContainer.Color, ColorTransformType.LuminanceModulation, out val) && val > 0.0)
                {
                    return val - 1.0;
                }
            }
            else
            {
                if (GetColorTransform(this.Fill, ColorTransformType.LuminanceOffset, _isForeColor, out val))
                {
                    return val;
                }

                if (GetColorTransform(this.Fill, ColorTransformType.LuminanceModulation, _isForeColor, out val))
                {
                    return val - 1.0;
                }
            }

            return val;
        }
        /// <summary>
        /// Values outside -1 to 1 are ignored without an error.
        /// </summary>
        private void SetBrightness(double value)
        {
            if (value > 1.0 || value < -1.0)
            {
                return;
            }

            if (_hasContainer)
            {
                // AddEffect runs again inside UpdateContainerColor; its reference check keeps the
                // effect from being added twice.
                AddEffect(_colorContainer as Effect);
                UpdateContainerColor(UpdateColorFormatType.Brightness, value);
            }
            else
            {
                this.SetColorFormatInfor(UpdateColorFormatType.Brightness, value);
            }
        }

        /// <summary>
        /// Returns the stored theme slot when the color is a theme color. For the default color it
        /// reports the slot that applies by default on the foreground side: Background1 for text
        /// and Accent1 for shapes. The background side gives NotThemeColor.
        /// </summary>
        private SchemeThemeColors GetObjectThemeColor(bool isForeColor)
        {
            if (_hasContainer)
            {
                if (_colorContainer == null || _colorContainer.Color.Space != ColorDefaults.Theme)
                {
                    return SchemeThemeColors.NotThemeColor;
                }
                // The colour's Component1 is read as the theme slot only after its type has been
                // checked to be Theme.
                return (SchemeThemeColors)_colorContainer.Color.Component1;
            }

            var color = this.GetColor(this.Fill, isForeColor);
            SchemeThemeColors offset;
            switch (color.Space)
            {
                case ColorDefaults.Theme:
                    offset = (SchemeThemeColors)color.Component1;

                    return offset;
                default:
                    {
                        if (color.IsDefault())
                        {
                            if (_isText)
                            {
                                if (!isForeColor)
                                {
                                    return SchemeThemeColors.NotThemeColor;
                                }
                                return SchemeThemeColors.Background1;
                            }
                            else if (!isForeColor)
                            {
                                return SchemeThemeColors.NotThemeColor;
                            }
                            return SchemeThemeColors.Accent1;
                        }

                        return SchemeThemeColors.NotThemeColor;
                    }
            }
        }
        /// <summary>
        /// Builds a theme color and passes it to SetColor, so it follows the same fill, line, text
        /// or container path as any other color.
        /// </summary>
        private void SetObjectThemeColor(SchemeThemeColors schemeThemeColors, bool isForeColor)
        {
            var color = GrapeCity.Core.SchemeColor.CreateThemeColor(schemeThemeColors);

            this.SetColor(color);
        }


        /// <summary>
        /// Index 0 gives RGB 0. Indices of 8 and above are shifted down by 8 into the workbook
        /// palette, so 10 reads Colors[2], while 5 reads Colors[5].
        /// </summary>
        private void SetSchemeColor(short colorIndex)
        {
            var color = GrapeCity.Core.SchemeColor.CreateRgbColor(colorIndex == 0 ? 0 : ((IWorkbook)_workbook).Colors[colorIndex >= 8 ? colorIndex - 8 : colorIndex]);

            this.SetColor(color);
        }

        /// <summary>
        /// Squared RGB distance with alpha ignored: (10,20,30) against (13,16,30) gives 9 + 16 + 0
        /// = 25. The largest value, 3 × 255², fits in an int.
        /// </summary>
        internal static int GetColorDistance(Color current, Color match)
        {
            int diffR = current.R - match.R;
            int diffG = current.G - match.G;
            int diffB = current.B - match.B;
            return (int)(diffR * diffR + diffG * diffG + diffB * diffB);
        }
        /// <summary>
        /// Returns the palette index nearest to rgb. An exact match ends the search at once;
        /// otherwise, because the comparison is strict, the lowest index wins a tie. An empty
        /// palette gives 0.
        /// </summary>
        internal static short ColorIndexFromColorPalette(IWorkbook workbook, int rgb)
        {
            var colors = workbook.Colors;
            double delta = int.MaxValue;
            int result = 0;
            for (int i = 0, count = colors.Count; i < count; ++i)
            {
                var distance = GetColorDistance(GrapeCity.Spreadsheet.Color.FromArgb(colors[i]), GrapeCity.Spreadsheet.Color.FromArgb(rgb));
                if (distance == 0)
                {
                    result = i;
                    break;
                }
                else if (distance < delta)
                {
                    delta = distance;
                    result = i;
                }
            }
            return (short)result;
        }
        /// <summary>
        /// In container mode with no container the result is 0. Otherwise the color, including the
        /// default color, is turned into RGB by the base class against the workbook.
        /// </summary>
        private int GetRGB(Workbook workbook, bool isForeColor)
        {
            if (_hasContainer)
            {
                if (_colorContainer != null)
                {
                    return base.GetRGB(workbook, _colorContainer.Color);
                }
                return 0;
            }

            var color = GetColor(this.Fill, isForeColor);
            return base.GetRGB(workbook, color);
        }
        private void SetARGB(int rgb, bool isForeColor)
        {
            // A zero alpha byte is read as fully opaque, so 0x00336699 is stored as 0xFF336699;
            // any nonzero alpha is kept.
            if ((rgb & 0xFF000000) == 0)
            {
                rgb |= unchecked((int)0xFF000000);
            }

            this.SetColor(GrapeCity.Core.SchemeColor.CreateArgbColor(rgb));
        }
        /// <summary>
        /// Turns stored transforms back into one signed value: Tint 0.6 gives 0.4, and Shade 0.7
        /// gives -0.3. Tint is checked before Shade. Shape gradients always report 0.
        /// </summary>
        private double GetTintAndShade(bool isForeColor)
        {
            var value = 0.0;
            if (_hasContainer)
            {
                if (_colorContainer == null)
                {
                    return 0.0;
                }
                else
                {
                    if (!GetColorTransform(_colorContainer.Color, ColorTransformType.Tint, out value))
                    {
                        if (GetColorTransform(_colorContainer.Color, ColorTransformType.Shade, out value))
                        {
                            value = value - 1.0;
                        }
                    }
                    else
                    {
                        value = 1.0 - value;
                    }
                }
            }
            else if (Fill is GradientBrush)
            {
                value = 0.0;
            }
            else if (GetColorTransform(this.Fill, ColorTransformType.Tint, isForeColor, out value))
            {
                value = 1.0 - value;
            }
            else if (GetColorTransform(this.Fill, ColorTransformType.Shade, isForeColor, out value))
            {
                value = value - 1.0;
            }

            return value;
        }
        /// <summary>
        /// Values outside -1 to 1 are ignored, matching SetBrightness.
        /// </summary>
        private void SetTintAndShade(double value)
        {
            if (value < -1.0 || value > 1.0)
            {
                return;
            }

            if (_hasContainer)
            {
                AddEffect(_colorContainer as Effect);
                UpdateContainerColor(UpdateColorFormatType.TintAndShade, value);
            }
            else
            {
                this.SetColorFormatInfor(UpdateColorFormatType.TintAndShade, value);
            }
        }
        /// <summary>
        /// Brightness runs from -1 (darker) to 1 (lighter) and is kept as luminance modulation and
        /// offset transforms.
        /// </summary>
        public override double Brightness
        {
            get
            {
                return GetBrightness();
            }
            set
            {
                this.SetBrightness(value);
            }
        }
        /// <summary>
        /// Setting a theme color replaces the whole color through SetColor.
        /// </summary>
        public override SchemeThemeColors ObjectThemeColor
        {
            get
            {
                return this.GetObjectThemeColor(_isForeColor);
            }
            set
            {
                this.SetObjectThemeColor(value, _isForeColor);
            }
        }
        /// <summary>
        /// Writing follows the same path as Color, after a zero alpha byte has been raised to fully
        /// opaque.
        /// </summary>
        public override int ARGB
        {
            get
            {
                return this.GetRGB(_workbook, _isForeColor);
            }
            set
            {
                this.SetARGB(value, _isForeColor);
            }
        }
        /// <summary>
        /// Reading gives the nearest palette index, which need not match the color exactly. Writing
        /// reads the palette with the 8-entry shift applied in SetSchemeColor.
        /// </summary>
        public override short SchemeColor
        {
            get
            {
                var rgb = GetRGB(_workbook, _isForeColor);
                var index = ColorIndexFromColorPalette(_workbook, rgb);

                return index;
            }
            set
            {
                this.SetSchemeColor(value);
            }
        }
        /// <summary>
        /// Container mode returns the effect's stored color with its transforms. Shape mode reads
        /// the first shape's resolved brush.
        /// </summary>
        public override SchemeColor Color
        {
            get
            {
                if (_hasContainer)
                {
                    return _colorContainer.Color;
                }

                return GetColor(this.Fill, _isForeColor);
            }
            set
            {
                this.SetColor(value);
            }
        }
        /// <summary>
        /// Values run from -1 (shade) to 1 (tint). Zero clears both transforms when set.
        /// </summary>
        public override double TintAndShade
        {
            get
            {
                return this.GetTintAndShade(_isForeColor);
            }
            set
            {
                this.SetTintAndShade(value);
            }
        }

        /// <summary>
        /// Selects what the shared update paths do with their object argument: Color expects a
        /// SchemeColor, while Brightness and TintAndShade expect a double.
        /// </summary>
        private enum UpdateColorFormatType
        {
            Color,
            Brightness,
            TintAndShade,
        }
    }
}
