/*
 * Keeps the workbook's list of XF records (cell and style formats) and, before saving, reduces it
 * to the set the file will hold. Records are appended by AddRec or MapXFRecord, which look up
 * equal records through the owner workbook's r_dictionary so that equal formats share an index.
 * AddDefaults must run first: it lays down the 16 fixed records that the BIFF compaction keeps at
 * their own indexes, then the built-in style records. CompactAndPatch fills a caller array mapping
 * each old index to its new one and fills UniqueXfs; for Xlsx it first registers fills and borders
 * with the workbook.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Resources;


namespace GrapeCity.SpreadBuilder.Style
{
    using System;
    using System.Collections.Generic;
	using GrapeCity.SpreadBuilder;

    using GrapeCity.SpreadBuilder.Cells;
	/// <summary>
	/// Summary description for XFRecords.
	/// </summary>
	internal class XFRecords
	{
		/// <summary>
		/// Initialize a storage
		/// </summary>
		internal XFRecords(Workbook ownerBook)
		{
            m_list = new List<XFRecord8>(30);
            m_flatList = new List<XFRecord8>(30);
            this.m_OwnerWorkbook = ownerBook;

        }


        /// <summary>
        /// Returns unique XF records
        /// </summary>
        internal List<XFRecord8> UniqueXfs
        {
            get
            {
                // Returns the live list, which only CompactAndPatch fills; after an Xlsx
                // compaction the field points to a new list, so a reference taken earlier no
                // longer reflects it.
                return m_flatList;
            }
        }

        internal Workbook OwnerWorkbook
        {
            get
            {
                return m_OwnerWorkbook;
            }
        }
        
        private Workbook m_OwnerWorkbook;
        /// <summary>
        /// Fills newly constructed cell with necessary styles
        /// </summary>
        internal void AddDefaults()
        {
            // Index 0 is the base style record; its xfParent of 0xFFF marks a style with no
            // parent, and FixInheritanceFlags uses record 0 as the parent of every such record.
            XFRecord8 item = new XFRecord8();
            FillDefault(item);

            item.fontIndex = 0;
            item.formatIndex = 0;
            item.bLocked = true;
            item.style = true;
            item.xfParent = 0xFFF;
            item.vAlignment = XFRecord8_vAlignments.Bottom;
            item.hAlignment = XFRecord8_hAlignments.General;
            item.fillForeColor = 0;
            item.fillBackColor = 0;
            item.reserved = true;
            item.reservedx = true;
            // Cloned because item is changed and reused for the records that follow; adding it
            // directly would let later assignments alter the stored record.
            AddRec(item.Clone());

            // Indexes 1 and 2 use font 1, indexes 3 and 4 use font 2, and indexes 5 to 14 use font
            // 0, all with these fAtr flags set.
            item.fontIndex = 1;
            item.fAtrNum = true;		//def. format
            item.fAtrFnt = false;
            item.fAtrAlign = true;
            item.fAtrBorder = true;
            item.fAtrPattern = true;
            item.fAtrLockedHidden = true;
            AddRec(item.Clone());
            AddRec(item.Clone());

            item.fontIndex = 2;
            AddRec(item.Clone());
            AddRec(item.Clone());

            item.fontIndex = 0;
            AddRec(item.Clone());
            AddRec(item.Clone());
            AddRec(item.Clone());
            AddRec(item.Clone());
            AddRec(item.Clone());
            AddRec(item.Clone());
            AddRec(item.Clone());
            AddRec(item.Clone());
            AddRec(item.Clone());
            AddRec(item.Clone());

            // Index 15 is the default cell record (style false, parent 0); with it AddDefaults has
            // placed 16 records, matching iBase in CompactAndPatchForBiff.
            item = new XFRecord8();
            item.style = false;
            item.formatIndex = 0;
            item.xfParent = 0;
            item.bLocked = true;
            item.vAlignment = XFRecord8_vAlignments.Bottom;
            item.fillForeColor = 0;
            item.fillBackColor = 0;
            item.reserved = true;
            item.reservedx = true;
            AddRec(item);
            // Cleared so the loop below builds a fresh style record for the first format index
            // instead of cloning the cell record.
            item = null;

            // add builtin styles
            ushort[] styles = System.Globalization.CultureInfo.CurrentCulture.LCID == SpreadUtility.JAPANESE_LCID ?
                SpreadUtility.DEFAULT_BUILTINSTYLES_FORMATINDEXES_JP :
                SpreadUtility.DEFAULT_BUILTINSTYLES_FORMATINDEXES;

            foreach (ushort h in styles)
            {
                if (item == null)
                {
                    item = new XFRecord8();
                    item.style = true;
                    item.xfParent = 0xFFF;
                    item.bLocked = true;
                    item.vAlignment = XFRecord8_vAlignments.Bottom;

                    item.fillForeColor = 0;
                    item.fillBackColor = 0;
                    item.reserved = true;
                    item.reservedx = true;
                    item.fontIndex = 1;
                    item.off12TwoBytes = 63488;// b11111000 00000000		(0xf800)
                }
                else
                {
                    // Each later entry clones the previous style record, so these records differ
                    // only in formatIndex.
                    item = item.Clone();
                }
                item.formatIndex = h;
                AddRec(item);

            }
        }

		/// <summary>
		/// Add a record to the end of list
		/// </summary>
		/// <returns>index of the added record</returns>
		internal ushort AddRec(XFRecord8 item)
		{
            // Appends every record, duplicates included, and returns its new position;
            // r_dictionary stores an index only for the first equal record, so if an equal record
            // sits at 3 and another is appended at 20, lookups still return 3.
            this.m_list.Add(item);                                                    // save the record
            ushort ret = (ushort)(m_list.Count - 1);
            int value;
            if (!this.m_OwnerWorkbook.r_dictionary.TryGetValue(item, out value))
            {
                this.m_OwnerWorkbook.r_dictionary.Add(item, ret);
            }
            return ret;                                    // and return an index

        }

		/// <summary>
		/// Find the item in a storage
		/// </summary>
		/// <returns>index of the found record</returns>
		internal int SearchXFRecord(XFRecord8 item)
		{
            int value;
            // The lookup goes through the dictionary that AddRec fills, so it returns the first
            // index stored for an equal record, or -1 when none was added.
            if (this.m_OwnerWorkbook.r_dictionary.TryGetValue(item, out value))
            {
                return value;
                }

            return -1;
		}

		/// <summary>
		/// Get a record by index
		/// </summary>
		/// <returns>record</returns>
		internal XFRecord8 GetRec(int index)
		{
			// The index is into the full list, not into the compacted UniqueXfs.
			return m_list[ index ];
		}
		
		private void FillDefault( XFRecord8 item )
		{
			if ( null == item )
				item = new XFRecord8( );	

			item.fontIndex = 0;
			item.formatIndex = 0;
			item.bLocked = true;
			item.style = true;
			item.xfParent = 0xFFF;
			item.vAlignment = XFRecord8_vAlignments.Bottom;
			item.reserved = true;
			item.reservedx = true;
		}

		internal void ClearRecords(  )
		{
			if ( this.m_list != null )
				m_list.Clear(  );

			if ( m_flatList != null )
				m_flatList.Clear( );
		}

		
		/// <summary>
		/// The total count of XF records in the store
		/// </summary>
		internal int Count
		{
			get
			{
				return m_list.Count;
			}
		}

	
		/// <summary>
		/// Sets each fAtr flag to true when rec differs from its parent in that group; the parent
		/// is record 0 when xfParent is 0xFFF, otherwise the record at xfParent, which must exist
		/// or GetRec throws. For example, a record with fontIndex 3 under a parent with fontIndex 0
		/// gets fAtrFnt true. fAtrBorder is set true without any comparison.
		/// </summary>
		internal void FixInheritanceFlags( XFRecord8 rec )
		{
			XFRecord8 parent = null;

			// style XF record
			parent = rec.xfParent.Equals( (ushort)0xFFF ) ? GetRec( 0 ) : GetRec( (int)(rec.xfParent) );

			// Check format index
			rec.fAtrNum = rec.formatIndex.Equals( parent.formatIndex ) ? false : true;

			// Check font index
			rec.fAtrFnt = rec.fontIndex.Equals( parent.fontIndex ) ? false : true;			

			// Check align
			rec.fAtrAlign = rec.hAlignment.Equals( parent.hAlignment ) && rec.bWrap.Equals( parent.bWrap ) ? false : true;

			// Check borders
            rec.fAtrBorder = true;

            // Check pattern
            rec.fAtrPattern = rec.fillForeColor.Equals( parent.fillForeColor ) &&
				rec.fillBackColor.Equals( parent.fillBackColor ) &&
				rec.reserved.Equals( parent.reserved ) &&
				rec.fillPattern.Equals( parent.fillPattern ) ? false : true;

			// Check lock & hidden
			rec.fAtrLockedHidden = rec.bLocked.Equals( parent.bLocked ) && rec.bHidden.Equals( parent.bHidden ) ? false : true;
		}

		/// <summary>
		/// Compare xfentries with parents and patterns
		/// </summary>
		/// <returns>index of the found or added record</returns>
		internal ushort MapXFRecord( XFRecord8 rec )
		{
			XFRecord8 trial = null;
			// Works on a clone, so the caller's record is never changed; only the clone is stored
			// when no equal record exists.
			trial = rec.Clone();
			
			trial.xfParent = 0;						// Mapping uses so and we should prepare tested copy
			// This reads the caller's fAtrPattern before FixInheritanceFlags recomputes it; when
			// it is false the fill fields are reset to fixed values, so records that differ only
			// in unused fill data compare equal.
			if ( trial.fAtrPattern.Equals( false ) )	// Delete pattern if not used
			{
				trial.fillForeColor = 0;
				trial.fillBackColor = (ushort)0;
				trial.reserved = true;
			}
			trial.fsxButton = false;
			trial.reservedx = false;

			// Flags are recomputed against record 0, since xfParent is now 0, so the lookup
			// compares the same normalized form that AddRec stored.
			FixInheritanceFlags( trial );
			
			// Returns the existing index when an equal normalized record is found, otherwise
			// appends the clone and returns its new index.
			int mapped = SearchXFRecord( trial );
			if ( mapped != -1 )
				return (ushort)mapped;
			return AddRec( trial );
		}


		/// <summary>
		/// Scores how far apart two records are, used to pick the nearest kept record in the BIFF
		/// compaction; 0 means no measured difference. A format or style mismatch costs 100,000,000
		/// each, parent 33,333,333, font 25,000,000, lock, hidden, each border line style and fill
		/// pattern 100,000, and alignment and each fAtr flag 10,000. Two records differing only in
		/// font and horizontal alignment score 25,010,000.
		/// </summary>
		private uint CompareXFRecord8( XFRecord8 one, XFRecord8 two )
		{
			uint diff = 0;

			// Font is the first test, so assigning here is the same as adding to zero.
			if ( !one.fontIndex.Equals( two.fontIndex ) ) diff = 25000000;
			if ( !one.formatIndex.Equals( two.formatIndex ) ) diff += 100000000;
			if ( !one.bLocked.Equals( two.bLocked ) ) diff += 100000;
			if ( !one.bHidden.Equals( two.bHidden ) ) diff += 100000;
			if ( !one.style.Equals( two.style ) ) diff += 100000000;
			if ( !one.xfParent.Equals( two.xfParent ) ) diff += 33333333;
			if ( !one.hAlignment.Equals( two.hAlignment ) ) diff += 10000;
			if ( !one.bWrap.Equals( two.bWrap ) ) diff += 10000;
			if ( !one.vAlignment.Equals( two.vAlignment ) ) diff += 10000;
			// Rotation adds 100 per unit of difference, so rotations 45 and 90 add 4500.
			if ( !one.textRotation.Equals( two.textRotation ) ) diff += (uint)Math.Abs((double)(one.textRotation - two.textRotation) * 100.0);
			if ( !one.fAtrAlign.Equals( two.fAtrAlign ) ) diff += 10000;
			if ( !one.fAtrFnt.Equals( two.fAtrFnt ) ) diff += 10000;
			if ( !one.fAtrNum.Equals( two.fAtrNum ) ) diff += 10000;
			if ( !one.fAtrBorder.Equals( two.fAtrBorder ) ) diff += 10000;
			if ( !one.fAtrPattern.Equals( two.fAtrPattern ) ) diff += 10000;
			if ( !one.fAtrLockedHidden.Equals( two.fAtrLockedHidden ) ) diff += 10000;
			if ( !one.leftblStyle.Equals( two.leftblStyle ) ) diff += 100000;
			if ( !one.rightblStyle.Equals( two.rightblStyle ) ) diff += 100000;
			if ( !one.topblStyle.Equals( two.topblStyle ) ) diff += 100000;
			if ( !one.bottomblStyle.Equals( two.bottomblStyle ) ) diff += 100000;
			// Border colors are compared by RGB ratio through CompColors, not by palette index.
			diff += (uint)CompColors( one.leftBorderColor, two.leftBorderColor );
			diff += (uint)CompColors( one.rightBorderColor, two.rightBorderColor );
			diff += (uint)CompColors( one.topBorderColor, two.topBorderColor );
			diff += (uint)CompColors( one.bottomBorderColor, two.bottomBorderColor );
			// When reserved differs the fills are not compared and a flat 1000 is added; otherwise
			// the fore and back fill colors count three and two times their CompColors score.
			if ( !one.reserved.Equals( two.reserved ) )
				diff += 1000;
			else
			{
				diff += (uint)3 * CompColors( one.fillForeColor, two.fillForeColor );
				diff += (uint)2 * CompColors( one.fillBackColor, two.fillBackColor );
			}
			if ( !one.fillPattern.Equals( two.fillPattern ) ) diff += 100000;
			if ( !one.fsxButton.Equals( two.fsxButton ) ) diff += 55;
			if ( !one.reservedx.Equals( two.reservedx ) ) diff += 10;
			return diff;
		}
	    private const uint FXINDEX_NORMAL = 0;                // cell XF index to normal style (default, Page 38)
		private List<XFRecord8> m_list;                       // main list of XF records
		private List<XFRecord8> m_flatList;                   // list of unique XF records
        /// <summary>
        /// Upper bound on the XF records kept in a BIFF file; used records beyond it are merged
        /// into the nearest kept one.
        /// </summary>
        private const int MAXIMUM_ALLOWED_XFRECS_IN_BIFF = 800;
		/// <summary>
		/// Trimms WorkBook memory by increasing number of similar XFRecords and cut XFRecs number down to 800 or less
		/// </summary>
		/// <param name="iaPatchIndex">Obtained XF indexes for particular rows</param>
		internal void CompactAndPatch( ushort [] iaPatchIndex, FileFormat version )
		{
            // For Xlsx, fill and border indexes are assigned to every record first, then equal
            // records are merged with no size limit; every other format takes the BIFF path with
            // its 800-record cap.
            if ( version == FileFormat.Xlsx )
            {
                CommitFillsAndBordersForOpenXml();
                CompactForOpenXml( iaPatchIndex );
                return;
            }
            CompactAndPatchForBiff( iaPatchIndex );	    
		}

		/// <summary>
		/// Trimms WorkBook memory by increasing number of similar XFRecords and cut XFRecs number down to 800 or less
		/// </summary>
		/// <param name="iaPatchIndex">Obtained XF indexes for particular rows</param>
		private void CompactAndPatchForBiff( ushort [] iaPatchIndex )
		{
			// iaPatchIndex must hold at least as many entries as m_list; entries for records with
			// no users are left unwritten.
			m_flatList.Clear(  );
			
			int cAllXFRecs = this.m_list.Count;
			System.Int32 lIndex;

			// Usage count per XF index; each source below adds one per reference, and every index
			// it reads must be below cAllXFRecs or the array access throws.
			int [] iaCount = new int[cAllXFRecs];
			for( lIndex=0; lIndex<cAllXFRecs; lIndex++  )
			{
				iaCount[lIndex] = 0;
			}

			System.Collections.Generic.List<BiffColInfo>
				v= new System.Collections.Generic.List<BiffColInfo>( );
            foreach (DDSheet ws in this.OwnerWorkbook.Sheets)
            {
                // Each sheet adds its column info entries into v, which is then counted and
                // dropped.
                ws.ColInfos.Compact(v);
            }
            foreach (BiffColInfo col in v)
            {
                iaCount[(int)(col.xfIndex)]++;
            }			
				
			v.Clear( );
			v = null;

            foreach (BiffStyle style in OwnerWorkbook.GetBuiltInStyles())
            {
                // Only the low 12 bits of indexXF are the XF index, so 0x8010 counts toward record
                // 16.
                int xfindex = style.indexXF & 0xfff;
                iaCount[xfindex]++;
            }
			
			
			// 1st step: compute number of used XF Recs for every XF Record
            foreach (DDSheet ws in this.OwnerWorkbook.Sheets)
			{
                foreach (object wso in ws.BiffRows)
                {
                    BiffRow row = (BiffRow)wso;
					// Each row's own XF and each of its cells' XFs add one use.
					iaCount[(int)(row.m_xfIndex)]++;	
                    foreach (object celll in row.BiffCells)
					{
                        CellBase cellb = (CellBase)celll;
                        iaCount[cellb.XFIndex]++;
					}
				}
			}

			// 2nd step: fill out new-created array with used indicies
			int newSize = m_list.Count;
			int cUsedXFRecs = 0;
			// The first 16 records, the ones AddDefaults creates, keep their index whether used or
			// not, so m_list must hold at least 16 records.
			int iBase = 16;

			for ( lIndex = 0; lIndex < iBase; lIndex++ )
			{
				iaPatchIndex[lIndex] = (ushort)lIndex;
				m_flatList.Add( m_list[lIndex] );
			}

			cUsedXFRecs= iBase;		
			
			for ( lIndex= iBase; lIndex < newSize; lIndex++ )
			{
				// Used records from index 16 on get consecutive new indexes in list order; once
				// 800 are kept, the loop stops with lIndex on the record that filled the last
				// slot.
				if ( iaCount[lIndex] != 0 )
				{
					iaPatchIndex[lIndex] = (ushort)cUsedXFRecs;	
					cUsedXFRecs++;
					m_flatList.Add( m_list[lIndex] );
					if (MAXIMUM_ALLOWED_XFRECS_IN_BIFF == cUsedXFRecs)
					{
						break;
					}
				}
			}

			// The next loop starts one past that record. It runs only after the break, when
			// m_flatList holds exactly 800 entries, which the inner loop relies on; without the
			// break, lIndex has already reached newSize.
			int nXFRecWinner = 0;
			//
			// 3rd step: fill out the rest of the array 
			//
			for ( lIndex++; lIndex < newSize; lIndex++ )
			{
				XFRecord8 pWinner;

				if ( iaCount[lIndex] != 0 )
				{
					XFRecord8 pCurXFRec = m_list[lIndex];
					uint has = System.UInt32.MaxValue;
					
					// Each remaining used record is pointed at the kept record with the lowest
					// CompareXFRecord8 score. For example, if 900 records would be kept, the 100
					// after the 800th are each pointed at their closest kept record.
					for ( int xfRecord=0; xfRecord < MAXIMUM_ALLOWED_XFRECS_IN_BIFF; xfRecord++)
					{
						pWinner = (XFRecord8)(m_flatList[xfRecord]);
						uint weight = CompareXFRecord8( pCurXFRec, pWinner );
						// Strict less-than keeps the earliest kept index when scores tie.
						if ( weight < has )
						{
							nXFRecWinner = xfRecord;
							has = weight;
						}					
					}
					iaPatchIndex[lIndex] = (ushort)nXFRecWinner;		
				}
			}
		}
		private void CommitFillsAndBordersForOpenXml()
		{
			// Runs before CompactForOpenXml, so each record carries fillIndex and borderIndex from
			// the workbook collections.
			foreach( XFRecord8 rec in m_list )
			{
				// Only records flagged as overriding the pattern get a new fill index; the others
				// keep the fillIndex they already had.
				if ( rec.fAtrPattern )
				{
					PatternFill pf = new PatternFill()
					{ 
                        BackColor = rec.fillBackColor,
						ForeColor = rec.fillForeColor,
						PatternType = (PatternType)(rec.fillPattern)
                    };
                    
                        
					rec.fillIndex = (ushort)m_OwnerWorkbook.Fills.AddItem( pf );
				}
				// Every record gets a border entry built from its four sides and the diagonal.
				CellBorder cb = new CellBorder();
				cb.Bottom.Color = rec.bottomBorderColor;
				cb.Bottom.Style = rec.bottomblStyle;
				cb.Left.Color = rec.leftBorderColor;
				cb.Left.Style = rec.leftblStyle;
				cb.Top.Color = rec.topBorderColor;
				cb.Top.Style = rec.topblStyle;
				cb.Right.Color = rec.rightBorderColor;
				cb.Right.Style = rec.rightblStyle;
				cb.Diagonal.Color = rec.icvDiag;
				cb.Diagonal.Style = (BorderLineStyle)(short)(rec.dgDiag);
                // grbitDiag picks which diagonals are drawn; a value outside the four listed cases
                // leaves DiagonalDown and DiagonalUp as the new CellBorder set them.
                switch ((BorderDiagonalStyles)((byte)rec.grbitDiag))
                                {
                    case BorderDiagonalStyles.Both:
                                        cb.DiagonalDown = true;
                        cb.DiagonalUp = true;
                        break;
                    case BorderDiagonalStyles.Down:
                                        cb.DiagonalDown = true;
                        cb.DiagonalUp = false;
                        break;
                    case BorderDiagonalStyles.Up:
                                        cb.DiagonalDown = false;
                        cb.DiagonalUp = true;
                        break;
                    case BorderDiagonalStyles.None:
                                        cb.DiagonalDown = false;
                        cb.DiagonalUp = false;
                        break;
                }
                rec.borderIndex = (ushort)m_OwnerWorkbook.Borders.AddItem( cb );
			}
		}

		private void CompactForOpenXml( ushort [] iaPatchIndex )
		{
			int cAllXFRecs = m_list.Count;
			// A new list replaces m_flatList here instead of clearing the old one.
			m_flatList = new List<XFRecord8>();
			if ( cAllXFRecs == 0 )
                return;

            // Record 0 always keeps index 0.
            m_flatList.Add(m_list[0]);
            iaPatchIndex[0] = 0;


            // Each record is matched against the kept ones in order with CompareForOpenXml and
            // takes the first match, otherwise it is appended. For example, records A, B, A2 where
            // A2 matches A give patch indexes 0, 1, 0 and a kept list of A, B. No count limit
            // applies, and the search is quadratic in the number of records.
            for (int i = 1; i < cAllXFRecs; i++)
			{
				XFRecord8 pCurXFRec = m_list[i];
				int count = m_flatList.Count;
				bool has = false;
				for ( int j = 0; j < count; j++)
				{
					XFRecord8 pLeftCandidPos = m_flatList[j];
					if( pCurXFRec.CompareForOpenXml( pLeftCandidPos ) )
					{
						iaPatchIndex[i] = (ushort)j;
						has = true;
						break;
					}
				}
				if( !has )
				{
					iaPatchIndex[i] = (ushort)count;
					m_flatList.Add( pCurXFRec );
				}

			}
		}

		/// <summary>
		/// Measures how different two palette colors are: 0 when both indexes resolve to the same
		/// COLORREF, otherwise the product over red, green and blue of the larger-to-smaller ratio
		/// of (channel + 1).
		/// </summary>
		private uint CompColors( ushort idxLcolor, ushort idxRcolor )
		{
			COLORREF lcolor = this.OwnerWorkbook.GetColor( idxLcolor );
			COLORREF rcolor = this.OwnerWorkbook.GetColor( idxRcolor );

			if ( rcolor == lcolor )
				return 0;

			// Adding 1 to each channel keeps a zero channel from causing a division by zero.
			float lpr = 1, lpg = 1, lpb = 1;
			lpr += ColorStuff.GetRValue( lcolor );
			lpg += ColorStuff.GetGValue( lcolor );
			lpb += ColorStuff.GetBValue( lcolor );

			float rpr = 1, rpg = 1, rpb = 1;
			rpr += ColorStuff.GetRValue( rcolor );
			rpg += ColorStuff.GetGValue( rcolor );
			rpb += ColorStuff.GetBValue( rcolor );

			float mx = 1;
            // Each ratio is brought to at least 1 by taking its reciprocal when it is below 1. Red
            // 255 against 127 with green and blue equal gives 256/128 = 2; black against white
            // gives 256 × 256 × 256 = 16,777,216.
            mx *= (lpr /= rpr) > 1 ? lpr : (1 / lpr);
            mx *=(lpg /= rpg) > 1 ? lpg : (1 / lpg);
            mx *= (lpb /= rpb) > 1 ? lpb : (1 / lpb);
			// The cast truncates, so a small difference such as channels 2 and 1 (3/2 = 1.5)
			// scores 1.
			return (uint)mx;
		}
	}
	

}
