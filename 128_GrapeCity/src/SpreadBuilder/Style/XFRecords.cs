using System;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.SpreadBuilder.Style
{
	#region XFRecords class		

	/// <summary>
	/// container of all the XF records in a book
	/// </summary>
	internal class XFRecords
	{
		/// <summary>
		/// Index of the first default XF record, which AddDefaults fills as the root style record.
		/// </summary>
		private const uint FXINDEX_NORMAL = 0;

		private Workbook m_OwnerWorkbook;

		/// <summary>
		/// Upper bound on XF records written in the legacy format; records beyond it are mapped
		/// onto the nearest kept record.
		/// </summary>
		private const int MAXIMUM_ALLOWED_XFRECS_IN_BIFF = 800;

		private List<XFRecord8> m_list;
		internal List<XFRecord8> UniqueXfs
		{
			get
			{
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

		private List<XFRecord8> m_flatList;

		/// <summary>
		/// Default constructor 
		/// </summary>
		/// <param name="ownerBook">owner workbook</param>
		internal XFRecords(Workbook ownerBook)
		{
			m_list = new List<XFRecord8>(30);
			m_flatList = new List<XFRecord8>(30);
			m_OwnerWorkbook = ownerBook;
		}

		/// <summary>
		/// method to add entries corresponding to all excel defaults
		/// called in derived class to initialize the default Xf records
		/// </summary>
		internal void AddDefaults()
		{
			XFRecord8 aXf = new XFRecord8();

			FillDefault(aXf);
			aXf.fontIndex = 0;
			aXf.formatIndex = 0;
			aXf.bLocked = true;
			aXf.style = true;
			aXf.xfParent = 4095;
			aXf.vAlignment = XFRecord8_vAlignments.Bottom;
			aXf.hAlignment = XFRecord8_hAlignments.General;
			aXf.fillForeColor = 0;
			aXf.fillBackColor = 0;
			aXf.reserved = true;
			aXf.reservedx = true;
			// Clones are added because aXf is changed again after each call; adding aXf itself
			// would let later edits alter records already stored.
			AddRec(aXf.Clone());

			aXf.fontIndex = 1;
			aXf.fAtrNum = true;
			aXf.fAtrFnt = false;
			aXf.fAtrAlign = true;
			aXf.fAtrBorder = true;
			aXf.fAtrPattern = true;
			aXf.fAtrLockedHidden = true;
			AddRec(aXf.Clone());
			AddRec(aXf.Clone());

			aXf.fontIndex = 2;
			AddRec(aXf.Clone());
			AddRec(aXf.Clone());

			aXf.fontIndex = 0;
			AddRec(aXf.Clone());
			AddRec(aXf.Clone());
			AddRec(aXf.Clone());
			AddRec(aXf.Clone());
			AddRec(aXf.Clone());
			AddRec(aXf.Clone());
			AddRec(aXf.Clone());
			AddRec(aXf.Clone());
			AddRec(aXf.Clone());
			AddRec(aXf.Clone());

			// The first record with style false, a cell record whose parent is index 0, added
			// after the 15 style records above.
			aXf = new XFRecord8();
			aXf.style = false;
			aXf.formatIndex = 0;
			aXf.xfParent = 0;
			aXf.bLocked = true;
			aXf.vAlignment = XFRecord8_vAlignments.Bottom;
			aXf.fillForeColor = 0;
			aXf.fillBackColor = 0;
			aXf.reserved = true;
			aXf.reservedx = true;
			AddRec(aXf);


			XFRecord8 aCurXf = null;

			// The built-in style number formats differ when the current culture is Japanese, so
			// the style records added below follow the culture at build time.
			ushort[] formtidx = System.Globalization.CultureInfo.CurrentCulture.LCID == SpreadUtility.JAPANESE_LCID ? SpreadUtility.DEFAULT_BUILTINSTYLES_FORMATINDEXES_JP : SpreadUtility.DEFAULT_BUILTINSTYLES_FORMATINDEXES;
			for (int i = 0; i < formtidx.Length; i++)
			{
				ushort x = formtidx[i];
				if (aCurXf == null)
				{
					aCurXf = new XFRecord8();
					aCurXf.style = true;
					aCurXf.xfParent = 4095;
					aCurXf.bLocked = true;
					aCurXf.vAlignment = XFRecord8_vAlignments.Bottom;
					aCurXf.fillForeColor = 0;
					aCurXf.fillBackColor = 0;
					aCurXf.reserved = true;
					aCurXf.reservedx = true;
					aCurXf.fontIndex = 1;
					aCurXf.off12TwoBytes = 63488;
				}
				else
				{
					// Each later style record is a clone of the previous one with only the format
					// index changed, so all of them share the settings made on the first.
					aCurXf = aCurXf.Clone();
				}
				aCurXf.formatIndex = x;

				AddRec(aCurXf);
			}
		}

		/// <summary>
		/// appends the <see cref="XFRecord8"/> to the container and returns its index;
		/// the dictionary keeps the index of the first equal item
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		internal ushort AddRec(XFRecord8 item)
		{
			// Every call appends, so an equal record can sit at several list indexes while the
			// shared dictionary keeps only the first index.
			int iDictIndex;
			ushort usNewIndex;
			m_list.Add(item);
			usNewIndex = (ushort)(m_list.Count - 1);
			if (!m_OwnerWorkbook.r_dictionary.TryGetValue(item, out iDictIndex))
			{
				m_OwnerWorkbook.r_dictionary.Add(item, usNewIndex);
			}
			return usNewIndex;

		}

		/// <summary>
		/// searches the repository for the item
		/// index position is returned if the item is found else -1 is returned
		/// </summary>
		/// <param name="item">item to find within the repository</param>
		/// <returns></returns>
		internal int SearchXFRecord(XFRecord8 item)
		{
			int iDictIndex;
			//item is compared based on GetHashCode
			if (m_OwnerWorkbook.r_dictionary.TryGetValue(item, out iDictIndex))
			{
				return iDictIndex;
			}
			return -1;
		}

		/// <summary>
		/// method to obtain an item from the repository based on provided index
		/// thows exceptions if the index is out of range
		/// </summary>
		/// <param name="index">index of the record to retrieve</param>
		/// <returns></returns>
		internal XFRecord8 GetRec(int index)
		{
			return m_list[index];
		}

		private void FillDefault(XFRecord8 item)
		{
			if (item == null)
				item = new XFRecord8();
			item.fontIndex = 0;
			item.formatIndex = 0;
			item.style = true;
			item.xfParent = 4095;
			item.bLocked = true;
			item.vAlignment = XFRecord8_vAlignments.Bottom;
			item.reserved = true;
			item.reservedx = true;
		}

		internal void ClearRecords()
		{
			if (m_list != null) m_list.Clear();
			if (m_flatList != null) m_flatList.Clear();
		}

		/// <summary>
		/// How many records have we got
		/// </summary>
		/// <value>number of xfs in the repository</value>
		internal int Count
		{
			get
			{
				return m_list.Count;
			}
		}

		/// <summary>
		/// method to set the inheritance flags for the record
		/// </summary>
		/// <param name="rec"></param>
		internal void FixInheritanceFlags(XFRecord8 rec)
		{
			XFRecord8 parent = null;
			// A parent of 4095 marks a style record with no parent, so the flags are worked out
			// against record 0.
			if (rec.xfParent == 4095)
				parent = GetRec(0);
			else
				parent = GetRec(rec.xfParent);

			if (rec.formatIndex.Equals(parent.formatIndex) == true)
				rec.fAtrNum = false;//xf note format
			else
				rec.fAtrNum = true;

			if (rec.fontIndex.Equals(parent.fontIndex))
				rec.fAtrFnt = false;//xf note font
			else
				rec.fAtrFnt = true;

			//cells alignment
			if (rec.hAlignment.Equals(parent.hAlignment) && rec.bWrap.Equals(parent.bWrap))
				rec.fAtrAlign = false;//xf note alignment
			else
				rec.fAtrAlign = true;

			// The border flag is always set, whatever the parent's borders are.
			rec.fAtrBorder = true;//xf note border

			if (rec.fillForeColor.Equals(parent.fillForeColor) &&
				rec.fillBackColor.Equals(parent.fillBackColor) &&
				rec.reserved.Equals(parent.reserved) &&
				rec.fillPattern.Equals(parent.fillPattern))
				rec.fAtrPattern = false;//xf note pattern
			else
				rec.fAtrPattern = true;

			if (rec.bLocked.Equals(parent.bLocked) &&
				rec.bHidden.Equals(parent.bHidden))
				rec.fAtrLockedHidden = false;//xf note locked and hidden
			else
				rec.fAtrLockedHidden = true;
		}

		//recalculating the inheritance flags
		internal ushort MapXFRecord(XFRecord8 rec)
		{
			// The record is cloned so the caller's record keeps its parent and flags when this
			// copy is reset.
			XFRecord8 resi = rec.Clone();

			//correcting the inheritance flags
			XFRecord8 cleanRecord = resi;
			//correcting the parent index
			cleanRecord.xfParent = (ushort)0;
			// When the pattern is not marked as set, the fill fields are reset so records that
			// differ only in unused fill values find the same entry.
			if (cleanRecord.fAtrPattern.Equals(false))
			{
				cleanRecord.fillForeColor = 0;
				cleanRecord.fillBackColor = 0;
				cleanRecord.reserved = true;
			}

			cleanRecord.fsxButton = false;
			cleanRecord.reservedx = false;
			FixInheritanceFlags(cleanRecord);

			int xf = SearchXFRecord(cleanRecord);
			if (xf == -1) //new style xf record
				return AddRec(cleanRecord);
			return (ushort)xf;
		}

		/// <summary>
		/// Returns a distance between two records; bigger means less alike and 0 means no field
		/// compared differs. Format and style differences weigh most, then parent, then font.
		/// </summary>
		private uint CompareXFRecord8(XFRecord8 one, XFRecord8 two)
		{
			uint weight = 0;

			if (!one.fontIndex.Equals(two.fontIndex)) weight = 25000000;//font is the most important
			if (!one.formatIndex.Equals(two.formatIndex)) weight += 100000000;
			if (!one.bLocked.Equals(two.bLocked)) weight += 100000;
			if (!one.bHidden.Equals(two.bHidden)) weight += 100000;
			if (!one.style.Equals(two.style)) weight += 100000000;
			if (!one.xfParent.Equals(two.xfParent)) weight += 33333333;//index ot the parent xf
			if (!one.hAlignment.Equals(two.hAlignment)) weight += 10000;
			if (!one.bWrap.Equals(two.bWrap)) weight += 10000;
			if (!one.vAlignment.Equals(two.vAlignment)) weight += 10000;
			// Rotation adds 100 per unit of difference, for example 45 against 90 adds 4500.
			if (!one.textRotation.Equals(two.textRotation))
				weight += (uint)(Math.Abs(one.textRotation - two.textRotation) * 100);

			if (!one.fAtrAlign.Equals(two.fAtrAlign)) weight += 10000;
			//inheritance
			if (!one.fAtrFnt.Equals(two.fAtrFnt)) weight += 10000;
			//inheritance
			if (!one.fAtrNum.Equals(two.fAtrNum)) weight += 10000;
			//inheritance
			if (!one.fAtrBorder.Equals(two.fAtrBorder)) weight += 10000;
			//inheritance
			if (!one.fAtrPattern.Equals(two.fAtrPattern)) weight += 10000;
			//inheritance
			if (!one.fAtrLockedHidden.Equals(two.fAtrLockedHidden)) weight += 10000;
			//inheritance
			if (!one.leftblStyle.Equals(two.leftblStyle)) weight += 100000;
			if (!one.rightblStyle.Equals(two.rightblStyle)) weight += 100000;
			if (!one.topblStyle.Equals(two.topblStyle)) weight += 100000;
			if (!one.bottomblStyle.Equals(two.bottomblStyle)) weight += 100000;

			weight += CompColors(one.leftBorderColor, two.leftBorderColor);
			weight += CompColors(one.rightBorderColor, two.rightBorderColor);
			weight += CompColors(one.topBorderColor, two.topBorderColor);
			weight += CompColors(one.bottomBorderColor, two.bottomBorderColor);

			// Fill colors are only compared when both records agree on the reserved flag;
			// otherwise a fixed 1000 is added.
			if (!one.reserved.Equals(two.reserved)) weight += 1000;
			else
			{
				weight += 3 * CompColors(one.fillForeColor, two.fillForeColor);
				weight += 2 * CompColors(one.fillBackColor, two.fillBackColor);
			}

			if (!one.fillPattern.Equals(two.fillPattern)) weight += 100000;
			if (!one.fsxButton.Equals(two.fsxButton)) weight += 55;
			if ((!one.reservedx.Equals(two.reservedx))) weight += 10;

			return weight;
		}

		internal void CompactAndPatch(ushort[] iaPatchIndex, FileFormat version)
		{
			switch (version)
			{
				case FileFormat.OpenXml:
					CommitFillsAndBordersForOpenXml();
					CompactForOpenXml(iaPatchIndex);

					break;
				default: CompactAndPatchForBiff(iaPatchIndex); break;
			}

		}
		private void CompactAndPatchForBiff(ushort[] iaPatchIndex)
		{
			// The flat list is rebuilt from scratch on each call.
			if (m_flatList != null) m_flatList.Clear();
			else throw new NullReferenceException();

			//compacting the xf records
			int iCountXfRecords = m_list.Count;//iaCount contains the number of xf records used

			int ixf, iarrPatchIndex;
			ixf = 0;
			iarrPatchIndex = 0;
			// Usage counts per XF index, gathered from column infos, built-in styles, rows and
			// cells; an unused record is dropped from the output.
			int[] iaCount = new int[iCountXfRecords];

			List<BiffColInfo> cinfs;
			cinfs = new List<BiffColInfo>();
			foreach (DDSheet sheet in OwnerWorkbook.Sheets)
				sheet.ColInfos.Compact(cinfs);

			foreach (BiffColInfo cinf in cinfs)
				iaCount[cinf.xfIndex]++;

			cinfs.Clear();
			cinfs = null;

			foreach (BiffStyle style in OwnerWorkbook.GetBuiltInStyles())
			{
				int ixfStyle = style.indexXF & 0xFFF;//is a cell xf Index or a cell style xf index
				iaCount[ixfStyle]++;
			}

			foreach (DDSheet sheet in OwnerWorkbook.Sheets)
			{
				foreach (BiffRow row in sheet.BiffRows)
				{
					iaCount[row.m_xfIndex]++;
					foreach (Cells.CellBase cell in row.BiffCells)
						iaCount[cell.XFIndex]++;
				}
			}

			// The first 16 records are always kept at their own indexes, used or not.
			iCountXfRecords = m_list.Count;
			//insert first 16 XFRecords
			for (ixf = 0; ixf < 16; ixf++)
			{
				iaPatchIndex[ixf] = (ushort)ixf;
				m_flatList.Add(m_list[ixf]);
			}

			//insert others xf based on the xf count 
			int iPosFlatList = 16;
			for (ixf = 16; ixf < iCountXfRecords; ixf++)
			{
				if (iaCount[ixf] != 0)
				{
					iaPatchIndex[ixf] = (ushort)iPosFlatList;
					iPosFlatList++;
					m_flatList.Add(m_list[ixf]);
					if (MAXIMUM_ALLOWED_XFRECS_IN_BIFF == iPosFlatList)
						break;
				}
			}

			//now find the nearest XF for those which were skipped
			int iIndex = 0;
			// The loop starts one past the record at which the limit was reached; records before
			// it that were not used stay out of the flat list.
			for (ixf++; ixf < iCountXfRecords; ixf++)
			{
				if (iaCount[ixf] != 0)
				{
					XFRecord8 orgxf = m_list[ixf];
					uint iWeight = uint.MaxValue;
					// Every one of the 800 kept records is searched, so this loop only works when
					// the flat list actually holds 800 entries.
					for (iarrPatchIndex = 0; iarrPatchIndex < MAXIMUM_ALLOWED_XFRECS_IN_BIFF; iarrPatchIndex++)
					{
						XFRecord8 nxf = m_flatList[iarrPatchIndex];
						uint iw = CompareXFRecord8(orgxf, nxf);
						if (iw < iWeight)
						{
							iIndex = iarrPatchIndex;
							iWeight = iw;
						}
					}

					// A skipped record is patched to the kept record with the lowest
					// CompareXFRecord8 weight.
					iaPatchIndex[ixf] = (ushort)iIndex;
				}

			}
		}

		/// <summary>
		/// Fills are registered only for records whose pattern flag is set; every record gets a
		/// border entry.
		/// </summary>
		private void CommitFillsAndBordersForOpenXml()
		{
			foreach (XFRecord8 xf in m_list)
			{
				if (xf.fAtrPattern)
				{
					PatternFill pf = new PatternFill();
					pf.BackColor = xf.fillBackColor;
					pf.ForeColor = xf.fillForeColor;
					pf.PatternType = (PatternType)xf.fillPattern;
					xf.fillIndex = (ushort)OwnerWorkbook.Fills.AddItem(pf);
				}

				CellBorder cb = new CellBorder();
				cb.Bottom.Style = xf.bottomblStyle;
				cb.Bottom.Color = xf.bottomBorderColor;
				cb.Left.Color = xf.leftBorderColor;
				cb.Left.Style = xf.leftblStyle;
				cb.Top.Color = xf.topBorderColor;
				cb.Top.Style = xf.topblStyle;
				cb.Right.Color = xf.rightBorderColor;
				cb.Right.Style = xf.rightblStyle;
				cb.Diagonal.Color = xf.icvDiag;
				cb.Diagonal.Style = (BorderLineStyle)xf.dgDiag;

				switch ((BorderDiagonalStyles)xf.grbitDiag)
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

				xf.borderIndex = (ushort)OwnerWorkbook.Borders.AddItem(cb);
			}
		}

		private void CompactForOpenXml(ushort[] iaPatchIndex)
		{
			int iarrCount = m_list.Count;
			m_flatList = new List<XFRecord8>();
			if (iarrCount == 0) return;

			//insert the first xf record as is
			m_flatList.Add(m_list[0]);
			// iaPatchIndex must be at least as long as the record list; entry i gets the flat
			// index of record i.
			ushort[] curPatchIndex = iaPatchIndex;
			curPatchIndex[0] = 0;
			for (int i = 1; i < iarrCount; i++)
			{
				XFRecord8 itm = m_list[i];

				//find same xf index
				int z = m_flatList.Count;
				bool found = false;
				// Linear search, so the cost grows with the square of the record count.
				for (int k = 0; k < z; k++)
				{
					var t = m_flatList[k];
					if (itm.CompareForOpenXml(t))
					{
						found = true;
						iaPatchIndex[i] = (ushort)k;
						break;
					}
				}

				//insert xf as new one when not found
				if (!found)
				{
					iaPatchIndex[i] = (ushort)z;
					m_flatList.Add(itm);
				}
			}
		}

		/// <summary>
		/// Color distance as the product of per-channel ratios, each at least 1; one is added to
		/// every channel so a 0 channel never divides by zero. Example: red 255 against 0 gives
		/// 256, green and blue equal give 1, so the weight is 256.
		/// </summary>
		private uint CompColors(ushort idxLcolor, ushort idxRcolor)
		{
			COLORREF LColor = OwnerWorkbook.GetColor(idxLcolor);
			COLORREF RColor = OwnerWorkbook.GetColor(idxRcolor);
			if (RColor != LColor)
			{
				float dR, dG, dB;
				dR = 1 + ColorStuff.GetRValue(LColor);
				dG = 1 + ColorStuff.GetGValue(LColor);
				dB = 1 + ColorStuff.GetBValue(LColor);

				dR = dR / (1 + ColorStuff.GetRValue(RColor));
				dG = dG / (1 + ColorStuff.GetGValue(RColor));
				dB = dB / (1 + ColorStuff.GetBValue(RColor));

				float weight = 1;
				if (dR > 1) weight *= dR; else weight = weight / dR;
				if (dG > 1) weight *= dG; else weight = weight / dG;
				if (dB > 1) weight *= dB; else weight = weight / dB;

				return (uint)weight;
			}
			return 0;
		}
	}
	#endregion
}
