/*
 * Models a cell format as a set of optional parts (font, fill, border, alignment, protection,
 * number format code and quote prefix), with the AppliedFlags bit mask recording which parts count
 * as set. Merge layers one format onto another: the "and" mode lets the other format's flagged
 * parts win, and the "or" mode only fills what this format has not flagged. Intersects and
 * Subsumes narrow this format's flags in place by comparing them against another format.
 * ApplyDefaults and ResetDefaults recompute the flags from the parts' own state. Normalize fills
 * in border and fill colors and styles that the other settings imply.
 */
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Part objects are compared, cloned and merged through their own methods, so this class mostly
    /// routes each StyleParts bit to the matching part.
    /// </summary>
    internal class CellFormat3 : ICollectionList<CellFormat3>, System.IEquatable<CellFormat3>, ICopyable<CellFormat3>
    {
        /// <summary>
        /// Merge, CompareFlags, Normalize and ClearFields decide from these bits, not from whether
        /// a part field is null, so a part can be flagged while null and unflagged while present.
        /// </summary>
        public StyleParts AppliedFlags;    // What is modified - 1 flag per setting.
        public FontStyle2 Font;
        public StyleBase Fill;
        public CellBorders Border;
        public CellAlignment2 Alignment;
        /// <summary>
        /// CellProtection is a struct, so this field is never null and assigning it copies both
        /// values and its Modified bits.
        /// </summary>
        public CellProtection Protection;
        public string FormatCode;
        public bool QuotePrefix;

        /// <summary>
        /// Clone copies the two ids only together with their part objects, so a clone without a
        /// Font or Fill keeps -1 here.
        /// </summary>
        public int FillId = -1;
        public int FontId = -1;

        public int StyleId;

        /// <summary>
        /// Locked starts true to match CellProtection's default, but Modified stays None, so
        /// protection is not marked as applied.
        /// </summary>
        public CellFormat3()
        {
            Protection.IsLocked = true;
        }

        #region IEquatable<CellFormat3>
        public bool Equals(CellFormat3 other)
        {
            return MatchesFormat(other, true);
        }
        #endregion

        #region public bool MatchesFormat(CellFormat3 other, bool withinAllProps)

        /// <summary>
        /// With withinAllProps true the applied flags must also be equal, and the flag is passed on
        /// to each part comparer. Reference parts match only when both are null or both are present
        /// and equal. Protection, FormatCode (ordinary string ==) and QuotePrefix are checked last.
        /// </summary>
        public bool MatchesFormat(CellFormat3 other, bool withinAllProps)
        {
            if (other == null)
                return false;
            // The operator is not overloaded here, so this is a reference check that skips the
            // part-by-part walk.
            if (this == other)
                return true;

            if (withinAllProps && other.AppliedFlags != AppliedFlags)
                return false;

            if (Font == null && other.Font == null || Font != null && other.Font != null && Font.IsEqualTo(other.Font, withinAllProps))
                if (Fill == null && other.Fill == null || Fill != null && other.Fill != null && (Fill.Equals(other.Fill, withinAllProps)))
                    if (Border == null && other.Border == null || Border != null && other.Border != null && Border.CompareValues(other.Border, withinAllProps))
                        if (Alignment == null && other.Alignment == null || Alignment != null && other.Alignment != null && Alignment.CompareValues(other.Alignment, withinAllProps))
                            if (Protection.Matches(other.Protection, withinAllProps))
                                if (FormatCode == other.FormatCode)
                                    return QuotePrefix == other.QuotePrefix;
            return false;
        }
        #endregion

        #region Clone

        /// <summary>
        /// Produces a deep copy: each present part goes through its own Clone, the Protection
        /// struct is copied by assignment, and the FormatCode string is shared.
        /// </summary>
        public CellFormat3 Clone()
        {
            CellFormat3 ret = new CellFormat3();
            ret.AppliedFlags = AppliedFlags;
            ret.StyleId = StyleId;
            if (Font != null)
            {
                ret.Font = Font.Clone();
                ret.FontId = FontId;
            }
            if (Fill != null)
            {
                ret.Fill = Fill.Clone() as StyleBase;
                ret.FillId = FillId;
            }
            if (Border != null)
            {
                ret.Border = Border.Clone();
            }
            if (Alignment != null)
            {
                ret.Alignment = Alignment.Clone();
            }
            ret.Protection = Protection; // copies struct
            ret.FormatCode = FormatCode; // immutable
            ret.QuotePrefix = QuotePrefix;
            return ret;
        }
        #endregion

        #region public void ApplyDefaults()
        /// <summary>
        /// Rebuilds AppliedFlags from nothing. Each present part runs its own ApplyDefaults and is
        /// set to null when its own flags end empty. A bit is then set only for a part that
        /// survived. For example, a format with FormatCode "0.00" and a Font whose flags end as
        /// None keeps no Font and is left with only the FormatCode bit (plus Protection if it is
        /// modified).
        /// </summary>
        public void ApplyDefaults()
        {
            AppliedFlags = StyleParts.None;

            if (Font != null)
            {
                Font.ApplyDefaults();
                if (Font.Flags == FontParts.None)
                    Font = null;
            }
            if (Font != null)
                AppliedFlags |= StyleParts.Font;

            // The null-out test only applies to a PatternFillStyle; fills of other types are
            // always kept and flagged.
            StyleBase bf = Fill;
            if (bf != null)
            {
                bf.ApplyDefaults();
                if (bf is PatternFillStyle && bf.IsEmpty == false)
                    Fill = null;
            }
            if (Fill != null)
                AppliedFlags |= StyleParts.Fill;

            if (Border != null)
            {
                Border.ApplyDefaults();
                if (Border.EdgeFlags == BorderEdges.None)
                    Border = null;
            }
            if (Border != null)
                AppliedFlags |= StyleParts.Border;

            if (Alignment != null)
            {
                Alignment.ApplyDefaults();
                if (Alignment.AppliedFlags == CellAlignmentParts.None)
                    Alignment = null;
            }
            if (Alignment != null)
                AppliedFlags |= StyleParts.Alignment;

            // Protection.ApplyDefaults is not called here, so its existing Modified bits are used
            // as they are.
            if (Protection.Modified != ProtectionState.None)
                AppliedFlags |= StyleParts.Protection;

            if (FormatCode != null)
                AppliedFlags |= StyleParts.FormatCode;

            if (QuotePrefix)
                AppliedFlags |= StyleParts.QuotePrefix;
        }
        /// <summary>
        /// Unlike ApplyDefaults, this keeps every part object and does not clear AppliedFlags
        /// first. Each present part runs its ResetDefaults and then sets or clears its own bit, and
        /// a null part leaves its bit as it was.
        /// </summary>
        public void ResetDefaults()
        {
            // Check font - null, set or partial
            if (Font != null)
            {
                Font.ResetDefaults();
                if (Font.Flags == FontParts.None)
                    AppliedFlags &= ~StyleParts.Font;
                else
                    AppliedFlags |= StyleParts.Font;
            }
            // check Interior
            if (Fill != null)
            {
                Fill.ResetDefaults();
                if (Fill.IsEmpty)
                {
                    AppliedFlags |= StyleParts.Fill;
                }
                else
                    AppliedFlags &= ~StyleParts.Fill;
            }

            if (Border != null)
            {
                Border.ResetDefaults();
                if (Border.EdgeFlags == BorderEdges.None)
                {
                    AppliedFlags &= ~StyleParts.Border;
                }
                else
                    AppliedFlags |= StyleParts.Border;
            }

            if (Alignment != null)
            {
                Alignment.ResetDefaults();
                if (Alignment.AppliedFlags == CellAlignmentParts.None)
                {
                    AppliedFlags &= ~StyleParts.Alignment;
                }
                else
                    AppliedFlags |= StyleParts.Alignment;
            }
            // Locking
            Protection.ResetDefaults();
            // CellProtection.ResetDefaults only adds bits, so Modified keeps any bits it had
            // before.
            if (Protection.Modified == ProtectionState.None)
            {
                AppliedFlags &= ~StyleParts.Protection;
            }
            else
                AppliedFlags |= StyleParts.Protection;

            // NumberFormat
            if (FormatCode != null)
                AppliedFlags |= StyleParts.FormatCode;
            else
                AppliedFlags &= ~StyleParts.FormatCode;
            // QuotePrefix
            if (QuotePrefix)
                AppliedFlags |= StyleParts.QuotePrefix;
            else
                AppliedFlags &= ~StyleParts.QuotePrefix;
        }
        #endregion

        #region public void Merge(CellFormat3 other, bool and)
        /// <summary>
        /// Does nothing when the other format has no flagged parts. In both modes the other
        /// format's flags end up ORed into this one.
        /// </summary>
        public void Merge(CellFormat3 other, bool and = true)
        {
            if (other.AppliedFlags == StyleParts.None)
                return;
            if (and)
                MergeAnd(other);
            else
                MergeOr(other);
        }

        /// <summary>
        /// For each part flagged in other: if this part is missing, other's part is cloned in; if
        /// other's part is null, this part becomes null; if both exist, they merge field by field
        /// with and = true. The scalar FormatCode and QuotePrefix are overwritten outright.
        /// </summary>
        private void MergeAnd(CellFormat3 other)
        {
            if ((other.AppliedFlags & StyleParts.Font) == StyleParts.Font)
            {
                if (Font == null)
                {
                    if (other.Font != null)
                        Font = other.Font.Clone();
                }
                else if (other.Font == null)
                {
                    Font = null;   // This call wins as is "And".
                }
                else // Both sets are to be applied - to ensure existing values at same time.
                    Font.Merge(other.Font, true);
            }
            if ((other.AppliedFlags & StyleParts.Fill) == StyleParts.Fill)
            {
                if (Fill == null)
                {
                    if (other.Fill != null)
                        Fill = (StyleBase)other.Fill.Clone();
                }
                else if (other.Fill == null)
                {
                    Fill = null;
                }
                else if (Fill.GetType() != other.Fill.GetType())
                {
                    // Fills of different classes cannot merge field by field, so other's fill
                    // replaces this one.
                    Fill = (StyleBase)other.Fill.Clone();
                }
                else
                {
                    var tfx = Fill;
                    var ofx = other.Fill;
                    if (tfx != null && ofx != null)
                        tfx.Merge(ofx, true);
                }
            }
            if ((other.AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode)
            {
                FormatCode = other.FormatCode;
            }
            if ((other.AppliedFlags & StyleParts.Border) == StyleParts.Border)
            {
                if (Border == null)
                {
                    if (other.Border != null)
                        Border = other.Border.Clone();
                }
                else if (other.Border == null)
                {
                    Border = null;
                }
                else
                    Border.Merge(other.Border, true);
            }
            if ((other.AppliedFlags & StyleParts.Alignment) == StyleParts.Alignment)
            {
                if (Alignment == null)
                {
                    if (other.Alignment != null)
                        Alignment = other.Alignment.Clone();
                }
                else if (other.Alignment == null)
                {
                    Alignment = null;
                }
                else
                    Alignment.Merge(other.Alignment, true);
            }
            if ((other.AppliedFlags & StyleParts.Protection) == StyleParts.Protection)
            {
                Protection.Merge(other.Protection, true);
            }
            if ((other.AppliedFlags & StyleParts.QuotePrefix) == StyleParts.QuotePrefix)
            {
                QuotePrefix = other.QuotePrefix;
            }

            // The part's bit stays set even when the part was nulled above, so the result records
            // "applied, with no value".
            AppliedFlags |= other.AppliedFlags;
        }

        /// <summary>
        /// Font and Border are gated by other's flags. Fill and Alignment are merged whenever other
        /// has the object, whatever its flags. FormatCode and QuotePrefix are copied from other
        /// only when this format has not flagged them, and they are copied even when other has not
        /// flagged them either.
        /// </summary>
        private void MergeOr(CellFormat3 other)
        {
            // For this - apply non-null settings that are set AndNot on mask.
            // If not equal values in both, make it partial value with both (but this way only, 
            // as we won't know if certain mask is set).
            if ((other.AppliedFlags & StyleParts.Font) == StyleParts.Font)
            {
                if (Font == null)
                {
                    if (other.Font != null)
                        Font = other.Font.Clone();
                }
                else if (other.Font != null)
                    Font.Merge(other.Font, false);
            }
            if (Fill == null)
            {
                if (other.Fill != null)
                    Fill = (StyleBase)other.Fill.Clone();
            }
            else if (other.Fill != null)
            {
                // When the two fill classes differ, this fill is kept unchanged.
                if (Fill.GetType() == other.Fill.GetType())
                {
                    var tfx = Fill;
                    var ofx = other.Fill;
                    if (tfx != null && ofx != null)
                        tfx.Merge(ofx, false);
                }
            }
            if ((AppliedFlags & StyleParts.FormatCode) != StyleParts.FormatCode)
            {
                FormatCode = other.FormatCode;
            }
            if ((other.AppliedFlags & StyleParts.Border) == StyleParts.Border)
            {
                if (Border == null)
                {
                    if (other.Border != null)
                        Border = other.Border.Clone();
                }
                else if (other.Border != null)
                {
                    Border.Merge(other.Border, false);
                }
            }
            if (Alignment == null)
            {
                if (other.Alignment != null)
                    Alignment = other.Alignment.Clone();
            }
            else if (other.Alignment != null)
            {
                Alignment.Merge(other.Alignment, false);
            }

            // In the or mode, CellProtection only copies values whose Modified bit this side
            // lacks. It returns early when other.Modified is None.
            Protection.Merge(other.Protection, false);

            if ((AppliedFlags & StyleParts.QuotePrefix) != StyleParts.QuotePrefix)
            {
                QuotePrefix = other.QuotePrefix;
            }

            AppliedFlags |= other.AppliedFlags;
        }
        #endregion

        #region public bool Intersects(CellFormat3 other)
        /// <summary>
        /// Both methods change this format's AppliedFlags, and sometimes the parts' own flags,
        /// rather than only testing them.
        /// </summary>
        public bool Intersects(CellFormat3 other)
        {
            return CompareFlags(other, false);
        }
        public bool Subsumes(CellFormat3 other)
        {
            return CompareFlags(other, true);
        }

        /// <summary>
        /// For each part this format flags, the code works out whether it differs from other or
        /// other lacks it. With and = true (Subsumes) such parts lose their bit, so only parts set
        /// identically on both sides remain. With and = false (Intersects) the matching parts lose
        /// their bit, so only differing parts remain. For example, FormatCode "0" against "0.00" is
        /// kept by Intersects and cleared by Subsumes.
        /// </summary>
        private bool CompareFlags(CellFormat3 other, bool and)
        {
            // hasChanged is constant true, so noMoreChanges ends true whenever at least one bit is
            // cleared or a part comparer returns true.
            var hasChanged = true;
            bool noMoreChanges = false;

            if ((AppliedFlags & StyleParts.Font) == StyleParts.Font)
            {
                var hasFonts = !((other.AppliedFlags & StyleParts.Font) == StyleParts.Font);
                if (!hasFonts)
                {
                    if (and)
                    {
                        noMoreChanges |= Font.Subsumes(other.Font);
                        hasFonts |= Font.Flags == FontParts.None;
                    }
                    else
                    {
                        noMoreChanges |= Font.Intersects(other.Font);
                        hasFonts |= Font.Flags != FontParts.None;
                    }
                }
                if (and ? hasFonts : !hasFonts)
                {
                    AppliedFlags &= ~StyleParts.Font;
                    noMoreChanges |= hasChanged;
                }
            }

            // Fill is handled case by case because either side may hold a null Fill. Subsumes
            // clears the bit when other lacks the Fill flag or only one side has a fill object.
            // Intersects clears it when both objects are null. When both exist, Fill.Compare
            // decides, and the bit is cleared whenever the fill is not empty afterwards.
            if ((AppliedFlags & StyleParts.Fill) == StyleParts.Fill)
            {
                if (!((other.AppliedFlags & StyleParts.Fill) == StyleParts.Fill))
                {
                    if (and)
                    {
                        if (Fill != null)
                            Fill.ClearFeatures();
                        AppliedFlags &= ~StyleParts.Fill;
                        noMoreChanges = true;
                    }
                }
                else if (Fill == null)
                {
                    if (other.Fill == null)
                    {
                        if (!and)
                        {
                            AppliedFlags &= ~StyleParts.Fill;
                            noMoreChanges = true;
                        }
                    }
                    else if (and)
                    {
                        AppliedFlags &= ~StyleParts.Fill;
                        noMoreChanges = true;
                    }
                }
                else if (other.Fill == null)
                {
                    if (and)
                    {
                        Fill.ClearFeatures();
                        AppliedFlags &= ~StyleParts.Fill;
                        noMoreChanges = true;
                    }
                }
                else
                {
                    noMoreChanges |= Fill.Compare(other.Fill, and);
                    if (!Fill.IsEmpty)
                        AppliedFlags &= ~StyleParts.Fill;
                }

            }

            // Compares with string inequality; a missing FormatCode flag on other counts as a
            // difference.
            if ((AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode)
            {
                var hasChange = (other.AppliedFlags & StyleParts.FormatCode) != StyleParts.FormatCode || FormatCode != other.FormatCode;
                if (and ? hasChange : !hasChange)
                {
                    AppliedFlags &= ~StyleParts.FormatCode;
                    noMoreChanges |= hasChanged;
                }
            }

            if ((AppliedFlags & StyleParts.Border) == StyleParts.Border)
            {
                var hasBorders = !((other.AppliedFlags & StyleParts.Border) == StyleParts.Border);
                if (!hasBorders)
                {
                    if (and)
                    {
                        noMoreChanges |= Border.Subsumes(other.Border);
                        hasBorders |= Border.EdgeFlags == BorderEdges.None;
                    }
                    else
                    {
                        noMoreChanges |= Border.Intersects(other.Border);
                        hasBorders |= Border.EdgeFlags != BorderEdges.None;
                    }
                }
                if (and ? hasBorders : !hasBorders)
                {
                    AppliedFlags &= ~StyleParts.Border;
                    noMoreChanges |= hasChanged;
                }
            }

            if ((AppliedFlags & StyleParts.Alignment) == StyleParts.Alignment)
            {
                // A null Alignment on either side is treated like other lacking the flag, so the
                // part comparers below never receive null.
                var hasAlignment = !((other.AppliedFlags & StyleParts.Alignment) == StyleParts.Alignment) || Alignment == null || other.Alignment == null;
                if (!hasAlignment)
                {
                    if (and)
                    {
                        noMoreChanges |= Alignment.Subsumes(other.Alignment);
                        hasAlignment |= Alignment.AppliedFlags == CellAlignmentParts.None;
                    }
                    else
                    {
                        noMoreChanges |= Alignment.Intersects(other.Alignment);
                        hasAlignment |= Alignment.AppliedFlags != CellAlignmentParts.None;
                    }
                }
                if (and ? hasAlignment : !hasAlignment)
                {
                    AppliedFlags &= ~StyleParts.Alignment;
                    noMoreChanges |= hasChanged;
                }
            }

            if ((AppliedFlags & StyleParts.Protection) == StyleParts.Protection)
            {
                var hasProtection = !((other.AppliedFlags & StyleParts.Protection) == StyleParts.Protection);
                if (!hasProtection)
                {
                    if (and)
                    {
                        noMoreChanges |= Protection.Subsumes(other.Protection);
                        hasProtection |= Protection.Modified == ProtectionState.None;
                    }
                    else
                    {
                        noMoreChanges |= Protection.Intersects(other.Protection);
                        hasProtection |= Protection.Modified != ProtectionState.None;
                    }
                }
                if (and ? hasProtection : !hasProtection)
                {
                    AppliedFlags &= ~StyleParts.Protection;
                    noMoreChanges |= hasChanged;
                }
            }

            if ((AppliedFlags & StyleParts.QuotePrefix) == StyleParts.QuotePrefix)
            {
                var hasChange = (other.AppliedFlags & StyleParts.QuotePrefix) != StyleParts.QuotePrefix || QuotePrefix != other.QuotePrefix;
                if (and ? hasChange : !hasChange)
                {
                    AppliedFlags &= ~StyleParts.QuotePrefix;
                    noMoreChanges |= hasChanged;
                }
            }
            return noMoreChanges;
        }
        #endregion

        #region Resetting Modified status info only
        /// <summary>
        /// Clears only the "modified" markers, down through every part, and keeps the stored
        /// values.
        /// </summary>
        public void ClearFeatures()
        {
            if (Font != null)
                Font.ClearFeatures();
            if (Border != null)
                Border.ClearFeatures();
            if (Alignment != null)
                Alignment.ClearFeatures();
            if (Fill != null)
                Fill.ClearFeatures();
            Protection.ClearFeatures();
            AppliedFlags = StyleParts.None;
        }

        /// <summary>
        /// Creates any missing part with a default instance (the fill as a PatternFillStyle) and
        /// marks every part and this format as fully applied.
        /// </summary>
        public void SetAllFeatures()
        {
            if (Font == null) Font = new FontStyle2();
            Font.SetAllFeatures();
            if (Border == null) Border = new CellBorders();
            Border.SetAllFeatures();
            if (Alignment == null) Alignment = new CellAlignment2();
            Alignment.SetAllFeatures();
            if (Fill == null) Fill = new PatternFillStyle();
            Fill.SetAllFeatures();
            Protection.SetAllFeatures();
            AppliedFlags = StyleParts.All;
        }
        #endregion

        /// <summary>
        /// Border is neither created nor marked, and Protection's Modified is left as it is, yet
        /// AppliedFlags is still set to All.
        /// </summary>
        public void SetAllExceptProtection()
        {
            if (Font == null) Font = new FontStyle2();
            Font.SetAllFeatures();
            if (Alignment == null) Alignment = new CellAlignment2();
            Alignment.SetAllFeatures();
            if (Fill == null) Fill = new PatternFillStyle();
            Fill.SetAllFeatures();
            // Locked/ Hidden - don't match these with Style
            AppliedFlags = StyleParts.All;
        }

        /// <summary>
        /// Requires AppliedFlags to be exactly All and every part to report all features; a null
        /// Alignment passes this check.
        /// </summary>
        public bool HasAllFeatures()
        {
            if (AppliedFlags != StyleParts.All)
                return false;

            if (!(Font.HasAllFeatures()))
                return false;
            if (!(Border.HasAllFeatures()))
                return false;
            if (Alignment != null && Alignment.HasAllFeatures() == false)
                return false;
            if (!(Protection.HasAllFeatures()))
                return false;
            if (!Fill.HasAllFeatures())
                return false;

            return true;
        }

        /// <summary>
        /// The fill is normalized first, then the borders; each step only touches a part whose bit
        /// is set.
        /// </summary>
        public void Normalize()
        {
            NormalizeFill();
            NormalizeBorders();
        }

        private void NormalizeBorders()
        {
            if ((AppliedFlags & StyleParts.Border) == StyleParts.Border)
                if (Border != null)
                {
                    // Each edge is passed by ref so that changes are written back into Border's
                    // own fields.
                    NormalizeBorderEdge(ref Border.LeftBorder);
                    NormalizeBorderEdge(ref Border.RightBorder);
                    NormalizeBorderEdge(ref Border.TopBorder);
                    NormalizeBorderEdge(ref Border.BottomBorder);
                    NormalizeBorderEdge(ref Border.DiagonalBorder);
                    NormalizeBorderEdge(ref Border.HorizontalBorder);
                    NormalizeBorderEdge(ref Border.VerticalBorder);
                }
        }

        private void NormalizeFontStyle()
        {
            // Auto set bold for italic
            if ((AppliedFlags & StyleParts.Font) == StyleParts.Font)
                if (Font != null)
                {
                    if ((Font.Flags & FontParts.Bold) == FontParts.Bold || (Font.Flags & FontParts.Italic) == FontParts.Italic)
                        Font.Flags |= FontParts.Bold | FontParts.Italic;
                }
        }

        /// <summary>
        /// The three steps run in order and feed each other. For example, an edge with Kind None,
        /// Tint 0.5 and no style first gets indexed color 64 and then a Thin style, and the third
        /// step is skipped because a color kind is now set. The third step only fires when
        /// PartFlags is exactly Style, so an edge that has other part bits set keeps its unset
        /// color.
        /// </summary>
        private void NormalizeBorderEdge(ref BorderEdge border)
        {
            // Auto set color for unset color
            if (border.Color.Kind == ColorKind.None && border.Color.Tint != 0d)
            {
                border.Color.Kind = ColorKind.Index;
                border.Color.Value = 64; //Auto.
            }
            // Auto set thin for style unset, if color is set.
            if (border.Color.Kind != ColorKind.None && border.LineStyle == BorderLineStyle.None)
            {
                border.LineStyle = BorderLineStyle.Thin;
                border.PartFlags |= BorderParts.Style;
            }
            // Where style is set, but color is unset, auto set color.
            if (border.LineStyle != BorderLineStyle.None && border.PartFlags == BorderParts.Style && border.Color.Kind == ColorKind.None)
            {
                border.Color.Kind = ColorKind.Auto;
                border.Color.Flags |= ColorParts.ColorType;
                border.PartFlags |= BorderParts.Color;
            }
        }

        /// <summary>
        /// A PatternFillStyle with a nonzero PatternType and no foreground kind gets an Auto
        /// foreground marked as fully set, and so does the fill's Foreground flag.
        /// </summary>
        private void NormalizeFill()
        {
            if ((AppliedFlags & StyleParts.Fill) == StyleParts.Fill)
                if (Fill != null && Fill is PatternFillStyle sf)
                {
                    if (sf.PatternType != 0 && sf.Foreground.Kind == ColorKind.None)
                    {
                        sf.Foreground.Kind = ColorKind.Auto;
                        sf.Foreground.SetAllFeatures();
                        sf.Flags |= FillParts.Foreground;
                    }
                }
        }

        /// <summary>
        /// Drops Alignment, FormatCode, QuotePrefix and Protection when they are flagged, and
        /// leaves Font, Fill and Border untouched.
        /// </summary>
        public void ClearFields()
        {
            if ((AppliedFlags & StyleParts.Alignment) == StyleParts.Alignment)
            {
                Alignment = null;
                // XOR removes the bit only because the check above has just confirmed that it is
                // set; on an unset bit it would add it.
                AppliedFlags ^= StyleParts.Alignment;              // remove flags.
            }
            if ((AppliedFlags & StyleParts.FormatCode) == StyleParts.FormatCode)
            {
                FormatCode = null;
                AppliedFlags ^= StyleParts.FormatCode;
            }
            if ((AppliedFlags & StyleParts.QuotePrefix) == StyleParts.QuotePrefix)
            {
                QuotePrefix = false;
                AppliedFlags ^= StyleParts.QuotePrefix; // remove flags.
            }
            if ((AppliedFlags & StyleParts.Protection) == StyleParts.Protection)
            {
                // default(CellProtection) has IsLocked false, unlike the constructor's locked
                // default.
                Protection = default(CellProtection);
                AppliedFlags ^= StyleParts.Protection;
            }
        }
    }
}
