/*
 * Keeps a workbook's formatting records in one ordered list, where each record's position is its
 * index. Style records are only appended. Cell records can be shared: the Set methods copy a
 * record, change one setting and pass it to Replace, which finds or adds an equal record, counts
 * the new user and releases the old one. Cell records are looked up by value through a hash table
 * keyed on CellXfData equality. Records below the reserve count are held apart from the removal
 * and renumbering done when RuntimeOptimization drops an unused record. Changes to the list and
 * the lookup table are made under one lock.
 */
using System.Collections;
using System.Globalization;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal;

namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>
    /// Represents a XF table.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class XfTable
	{
        #region private members
		/// <summary>
		/// Number of records added through AddReserveItem; list positions below this value are
		/// neither removed nor renumbered by RemoveAt and Reindex.
		/// </summary>
		private int reserveCount;
		/// <summary>
		/// When true, a cell record whose reference count falls to zero is removed from the table
		/// at once; when false, it stays.
		/// </summary>
		private bool runtimeOptimize;
		/// <summary>
		/// Lock object guarding table and uniqueXfs; the Monitor lock is re-entrant, so Replace may
		/// hold it while calling methods that lock again.
		/// </summary>
		readonly object _sync = new object();
		/// <summary>
		/// Holds all records, style and cell alike; each record's Index must match its position
		/// here.
		/// </summary>
		ArrayList table = new ArrayList();
        /// <summary>
        /// Maps each cell record to itself, so an equal record built later can be traded for the
        /// stored one; style records are never put here.
        /// </summary>
        Hashtable uniqueXfs = new Hashtable();
		WorkbookData workbook;
        /// <summary>
        /// Built on first request by GetFollowedHyperlinkStyle, then reused, so the style is added
        /// to the table only once.
        /// </summary>
        private StyleXf followedHyperlinkXf = null;
        private StyleXf hyperlinkXf = null;
        /// <summary>
        /// Border arrays start out shared by every new record, so any change must go to a copy and
        /// never to these arrays themselves.
        /// </summary>
        private static int[] defaultColors = new int[8];
        private static BorderLineStyle[] defaultLineStyles = new BorderLineStyle[8];
        /// <summary>
        /// Eight border slots, all starting as Hairline, to match the eight-entry color and
        /// line-style defaults.
        /// </summary>
        private static BorderWeight[] defaultWeights = new BorderWeight[] {
                                                                 BorderWeight.Hairline,
                                                                 BorderWeight.Hairline,
                                                                 BorderWeight.Hairline,
                                                                 BorderWeight.Hairline,
                                                                 BorderWeight.Hairline,
                                                                 BorderWeight.Hairline,
                                                                 BorderWeight.Hairline,
                                                                 BorderWeight.Hairline
                                                             };
        #endregion

        #region ctor

        public XfTable(WorkbookData workbook)
		{
			this.workbook = workbook;
		}
        #endregion

        #region private methods

        /// <summary>
        /// Appends a cell record and registers it for lookup; Hashtable.Add throws
        /// ArgumentException if an equal record is already a key.
        /// </summary>
        private void AddNew(CellXfData xf)
        {
            lock (_sync)
            {
                // ArrayList.Add returns the new position, which becomes the record's Index.
                xf.Index = table.Add(xf);
                uniqueXfs.Add(xf, xf);
            }
        }

        /// <summary>
        /// Appends a style record without registering it in uniqueXfs, so style records are never
        /// shared or found by value.
        /// </summary>
        private void AddNew(StyleXfData xf)
        {
            lock (_sync)
            {
                xf.Index = table.Add(xf);
            }
        }

        /// <summary>
        /// Sends the record to the style or cell path based on the Style protection bit; a cell
        /// record may come back as an already stored equal record rather than the one passed in.
        /// </summary>
        internal XfData AddNewItem(XfData xf)
		{
			if( xf.IsStyle )
				return AddNewStyleXf(xf);
			else
				return AddNewCellXf(xf);
		}

        /// <summary>
        /// Counts the record as reserved, then appends it; a reserved cell record is always
        /// appended, even when an equal one already exists.
        /// </summary>
        internal XfData AddReserveItem(XfData xf)
        {
            ++reserveCount;
            if (xf.IsStyle)
                return AddNewStyleXf(xf);
            else
                return AddReserveCellXf(xf);
        }

        /// <summary>
        /// Returns a stored equal record when one can be found, otherwise appends the given one;
        /// callers must use the returned object, not their argument.
        /// </summary>
        private CellXfData AddNewCellXf(XfData xfd)
        {
            lock (_sync)
            {
                CellXfData xf = (CellXfData)xfd;
                // Lookup by value is done only once at least one reserved record exists; with
                // reserveCount at zero the record goes straight to AddNew.
                if (reserveCount > 0)
                {
                    CellXfData res = (CellXfData)this.uniqueXfs[xf];
                    if (res != null)
                        return res;
                }

                AddNew(xf);
                return xf;
            }
        }

        /// <summary>
        /// Appends the record at the next position and registers it for lookup only if no equal
        /// record was registered before.
        /// </summary>
        private CellXfData AddReserveCellXf(XfData xfd)
        {
            lock (_sync)
            {
                CellXfData xf = (CellXfData)xfd;
                xf.Index = table.Add(xf);
                // If an equal record is already registered, the earlier one keeps its place in the
                // lookup, so later lookups keep returning that first one.
                if (!uniqueXfs.Contains(xf))
                    uniqueXfs.Add(xf, xf);
                return xf;
            }
        }

        private StyleXfData AddNewStyleXf(XfData xfd)
		{
			StyleXfData xf = (StyleXfData)xfd;
			AddNew(xf);
			return xf;
		}

		/// <summary>
		/// Counts one more user of the record; Clone resets this count to zero.
		/// </summary>
		internal void AddReference(CellXfData xf)
		{
			++xf.Count;
		}

		/// <summary>
		/// Example: a record with Count 1 drops to 0 and, if RuntimeOptimization is on and its
		/// Index is at or above reserveCount, is removed.
		/// </summary>
		internal void RemoveReference(CellXfData xf)
		{
			--xf.Count;
			if( RuntimeOptimization )
                if (xf.Count == 0 )
                    RemoveAt( xf.Index );
		}
        #endregion

        #region internal properties and methods

        /// <summary>
        /// Turning this on does not sweep records that are already at zero; it only affects later
        /// RemoveReference calls.
        /// </summary>
        public bool RuntimeOptimization
		{
			get { return runtimeOptimize; }
			set { runtimeOptimize = value; }
		}

		/// <summary>
		/// Removes the entry at the given position and renumbers the entries after it, so every
		/// Index still matches its position.
		/// </summary>
		private void RemoveAt(int index)
		{
            // Positions inside the reserved range are left untouched.
            if (index >= reserveCount)
            {
                lock (_sync)
                {
                    object item = table[index];
                    table.RemoveAt(index);
                    uniqueXfs.Remove(item);
                    // Renumbering is needed because ArrayList.RemoveAt shifts every later entry
                    // down by one.
                    Reindex();
                }
            }
		}

		/// <summary>
		/// Writes each entry's position into its Index, starting at reserveCount; entries below
		/// that are assumed to be in place already.
		/// </summary>
		private void Reindex()
		{
                for (int iPos = this.reserveCount; iPos < this.table.Count; ++iPos)
                    ((XfData)table[iPos]).Index = iPos;
		}

        /// <summary>
        /// Removes a style record by its stored Index and renumbers every entry after it; uniqueXfs
        /// is not touched because style records are never put there.
        /// </summary>
        internal void Remove(StyleXfData styleXfData)
        {
            lock (_sync)
            {
                // Later entries shift down by one, so their Index values are rewritten.
                int index = styleXfData.Index;
                table.RemoveAt(index);
                for (int iPos = index; iPos < this.table.Count; ++iPos)
                    ((XfData)table[iPos]).Index = iPos;
            }
        }

		/// <summary>
		/// Swaps one cell record for another in a single locked step and returns the record the
		/// caller must hold from now on.
		/// </summary>
		internal CellXfData Replace(CellXfData oldCellXfData, CellXfData newCellXfData)
		{
            lock (_sync)
            {
                // May return a stored record equal to newCellXfData rather than newCellXfData
                // itself.
                CellXfData cellXfData = AddNewCellXf(newCellXfData);
                // The new reference is counted before the old one is released: if old and new
                // resolve to the same record with Count 1, it goes 1 to 2 to 1 and is never seen
                // at zero and removed.
                AddReference(cellXfData);
                RemoveReference(oldCellXfData);
                return cellXfData;
            }
		}

        /// <summary>
        /// Gets the entry at the given position with no range check beyond the one ArrayList makes.
        /// </summary>
        internal XfData GetImpl( int index )
        {
            return (XfData)table[index];
        }

        /// <summary>
        /// Maps a built-in style to its record by fixed table positions; both hyperlink styles are
        /// built on demand instead.
        /// </summary>
        internal StyleXfData GetStyleImpl(BuiltInStyleData style)
        {
            switch( style.BuiltInStyle )
            {
                case BuiltInStyle.Normal:
                    return (StyleXfData)GetAt( 0 );

                case BuiltInStyle.Comma:
                    return (StyleXfData)GetAt( 16 );

                case BuiltInStyle.Comma0:
                    return (StyleXfData)GetAt( 17 );

                case BuiltInStyle.Currency:
                    return (StyleXfData)GetAt( 18 );

                case BuiltInStyle.Currency0:
                    return (StyleXfData)GetAt( 19 );

                case BuiltInStyle.Percent:
                    return (StyleXfData)GetAt( 20 );

                // Outline styles are placed in pairs: Level 0 gives position 1 for the row style
                // and 2 for the column style, and Level 3 gives 7 and 8.
                case BuiltInStyle.RowLevelN:
                    return (StyleXfData)GetAt( style.Level * 2 + 1 );

                case BuiltInStyle.ColLevelN:
                    return (StyleXfData)GetAt( style.Level * 2 + 2 );

                case BuiltInStyle.Hyperlink:
                    return GetHyperlinkStyle().impl;

                case BuiltInStyle.FollowedHyperlink:
                    return GetFollowedHyperlinkStyle().impl;

                default:
                    // Any other built-in style value throws an ApplicationException with a
                    // formatted internal-error message.
                    throw new System.ApplicationException( string.Format( CultureInfo.InvariantCulture, ErrorMessages.GetString( "InternalError" ), 161, "Unknown Built-in style " + style.BuiltInStyle.ToString() ) );
            }
		}

		internal WorkbookData Workbook
		{
			get { return workbook; }
		}

		public int Count
		{
			get { return table.Count; }
		}

        /// <summary>
        /// Builds a new wrapper object on each access, a StyleXf or a CellXf chosen by the record's
        /// Style bit, around the shared record.
        /// </summary>
        internal IXf this[int index]
		{
			get
            {
                XfData data = GetAt(index);
                if (data.IsStyle)
                    return new StyleXf(this, (StyleXfData)data);
                else
                    return new CellXf(this, (CellXfData)data);
            }
		}

        private XfData GetAt( int index )
        {
            return (XfData)table[index];
        }

        /// <summary>
        /// Same position mapping as GetStyleImpl, but returns wrappers through the integer indexer;
        /// a cell record at one of these positions would make the cast throw.
        /// </summary>
        internal StyleXf this[BuiltInStyleData style]
        {
            get
            {
                switch( style.BuiltInStyle )
                {
                    case BuiltInStyle.Normal:
                        return (StyleXf)this[ 0 ];

                    case BuiltInStyle.Comma:
                        return (StyleXf)this[ 16 ];

                    case BuiltInStyle.Comma0:
                        return (StyleXf)this[ 17 ];

                    case BuiltInStyle.Currency:
                        return (StyleXf)this[ 18 ];

                    case BuiltInStyle.Currency0:
                        return (StyleXf)this[ 19 ];

                    case BuiltInStyle.Percent:
                        return (StyleXf)this[ 20 ];

                    case BuiltInStyle.RowLevelN:
                        return (StyleXf)this[ style.Level * 2 + 1 ];

                    case BuiltInStyle.ColLevelN:
                        return (StyleXf)this[ style.Level * 2 + 2 ];

                    case BuiltInStyle.Hyperlink:
                        return this.GetHyperlinkStyle();

                    case BuiltInStyle.FollowedHyperlink:
                        return this.GetFollowedHyperlinkStyle();

                    default:
                        throw new System.ApplicationException( string.Format( CultureInfo.InvariantCulture, ErrorMessages.GetString( "InternalError" ), 161, "Unknown Built-in style " + style.BuiltInStyle.ToString() ) );
                }
            }
        }
        /// <summary>
        /// Builds the style the first time it is asked for, appends it to the table and keeps the
        /// wrapper for every later call.
        /// </summary>
        internal StyleXf GetFollowedHyperlinkStyle()
        {
            if (followedHyperlinkXf == null)
            {
                //Creating FollowedHyperlink Built In Style
                StyleXfData styleXF = new StyleXfData();
                styleXF.Font = workbook.FontTable.CreateFont();
                styleXF.NumberFormat = workbook.NumberFormatTable[1];
                styleXF.Font.Underline = UnderlineStyle.Single;
                styleXF.Font.ColorIndex = 0x1D;
                // The complement sets every used-attribute flag except Font.
                styleXF.UsedAttrib = ~XfUsedAttrib.Font;

                this.AddNewItem( styleXF );
                followedHyperlinkXf = new StyleXf(this, styleXF);
            }
            return followedHyperlinkXf;
        }
        /// <summary>
        /// Built and cached like GetFollowedHyperlinkStyle, with its own font color.
        /// </summary>
        internal StyleXf GetHyperlinkStyle()
        {
            if (hyperlinkXf == null)
            {
                //Creating Hyperlink Built In Style
                StyleXfData styleXF = new StyleXfData();
                styleXF.Font = workbook.FontTable.CreateFont();
                styleXF.Font.Underline = UnderlineStyle.Single;
                styleXF.Font.ColorIndex = Colors.TransformIndexFromBiff( 0x0C );
                styleXF.NumberFormat = workbook.NumberFormatTable[1];
                styleXF.UsedAttrib = ~XfUsedAttrib.Font;

                this.AddNewItem( styleXF );
                hyperlinkXf = new StyleXf( this, styleXF );
            }
            return hyperlinkXf;
        }

        /// <summary>
        /// The new wrapper uses the entry at table position 15 as its data and does not add a
        /// reference.
        /// </summary>
        internal CellXf CreateCellXf()
        {
            return new CellXf(this, (CellXfData)GetAt(15));
        }

        /// <summary>
        /// Copy-on-write: the record in use is never changed; a modified clone goes through
        /// Replace. No equality check is made first, so a call with an equal font still goes
        /// through Replace.
        /// </summary>
        internal CellXfData SetFont(CellXfData of, Font value)
		{
			CellXfData xfNew = (CellXfData)of.Clone();
			xfNew.Font = value;
			return Replace(of, xfNew);
		}

		/// <summary>
		/// Sets the format text on the clone's own NumberFormat; Clone copies NumberFormat, so the
		/// original record and any cell sharing it keep their format.
		/// </summary>
		internal CellXfData SetNumberFormat(CellXfData of, string format)
		{
			CellXfData xfNew = (CellXfData)of.Clone();
			xfNew.NumberFormat.Format = format;
			xfNew.UsedNumberFormat = true;
			return Replace(of, xfNew);
		}

		/// <summary>
		/// Puts the given NumberFormat object on the clone and marks the number format as used.
		/// </summary>
		internal CellXfData SetNumberFormat(CellXfData of, NumberFormat value)
		{
			CellXfData xfNew = (CellXfData)of.Clone();
			xfNew.NumberFormat = value;
			xfNew.UsedNumberFormat = true;
			return Replace(of, xfNew);
		}

		/// <summary>
		/// The whole protection value is replaced, including the Style bit, which IsStyle reads.
		/// </summary>
		internal CellXfData SetProtection(CellXfData of, XfTypeProtection newProtection)
		{
			CellXfData xfNew = (CellXfData)of.Clone();
			xfNew.Protection = newProtection;

            return Replace(of, xfNew);
		}

		/// <summary>
		/// Sets all used-attribute flags at once; setting the field directly skips InvalidateHash,
		/// and the clone's hash is already marked invalid by Clone.
		/// </summary>
		internal CellXfData SetUsedAttributes(CellXfData of, XfUsedAttrib newAttr)
		{
			CellXfData xfNew = (CellXfData)of.Clone();
			xfNew.UsedAttrib = newAttr;
			return Replace(of, xfNew);
		}

		/// <summary>
		/// Turns the color into a palette index through the workbook's color table, then works like
		/// SetBorderColorIndex.
		/// </summary>
		internal CellXfData SetBorderColor(CellXfData of, BordersIndex index, System.Drawing.Color color) {
            int colorIndex = workbook.Colors.GetColorIndex(color);
            return SetBorderColorIndex(of, index, colorIndex);
        }

        /// <summary>
        /// Returns the record unchanged when the slot already holds that index, so reference counts
        /// are untouched; otherwise the array is copied before the write.
        /// </summary>
        internal CellXfData SetBorderColorIndex(CellXfData of, BordersIndex index, int colorIndex)
        {
            if (of.BorderColors[(int)index] == colorIndex)
                return of;
            // The record may still point at the shared default array, and writing into it would
            // change every record that uses it.
            int[] colors = (int[])of.BorderColors.Clone();
            colors[(int)index] = colorIndex;
            CellXfData xfNew = (CellXfData)of.Clone();
            xfNew.BorderColors = colors;
            xfNew.UsedBorders = true;
            return Replace(of, xfNew);
        }

		/// <summary>
		/// Follows the same pattern as SetBorderColorIndex for one line-style slot.
		/// </summary>
		internal CellXfData SetBorderLineStyle(CellXfData of, BordersIndex index, BorderLineStyle lineStyle)
		{
			if( of.BorderLineStyles[(int)index] == lineStyle )
				return of;
			BorderLineStyle[] styles = (BorderLineStyle[])of.BorderLineStyles.Clone();
			styles[(int)index] = lineStyle;
			CellXfData xfNew = (CellXfData)of.Clone();
			xfNew.BorderLineStyles = styles;
			xfNew.UsedBorders = true;
			return Replace(of, xfNew);
		}

		/// <summary>
		/// Follows the same pattern as SetBorderColorIndex for one border-weight slot.
		/// </summary>
		internal CellXfData SetBorderWeight(CellXfData of, BordersIndex index, BorderWeight weight)
		{
			if( of.BorderWeights[(int)index] == weight )
				return of;
			BorderWeight[] weights = (BorderWeight[])of.BorderWeights.Clone();
			weights[(int)index] = weight;
			CellXfData xfNew = (CellXfData)of.Clone();
			xfNew.BorderWeights = weights;
			xfNew.UsedBorders = true;
			return Replace(of, xfNew);
		}

		/// <summary>
		/// Locked and Hidden are bits of Protection, so this change also marks protection as used.
		/// </summary>
		internal CellXfData SetLocked(CellXfData of, bool locked)
        {
            if (of.Locked == locked)
                return of;
            CellXfData xfNew = (CellXfData)of.Clone();
            xfNew.Locked = locked;
            xfNew.UsedProtection = true;
            return Replace(of, xfNew);
        }

		internal CellXfData SetHidden(CellXfData of, bool hidden)
        {
            if (of.Hidden == hidden)
                return of;
            CellXfData xfNew = (CellXfData)of.Clone();
            xfNew.Hidden = hidden;
            xfNew.UsedProtection = true;
            return Replace(of, xfNew);
        }

		/// <summary>
		/// The alignment, wrapping, orientation, indent, shrink, merge and reading-order setters
		/// below all mark text format as used; each returns the record unchanged when the value
		/// already matches.
		/// </summary>
		internal CellXfData SetHAlign(CellXfData of, HAlign hAlign)
		{
			if( of.HAlign == hAlign )
				return of;
			CellXfData xfNew = (CellXfData)of.Clone();
			xfNew.HAlign = hAlign;
			xfNew.UsedTextFormat = true;
			return Replace(of, xfNew);
		}

		internal CellXfData SetVAlign(CellXfData of, VAlign vAlign)
		{
			if( of.VAlign == vAlign )
				return of;
			CellXfData xfNew = (CellXfData)of.Clone();
			xfNew.VAlign = vAlign;
			xfNew.UsedTextFormat = true;
			return Replace(of, xfNew);
		}

		internal CellXfData SetWrapText(CellXfData of, bool wrapText)
		{
			if( of.WrapText == wrapText )
				return of;
			CellXfData xfNew = (CellXfData)of.Clone();
			xfNew.WrapText = wrapText;
			xfNew.UsedTextFormat = true;
			return Replace(of, xfNew);
		}

		internal CellXfData SetOrientation(CellXfData of, int orientation)
		{
			if( of.Orientation == orientation )
				return of;
			CellXfData xfNew = (CellXfData)of.Clone();
			xfNew.Orientation = orientation;
            xfNew.UsedTextFormat = true;
			return Replace(of, xfNew);
		}

		internal CellXfData SetJustLast(CellXfData of, bool justLast)
		{
			if( of.JustLast == justLast )
				return of;
			CellXfData xfNew = (CellXfData)of.Clone();
			xfNew.JustLast = justLast;
			xfNew.UsedTextFormat = true;
			return Replace(of, xfNew);
		}

		internal CellXfData SetIndent(CellXfData of, int indent)
		{
			if( of.Indent == indent )
				return of;
			CellXfData xfNew = (CellXfData)of.Clone();
			xfNew.Indent = indent;
			xfNew.UsedTextFormat = true;
			return Replace(of, xfNew);
		}

		internal CellXfData SetShrinkToFit(CellXfData of, bool shrinkToFit)
		{
			if( of.ShrinkToFit == shrinkToFit )
				return of;
			CellXfData xfNew = (CellXfData)of.Clone();
			xfNew.ShrinkToFit = shrinkToFit;
			xfNew.UsedTextFormat = true;
			return Replace(of, xfNew);
		}

		internal CellXfData SetMergeCells(CellXfData of, bool mergeCells)
		{
			if( of.MergeCells == mergeCells )
				return of;
			CellXfData xfNew = (CellXfData)of.Clone();
			xfNew.MergeCells = mergeCells;
			xfNew.UsedTextFormat = true;
			return Replace(of, xfNew);
		}

		internal CellXfData SetLotus123(CellXfData of, bool lotus123)
		{
			if( of.Lotus123 == lotus123 )
				return of;
			CellXfData xfNew = (CellXfData)of.Clone();
			xfNew.Lotus123 = lotus123;
			xfNew.UsedTextFormat = true;
			return Replace(of, xfNew);
		}

		/// <summary>
		/// Builds a record from scratch instead of cloning the old one, so every setting the parent
		/// style does not include falls back to the field defaults.
		/// </summary>
		internal CellXfData SetParent(CellXfData of, StyleXf parent)
		{
			// A new CellXfData has no Style bit, Index -1 and Count 0.
			CellXfData xfNew = new CellXfData();
			xfNew.Parent = parent;
			xfNew.Font = this.workbook.FontTable.CreateFont();
            // The old number format is kept, as a copy, unless the parent includes its own number
            // format.
            xfNew.NumberFormat = of.NumberFormat.Clone();

			// Each Include flag of the parent style decides which group of settings is copied from
			// it.
			if( parent.IncludeAlignment )
			{
				xfNew.HAlign = parent.HAlign;
				xfNew.VAlign = parent.VAlign;
			}
			if( parent.IncludeBorders )
			{
				// Border arrays are cloned so the new record never shares arrays with the parent
				// style.
				xfNew.BorderColors = (int[])parent.impl.BorderColors.Clone();
				xfNew.BorderLineStyles = (BorderLineStyle[])parent.impl.BorderLineStyles.Clone();
				xfNew.BorderWeights = (BorderWeight[])parent.impl.BorderWeights.Clone();
			}
			if( parent.IncludeFont )
			{
				xfNew.Font.Background = parent.Font.Background;
				xfNew.Font.Bold = parent.Font.Bold;
				xfNew.Font.ColorIndex = parent.Font.ColorIndex;
				xfNew.Font.FontStyle = parent.Font.FontStyle;
				xfNew.Font.Italic = parent.Font.Italic;
				xfNew.Font.OutlineFont = parent.Font.OutlineFont;
				xfNew.Font.Shadow = parent.Font.Shadow;
				xfNew.Font.Size = parent.Font.Size;
				xfNew.Font.Strikethrough = parent.Font.Strikethrough;
				xfNew.Font.Subscript = parent.Font.Subscript;
				xfNew.Font.Superscript = parent.Font.Superscript;
				xfNew.Font.Underline = parent.Font.Underline;
			}
			if( parent.IncludeNumberFormat )
			{
				xfNew.NumberFormat = parent.NumberFormat.Clone();
			}
			if( parent.IncludePatterns )
			{
				xfNew.Pattern = parent.Interior.Pattern;
				xfNew.PatternBgColorIndex = parent.impl.PatternBgColorIndex;
				xfNew.PatternFgColorIndex = parent.impl.PatternFgColorIndex;
			}
			if( parent.IncludeProtection )
			{
				// Without clearing the bit, IsStyle would read true and the integer indexer would
				// wrap this cell record as a StyleXf.
				xfNew.Protection = parent.Protection & ~XfTypeProtection.Style; // Remove Style bit
				xfNew.Locked = parent.Locked;
			}
			if( parent.IncludeTextFormat )
			{
				xfNew.MergeCells = parent.MergeCells;
				xfNew.WrapText = parent.WrapText;
				xfNew.Indent = parent.Indent;
				xfNew.JustLast = parent.JustLast;
				xfNew.Orientation = parent.Orientation;
				xfNew.ReadingOrder = parent.ReadingOrder;
				xfNew.ShrinkToFit = parent.ShrinkToFit;
				// The used-attribute flags are copied from the parent only inside the text-format
				// branch.
				xfNew.UsedAttrib = parent.impl.UsedAttrib;
			}
			return Replace(of, xfNew);
		}

		/// <summary>
		/// The three pattern setters below mark the background as used.
		/// </summary>
		internal CellXfData SetPattern(CellXfData of, Pattern value)
        {
            if (of.Pattern == value)
                return of;
            CellXfData xfNew = (CellXfData)of.Clone();
            xfNew.Pattern = value;
            xfNew.UsedBackground = true;
            return Replace(of, xfNew);
        }

		internal CellXfData SetPatternFgColorIndex(CellXfData of, int value)
        {
            if (of.PatternFgColorIndex == value)
                return of;
            CellXfData xfNew = (CellXfData)of.Clone();
            xfNew.PatternFgColorIndex = value;
            xfNew.UsedBackground = true;
            return Replace(of, xfNew);
        }

		/// <summary>
		/// A value of zero never takes the early return, so the record is always rebuilt and the
		/// pattern fix below can apply.
		/// </summary>
		internal CellXfData SetPatternBgColorIndex(CellXfData of, int value)
		{
			if (of.PatternBgColorIndex == value && value != 0)
				return of;
			CellXfData xfNew = (CellXfData)of.Clone();
			xfNew.PatternBgColorIndex = value;
			xfNew.UsedBackground = true;
			
			// Example: value 0 with Pattern 0 sets Pattern to Automatic; value 0 with any other
			// pattern leaves the pattern as it was.
			if (value == 0 && xfNew.Pattern == 0)
			{
				xfNew.Pattern = Pattern.Automatic;
			}			
			return Replace(of, xfNew);
		}

		/// <summary>
		/// Sets the same line style on the first four border slots and None on the last four.
		/// </summary>
		internal CellXfData SetBorderLineStyles(CellXfData of, BorderLineStyle value)
		{
			BorderLineStyle[] styleArr = new BorderLineStyle[] {
																	 value, 
																	 value, 
																	 value,
																	 value,
																	 BorderLineStyle.None,
																	 BorderLineStyle.None,
																	 BorderLineStyle.None,
																	 BorderLineStyle.None
																 };
			if(of.BorderLineStyles == styleArr)
				return of;

			CellXfData xfNew = (CellXfData)of.Clone();
			xfNew.BorderLineStyles = styleArr;
			xfNew.UsedBorders = true;
			return Replace(of, xfNew);
		}

        /// <summary>
        /// Sets the same color index on the first four border slots and 0 on the last four.
        /// </summary>
        internal CellXfData SetBorderColorIndexs(CellXfData of, int colorIndex)
		{
		    int[] colors = new int[] {
                                         colorIndex, 
                                         colorIndex,
                                         colorIndex,
                                         colorIndex, 
                                         0,0,0,0
                                     };
		    if (of.BorderColors == colors)
		        return of;

		    CellXfData xfNew = (CellXfData)of.Clone();
		    xfNew.BorderColors = colors;
		    xfNew.UsedBorders = true;
		    return Replace(of, xfNew);
		}

        /// <summary>
        /// Returns the record unchanged when the reading order already matches; otherwise marks
        /// text format as used.
        /// </summary>
        internal CellXfData SetReadingOrder(CellXfData of, ReadingOrder readingOrder )
        {
            if (of.ReadingOrder == readingOrder)
                return of;

            CellXfData xfNew = (CellXfData)of.Clone();
            xfNew.ReadingOrder = readingOrder;
            xfNew.UsedTextFormat = true;
            return Replace(of, xfNew);
        }

        #endregion
        #region XfData classes

        /// <summary>
        /// Shared data for style and cell records. Count is the number of users, and Index is the
        /// table position. The flag properties pack booleans into Protection and UsedAttrib.
        /// </summary>
        internal abstract class XfData : System.ICloneable
		{
			#region ctor

			protected XfData()
			{}
            #endregion

			#region internal properties and methods

			/// <summary>
			/// Holds three flags read by Locked, Hidden and IsStyle; a new record starts Locked and
			/// not a style.
			/// </summary>
			public XfTypeProtection Protection = XfTypeProtection.Locked;
            public XfUsedAttrib UsedAttrib = 0;
            public Font Font = null;
            public NumberFormat NumberFormat = null;
			/// <summary>
			/// Reference count kept by AddReference and RemoveReference.
			/// </summary>
			public int Count = 0;
			/// <summary>
			/// Stays -1 until the record is appended to the table.
			/// </summary>
			public int Index = -1;
			public HAlign HAlign;
			public VAlign VAlign = VAlign.Bottom;
			public bool WrapText = false;
			public int Orientation = 0;
			public bool JustLast = false;
			public int Indent = 0;
			public ReadingOrder ReadingOrder;
			public bool ShrinkToFit = false;
			public bool MergeCells = false;
			public bool AddIndent = false;

			/// <summary>
			/// Points at the shared static defaults until a setter or Clone puts a private copy in
			/// place.
			/// </summary>
			public int[] BorderColors = defaultColors;
			public BorderWeight[] BorderWeights = defaultWeights;
			public BorderLineStyle[] BorderLineStyles = defaultLineStyles;
			public Pattern Pattern;
			public int PatternBgColorIndex = 0;
			public int PatternFgColorIndex = 0;
			public bool InvertIfNegative = false;

			/// <summary>
			/// Compares length first, then each element in order; a null array throws.
			/// </summary>
			internal static bool ArraysEqual(int[] a, int[] b)
			{
				if (a.Length != b.Length)
					return false;
				for (int i = 0; i < a.Length; ++i )
					if (a[i] != b[i])
						return false;
				return true;
			}

			internal static bool ArraysEqual(BorderWeight[] a, BorderWeight[] b)
			{
				if (a.Length != b.Length)
					return false;
				for (int i = 0; i < a.Length; ++i )
					if (a[i] != b[i])
						return false;
				return true;
			}

			internal static bool ArraysEqual(BorderLineStyle[] a, BorderLineStyle[] b)
			{
				if (a.Length != b.Length)
					return false;
				for (int i = 0; i < a.Length; ++i )
					if (a[i] != b[i])
						return false;
				return true;
			}

			#endregion

			#region ICloneable Members

			/// <summary>
			/// Deep-copies Font, NumberFormat and the three border arrays so changes to the copy
			/// never reach the original; Index is copied as it stands.
			/// </summary>
			public virtual object Clone()
			{
				XfData xf = (XfData)MemberwiseClone();
				xf.Font = (Font)this.Font.Clone();
				xf.NumberFormat = this.NumberFormat.Clone();
				xf.BorderColors = (int[])BorderColors.Clone();
				xf.BorderLineStyles = (BorderLineStyle[])BorderLineStyles.Clone();
				xf.BorderWeights = (BorderWeight[])BorderWeights.Clone();
				// A copy starts with no users, whatever the source's count.
				xf.Count = 0;
				return xf;
			}

			/// <summary>
			/// Called by every flag setter; it does nothing here, and CellXfData overrides it to
			/// drop its cached hash.
			/// </summary>
			virtual protected void InvalidateHash()
			{
			}

			/// <summary>
			/// Locked is the Locked bit of Protection; setting it leaves the other bits as they
			/// were.
			/// </summary>
			public bool Locked
			{
				get
				{
					return ( Protection & XfTypeProtection.Locked ) != 0;
				}
				set
				{
					if ( value )
						Protection |= XfTypeProtection.Locked;
					else
						Protection &= ~XfTypeProtection.Locked;
					InvalidateHash();
				}
			}

			public bool Hidden
			{
				get
				{
					return ( Protection & XfTypeProtection.Hidden ) != 0;
				}
				set
				{
					if ( value )
						Protection |= XfTypeProtection.Hidden;
					else
						Protection &= ~XfTypeProtection.Hidden;
					InvalidateHash();
				}
			}

			/// <summary>
			/// The Style bit decides whether AddNewItem treats the record as a style or a cell
			/// record.
			/// </summary>
			public bool IsStyle
			{
				get
				{
					return ( Protection & XfTypeProtection.Style ) != 0;
				}
				set
				{
					if ( value )
						Protection |= XfTypeProtection.Style;
					else
						Protection &= ~XfTypeProtection.Style;
					InvalidateHash();
				}
			}

			/// <summary>
			/// UsedBackground and UsedPatterns both read and write the same Background bit, so
			/// setting one changes the other.
			/// </summary>
			public bool UsedBackground
			{
				get
				{
					return (UsedAttrib & XfUsedAttrib.Background) != 0;
				}
				set
				{
					if (value)
						UsedAttrib |= XfUsedAttrib.Background;
					else
						UsedAttrib &= ~XfUsedAttrib.Background;
					InvalidateHash();
				}
			}

			public bool UsedBorders
			{
				get
				{
					return (UsedAttrib & XfUsedAttrib.Borders) != 0;
				}
				set
				{
					if (value)
						UsedAttrib |= XfUsedAttrib.Borders;
					else
						UsedAttrib &= ~XfUsedAttrib.Borders;
					InvalidateHash();
				}
			}

			public bool UsedFont
			{
				get
				{
					return (UsedAttrib & XfUsedAttrib.Font) != 0;
				}
				set
				{
					if (value)
						UsedAttrib |= XfUsedAttrib.Font;
					else
						UsedAttrib &= ~XfUsedAttrib.Font;
					InvalidateHash();
				}
			}

			public bool UsedNumberFormat
			{
				get
				{
					return (UsedAttrib & XfUsedAttrib.NumberFormat) != 0;
				}
				set
				{
					if (value)
						UsedAttrib |= XfUsedAttrib.NumberFormat;
					else
						UsedAttrib &= ~XfUsedAttrib.NumberFormat;
					InvalidateHash();
				}
			}

			public bool UsedProtection
			{
				get
				{
					return (UsedAttrib & XfUsedAttrib.Protection) != 0;
				}
				set
				{
					if (value)
						UsedAttrib |= XfUsedAttrib.Protection;
					else
						UsedAttrib &= ~XfUsedAttrib.Protection;
					InvalidateHash();
				}
			}

			public bool UsedPatterns
			{
				get
				{
					return (UsedAttrib & XfUsedAttrib.Background) != 0;
				}
				set
				{
					if (value)
						UsedAttrib |= XfUsedAttrib.Background;
					else
						UsedAttrib &= ~XfUsedAttrib.Background;
					InvalidateHash();
				}
			}

			public bool UsedTextFormat
			{
				get
				{
					return (UsedAttrib & XfUsedAttrib.TextFormat) != 0;
				}
				set
				{
					if (value)
						UsedAttrib |= XfUsedAttrib.TextFormat;
					else
						UsedAttrib &= ~XfUsedAttrib.TextFormat;
					InvalidateHash();
				}
			}
			#endregion
        }

        /// <summary>
        /// Style record with an optional style object attached; it is never deduplicated.
        /// </summary>
        internal sealed class StyleXfData : XfData
        {
            private StyleData style;

            #region ctor
            public StyleXfData()
            {
                // Setting the Style bit here routes the record through the style path of
                // AddNewItem and makes the indexer wrap it as StyleXf.
                IsStyle = true;
            }
            #endregion

            #region ICloneable Members
            /// <summary>
            /// Copies Font through xf, which after MemberwiseClone points at the same Font as this
            /// record.
            /// </summary>
            public override object Clone()
            {
                StyleXfData xf = (StyleXfData)MemberwiseClone();
                xf.Font = (Font)xf.Font.Clone();
                xf.NumberFormat = xf.NumberFormat.Clone();
                xf.BorderColors = (int[])BorderColors.Clone();
                xf.BorderLineStyles = (BorderLineStyle[])BorderLineStyles.Clone();
                xf.BorderWeights = (BorderWeight[])BorderWeights.Clone();
                xf.Count = 0;
                return xf;
            }
            #endregion

            #region properties
            public StyleData Style
            {
                get { return this.style; }
                set { this.style = value; }
            }
            #endregion
        }

        /// <summary>
        /// Cell record compared by value, so equal formatting can be shared through uniqueXfs. Its
        /// hash is cached and dropped through InvalidateHash.
        /// </summary>
        internal sealed class CellXfData : XfData
        {
            #region private field
            public bool Lotus123 = false;

            /// <summary>
            /// Style wrapper this cell record was built from; Equals compares it with
            /// object.Equals, so two null parents count as equal.
            /// </summary>
            public StyleXf Parent = null;

            // hashCode is for better Replace() performance
            private int hashCode = 0;
            /// <summary>
            /// True only while hashCode matches the current field values as far as the flag setters
            /// are concerned.
            /// </summary>
            private bool isHashCodeValid = false;

            protected override void InvalidateHash()
            {
                isHashCodeValid = false;
            }
            #endregion

            #region Equals and GetHashCode (to compare XFs correctly)

            /// <summary>
            /// Value equality used by the lookup table; border arrays are compared element by
            /// element.
            /// </summary>
            public override bool Equals(object value)
            {
                if (value == null)
                    return false;
                CellXfData other = value as CellXfData;
                if ((object)other == null)
                    return false;
                // Fast reject: when both hashes are cached and differ, the records cannot be
                // equal.
                if (other.isHashCodeValid && this.isHashCodeValid && other.hashCode != this.hashCode)
                    return false;
                // Font is compared with == while NumberFormat uses Equals.
                return
                 (
                     this.Font == other.Font &&
                    this.HAlign == other.HAlign &&
                    this.VAlign == other.VAlign &&
                    this.Indent == other.Indent &&
                    this.JustLast == other.JustLast &&
                    this.MergeCells == other.MergeCells &&
                    this.NumberFormat.Equals(other.NumberFormat) &&
                    this.Orientation == other.Orientation &&
                    object.Equals(this.Parent, other.Parent) &&
                    this.Protection == other.Protection &&
                    this.ShrinkToFit == other.ShrinkToFit &&
                    this.UsedAttrib == other.UsedAttrib &&
                    this.WrapText == other.WrapText &&
                    this.Pattern == other.Pattern &&
                    this.PatternBgColorIndex == other.PatternBgColorIndex &&
                    this.PatternFgColorIndex == other.PatternFgColorIndex &&
                    this.Lotus123 == other.Lotus123 &&
                    this.ReadingOrder == other.ReadingOrder &&
                    XfData.ArraysEqual(this.BorderColors, other.BorderColors) &&
                    XfData.ArraysEqual(this.BorderLineStyles, other.BorderLineStyles) &&
                    XfData.ArraysEqual(this.BorderWeights, other.BorderWeights)
                    );
            }

            /// <summary>
            /// Mixes the scalar settings with XOR; in C# &lt;&lt; binds tighter than ^, so each
            /// shift applies only to its own term.
            /// </summary>
            private void CalculateHash()
            {
                // Border arrays are not hashed; Equals still compares them, so records that differ
                // only in borders share a hash and are told apart by Equals.
                hashCode =
                    this.Font.GetHashCode() ^
                    this.NumberFormat.GetHashCode() ^
                    this.JustLast.GetHashCode() ^
                    this.MergeCells.GetHashCode() << 1 ^
                    this.ShrinkToFit.GetHashCode() << 2 ^
                    this.WrapText.GetHashCode() << 3 ^
                    this.Lotus123.GetHashCode() << 4 ^
                    ((int)this.HAlign).GetHashCode() << 5 ^
                    ((int)this.VAlign).GetHashCode() << 9 ^
                    ((int)this.Protection).GetHashCode() << 12 ^
                    ((int)this.UsedAttrib).GetHashCode() << 15 ^
                    ((int)this.Pattern).GetHashCode() << 21 ^
                    ((int)this.ReadingOrder).GetHashCode() << 26 ^
                    this.Indent.GetHashCode() ^
                    this.Orientation.GetHashCode() ^
                    this.PatternBgColorIndex.GetHashCode() ^
                    this.PatternFgColorIndex.GetHashCode();
                isHashCodeValid = true;
            }

            private static int ArrayHashCode(System.Array a)
            {
                int res = 0;
                long c = a.Length;
                for (int i = 0; i < c; ++i)
                {
                    int h = a.GetValue(i).GetHashCode();
                    int shift = i % 32;
                    res ^= (h << shift) | (h >> (32 - shift));
                }
                return res;
            }

            /// <summary>
            /// The reference check comes first, so two nulls or the same instance are equal without
            /// calling Equals.
            /// </summary>
            public static bool operator ==(CellXfData a, CellXfData b)
            {
                if ((object)a == (object)b)
                    return true;
                else
                    return a.Equals(b);

            }

            public static bool operator !=(CellXfData a, CellXfData b)
            {
                return !(a == b);
            }
            #endregion

            #region ICloneable Members

            /// <summary>
            /// Deep copy like the base Clone, plus the cell-only fields copied by MemberwiseClone.
            /// </summary>
            public override object Clone()
            {
                CellXfData xf = (CellXfData)MemberwiseClone();
                xf.Font = (Font)this.Font.Clone();
                xf.NumberFormat = this.NumberFormat.Clone();
                xf.BorderColors = (int[])BorderColors.Clone();
                xf.BorderLineStyles = (BorderLineStyle[])BorderLineStyles.Clone();
                xf.BorderWeights = (BorderWeight[])BorderWeights.Clone();
                xf.Count = 0;
                // The clone does not keep the cached hash, because its public fields may be
                // changed directly without calling InvalidateHash.
                xf.isHashCodeValid = false;
                // The old hash value is carried over but marked invalid, so the next GetHashCode
                // recomputes it.
                xf.hashCode = hashCode;
                return xf;
            }

            /// <summary>
            /// Computes the hash on first use and after any flag setter call, then returns the
            /// cached value.
            /// </summary>
            public override int GetHashCode()
            {
                if (!isHashCodeValid)
                    CalculateHash();
                return hashCode;
            }
            #endregion
        }
        #endregion

    }
}
