/*
 * Reads and changes the fill of a worksheet range, a set of ranges, a differential format or a
 * named style through the interior, gradient and colour-stop interfaces. Getters call
 * UpdateStyles, which refreshes the cached fill and gradient effect through UpdateLocalData, and
 * then read that cache. Setters build a fill or gradient effect that holds only the changed part,
 * hand it to the nested FillModifier and apply it to whichever target this instance wraps, then
 * mark the data dirty and notify the UI. FillModifier.Modify merges that partial fill into the
 * current style data and interns the result, returning 0 when it is stored, int.MinValue | 1 when
 * nothing changed, and int.MinValue when the style becomes empty.
 */
using GrapeCity.Core;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Runtime.CompilerServices;
using ActionCategory = GrapeCity.Spreadsheet.UI.ActionCategory;

namespace GrapeCity.Spreadsheet.API
{
  internal class FillImpl : CacheableRangeStyleImpl,
    IInterior,
    IGradient,
    IColorStops
  {
    /// <summary>
    /// Carries one partial fill request in _fillData and merges it into each style it is applied
    /// to. Fields left empty in the request mean the matching field of the existing fill is kept.
    /// </summary>
    internal sealed class FillModifier: StyleModifier
    {
      /// <summary>
      /// Set by ApplyChanged right before each Apply call, so it only holds the request currently
      /// being applied.
      /// </summary>
      internal Fill _fillData;

      public FillModifier(WorksheetStyleStorage worksheetStyleStorage)
        : base(worksheetStyleStorage)
      {
      }

      public FillModifier(WorkbookStyleStorage workbookStyleStorage, bool isExtendDxfStorage)
        : base(workbookStyleStorage, isExtendDxfStorage)
      {
      }

      /// <summary>
      /// Drops the fill that was interned for a temporary modification of the style data.
      /// </summary>
      private protected override void CleanTemporaryIntern(int modifiedStyleDataId, ref StyleData cellStyleData)
      {
        ReleaseUnusedFill(ref cellStyleData);
      }

      /// <summary>
      /// Negative codes from Modify are returned without interning, so an unchanged or emptied
      /// style is never stored. Otherwise the merged style goes into the worksheet storage when
      /// there is one, or else into the differential storage with reference counting.
      /// </summary>
      internal override int Intern(
        ref StyleData cellStyleData,
        bool updateApplyment)
      {
        int result = Modify(ref cellStyleData, updateApplyment);
        if (result >= 0)
        {
          if (_styleDataStorage != null)
            return _styleDataStorage.Intern(ref cellStyleData);
          else
            return _dxfStyleDataStorage.InternWithRefCount(ref cellStyleData);
        }
        return result;
      }

      private int Modify(ref StyleData cellStyleData, bool updateApplyment)
      {
        return Modify(_workbookStyleStorage, IsDxf, ref _fillData, ref cellStyleData, updateApplyment);
      }

      /// <summary>
      /// Non-differential storage keeps the visible colour of a Solid fill in _patternColor and the
      /// visible colour of other patterns in _backgroundColor, as the IInterior.Color getter shows.
      /// The Solid cases below swap colours to keep that rule. Differential storage keeps colours
      /// where they were requested.
      /// </summary>
      internal static int Modify(WorkbookStyleStorage workbookStyleStorage, bool IsDxf, ref Fill _fillData, ref StyleData cellStyleData, bool updateApplyment)
      {
        // A fill id of int.MinValue means no fill is set and resolves to the empty fill. An id of
        // 0 resolves to the no-fill value. Any other id is looked up in the shared fill table.
        Fill data = cellStyleData._fillID != int.MinValue ? cellStyleData._fillID != 0 ? workbookStyleStorage._fills.Get(cellStyleData._fillID) : Fill.NoFillInternal : Fill.EmptyInternal;
        Fill src = _fillData;
        int num;
        // For a gradient request only the gradient id and pattern type change. If the id already
        // matches, 0 is returned and _fillID is left as it was.
        if (src.HasGradientEffect)
        {
          if (src._gradientEffectId != data._gradientEffectId)
          {
            data._gradientEffectId = src._gradientEffectId;
            // The pattern type follows the effect: a Linear gradient type gives LinearGradient and
            // any other type gives RectangularGradient.
            if (workbookStyleStorage._gradientFillEffects.Get(data._gradientEffectId)._gradientType == GradientType.Linear)
              data._patternType = PatternType.LinearGradient;
            else
              data._patternType = PatternType.RectangularGradient;
          }
          else
            return 0;
        }
        else
        {
          // Records whether any field actually changed. If it is still false at the end, the
          // method reports int.MinValue | 1 and does not intern anything.
          bool flag = false;
          // An Automatic source pattern leaves the pattern untouched. Any explicit pattern first
          // drops the gradient link.
          if (src._patternType != PatternType.Automatic)
          {
            data._gradientEffectId = int.MinValue;
            switch (src._patternType)
            {
              case PatternType.Solid:
                // Switching to Solid in non-differential storage swaps the colours so the visible
                // colour stays visible. Coming from None, automatic colours are generated first so
                // there is something to swap.
                if (data._patternType == PatternType.Solid)
                  break;
                switch (data._patternType)
                {
                  case PatternType.None:
                    if (!IsDxf)
                    {
                      data.GenerateAutoColorsDirect();
                      data.SwapColors();
                      break;
                    }
                    break;
                  default:
                    if (!IsDxf)
                    {
                      data.SwapColors();
                      break;
                    }
                    break;
                }
                data._patternType = PatternType.Solid;
                flag = true;
                break;
              case PatternType.RectangularGradient:
                // Requesting a gradient pattern creates a default gradient from Background1 to
                // Accent1. Its fill id is taken directly from the out value, skipping the intern
                // step at the end.
                workbookStyleStorage._styles.CreateGradientFill(0.0, 0.0, 0.0, 0.0, Color.FromThemeColor(ThemeColors.Background1), Color.FromThemeColor(ThemeColors.Accent1), 0, out num);
                goto label_48;
              case PatternType.LinearGradient:
                workbookStyleStorage._styles.CreateGradientFill(0.0, Color.FromThemeColor(ThemeColors.Background1), Color.FromThemeColor(ThemeColors.Accent1), 0, out num);
                goto label_48;
              case PatternType.None:
                // None replaces the whole fill, so any colours set earlier are discarded.
                data = Fill.NoFillInternal;
                flag = true;
                break;
              default:
                {
                  if (IsDxf)
                  {
                    data._patternType = src._patternType;
                  }
                  else
                  {
                    // Leaving Solid in non-differential storage swaps the colours back, so the
                    // visible colour returns to _backgroundColor.
                    if (data._patternType == PatternType.Solid)
                    {
                      data.SwapColors();
                    }

                    data._patternType = src._patternType;
                    if (src._patternType == PatternType.Solid)
                      data.GenerateAutoColorsDirect();
                  }
                  flag = true;
                  break;
                }
            }
          }
          // An empty source background colour leaves the background untouched.
          if (!src._backgroundColor.IsEmpty())
          {
            // A Tint-typed colour carries only a new tint. It is applied only when the fill has no
            // gradient, and it is ignored for the None pattern.
            if (src._backgroundColor._colorType == ColorType.Tint)
            {
              if (data._gradientEffectId == int.MinValue)
              {
                switch (data._patternType)
                {
                  case PatternType.None:
                    break;
                  case PatternType.Solid:
                    if (!IsDxf)
                    {
                      // For Solid in non-differential storage the tint goes to _patternColor,
                      // because that is where the visible colour lives.
                      if (data._patternColor._tint != src._backgroundColor._tint)
                      {
                        data._patternColor._tint = src._backgroundColor._tint;
                        flag = true;
                        break;
                      }
                      break;
                    }
                    goto default;
                  default:
                    if (data._backgroundColor._tint != src._backgroundColor._tint)
                    {
                      // Automatic colours are replaced with indexed colours 64 and 65 before the
                      // tint is set.
                      if (data._patternColor.IsAutoColor())
                        data._patternColor = Color.FromIndexedColorInternal(64);
                      if (data._backgroundColor.IsAutoColor())
                        data._backgroundColor = Color.FromIndexedColorInternal(65);
                      data._backgroundColor._tint = src._backgroundColor._tint;
                      flag = true;
                      break;
                    }
                    break;
                }
              }
            }
            else
            {
              // A full colour always drops the gradient link.
              data._gradientEffectId = int.MinValue;
              switch (data._patternType)
              {
                case PatternType.Automatic:
                  if (src._backgroundColor.IsAutoColor())
                  {
                    // An automatic colour on an Automatic pattern sets num to 0 and jumps to the
                    // store step. The cell's _fillID then becomes 0, which resolves to the no-fill
                    // value on the next read.
                    num = 0;
                    goto label_48;
                  }
                  else
                  {
                    if (IsDxf)
                      data._backgroundColor = src._backgroundColor;
                    else
                      data.GenerateFill(src._backgroundColor, false, IsDxf);
                    flag = true;
                    break;
                  }
                case PatternType.None:
                case PatternType.RectangularGradient:
                case PatternType.LinearGradient:
                  if (src._backgroundColor.IsAutoColor())
                  {
                    num = 0;
                    goto label_48;
                  }
                  else
                  {
                    // In differential storage a concrete colour on None or a gradient stores the
                    // colour and resets the pattern to Automatic, so the gradient or no-fill state
                    // no longer applies.
                    if (IsDxf)
                    {
                      data._backgroundColor = src._backgroundColor;
                      data._patternType = PatternType.Automatic;
                    }
                    else
                      data.GenerateFill(src._backgroundColor, false, IsDxf);
                    flag = true;
                    break;
                  }
                // For Solid outside differential storage the background request lands in
                // _patternColor, following the swap rule.
                case PatternType.Solid:
                  if (IsDxf)
                    data._backgroundColor = src._backgroundColor;
                  else
                    data._patternColor = src._backgroundColor;
                  flag = true;
                  break;
                default:
                  data._backgroundColor = src._backgroundColor;
                  flag = true;
                  break;
              }
            }
          }
          // Mirrors the background colour handling for the pattern colour, with the Solid swap
          // reversed.
          if (!src._patternColor.IsEmpty())
          {
            if (src._patternColor._colorType == ColorType.Tint)
            {
              if (data._gradientEffectId == int.MinValue)
              {
                switch (data._patternType)
                {
                  case PatternType.Automatic:
                  case PatternType.None:
                    break;
                  case PatternType.Solid:
                    // For Solid the pattern tint goes to _backgroundColor, the opposite of the
                    // background tint case.
                    if (data._backgroundColor._tint != src._patternColor._tint)
                    {
                      data._backgroundColor._tint = src._patternColor._tint;
                      flag = true;
                      break;
                    }
                    break;
                  default:
                    if (data._patternColor._tint != src._patternColor._tint)
                    {
                      // Unlike the background tint case, this branch replaces colours that are not
                      // defined rather than colours that are automatic.
                      if (data._patternColor.IsNoDefinedColor())
                        data._patternColor = Color.FromIndexedColorInternal(64);
                      if (data._backgroundColor.IsNoDefinedColor())
                        data._backgroundColor = Color.FromIndexedColorInternal(65);
                      data._patternColor._tint = src._patternColor._tint;
                      flag = true;
                      break;
                    }
                    break;
                }
              }
            }
            else
            {
              data._gradientEffectId = int.MinValue;
              switch (data._patternType)
              {
                case PatternType.Automatic:
                  if (src._patternColor.IsAutoColor())
                  {
                    num = 0;
                    goto label_48;
                  }
                  else
                  {
                    if (IsDxf)
                      data._patternColor = src._patternColor;
                    else
                      data.GenerateFill(src._patternColor, true, IsDxf);
                    flag = true;
                    break;
                  }
                case PatternType.None:
                case PatternType.RectangularGradient:
                case PatternType.LinearGradient:
                  // An automatic pattern colour on None or a gradient stores fill id 0, which is
                  // the no-fill value.
                  if (src._patternColor.IsAutoColor())
                  {
                    num = 0;
                    flag = true;
                    goto label_48;
                  }
                  else
                  {
                    if (IsDxf)
                    {
                      data._patternColor = src._patternColor;
                      data._patternType = PatternType.Automatic;
                    }
                    else if (data._patternType == PatternType.None)
                      break;
                    else
                      data.GenerateFill(src._patternColor, true, IsDxf);
                    flag = true;
                    break;
                  }
                case PatternType.Solid:
                  if (IsDxf)
                    data._patternColor = src._patternColor;
                  else
                    data._backgroundColor = src._patternColor;
                  flag = true;
                  break;
                default:
                  data._patternColor = src._patternColor;
                  flag = true;
                  break;
              }
            }
          }
          if (!flag)
            return int.MinValue | 1;
        }
        // Interns the merged fill to get its shared id.
        num = workbookStyleStorage._fills.Intern(ref data);
      // A fill id other than int.MinValue is stored in the style, marks Fill as applied when
      // asked, and returns 0. Otherwise the Fill flag is cleared, and int.MinValue is returned
      // only when the whole style data has become empty.
      label_48:
        if ((cellStyleData._fillID = num) != int.MinValue)
        {
          if (updateApplyment)
            cellStyleData._applyment |= StyleFormatApplyment.Fill;
          return 0;
        }
        if (updateApplyment)
          cellStyleData._applyment &= ~StyleFormatApplyment.Fill;
        return cellStyleData.IsEmpty() ? int.MinValue : 0;
      }

      /// <summary>
      /// For a named style, int.MinValue resets the named style and int.MinValue | 1 leaves it
      /// alone. If the fill id ended as int.MinValue, the normal named style's fill is copied in
      /// and the Fill applied flag is cleared.
      /// </summary>
      internal override void Modify(ref NamedStyleData namedStyleData)
      {
        int num = Modify(ref namedStyleData._styleData, false);
        if (num == int.MinValue)
        {
          namedStyleData.Reset(_workbookStyleStorage);
        }
        else
        {
          if (num == (int.MinValue | 1) || namedStyleData._styleData._fillID != int.MinValue)
            return;
          namedStyleData._styleData._fillID = _workbookStyleStorage._normalNamedStyleData._fillID;
          namedStyleData._styleData._applyment &= ~StyleFormatApplyment.Fill;
        }
      }
    }

    /// <summary>
    /// Both caches are valid only after UpdateStyles has run UpdateLocalData. Gradient-related
    /// members read _cachedGradientData, and all other members read _cachedFillData.
    /// </summary>
    private GradientFillEffect _cachedGradientData;
    private Fill _cachedFillData;
    private FillImpl.FillModifier _fillModifier;

    /// <summary>
    /// Range-backed instances modify the worksheet's style storage.
    /// </summary>
    public FillImpl(Range worksheetRange)
      : base(worksheetRange)
    {
      _fillModifier =
        new FillModifier(_worksheetStyleStorage);
    }

    public FillImpl(MultiRange multiRange)
      : base(multiRange)
    {
      _fillModifier =
        new FillModifier(_worksheetStyleStorage);
    }

    /// <summary>
    /// Differential-format and named-style instances modify the workbook's storage.
    /// isExtendDxfStorage is passed to both the base and the modifier so they use the same storage.
    /// </summary>
    public FillImpl(WorkbookStyleStorage workbookStyleStorage, IDxf dxfModifier, bool immutable, bool isExtendDxfStorage)
      : base(workbookStyleStorage, dxfModifier, immutable, isExtendDxfStorage)
    {
      _fillModifier = new FillModifier(workbookStyleStorage, isExtendDxfStorage);
    }

    public FillImpl(WorkbookStyleStorage workbookStyleStorage)
      : base(workbookStyleStorage)
    {
      _fillModifier = new FillModifier(workbookStyleStorage, false);
    }

    /// <summary>
    /// With no named style id both caches are empty. With a fill id, the fill and any gradient
    /// effect it links to are loaded. With no fill id, ranges fall back to the normal style's fill
    /// and differential formats get the empty fill.
    /// </summary>
    protected override void UpdateLocalData()
    {
      if (_namedStyleDataId == int.MinValue)
      {
        _cachedFillData = Fill.EmptyInternal;
        _cachedGradientData = GradientFillEffect.Empty;
      }
      else
      {
        WorkbookStyleStorage workbookStyleStorage = _workbookStyleStorage;
        if (_styleData._fillID != int.MinValue)
        {
          int gradientEffectId;
          _cachedFillData = workbookStyleStorage._fills.Get(_styleData._fillID);
          if ((gradientEffectId = _cachedFillData._gradientEffectId) == int.MinValue)
          {
            _cachedGradientData = GradientFillEffect.Empty;
          }
          else
          {
            _cachedGradientData = workbookStyleStorage._gradientFillEffects.Get(gradientEffectId);
          }
        }
        else
        {
          _cachedFillData = ((_differentialFormat == null) ? workbookStyleStorage._normalStyleFormat.Fill : Fill.EmptyInternal);
          _cachedGradientData = GradientFillEffect.Empty;
        }
      }
    }

    #region IInterior

    /// <summary>
    /// Gradient fills and colours of type None both read as automatic. Outside differential formats
    /// a Solid fill reports _patternColor, because of the storage swap rule in Modify.
    /// </summary>
    Color IInterior.Color
    {
      get
      {
        UpdateStyles();
        if (_cachedFillData._gradientEffectId == int.MinValue)
        {
          Color backgroundColor;
          if (_differentialFormat != null)
            backgroundColor = _cachedFillData._backgroundColor;
          else
            backgroundColor = _cachedFillData.PatternType == PatternType.Solid ?
              _cachedFillData._patternColor : _cachedFillData._backgroundColor;
          return backgroundColor._colorType != ColorType.None ? backgroundColor : Spreadsheet.Color.AutoInternal;
        }
        return Spreadsheet.Color.AutoInternal;
      }
      set
      {
        Fill fill = Fill.EmptyInternal;
        // Only the background is set and the other fields stay empty, so Modify changes nothing
        // else. A None colour is stored as automatic.
        fill._backgroundColor = value._colorType == ColorType.None ? Spreadsheet.Color.AutoInternal : value;
        ApplyChanged(ref fill, true);
      }
    }

    /// <summary>
    /// Mirror of Color: a Solid fill outside differential formats reports _backgroundColor as its
    /// pattern colour.
    /// </summary>
    Color IInterior.PatternColor
    {
      get
      {
        UpdateStyles();
        if (_cachedFillData._gradientEffectId == int.MinValue)
        {
          Color backgroundColor;
          if (_differentialFormat != null)
            backgroundColor = _cachedFillData._patternColor;
          else
            backgroundColor = _cachedFillData._patternType == PatternType.Solid ?
              _cachedFillData._backgroundColor : _cachedFillData._patternColor;
          return backgroundColor._colorType != ColorType.None ? backgroundColor : Spreadsheet.Color.AutoInternal;
        }
        return Spreadsheet.Color.AutoInternal;
      }
      set
      {
        Fill fill = Fill.EmptyInternal;
        fill._patternColor = value._colorType == ColorType.None ? Spreadsheet.Color.AutoInternal : value;
        ApplyChanged(ref fill, true);
      }
    }

    /// <summary>
    /// With a gradient linked, the pattern is derived from the gradient type rather than from the
    /// stored pattern type.
    /// </summary>
    PatternType IInterior.Pattern
    {
      get
      {
        UpdateStyles();
        if (_cachedFillData._gradientEffectId == int.MinValue)
        {
          return _cachedFillData._patternType;
        }
        else
        {
          return _cachedGradientData.GradientType == GradientType.Linear ?
            PatternType.LinearGradient : PatternType.RectangularGradient;
        }
      }
      set
      {
        // Automatic is ignored, because Modify reads an Automatic source pattern as no pattern
        // change.
        if (value == PatternType.Automatic)
          return;
        Fill fill = Fill.EmptyInternal;
        fill._patternType = value;
        ApplyChanged(ref fill, true);
      }
    }

    ThemeColors IInterior.ThemeColor
    {
      get
      {
        UpdateStyles();
        if (_cachedFillData._gradientEffectId == int.MinValue)
        {
          Color color = ((IInterior)this).Color;
          // A theme colour returns its stored value as the enum. Any other colour, and any
          // gradient, returns -1.
          return color._colorType == ColorType.Theme ? (ThemeColors)color._value : (ThemeColors)(-1);
        }
        else
        {
          return (ThemeColors)(-1);
        }
      }
      set
      {
        Fill fill = Fill.EmptyInternal;
        fill._backgroundColor = Color.FromThemeColor(value);
        ApplyChanged(ref fill, true);
      }
    }

    ThemeColors IInterior.PatternThemeColor
    {
      get
      {
        UpdateStyles();
        if (_cachedFillData._gradientEffectId == int.MinValue)
        {
          Color color = ((IInterior)this).PatternColor;
          return color._colorType == ColorType.Theme ? (ThemeColors)color._value : (ThemeColors)(-1);
        }
        else
        {
          return (ThemeColors)(-1);
        }
      }
      set
      {
        Fill fill = Fill.EmptyInternal;
        fill._patternColor = Color.FromThemeColor(value);
        ApplyChanged(ref fill, true);
      }
    }

    /// <summary>
    /// Internal palette indexes below 8 are returned as they are, and higher ones are shifted down
    /// by 8. For example, internal index 10 is reported as 2. Other colours give -4105 when
    /// automatic and -4142 otherwise. A gradient also gives -4142.
    /// </summary>
    int IInterior.ColorIndex
    {
      get
      {
        UpdateStyles();
        if (_cachedFillData._gradientEffectId == int.MinValue)
        {
          Color color = ((IInterior)this).Color;
          if (color._colorType == ColorType.Index)
          {
            int rgb = color._index;
            return (rgb < 8) ? rgb : (rgb - 8);
          }
          else
          {
            return color.IsAutoColor() ? -4105 : -4142;
          }
        }
        else
        {
          return -4142;
        }
      }
      set
      {
        Fill fill = Fill.EmptyInternal;
        // -4142 requests an empty background and -4105 an automatic one. The values 0 to 55 are
        // stored shifted up by 8, so 3 becomes 11. Any other value returns without applying.
        switch (value)
        {
          case -4142:
            fill._backgroundColor = Color.EmptyInternal;
            break;
          case -4105:
            fill._backgroundColor = Color.AutoInternal;
            break;
          default:
            if (value < 0 || value >= 56)
              return;
            fill._backgroundColor = Color.FromIndexedColorInternal(value + 8);
            break;
        }
        ApplyChanged(ref fill, true);
      }
    }

    /// <summary>
    /// Unlike ColorIndex, an automatic pattern colour reads as -4142 here, not -4105.
    /// </summary>
    int IInterior.PatternColorIndex
    {
      get
      {
        UpdateStyles();
        if (_cachedFillData._gradientEffectId == int.MinValue)
        {
          Color color = ((IInterior)this).PatternColor;
          if (color._colorType == ColorType.Index)
          {
            int rgb = color._index;
            return (rgb < 8) ? rgb : (rgb - 8);
          }
          else
          {
            return -4142;
          }
        }
        else
        {
          return -4142;
        }
      }
      set
      {
        // Values of 56 and above are ignored; zero or unknown negative values clear the pattern
        // instead of setting a colour.
        if (value < 56)
        {
          Fill fill = Fill.EmptyInternal;
          if (value == 0)
          {
            (this as IInterior).Pattern = PatternType.None;
            return;
          }
          else if (value > 0)
          {
            // Uses the same shift as ColorIndex: 5 is stored as indexed colour 13.
            fill._patternColor = Color.FromIndexedColorInternal(value + 8);
          }
          else
          {
            switch(value)
            {
              case -4105:
                fill._patternColor = Color.AutoInternal;
                break;
              case -4142:
                fill._patternColor = Color.EmptyInternal;
                break;
              default:
                (this as IInterior).Pattern = PatternType.None;
                return;
            }
          }
          ApplyChanged(ref fill, true);
        }
      }
    }

    double IInterior.TintAndShade
    {
      get
      {
        UpdateStyles();
        if (_cachedFillData._gradientEffectId == int.MinValue)
        {
          Color color = ((IInterior)this).Color;
          // Reports the tint of the effective background colour, or 0.0 when there is no colour or
          // a gradient is linked.
          return color._colorType != ColorType.None ? color.Tint : 0.0;
        }
        else
        {
          return 0.0;
        }
      }
      set
      {
        Fill fill = Fill.EmptyInternal;
        fill._backgroundColor.Tint = value;
        // Marking the colour type as Tint makes Modify change only the tint and keep the existing
        // colour.
        fill._backgroundColor._colorType = ColorType.Tint;
        ApplyChanged(ref fill, true);
      }
    }

    double IInterior.PatternTintAndShade
    {
      get
      {
        UpdateStyles();
        if (_cachedFillData._gradientEffectId == int.MinValue)
        {
          Color color = ((IInterior)this).PatternColor;
          return color._colorType != ColorType.None ? color.Tint : 0.0;
        }
        else
        {
          return 0.0;
        }
      }
      set
      {
        Fill fill = Fill.EmptyInternal;
        fill._patternColor.Tint = value;
        fill._patternColor._colorType = ColorType.Tint;
        ApplyChanged(ref fill, true);
      }
    }

    /// <summary>
    /// Returns this only while the stored pattern type is one of the gradient types, and null
    /// otherwise.
    /// </summary>
    IGradient IInterior.Gradient
    {
      get
      {
        UpdateStyles();
        return _cachedFillData._patternType == PatternType.LinearGradient || _cachedFillData._patternType == PatternType.RectangularGradient ? this : null;
      }
    }
    #region IColorStops

    void IColorStops.Clear()
    {
      GradientFillEffect fillEffect = _cachedGradientData;
      // Clones the stop list before clearing it, so the list held by the cached effect is left
      // unchanged.
      fillEffect._stops = fillEffect._stops.Clone();
      fillEffect._stops.Clear();
      ApplyChanged(ref fillEffect);
    }

    /// <summary>
    /// Inserts a stop at the given position with a Background1 colour, keeping the list sorted by
    /// position, and returns its index. The new stop also acts as the comparer, and a negative
    /// search result is complemented into the insertion point. For example, with stops at 0.0 and
    /// 1.0, adding 0.5 gives ~1, so the stop is inserted at index 1.
    /// </summary>
    internal int AddColorStop(double position, ref GrapeCity.CalcEngine.DynamicArray<GradientStop> stops)
    {
      GradientStop newItem = new GradientStop() 
      { 
        _position = position, 
        _color = Color.FromThemeColor(ThemeColors.Background1)
      };
      int insertPosition = 0;
      if (stops._size > 0)
      {
        insertPosition = stops.BinarySearch(newItem, newItem);
        if (insertPosition < 0)
        {
          insertPosition = ~insertPosition;
        }
      }
      stops.Insert(insertPosition, newItem);
      return insertPosition;
    }

    ColorStop IColorStops.Add(double position)
    {
      // Positions outside 0.0 to 1.0 are rejected with null.
      if (position < 0.0 || position > 1.0)
      {
        return null;
      }
      else
      {
        UpdateStyles();
        GradientFillEffect fillEffect = _cachedGradientData;
        fillEffect._stops = fillEffect._stops.Clone();
        int stopIndex = AddColorStop(position, ref fillEffect._stops);
        // The ColorStop refers to this fill and an index, not to a snapshot, so it reads whatever
        // stop sits at that index later.
        ColorStop result = new ColorStop(this, stopIndex);
        ApplyChanged(ref fillEffect);
        return result;
      }
    }

    int IColorStops.Count
    {
      get
      {
        UpdateStyles();
        return _cachedGradientData._stops._size;
      }
    }
    #endregion

    #region IGradient

    /// <summary>
    /// Returns -1.0 unless the gradient is rectangular. The setter ignores values outside 0.0 to
    /// 1.0, and ignores any fill that is not rectangular.
    /// </summary>
    double IGradient.RectangleLeft
    {
      get
      {
        UpdateStyles();
        return (_cachedGradientData._gradientType == GradientType.Rectangular) ? _cachedGradientData._left : -1.0;
      }
      set
      {
        if (0.0 <= value && value <= 1.0)
        {
          GradientFillEffect fillEffect = GetGradientFillEffect();
          if (fillEffect._gradientType == GradientType.Rectangular)
          {
            fillEffect._left = value;
            ApplyChanged(ref fillEffect);
          }
        }
      }
    }

    double IGradient.RectangleRight
    {
      get
      {
        UpdateStyles();
        return (_cachedGradientData._gradientType == GradientType.Rectangular) ? _cachedGradientData._right : -1.0;
      }
      set
      {
        if (0.0 <= value && value <= 1.0)
        {
          GradientFillEffect fillEffect = GetGradientFillEffect();
          if (fillEffect._gradientType == GradientType.Rectangular)
          {
            fillEffect._right = value;
            ApplyChanged(ref fillEffect);
          }
        }
      }
    }

    double IGradient.RectangleTop
    {
      get
      {
        UpdateStyles();
        return (_cachedGradientData._gradientType == GradientType.Rectangular) ? _cachedGradientData._top : -1.0;
      }
      set
      {
        if (0.0 <= value && value <= 1.0)
        {
          GradientFillEffect fillEffect = GetGradientFillEffect();
          if (fillEffect._gradientType == GradientType.Rectangular)
          {
            fillEffect._top = value;
            ApplyChanged(ref fillEffect);
          }
        }
      }
    }

    double IGradient.RectangleBottom
    {
      get
      {
        UpdateStyles();
        return (_cachedGradientData._gradientType == GradientType.Rectangular) ? _cachedGradientData._bottom : -1.0;
      }
      set
      {
        if (0.0 <= value && value <= 1.0)
        {
          GradientFillEffect fillEffect = GetGradientFillEffect();
          if (fillEffect._gradientType == GradientType.Rectangular)
          {
            fillEffect._bottom = value;
            ApplyChanged(ref fillEffect);
          }
        }
      }
    }

    /// <summary>
    /// Returns -1.0 for non-linear gradients. The setter has no range check and only acts on linear
    /// gradients.
    /// </summary>
    double IGradient.Degree
    {
      get
      {
        UpdateStyles();
        return (_cachedGradientData._gradientType == GradientType.Linear) ? _cachedGradientData._degree : -1.0;
      }
      set
      {
        GradientFillEffect fillEffect = GetGradientFillEffect();
        if (fillEffect._gradientType == GradientType.Linear)
        {
          fillEffect._degree = value;
          ApplyChanged(ref fillEffect);
        }
      }
    }

    IColorStops IGradient.ColorStops
    {
      get
      {
        UpdateStyles();
        return _cachedFillData._patternType == PatternType.LinearGradient || _cachedFillData._patternType == PatternType.RectangularGradient ? this : null;
      }
    }

    #endregion

    #region IColorStops

    /// <summary>
    /// Out-of-range indexes return null instead of throwing.
    /// </summary>
    ColorStop IColorStops.this[int index]
    {
      get
      {
        UpdateStyles();
        if (index < 0 || index >= _cachedGradientData._stops._size)
          return null;
        return new ColorStop(this, index);
      }
    }

    #endregion

    /// <summary>
    /// Refreshes the cache before returning it, so setters build on the current gradient.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal GradientFillEffect GetGradientFillEffect()
    {
      UpdateStyles();
      return _cachedGradientData;
    }

    /// <summary>
    /// Does nothing on immutable instances. The gradient becomes a fill with empty colours and an
    /// Automatic pattern, so Modify takes only its gradient branch. Targets are tried in order:
    /// differential format, single range, each range of a multi-range, then the named style.
    /// </summary>
    internal void ApplyChanged(ref GradientFillEffect gradientFillEffect)
    {
      if (_immutable)
        return;
      FillModifier styleModifier = _fillModifier;
      styleModifier._fillData = _workbookStyleStorage._styles.CreateGradientFill(ref gradientFillEffect, 0);
      styleModifier._fillData._backgroundColor =
        styleModifier._fillData._patternColor = Color.EmptyInternal;
      styleModifier._fillData._patternType = PatternType.Automatic;
      if (_differentialFormat != null)
        styleModifier.Apply(_differentialFormat);
      else if (_worksheetRange != null)
        styleModifier.Apply(Row, Column, Row2, Column2);
      else if (_worksheetRanges != null)
      {
        foreach (Range range in _worksheetRanges)
        {
          styleModifier.Apply(range.Row, range.Column, range.Row2, range.Column2);
        }
      }
      else
        styleModifier.Apply(_namedStyleDataId);
      Dirty();
      NotifyStyleUIChanged(ActionCategory.General);
    }
    #endregion

    /// <summary>
    /// Does nothing on immutable instances. An empty fill is not applied to ranges or named styles;
    /// for a differential format it clears that format's fill directly. Changes to a named style
    /// are reported under the Theme category, and all other targets under StyleFormat. Passing
    /// false for notifyUI skips Dirty and the UI notification.
    /// </summary>
    internal virtual void ApplyChanged(ref Fill fill, bool notifyUI)
    {
      if (_immutable)
        return;
      ActionCategory actionCategory = ActionCategory.StyleFormat;
      FillModifier styleModifier = _fillModifier;
      styleModifier._fillData = fill;
      if (fill.IsEmpty())
      {
        styleModifier._fillData = Fill.Empty;
        if (_differentialFormat != null)
          ((DifferentialFormat)_differentialFormat).Fill = Fill.Empty;
      }
      else if (_differentialFormat != null)
        styleModifier.Apply(_differentialFormat);
      else if (_worksheetRange != null)
        styleModifier.Apply(Row, Column, Row2, Column2);
      else if (_worksheetRanges != null)
      {
        foreach (Range range in _worksheetRanges)
        {
          styleModifier.Apply(range.Row, range.Column, range.Row2, range.Column2);
        }
      }
      else
      {
        styleModifier.Apply(_namedStyleDataId);
        actionCategory = ActionCategory.Theme;
      }
      if (notifyUI)
      {
        Dirty();
        NotifyStyleUIChanged(actionCategory);
      }
    }

    /// <summary>
    /// None becomes the shared no-fill value. Automatic with both colours empty becomes the empty
    /// fill. Indexed colours below 8 are shifted up by 8 to match the offset ColorIndex uses, so 3
    /// becomes 11.
    /// </summary>
    internal void Apply(ref Fill fill, bool notifyUI)
    {
      switch (fill._patternType)
      {
        case PatternType.None:
          ApplyChanged(ref Fill.NoFillInternal, notifyUI);
          return;
        case PatternType.Automatic:
          if (fill._backgroundColor.IsEmpty() && fill._patternColor.IsEmpty())
          {
            ApplyChanged(ref Fill.EmptyInternal, notifyUI);
            return;
          }
          break;
      }
      if (fill._backgroundColor._colorType == ColorType.Index && fill._backgroundColor._index < 8)
        fill._backgroundColor._index += 8;
      if (fill._patternColor._colorType == ColorType.Index && fill._patternColor._index < 8)
        fill._patternColor._index += 8;
      ApplyChanged(ref fill, notifyUI);
    }

    /// <summary>
    /// Public entry point that applies a whole fill and always notifies the UI.
    /// </summary>
    public void ApplyInterior(Fill fill)
    {
      Apply(ref fill, true);
    }
  }
}
