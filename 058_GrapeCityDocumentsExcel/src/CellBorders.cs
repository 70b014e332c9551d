/*
 * Holds a cell's border set: seven BorderEdge structs, each with its own part mask for line style
 * and color, plus three booleans, all gated by the EdgeFlags mask. Merge layers or fills from
 * another border set, Subsumes and Intersects trim masks against another set, and ApplyDefaults,
 * ResetDefaults, ClearFeatures and SetAllFeatures rebuild masks. Each whole-set operation walks
 * the edges, calls the matching BorderEdge method on the field in place, and then derives the
 * edge's EdgeFlags bit from that edge's PartFlags. BorderEdge in turn hands its color work to
 * ExcelColor.
 */
using System;

namespace GrapeCity.Documents.Excel
{
	internal class CellBorders : ICollectionList<CellBorders>, IEquatable<CellBorders>
    {
        /// <summary>
        /// ApplyDefaults, ResetDefaults and RemoveEdges set or clear an edge bit according to
        /// whether that edge's PartFlags is empty, so edge bits and edge part masks are kept in
        /// step by those methods.
        /// </summary>
        public BorderEdges EdgeFlags;
        /// <summary>
        /// BorderEdge is a struct, so calls such as LeftBorder.Merge change the field itself;
        /// copying an edge into a local and changing that would leave this set untouched.
        /// </summary>
        public BorderEdge LeftBorder;
        public BorderEdge RightBorder;
        public BorderEdge TopBorder;
        public BorderEdge BottomBorder;
        public BorderEdge HorizontalBorder;
        public BorderEdge VerticalBorder;
        public BorderEdge DiagonalBorder;
        public bool DiagonalDown;
        public bool DiagonalUp;
        public bool Outline;
        public bool Visible;

        /// <summary>
        /// True when the four sides and the horizontal and vertical inner edges all have line style
        /// None; the diagonal edge, the booleans and every mask are not consulted, so a set whose
        /// only line is diagonal counts as empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (this.LeftBorder.LineStyle == BorderLineStyle.None && this.RightBorder.LineStyle == BorderLineStyle.None && (this.TopBorder.LineStyle == BorderLineStyle.None && this.BottomBorder.LineStyle == BorderLineStyle.None) && (this.VerticalBorder.LineStyle == BorderLineStyle.None && this.HorizontalBorder.LineStyle == BorderLineStyle.None))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Combines the seven edges and three of the booleans with the multiply-by-31 scheme;
        /// EdgeFlags and Outline are left out, matching CompareValues, which does not compare
        /// Outline either.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode1 = 17;
            int hashCode2 = 31 * hashCode1 + this.LeftBorder.GetHashCode();
            int hashCode3 = 31 * hashCode2 + this.RightBorder.GetHashCode();
            int hashCode4 = 31 * hashCode3 + this.TopBorder.GetHashCode();
            int hashCode5 = 31 * hashCode4 + this.BottomBorder.GetHashCode();
            int hashCode6 = 31 * hashCode5 + this.VerticalBorder.GetHashCode();
            int hashCode7 = 31 * hashCode6 + this.HorizontalBorder.GetHashCode();
            int hashCode8 = 31 * hashCode7 + this.DiagonalBorder.GetHashCode();
            int hashCode9 = 31 * hashCode8 + (this.DiagonalDown ? 1 : 0);
            int hashCode10 = 31 * hashCode9 + (this.DiagonalUp ? 1 : 0);
            int hashCode11 = 31 * hashCode10 + (this.Visible ? 1 : 0);
            return hashCode11;
        }

        public bool Equals(CellBorders other)
        {
            return this.CompareValues(other, true);
        }

        /// <summary>
        /// Null gives false, the same reference true. compareFlags is passed down to every edge
        /// comparison and on to each edge's color comparison, so with false the edge masks are
        /// ignored along with EdgeFlags and only line styles, colors and the diagonal and
        /// visibility booleans decide.
        /// </summary>
        public bool CompareValues(CellBorders other, bool compareFlags)
        {
            if (other == null)
                return false;
            if (object.ReferenceEquals(this, other))
                return true;
            if (compareFlags && other.EdgeFlags != this.EdgeFlags)
                return false;
            if (this.LeftBorder.CompareValues(other.LeftBorder, compareFlags) && this.RightBorder.CompareValues(other.RightBorder, compareFlags) && (this.TopBorder.CompareValues(other.TopBorder, compareFlags) && this.BottomBorder.CompareValues(other.BottomBorder, compareFlags)) && (this.VerticalBorder.CompareValues(other.VerticalBorder, compareFlags) && this.HorizontalBorder.CompareValues(other.HorizontalBorder, compareFlags) && (this.DiagonalBorder.CompareValues(other.DiagonalBorder, compareFlags) && this.DiagonalDown == other.DiagonalDown) && (this.DiagonalUp == other.DiagonalUp && this.Visible == other.Visible)))
                return true;
            return false;
        }

        /// <summary>
        /// Copies every field into a new set; the edges are structs, so each BorderEdge value is
        /// copied rather than shared.
        /// </summary>
        public CellBorders Clone()
        {
            return new CellBorders()
            {
                LeftBorder = this.LeftBorder,
                RightBorder = this.RightBorder,
                TopBorder = this.TopBorder,
                BottomBorder = this.BottomBorder,
                HorizontalBorder = this.HorizontalBorder,
                VerticalBorder = this.VerticalBorder,
                DiagonalBorder = this.DiagonalBorder,
                DiagonalDown = this.DiagonalDown,
                DiagonalUp = this.DiagonalUp,
                Outline = this.Outline,
                EdgeFlags = this.EdgeFlags,
                Visible = this.Visible
            };
        }

        /// <summary>
        /// A null other or one with no edge flags changes nothing. Overwrite mode lets other's
        /// flagged edges win and missing mode fills what this lacks; unlike the alignment merge
        /// there is no shortcut when this already has every flag.
        /// </summary>
        public void Merge(CellBorders other, bool overwrite = true)
        {
            if (other == null || other.EdgeFlags == BorderEdges.None)
                return;
            if (overwrite)
                this.MergeOverwrite(other);
            else
                this.MergeMissing(other);
        }

        /// <summary>
        /// Merges only the edges other flags, each in overwrite mode so the edge takes just the
        /// parts other's edge flags; the three booleans are copied when other flags them. Example:
        /// other flags Top with only the Style part; TopBorder takes other's line style, keeps its
        /// color, and this set gains the Top bit.
        /// </summary>
        private void MergeOverwrite(CellBorders other)
        {
            if ((other.EdgeFlags & BorderEdges.Left) == BorderEdges.Left)
                this.LeftBorder.Merge(other.LeftBorder, true);
            if ((other.EdgeFlags & BorderEdges.Right) == BorderEdges.Right)
                this.RightBorder.Merge(other.RightBorder, true);
            if ((other.EdgeFlags & BorderEdges.Top) == BorderEdges.Top)
                this.TopBorder.Merge(other.TopBorder, true);
            if ((other.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom)
                this.BottomBorder.Merge(other.BottomBorder, true);
            if ((other.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal)
                this.HorizontalBorder.Merge(other.HorizontalBorder, true);
            if ((other.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical)
                this.VerticalBorder.Merge(other.VerticalBorder, true);
            if ((other.EdgeFlags & BorderEdges.Diagonal) == BorderEdges.Diagonal)
                this.DiagonalBorder.Merge(other.DiagonalBorder, true);
            if ((other.EdgeFlags & BorderEdges.DiagonalDown) == BorderEdges.DiagonalDown)
                this.DiagonalDown = other.DiagonalDown;
            if ((other.EdgeFlags & BorderEdges.DiagonalUp) == BorderEdges.DiagonalUp)
                this.DiagonalUp = other.DiagonalUp;
            if ((other.EdgeFlags & BorderEdges.Outline) == BorderEdges.Outline)
                this.Outline = other.Outline;
            this.EdgeFlags |= other.EdgeFlags;
        }

        /// <summary>
        /// Merges all seven edges in missing mode regardless of either mask, so an edge this set
        /// does not flag still picks up parts from other's edge in the same position, each edge
        /// deciding by its own PartFlags what is missing. The booleans are filled only when this
        /// lacks their bit, then other's edge bits are added.
        /// </summary>
        private void MergeMissing(CellBorders other)
        {
            this.LeftBorder.Merge(other.LeftBorder, false);
            this.RightBorder.Merge(other.RightBorder, false);
            this.TopBorder.Merge(other.TopBorder, false);
            this.BottomBorder.Merge(other.BottomBorder, false);
            this.HorizontalBorder.Merge(other.HorizontalBorder, false);
            this.VerticalBorder.Merge(other.VerticalBorder, false);
            this.DiagonalBorder.Merge(other.DiagonalBorder, false);
            if ((this.EdgeFlags & BorderEdges.DiagonalDown) != BorderEdges.DiagonalDown)
                this.DiagonalDown = other.DiagonalDown;
            if ((this.EdgeFlags & BorderEdges.DiagonalUp) != BorderEdges.DiagonalUp)
                this.DiagonalUp = other.DiagonalUp;
            if ((this.EdgeFlags & BorderEdges.Outline) != BorderEdges.Outline)
                this.Outline = other.Outline;
            this.EdgeFlags |= other.EdgeFlags;
        }

        public bool Intersects(CellBorders other)
        {
            return this.RemoveEdges(other, false);
        }

        public bool Subsumes(CellBorders other)
        {
            return this.RemoveEdges(other, true);
        }

        /// <summary>
        /// Trims EdgeFlags against other and returns true when any edge bit or any edge part was
        /// cleared. A null other counts as specifying nothing: subsume clears the whole mask and
        /// returns true even if it was already empty, while intersect changes nothing and returns
        /// false.
        /// </summary>
        private bool RemoveEdges(CellBorders other, bool subsume)
        {
            bool removed = true;
            bool changed = false;
            if (other == null)
            {
                if (subsume)
                {
                    this.EdgeFlags = BorderEdges.None;
                    changed = true;
                }
                return changed;
            }
            // missing starts as whether other leaves the edge unflagged. When other flags it, the
            // edge is trimmed first: in subsume mode missing becomes true if the edge is left with
            // no parts, in intersect mode if it still has parts. Subsume clears the edge bit when
            // missing is true and intersect when it is false, so intersect drops an edge only when
            // other flags it and nothing of it remains beyond other's edge. The other six edges
            // repeat this pattern.
            if ((this.EdgeFlags & BorderEdges.Left) == BorderEdges.Left)
            {
                bool missing = (other.EdgeFlags & BorderEdges.Left) != BorderEdges.Left;
                if (!missing)
                {
                    if (subsume)
                    {
                        changed |= this.LeftBorder.Subsumes(other.LeftBorder);
                        missing |= this.LeftBorder.PartFlags == BorderParts.None;
                    }
                    else
                    {
                        changed |= this.LeftBorder.Intersects(other.LeftBorder);
                        missing |= this.LeftBorder.PartFlags != BorderParts.None;
                    }
                }
                // Example: this flags Left with the Style part only and other flags Left with the
                // same line style; intersect empties the edge's parts and clears Left, while
                // subsume keeps both. If other's Left has a different style, subsume empties the
                // edge and clears Left, and intersect keeps it unchanged.
                if (subsume ? missing : !missing)
                {
                    this.EdgeFlags &= ~BorderEdges.Left;
                    changed |= removed;
                }
            }
            if ((this.EdgeFlags & BorderEdges.Right) == BorderEdges.Right)
            {
                bool missing = (other.EdgeFlags & BorderEdges.Right) != BorderEdges.Right;
                if (!missing)
                {
                    if (subsume)
                    {
                        changed |= this.RightBorder.Subsumes(other.RightBorder);
                        missing |= this.RightBorder.PartFlags == BorderParts.None;
                    }
                    else
                    {
                        changed |= this.RightBorder.Intersects(other.RightBorder);
                        missing |= this.RightBorder.PartFlags != BorderParts.None;
                    }
                }
                if (subsume ? missing : !missing)
                {
                    this.EdgeFlags &= ~BorderEdges.Right;
                    changed |= removed;
                }
            }
            if ((this.EdgeFlags & BorderEdges.Top) == BorderEdges.Top)
            {
                bool missing = (other.EdgeFlags & BorderEdges.Top) != BorderEdges.Top;
                if (!missing)
                {
                    if (subsume)
                    {
                        changed |= this.TopBorder.Subsumes(other.TopBorder);
                        missing |= this.TopBorder.PartFlags == BorderParts.None;
                    }
                    else
                    {
                        changed |= this.TopBorder.Intersects(other.TopBorder);
                        missing |= this.TopBorder.PartFlags != BorderParts.None;
                    }
                }
                if (subsume ? missing : !missing)
                {
                    this.EdgeFlags &= ~BorderEdges.Top;
                    changed |= removed;
                }
            }
            if ((this.EdgeFlags & BorderEdges.Bottom) == BorderEdges.Bottom)
            {
                bool missing = (other.EdgeFlags & BorderEdges.Bottom) != BorderEdges.Bottom;
                if (!missing)
                {
                    if (subsume)
                    {
                        changed |= this.BottomBorder.Subsumes(other.BottomBorder);
                        missing |= this.BottomBorder.PartFlags == BorderParts.None;
                    }
                    else
                    {
                        changed |= this.BottomBorder.Intersects(other.BottomBorder);
                        missing |= this.BottomBorder.PartFlags != BorderParts.None;
                    }
                }
                if (subsume ? missing : !missing)
                {
                    this.EdgeFlags &= ~BorderEdges.Bottom;
                    changed |= removed;
                }
            }
            if ((this.EdgeFlags & BorderEdges.Horizontal) == BorderEdges.Horizontal)
            {
                bool missing = (other.EdgeFlags & BorderEdges.Horizontal) != BorderEdges.Horizontal;
                if (!missing)
                {
                    if (subsume)
                    {
                        changed |= this.HorizontalBorder.Subsumes(other.HorizontalBorder);
                        missing |= this.HorizontalBorder.PartFlags == BorderParts.None;
                    }
                    else
                    {
                        changed |= this.HorizontalBorder.Intersects(other.HorizontalBorder);
                        missing |= this.HorizontalBorder.PartFlags != BorderParts.None;
                    }
                }
                if (subsume ? missing : !missing)
                {
                    this.EdgeFlags &= ~BorderEdges.Horizontal;
                    changed |= removed;
                }
            }
            if ((this.EdgeFlags & BorderEdges.Vertical) == BorderEdges.Vertical)
            {
                bool missing = (other.EdgeFlags & BorderEdges.Vertical) != BorderEdges.Vertical;
                if (!missing)
                {
                    if (subsume)
                    {
                        changed |= this.VerticalBorder.Subsumes(other.VerticalBorder);
                        missing |= this.VerticalBorder.PartFlags == BorderParts.None;
                    }
                    else
                    {
                        changed |= this.VerticalBorder.Intersects(other.VerticalBorder);
                        missing |= this.VerticalBorder.PartFlags != BorderParts.None;
                    }
                }
                if (subsume ? missing : !missing)
                {
                    this.EdgeFlags &= ~BorderEdges.Vertical;
                    changed |= removed;
                }
            }
            if ((this.EdgeFlags & BorderEdges.Diagonal) == BorderEdges.Diagonal)
            {
                bool missing = (other.EdgeFlags & BorderEdges.Diagonal) != BorderEdges.Diagonal;
                if (!missing)
                {
                    if (subsume)
                    {
                        changed |= this.DiagonalBorder.Subsumes(other.DiagonalBorder);
                        missing |= this.DiagonalBorder.PartFlags == BorderParts.None;
                    }
                    else
                    {
                        changed |= this.DiagonalBorder.Intersects(other.DiagonalBorder);
                        missing |= this.DiagonalBorder.PartFlags != BorderParts.None;
                    }
                }
                if (subsume ? missing : !missing)
                {
                    this.EdgeFlags &= ~BorderEdges.Diagonal;
                    changed |= removed;
                }
            }
            // The three booleans follow the alignment rule instead: a bit differs when other
            // leaves it unflagged or holds another value.
            if ((this.EdgeFlags & BorderEdges.DiagonalDown) == BorderEdges.DiagonalDown)
            {
                bool differs = (other.EdgeFlags & BorderEdges.DiagonalDown) != BorderEdges.DiagonalDown || this.DiagonalDown != other.DiagonalDown;
                if (subsume ? differs : !differs)
                {
                    this.EdgeFlags &= ~BorderEdges.DiagonalDown;
                    changed |= removed;
                }
            }
            if ((this.EdgeFlags & BorderEdges.DiagonalUp) == BorderEdges.DiagonalUp)
            {
                bool differs = (other.EdgeFlags & BorderEdges.DiagonalUp) != BorderEdges.DiagonalUp || this.DiagonalUp != other.DiagonalUp;
                if (subsume ? differs : !differs)
                {
                    this.EdgeFlags &= ~BorderEdges.DiagonalUp;
                    changed |= removed;
                }
            }
            if ((this.EdgeFlags & BorderEdges.Outline) == BorderEdges.Outline)
            {
                bool differs = (other.EdgeFlags & BorderEdges.Outline) != BorderEdges.Outline || this.Outline != other.Outline;
                if (subsume ? differs : !differs)
                {
                    this.EdgeFlags &= ~BorderEdges.Outline;
                    changed |= removed;
                }
            }
            return changed;
        }

        /// <summary>
        /// Rebuilds EdgeFlags from values: an edge is flagged when its line style is not None.
        /// HorizontalBorder and VerticalBorder are refreshed and flagged the same way as the
        /// four sides.
        /// </summary>
        public void ApplyDefaults()
        {
            // Starting from an empty mask drops stale bits; each edge rebuilds its own PartFlags
            // before its bit is tested, and the two diagonal direction bits and the outline bit
            // come straight from their booleans.
            this.EdgeFlags = BorderEdges.None;
            this.LeftBorder.ApplyDefaults();
            if (this.LeftBorder.PartFlags != BorderParts.None)
                this.EdgeFlags |= BorderEdges.Left;
            this.RightBorder.ApplyDefaults();
            if (this.RightBorder.PartFlags != BorderParts.None)
                this.EdgeFlags |= BorderEdges.Right;
            this.TopBorder.ApplyDefaults();
            if (this.TopBorder.PartFlags != BorderParts.None)
                this.EdgeFlags |= BorderEdges.Top;
            this.BottomBorder.ApplyDefaults();
            if (this.BottomBorder.PartFlags != BorderParts.None)
                this.EdgeFlags |= BorderEdges.Bottom;
            this.HorizontalBorder.ApplyDefaults();
            if (this.HorizontalBorder.PartFlags != BorderParts.None)
                this.EdgeFlags |= BorderEdges.Horizontal;
            this.VerticalBorder.ApplyDefaults();
            if (this.VerticalBorder.PartFlags != BorderParts.None)
                this.EdgeFlags |= BorderEdges.Vertical;
            this.DiagonalBorder.ApplyDefaults();
            if (this.DiagonalBorder.PartFlags != BorderParts.None)
                this.EdgeFlags |= BorderEdges.Diagonal;
            if (this.DiagonalUp)
                this.EdgeFlags |= BorderEdges.DiagonalUp;
            if (this.DiagonalDown)
                this.EdgeFlags |= BorderEdges.DiagonalDown;
            if (this.Outline)
                this.EdgeFlags |= BorderEdges.Outline;
        }

        /// <summary>
        /// Unlike ApplyDefaults this keeps the existing mask and only sets or clears each edge bit
        /// after that edge resets its color, so the Outline bit is left as it was.
        /// </summary>
        public void ResetDefaults()
        {
            this.LeftBorder.ResetDefaults();
            if (this.LeftBorder.PartFlags == BorderParts.None)
                this.EdgeFlags &= ~BorderEdges.Left;
            else
                this.EdgeFlags |= BorderEdges.Left;
            this.RightBorder.ResetDefaults();
            if (this.RightBorder.PartFlags == BorderParts.None)
                this.EdgeFlags &= ~BorderEdges.Right;
            else
                this.EdgeFlags |= BorderEdges.Right;
            this.TopBorder.ResetDefaults();
            if (this.TopBorder.PartFlags == BorderParts.None)
                this.EdgeFlags &= ~BorderEdges.Top;
            else
                this.EdgeFlags |= BorderEdges.Top;
            this.BottomBorder.ResetDefaults();
            if (this.BottomBorder.PartFlags == BorderParts.None)
                this.EdgeFlags &= ~BorderEdges.Bottom;
            else
                this.EdgeFlags |= BorderEdges.Bottom;
            this.HorizontalBorder.ResetDefaults();
            if (this.HorizontalBorder.PartFlags == BorderParts.None)
                this.EdgeFlags &= ~BorderEdges.Horizontal;
            else
                this.EdgeFlags |= BorderEdges.Horizontal;
            this.VerticalBorder.ResetDefaults();
            if (this.VerticalBorder.PartFlags == BorderParts.None)
                this.EdgeFlags &= ~BorderEdges.Vertical;
            else
                this.EdgeFlags |= BorderEdges.Vertical;
            this.DiagonalBorder.ResetDefaults();
            // A diagonal edge with no parts also drops both direction bits; with parts present the
            // direction bits are added when their booleans are true but are not cleared when
            // false.
            if (this.DiagonalBorder.PartFlags == BorderParts.None)
            {
                this.EdgeFlags &= ~BorderEdges.Diagonal;
                this.EdgeFlags &= ~BorderEdges.DiagonalDown;
                this.EdgeFlags &= ~BorderEdges.DiagonalUp;
            }
            else
            {
                this.EdgeFlags |= BorderEdges.Diagonal;
                if (this.DiagonalDown)
                    this.EdgeFlags |= BorderEdges.DiagonalDown;
                if (this.DiagonalUp)
                    this.EdgeFlags |= BorderEdges.DiagonalUp;
            }
        }

        /// <summary>
        /// Clears each edge's part mask and its color's flags, then the edge mask; no line style or
        /// boolean value changes here.
        /// </summary>
        public void ClearFeatures()
        {
            this.LeftBorder.ClearFeatures();
            this.RightBorder.ClearFeatures();
            this.TopBorder.ClearFeatures();
            this.BottomBorder.ClearFeatures();
            this.HorizontalBorder.ClearFeatures();
            this.VerticalBorder.ClearFeatures();
            this.DiagonalBorder.ClearFeatures();
            this.EdgeFlags = BorderEdges.None;
        }

        public void SetAllFeatures()
        {
            this.LeftBorder.SetAllFeatures();
            this.RightBorder.SetAllFeatures();
            this.TopBorder.SetAllFeatures();
            this.BottomBorder.SetAllFeatures();
            this.HorizontalBorder.SetAllFeatures();
            this.VerticalBorder.SetAllFeatures();
            this.DiagonalBorder.SetAllFeatures();
            this.EdgeFlags = BorderEdges.All;
        }

        /// <summary>
        /// True only when the edge mask is All and every edge, down to its color, reports all
        /// features; the first failing check returns false.
        /// </summary>
        public bool HasAllFeatures()
        {
            if (this.EdgeFlags != BorderEdges.All)
                return false;
            if (!this.LeftBorder.HasAllFeatures())
                return false;
            if (!this.RightBorder.HasAllFeatures())
                return false;
            if (!this.TopBorder.HasAllFeatures())
                return false;
            if (!this.BottomBorder.HasAllFeatures())
                return false;
            if (!this.HorizontalBorder.HasAllFeatures())
                return false;
            if (!this.VerticalBorder.HasAllFeatures())
                return false;
            if (!this.DiagonalBorder.HasAllFeatures())
                return false;
            return true;
        }
    }

	/// <summary>
	/// One border line: a line style and a color plus a PartFlags mask marking which of the two are
	/// specified. Being a struct, it is copied on assignment, so its mutating methods take effect
	/// only on the field or variable they are called on.
	/// </summary>
	internal struct BorderEdge : ICollectionList<BorderEdge>, IEquatable<BorderEdge>
    {
        public BorderParts PartFlags;
        public ExcelColor Color;
        public BorderLineStyle LineStyle;

        /// <summary>
        /// Leaves out PartFlags, so two edges that differ only in their masks hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode1 = 17;
            int hashCode2 = 31 * hashCode1 + this.Color.GetHashCode();
            int hashCode3 = 31 * hashCode2 + (int) this.LineStyle;
            return hashCode3;
        }

        public bool Equals(BorderEdge other)
        {
            return this.CompareValues(other, true);
        }

        /// <summary>
        /// Checks the mask only when compareFlags is set, then the line style, and finally the
        /// color, passing compareFlags on to it.
        /// </summary>
        public bool CompareValues(BorderEdge other, bool compareFlags)
        {
            if (compareFlags && other.PartFlags != this.PartFlags)
                return false;
            if (this.LineStyle == other.LineStyle)
                return this.Color.EqualsExact(other.Color, compareFlags);
            return false;
        }

        /// <summary>
        /// Returning this from a struct hands back a copy of the whole value.
        /// </summary>
        public BorderEdge Clone()
        {
            return this;
        }

        /// <summary>
        /// Unlike CellBorders.Merge there is no early return for an other with no parts; overwrite
        /// mode then changes nothing, but missing mode still merges the color and copies other's
        /// line style when this lacks the Style part.
        /// </summary>
        public void Merge(BorderEdge other, bool overwrite = true)
        {
            if (overwrite)
                this.MergeOverwrite(other);
            else
                this.MergeMissing(other);
        }

        /// <summary>
        /// Takes the line style and color only where other's parts mark them, then adds other's
        /// part bits.
        /// </summary>
        private void MergeOverwrite(BorderEdge other)
        {
            if ((other.PartFlags & BorderParts.Color) == BorderParts.Color)
                this.Color.Merge(other.Color, true);
            if ((other.PartFlags & BorderParts.Style) == BorderParts.Style)
                this.LineStyle = other.LineStyle;
            this.PartFlags |= other.PartFlags;
        }

        /// <summary>
        /// The color is always merged in missing mode and decides for itself what it lacks; the
        /// line style is copied whenever this lacks the Style part, even if other does not flag it
        /// either.
        /// </summary>
        private void MergeMissing(BorderEdge other)
        {
            this.Color.Merge(other.Color, false);
            if ((this.PartFlags & BorderParts.Style) != BorderParts.Style)
                this.LineStyle = other.LineStyle;
            this.PartFlags |= other.PartFlags;
        }

        public bool Intersects(BorderEdge other)
        {
            return this.RemoveParts(other, false);
        }

        public bool Subsumes(BorderEdge other)
        {
            return this.RemoveParts(other, true);
        }

        /// <summary>
        /// Acts only when this edge has the Style part; otherwise nothing changes and the result is
        /// false. Subsume empties all parts when the style is unflagged in other or differs, and
        /// otherwise, if this edge has a color, empties them when other has no color or the color
        /// has no flags left after its own Subsumes. Intersect acts only on a matching style: it
        /// drops the Color part when other has a color and the color has no flags left after
        /// Intersects, then empties the edge if Style alone remains.
        /// </summary>
        private bool RemoveParts(BorderEdge other, bool subsume)
        {
            bool removed = true;
            bool changed = false;
            if ((this.PartFlags & BorderParts.Style) == BorderParts.Style)
            {
                bool styleDiffers = (other.PartFlags & BorderParts.Style) != BorderParts.Style || this.LineStyle != other.LineStyle;
                if (subsume)
                {
                    if (styleDiffers)
                    {
                        // Setting None rather than clearing only Style drops the Color part too,
                        // so a mismatched style removes the whole edge.
                        this.PartFlags = BorderParts.None;
                        changed |= removed;
                    }
                    else if ((this.PartFlags & BorderParts.Color) == BorderParts.Color)
                    {
                        bool colorMissing = (other.PartFlags & BorderParts.Color) != BorderParts.Color;
                        if (!colorMissing)
                        {
                            changed |= this.Color.Subsumes(other.Color);
                            colorMissing |= this.Color.Flags == ColorParts.None;
                        }
                        if (colorMissing)
                        {
                            this.PartFlags = BorderParts.None;
                            changed |= removed;
                        }
                    }
                }
                else if (!styleDiffers)
                {
                    if ((this.PartFlags & BorderParts.Color) == BorderParts.Color)
                    {
                        bool colorMissing = (other.PartFlags & BorderParts.Color) != BorderParts.Color;
                        if (!colorMissing)
                        {
                            changed |= this.Color.Intersects(other.Color);
                            colorMissing |= this.Color.Flags != ColorParts.None;
                        }
                        if (!colorMissing)
                        {
                            this.PartFlags &= ~BorderParts.Color;
                            changed |= removed;
                        }
                    }
                    // Checked after the color step, so an edge whose color was just dropped, or
                    // that never had one, is emptied here once the shared style is its only part.
                    if (this.PartFlags == BorderParts.Style)
                    {
                        this.PartFlags = BorderParts.None;
                        changed |= removed;
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Flags both parts when there is a line and none otherwise; the color's own flags are not
        /// touched.
        /// </summary>
        public void ApplyDefaults()
        {
            this.PartFlags = BorderParts.None;
            if (this.LineStyle == BorderLineStyle.None)
                return;
            this.PartFlags = BorderParts.All;
        }

        /// <summary>
        /// Lets the color reset itself, then syncs the Color part bit to whether the color still
        /// has flags; the Style bit is left alone.
        /// </summary>
        public void ResetDefaults()
        {
            this.Color.ResetDefaults();
            if (this.Color.Flags == ColorParts.None)
                this.PartFlags &= ~BorderParts.Color;
            else
                this.PartFlags |= BorderParts.Color;
        }

        public void ClearFeatures()
        {
            this.Color.ClearFeatures();
            this.PartFlags = BorderParts.None;
        }

        public void SetAllFeatures()
        {
            this.Color.SetAllFeatures();
            this.PartFlags = BorderParts.All;
        }

        public bool HasAllFeatures()
        {
            if (this.PartFlags != BorderParts.All)
                return false;
            if (!this.Color.HasAllFeatures())
                return false;
            return true;
        }
        /// <summary>
        /// Clears the masks and also the values: the line style and the color kind both become
        /// None, so a later ApplyDefaults flags nothing on this edge.
        /// </summary>
        public void Reset()
        {
            this.ClearFeatures();
            this.LineStyle = BorderLineStyle.None;
            this.Color.Kind = ColorKind.None;
        }
    }
}
