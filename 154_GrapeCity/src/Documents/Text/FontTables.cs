/*
 * Holds the parsed OpenType tables of one Font and writes new sfnt or WOFF font files from them.
 * Tables load on demand: a caller passes tags to the Font while holding a lock on it, and each
 * loaded table lands in its own field. IsLoaded and UnloadTables read and clear those fields
 * through SetTable. Each writer asks the Font for a tag list chosen from FontSubsetFlags and
 * widens the glyph set with AddRequiredGlyphs. WriteSubsetTables or WriteCollection then writes
 * the table bodies after space kept for the directory, and fills in the header, the sorted
 * directory and the checksums last. Query methods such as MapChar, GetGlyphWidth and GetGlyphName
 * read loaded tables, so the matching table must be loaded first.
 */
using System;
using System.Collections.Generic;
using OT = GrapeCity.Documents.OpenType;
using System.Text;
using GrapeCity.Documents.Imaging.SixLabors.Compression.Zlib;

namespace GrapeCity.Documents.Text
{
	public class FontTables
	{
		/// <summary>
		/// Every load goes through this Font, and it is also the lock object. Table loading for one
		/// font instance is therefore serialized across threads that share it.
		/// </summary>
		readonly Font _font;
		/// <summary>
		/// Set and read only from outside this class; no method here touches it.
		/// </summary>
		string[] _names;
		/// <summary>
		/// Each field holds one loaded table, or null when the tag was never loaded, was unloaded,
		/// or is absent from the font. CBLC, EBLC and loca have no field of their own and are
		/// tracked through the CBDT, EBDT and glyph fields.
		/// </summary>
		OT.BaseTable _baseData;
		OT.OpenTypeLayoutTable _cbdtData;
		CffTable _cffData;
		OT.CffFont _cff2Data;
		OT.ColrTable _colrData;
		OT.FontTable _cpalData;
		OT.OpenTypeLayoutTable _ebdtData;
		OT.FontTable _ebscData;
		OT.GdefTable _gdefData;
		OT.PositioningTable _gposData;
		OT.LayoutTable _gsubData;
		OT.LayoutScriptList _jstfData;
		OT.LinearThresholdTable _ltshData;
		OT.MergeTable _mergData;
		OT.Os2Table _os2Data;
		OT.SvgTable _svgData;
		OT.VdmxTable _vdmxData;
		OT.VerticalOriginTable _vorgData;
		OT.CmapTable _cmapData;
		OT.CvtTable _cvtData;
		OT.FontTable _fpgmData;
		OT.GaspTable _gaspData;
		OT.GlyfTable _glyfData;
		OT.HdmxTable _hdmxData;
		OT.HeadTable _headData;
		OT.HorizontalHeaderTable _hheaData;
		OT.HorizontalMetricsTable _hmtxData;
		OT.CmapTable2 _kernData;
		OT.MaxProfileTable _maxpData;
		OT.NameTable2 _nameData;
		OT.PostTable _postData;
		OT.FontTable _prepData;
		OT.SbixTable _sbixData;
		OT.VerticalHeaderTable _vheaData;
		OT.VerticalMetricsTable _vmtxData;
		/// <summary>
		/// These fields hold the forms loaded under the extra tags CpalDraw, GlyfDraw, EblcPpem and
		/// the *Subs tags. The writers request the *Subs tags alongside the plain table tags; the
		/// drawing forms serve the palette and glyph queries further down.
		/// </summary>
		OT.CpalTable _cpalDrawData;
		OT.GlyphLoader _glyfDrawData;
		OT.CoverageTable _eblcPpemData;
		OT.FontTable _kernSubsData;
		OT.FontTable _baseSubsData;
		OT.FontTable _gdefSubsData;
		OT.FontTable _gposSubsData;

		/// <summary>
		/// Starts with every table field null; nothing is read until LoadTables or one of the write
		/// methods asks the Font.
		/// </summary>
		internal FontTables(Font font)
		{
			_font = font;
		}

		internal string[] Names
		{
			get { return _names; }
			set { _names = value; }
		}

		public Font Font { get { return _font; } }

		/// <summary>
		/// Null or empty input returns at once without taking the lock. Otherwise the whole tag
		/// array is handed to the Font's loader together with this object, so the loaded tables end
		/// up in this instance.
		/// </summary>
		public unsafe void LoadTables(params TableTag[] tags)
		{
			if (tags == null || tags.Length == 0)
				return;
			lock (_font)
			{
				_font.LoadTables(this, null, tags);
			}
		}

		/// <summary>
		/// Returns true when at least one tag was loaded and went through SetTable with null. Tags
		/// that were not loaded are skipped, and null or empty input returns false.
		/// </summary>
		public bool UnloadTables(params TableTag[] tags)
		{
			bool unloaded = false;
			if (tags == null || tags.Length == 0)
				return unloaded;
			for (int i = 0; i < tags.Length; i++)
			{
				var tag = tags[i];
				if (IsLoaded(tag))
				{
					SetTable(tag, null);
					unloaded = true;
				}
			}
			return unloaded;
		}

		/// <summary>
		/// CBLC and EBLC report the CBDT and EBDT fields, and loca reports either glyph form,
		/// because those tags share storage. Unknown and unlisted tags give false.
		/// </summary>
		public bool IsLoaded(TableTag tag)
		{
			switch (tag)
			{
				case TableTag.Unknown:
					return false;
				case TableTag.BASE:
					return BaseData != null;
				case TableTag.CBDT:
					return CbdtData != null;
				case TableTag.CBLC:
					return CbdtData != null;
				case TableTag.CFF:
					return CffData != null;
				case TableTag.CFF2:
					return Cff2Data != null;
				case TableTag.COLR:
					return ColrData != null;
				case TableTag.CPAL:
					return CpalData != null;
				case TableTag.EBDT:
					return EbdtData != null;
				case TableTag.EBLC:
					return EbdtData != null;
				case TableTag.EBSC:
					return EbscData != null;
				case TableTag.GDEF:
					return GdefData != null;
				case TableTag.GPOS:
					return GposData != null;
				case TableTag.GSUB:
					return GsubData != null;
				case TableTag.JSTF:
					return JstfData != null;
				case TableTag.LTSH:
					return LtshData != null;
				case TableTag.MERG:
					return MergData != null;
				case TableTag.OS2:
					return Os2Data != null;
				case TableTag.SVG:
					return SvgData != null;
				case TableTag.VDMX:
					return VdmxData != null;
				case TableTag.VORG:
					return VorgData != null;
				case TableTag.cmap:
					return CmapData != null;
				case TableTag.cvt:
					return CvtData != null;
				case TableTag.fpgm:
					return FpgmData != null;
				case TableTag.gasp:
					return GaspData != null;
				case TableTag.glyf:
					return GlyfData != null;
				case TableTag.hdmx:
					return HdmxData != null;
				case TableTag.head:
					return HeadData != null;
				case TableTag.hhea:
					return HheaData != null;
				case TableTag.hmtx:
					return HmtxData != null;
				case TableTag.kern:
					return KernData != null;
				case TableTag.loca:
					return GlyfData != null || GlyfDrawData != null;
				case TableTag.maxp:
					return MaxpData != null;
				case TableTag.name:
					return NameData != null;
				case TableTag.post:
					return PostData != null;
				case TableTag.prep:
					return PrepData != null;
				case TableTag.sbix:
					return SbixData != null;
				case TableTag.vhea:
					return VheaData != null;
				case TableTag.vmtx:
					return VmtxData != null;
				case TableTag.CpalDraw:
					return CpalDrawData != null;
				case TableTag.GlyfDraw:
					return GlyfDrawData != null;
				case TableTag.EblcPpem:
					return EblcPpemData != null;
				case TableTag.KernSubs:
					return KernSubsData != null;
				case TableTag.BaseSubs:
					return BaseSubsData != null;
				case TableTag.GdefSubs:
					return GdefSubsData != null;
				case TableTag.GposSubs:
					return GposSubsData != null;
			}
			return false;
		}

		/// <summary>
		/// An explicit cast stores obj in the field for the tag. Null clears the field, and an
		/// object of the wrong type throws InvalidCastException. The CBLC, EBLC and loca cases
		/// store nothing, and unlisted tags are ignored.
		/// </summary>
		internal void SetTable(TableTag tag, OT.TableBase obj)
		{
			switch (tag)
			{
				case TableTag.BASE:
					BaseData = (OT.BaseTable)obj;
					break;
				case TableTag.CBDT:
					CbdtData = (OT.OpenTypeLayoutTable)obj;
					break;
				case TableTag.CFF:
					CffData = (CffTable)obj;
					break;
				case TableTag.CFF2:
					Cff2Data = (OT.CffFont)obj;
					break;
				case TableTag.COLR:
					ColrData = (OT.ColrTable)obj;
					break;
				case TableTag.CPAL:
					CpalData = (OT.FontTable)obj;
					break;
				case TableTag.EBDT:
					EbdtData = (OT.OpenTypeLayoutTable)obj;
					break;
				case TableTag.EBSC:
					EbscData = (OT.FontTable)obj;
					break;
				case TableTag.GDEF:
					GdefData = (OT.GdefTable)obj;
					break;
				case TableTag.GPOS:
					GposData = (OT.PositioningTable)obj;
					break;
				case TableTag.GSUB:
					GsubData = (OT.LayoutTable)obj;
					break;
				case TableTag.JSTF:
					JstfData = (OT.LayoutScriptList)obj;
					break;
				case TableTag.LTSH:
					LtshData = (OT.LinearThresholdTable)obj;
					break;
				case TableTag.MERG:
					MergData = (OT.MergeTable)obj;
					break;
				case TableTag.OS2:
					Os2Data = (OT.Os2Table)obj;
					break;
				case TableTag.SVG:
					SvgData = (OT.SvgTable)obj;
					break;
				case TableTag.VDMX:
					VdmxData = (OT.VdmxTable)obj;
					break;
				case TableTag.VORG:
					VorgData = (OT.VerticalOriginTable)obj;
					break;
				case TableTag.cmap:
					CmapData = (OT.CmapTable)obj;
					break;
				case TableTag.cvt:
					CvtData = (OT.CvtTable)obj;
					break;
				case TableTag.fpgm:
					FpgmData = (OT.FontTable)obj;
					break;
				case TableTag.gasp:
					GaspData = (OT.GaspTable)obj;
					break;
				case TableTag.glyf:
					GlyfData = (OT.GlyfTable)obj;
					break;
				case TableTag.hdmx:
					HdmxData = (OT.HdmxTable)obj;
					break;
				case TableTag.head:
					HeadData = (OT.HeadTable)obj;
					break;
				case TableTag.hhea:
					HheaData = (OT.HorizontalHeaderTable)obj;
					break;
				case TableTag.hmtx:
					HmtxData = (OT.HorizontalMetricsTable)obj;
					break;
				case TableTag.kern:
					KernData = (OT.CmapTable2)obj;
					break;
				case TableTag.maxp:
					MaxpData = (OT.MaxProfileTable)obj;
					break;
				case TableTag.name:
					NameData = (OT.NameTable2)obj;
					break;
				case TableTag.post:
					PostData = (OT.PostTable)obj;
					break;
				case TableTag.prep:
					PrepData = (OT.FontTable)obj;
					break;
				case TableTag.sbix:
					SbixData = (OT.SbixTable)obj;
					break;
				case TableTag.vhea:
					VheaData = (OT.VerticalHeaderTable)obj;
					break;
				case TableTag.vmtx:
					VmtxData = (OT.VerticalMetricsTable)obj;
					break;
				case TableTag.CpalDraw:
					CpalDrawData = (OT.CpalTable)obj;
					break;
				case TableTag.GlyfDraw:
					GlyfDrawData = (OT.GlyphLoader)obj;
					break;
				case TableTag.EblcPpem:
					EblcPpemData = (OT.CoverageTable)obj;
					break;
				case TableTag.KernSubs:
					KernSubsData = (OT.FontTable)obj;
					break;
				case TableTag.BaseSubs:
					BaseSubsData = (OT.FontTable)obj;
					break;
				case TableTag.GdefSubs:
					GdefSubsData = (OT.FontTable)obj;
					break;
				case TableTag.GposSubs:
					GposSubsData = (OT.FontTable)obj;
					break;
				case TableTag.CBLC:
					break;
				case TableTag.EBLC:
					break;
				case TableTag.loca:
					break;
			}
		}

		internal OT.BaseTable BaseData { get { return _baseData; } set { _baseData = value; } }

		internal OT.OpenTypeLayoutTable CbdtData { get { return _cbdtData; } set { _cbdtData = value; } }

		internal CffTable CffData
		{
			get { return _cffData; }
			set { _cffData = value; }
		}

		internal OT.CffFont Cff2Data { get { return _cff2Data; } set { _cff2Data = value; } }

		internal OT.ColrTable ColrData
		{
			get { return _colrData; }
			set { _colrData = value; }
		}

		internal OT.FontTable CpalData { get { return _cpalData; } set { _cpalData = value; } }

		internal OT.OpenTypeLayoutTable EbdtData { get { return _ebdtData; } set { _ebdtData = value; } }

		internal OT.FontTable EbscData { get { return _ebscData; } set { _ebscData = value; } }

		internal OT.GdefTable GdefData { get { return _gdefData; } set { _gdefData = value; } }

		internal OT.PositioningTable GposData { get { return _gposData; } set { _gposData = value; } }

		internal OT.LayoutTable GsubData { get { return _gsubData; } set { _gsubData = value; } }

		internal OT.LayoutScriptList JstfData { get { return _jstfData; } set { _jstfData = value; } }

		internal OT.LinearThresholdTable LtshData { get { return _ltshData; } set { _ltshData = value; } }

		internal OT.MergeTable MergData { get { return _mergData; } set { _mergData = value; } }

		internal OT.Os2Table Os2Data { get { return _os2Data; } set { _os2Data = value; } }

		internal OT.SvgTable SvgData { get { return _svgData; } set { _svgData = value; } }

		internal OT.VdmxTable VdmxData { get { return _vdmxData; } set { _vdmxData = value; } }

		internal OT.VerticalOriginTable VorgData { get { return _vorgData; } set { _vorgData = value; } }

		internal OT.CmapTable CmapData { get { return _cmapData; } set { _cmapData = value; } }

		internal OT.CvtTable CvtData { get { return _cvtData; } set { _cvtData = value; } }

		internal OT.FontTable FpgmData { get { return _fpgmData; } set { _fpgmData = value; } }

		internal OT.GaspTable GaspData { get { return _gaspData; } set { _gaspData = value; } }

		internal OT.GlyfTable GlyfData { get { return _glyfData; } set { _glyfData = value; } }

		/// <summary>The glyph outlines (the name some callers use for GlyfData).</summary>
		internal OT.GlyfTable bp => GlyfData;

		internal OT.HdmxTable HdmxData { get { return _hdmxData; } set { _hdmxData = value; } }

		internal OT.HeadTable HeadData { get { return _headData; } set { _headData = value; } }

		internal OT.HorizontalHeaderTable HheaData { get { return _hheaData; } set { _hheaData = value; } }

		internal OT.HorizontalMetricsTable HmtxData { get { return _hmtxData; } set { _hmtxData = value; } }

		internal OT.CmapTable2 KernData { get { return _kernData; } set { _kernData = value; } }

		internal OT.MaxProfileTable MaxpData { get { return _maxpData; } set { _maxpData = value; } }

		internal OT.NameTable2 NameData { get { return _nameData; } set { _nameData = value; } }

		internal OT.PostTable PostData { get { return _postData; } set { _postData = value; } }

		internal OT.FontTable PrepData { get { return _prepData; } set { _prepData = value; } }

		internal OT.SbixTable SbixData { get { return _sbixData; } set { _sbixData = value; } }

		internal OT.VerticalHeaderTable VheaData { get { return _vheaData; } set { _vheaData = value; } }

		internal OT.VerticalMetricsTable VmtxData { get { return _vmtxData; } set { _vmtxData = value; } }

		internal OT.CpalTable CpalDrawData { get { return _cpalDrawData; } set { _cpalDrawData = value; } }

		/// <summary>
		/// Read as a fallback by IsLoaded for loca and by GetGlyphVertOriginY when the glyf table
		/// itself is not loaded.
		/// </summary>
		internal OT.GlyphLoader GlyfDrawData { get { return _glyfDrawData; } set { _glyfDrawData = value; } }

		internal OT.CoverageTable EblcPpemData { get { return _eblcPpemData; } set { _eblcPpemData = value; } }

		internal OT.FontTable KernSubsData { get { return _kernSubsData; } set { _kernSubsData = value; } }

		internal OT.FontTable BaseSubsData { get { return _baseSubsData; } set { _baseSubsData = value; } }

		internal OT.FontTable GdefSubsData { get { return _gdefSubsData; } set { _gdefSubsData = value; } }

		internal OT.FontTable GposSubsData { get { return _gposSubsData; } set { _gposSubsData = value; } }

		/// <summary>
		/// Merges this font with the first numVerticalFonts entries of fonts into one sfnt. This
		/// font supplies most tables, and each other font contributes only glyph-level tables. The
		/// merged writers receive all FontTables at once. fonts must hold at least numVerticalFonts
		/// entries, and head, hhea and maxp must load, since they are written without null checks.
		/// </summary>
		internal unsafe void WriteCollection(FontWriter fw, List<Font> fonts, int numVerticalFonts, FontSubsetFlags options)
		{
			var font = _font;
			// gtl is loaded from each additional font; ctl is loaded only from this font. The
			// option flags below extend both lists in step.
			var gtl = new List<TableTag>() { TableTag.glyf, TableTag.CPAL, TableTag.COLR, TableTag.hmtx, TableTag.vmtx };
			var ctl = new List<TableTag>() { TableTag.head, TableTag.maxp, TableTag.hhea, TableTag.OS2, TableTag.hmtx,
			TableTag.post, TableTag.vhea, TableTag.vmtx, TableTag.fpgm, TableTag.prep, TableTag.cvt, TableTag.glyf, TableTag.gasp,
			TableTag.MERG, TableTag.CPAL, TableTag.COLR};

			if ((options & FontSubsetFlags.CmapName) != 0)
			{
				gtl.Add(TableTag.cmap);
				ctl.Add(TableTag.cmap);
				ctl.Add(TableTag.name);
			}
			if ((options & FontSubsetFlags.Kerning) != 0)
			{
				ctl.Add(TableTag.KernSubs);
			}
			if ((options & FontSubsetFlags.BitmapGlyphs) != 0)
			{
				gtl.Add(TableTag.EBDT);
				gtl.Add(TableTag.EBSC);
				gtl.Add(TableTag.CBDT);
				gtl.Add(TableTag.sbix);
				ctl.Add(TableTag.EBDT);
				ctl.Add(TableTag.EBSC);
				ctl.Add(TableTag.CBDT);
				ctl.Add(TableTag.sbix);
			}
			if ((options & FontSubsetFlags.AdvancedPositioning) != 0)
			{
				ctl.Add(TableTag.GdefSubs);
				ctl.Add(TableTag.GposSubs);
				ctl.Add(TableTag.BaseSubs);
			}
			if ((options & FontSubsetFlags.DeviceMetrics) != 0)
			{
				ctl.Add(TableTag.hdmx);
				ctl.Add(TableTag.VDMX);
				ctl.Add(TableTag.LTSH);
			}
			if ((options & FontSubsetFlags.Svg) != 0)
			{
				gtl.Add(TableTag.SVG);
				ctl.Add(TableTag.SVG);
			}

			// tables[0] is always this object, and the other fonts follow in the order of fonts.
			// The merged writers see glyph data from every entry.
			var tables = new List<FontTables>(numVerticalFonts + 1);
			lock (font)
			{
				font.LoadTables(this, null, ctl.ToArray());
			}
			tables.Add(this);

			var gtags = gtl.ToArray();

			// The metric counts take the maximum over all fonts, so hhea and vhea declare enough
			// long metrics for the merged hmtx and vmtx. For example, counts of 300 and 512 give
			// 512.
			int maxHMetrics = font.HorizontalMetricCount;
			int maxVMetrics = font.VerticalMetricCount;

			// For CPAL and EBSC, the last font that has the table wins, so later fonts replace
			// earlier ones. cpal is taken only from a font that has both COLR and CPAL. The has*
			// flags become true if any font has that table.
			OT.FontTable ebsc = EbscData;
			OT.FontTable cpal = null;
			if (ColrData != null && CpalData != null)
				cpal = CpalData;
			var hasEbdt = EbdtData != null;
			var hasCbdt = CbdtData != null;
			var hasSbix = SbixData != null;
			var hasSvg = SvgData != null;

			for (int i = 0; i < numVerticalFonts; i++)
			{
				var fn = fonts[i];
				maxHMetrics = Math.Max(maxHMetrics, fn.HorizontalMetricCount);
				maxVMetrics = Math.Max(maxVMetrics, fn.VerticalMetricCount);
				var ft = new FontTables(fn);

				lock (fn)
				{
					fn.LoadTables(ft, null, gtags);
				}

				if (ft.ColrData != null && ft.CpalData != null)
					cpal = ft.CpalData;
				if (ft.EbdtData != null)
					hasEbdt = true;
				if (ft.EbscData != null)
					ebsc = ft.EbscData;
				if (ft.CbdtData != null)
					hasCbdt = true;
				if (ft.SbixData != null)
					hasSbix = true;
				if (ft.SvgData != null)
					hasSvg = true;

				tables.Add(ft);
			}

			// The base of 4 covers head, hhea, maxp and hmtx, which are always written. The pairs
			// count twice: glyf with loca, EBDT with EBLC, CBDT with CBLC, and COLR with CPAL.
			// This count must match the records added to l, because the directory loop reads l[0]
			// to l[numTables - 1].
			int numTables = 4;
			if (NameData != null) numTables++;
			if (CmapData != null) numTables++;
			if (Os2Data != null) numTables++;
			if (PostData != null) numTables++;

			if (cpal != null) numTables += 2;
			if (MergData != null) numTables++;
			if (VheaData != null) numTables++;
			if (VmtxData != null) numTables++;

			if (KernSubsData != null) numTables++;
			if (BaseSubsData != null) numTables++;
			if (GdefSubsData != null) numTables++;
			if (GposSubsData != null) numTables++;

			if (HdmxData != null) numTables++;
			if (VdmxData != null) numTables++;
			if (LtshData != null) numTables++;
			if (FpgmData != null) numTables++;
			if (PrepData != null) numTables++;
			if (CvtData != null) numTables++;
			if (GaspData != null) numTables++;
			if (GlyfData != null) numTables += 2;
			if (hasEbdt) numTables += 2;
			if (ebsc != null) numTables++;
			if (hasCbdt) numTables += 2;
			if (hasSbix) numTables++;
			if (hasSvg) numTables++;

			// Table bodies start after the 12-byte offset table plus 16 bytes per directory
			// record. For example, 20 tables put the first body at 332.
			fw.Position = numTables * 16 + 12;
			var l = new List<OT.TableRecord>(numTables);

			// Each writer appends its bytes at the current position and adds a TableRecord with
			// offset and length to l. The bodies therefore follow this call order, while the
			// directory is sorted later.
			HeadData.Write(fw, l);
			HheaData.Write(fw, l, maxHMetrics);
			MaxpData.Write(fw, l);
			Os2Data?.WriteTo(fw, l);
			NameData?.WriteTo(fw, l);
			OT.HorizontalMetricsTable.WriteMerged(fw, l, tables, font.NumGlyphs, maxHMetrics);
			if (CmapData != null)
				CmapData.Write(fw, l, tables);
			PostData?.WriteTo(fw, l);
			if (cpal != null)
			{
				OT.ColrTable.MergeColrTables(fw, l, tables);
				cpal.WriteTo(fw, l);
			}
			MergData?.WriteTo(fw, l);
			VheaData?.Write(fw, l, maxVMetrics);
			if (VmtxData != null)
				OT.VerticalMetricsTable.WriteMerged(fw, l, tables, font.NumGlyphs, maxVMetrics);
			KernSubsData?.WriteTo(fw, l);
			BaseSubsData?.WriteTo(fw, l);
			GdefSubsData?.WriteTo(fw, l);
			GposSubsData?.WriteTo(fw, l);
			// longLoca starts from the source font. GlyfTable.WriteMerged can change it through
			// ref, and the head table is patched to match when the directory is written.
			var longLoca = font.UsesLongLocaOffsets;
			HdmxData?.WriteTable(fw, l, font.NumGlyphs);
			VdmxData?.Write(fw, l);
			LtshData?.Write(fw, l);
			FpgmData?.WriteTo(fw, l);
			PrepData?.WriteTo(fw, l);
			CvtData?.WriteTable(fw, l);
			GaspData?.Write(fw, l);
			if (GlyfData != null)
				OT.GlyfTable.WriteMerged(fw, l, tables, ref longLoca, font.NumGlyphs);
			if (hasEbdt)
			{
				OT.OpenTypeLayoutTable.WriteLookups(fw, l, tables, false);
			}
			ebsc?.WriteTo(fw, l);
			if (hasCbdt)
			{
				OT.OpenTypeLayoutTable.WriteLookups(fw, l, tables, true);
			}
			if (hasSbix)
				OT.SbixTable.MergeStrikes(fw, l, tables, font.NumGlyphs);
			if (hasSvg)
				OT.SvgTable.WriteMerged(fw, l, tables);

			// The header is written last at offset 0, once numTables is final: first the sfnt
			// version, 'OTTO' for PostScript outlines and 0x00010000 otherwise, then the table
			// count.
			fw.Position = 0;
			if (font.PostScript)
				fw.WriteUInt32(0x4F54544F);     // 'OTTO'
			else
				fw.WriteUInt32(0x00010000);
			fw.WriteInt16(numTables);

			// entrySelector is looked up by table count. From it, searchRange = 2^entrySelector ×
			// 16 and rangeShift = numTables × 16 − searchRange. For example, entrySelector 3 with
			// 10 tables gives 128 and 32.
			var entrySelector = OT.UnicodeData.CodePointClassTable[numTables];
			var searchRange = (1 << entrySelector) * 16;
			var rangeShift = numTables * 16 - searchRange;
			fw.WriteInt16(searchRange);     // searchRange
			fw.WriteInt16(entrySelector);     // entrySelector
			fw.WriteInt16(rangeShift);     // rangeShift

			var headOffset = 0;
			// Sorting uses TableRecord's own ordering. Records are written straight after the
			// 12-byte header, because the position stands at 12 after the header writes.
			l.Sort();
			for (int i = 0; i < numTables; i++)
			{
				var rec = l[i];
				// Offset 50 inside head is the indexToLocFormat word. It is rewritten only when
				// the glyph writer chose a different loca width than head declares, and the saved
				// position is restored so the directory continues in place.
				if (rec.Tag == TableTag.head)
				{
					headOffset = rec.Offset;
					if (HeadData.IsLongLocFormat != longLoca)
					{
						var pos = fw.Position;
						fw.Position = headOffset + 50;
						fw.WriteWord(longLoca ? 1 : 0);
						fw.Position = pos;
					}
				}

				fw.WriteUInt32(OT.OpenTypeTags.GetTableTag(rec.Tag));
				// The checksum covers each table's written body, which is complete by now because
				// all bodies were written earlier.
				fw.WriteUInt32(fw.ComputeChecksum(rec.Offset, rec.Length));     // checksum
				fw.WriteInt32(rec.Offset);
				fw.WriteInt32(rec.Length);
			}

			// Offset 8 inside head is checkSumAdjustment. It gets 0xB1B0AFBA minus the checksum of
			// the whole file, taken after the directory exists, as the sfnt format defines.
			fw.Position = headOffset + 8;
			fw.WriteUInt32(0xB1B0AFBA - fw.ComputeChecksum(0, fw.Length));
		}

		/// <summary>
		/// Writes a subset holding the glyphs in gids plus the glyphs they need. The caller's set
		/// is widened in place. A null gids skips AddRequiredGlyphs and is passed through
		/// unchanged. cmap and name load only with the CmapName flag, and the Woff flag selects
		/// WOFF output instead of a bare sfnt.
		/// </summary>
		internal unsafe void WriteGlyphSubset(FontWriter fw, HashSet<ushort> gids, FontSubsetFlags options)
		{
			var font = _font;
			var ctl = new List<TableTag>() { TableTag.head, TableTag.maxp, TableTag.hhea, TableTag.OS2, TableTag.hmtx,
			TableTag.post, TableTag.vhea, TableTag.vmtx, TableTag.CFF, TableTag.CFF2, TableTag.VORG,
			TableTag.fpgm, TableTag.prep, TableTag.cvt, TableTag.glyf, TableTag.gasp,
			TableTag.MERG, TableTag.CPAL, TableTag.COLR};

			if ((options & FontSubsetFlags.CmapName) != 0)
			{
				ctl.Add(TableTag.cmap);
				ctl.Add(TableTag.name);
			}
			if ((options & FontSubsetFlags.Kerning) != 0)
			{
				ctl.Add(TableTag.KernSubs);
			}
			if ((options & FontSubsetFlags.BitmapGlyphs) != 0)
			{
				ctl.Add(TableTag.EBDT);
				ctl.Add(TableTag.EBSC);
				ctl.Add(TableTag.CBDT);
				ctl.Add(TableTag.sbix);
			}
			if ((options & FontSubsetFlags.AdvancedPositioning) != 0)
			{
				ctl.Add(TableTag.GdefSubs);
				ctl.Add(TableTag.GposSubs);
				ctl.Add(TableTag.BaseSubs);
			}
			if ((options & FontSubsetFlags.DeviceMetrics) != 0)
			{
				ctl.Add(TableTag.hdmx);
				ctl.Add(TableTag.VDMX);
				ctl.Add(TableTag.LTSH);
			}
			if ((options & FontSubsetFlags.Svg) != 0)
			{
				ctl.Add(TableTag.SVG);
			}

			lock (font)
			{
				font.LoadTables(this, null, ctl.ToArray());
			}

			// RENREVO 0, COLR layers and composite or bitmap references are added before writing, so
			// the kept glyphs can still render.
			if (gids != null)
			{
				AddRequiredGlyphs(gids);
			}

			WriteSubsetTables(fw, gids, null, (options & FontSubsetFlags.Woff) != 0);
		}

		/// <summary>
		/// Maps code points to glyphs through cmap, widens that glyph set, and writes a subset
		/// whose cmap keeps only the given code points. Nothing is written when cmap, OS/2 or name
		/// fails to load. A null uniCodes gives a null glyph set and no code-point restriction.
		/// </summary>
		internal unsafe void WriteUnicodeSubset(FontWriter fw, HashSet<int> uniCodes, FontSubsetFlags options)
		{
			var font = _font;
			var ctl = new List<TableTag>() { TableTag.head, TableTag.maxp, TableTag.hhea, TableTag.name, TableTag.OS2, TableTag.cmap,
			TableTag.hmtx, TableTag.post, TableTag.vhea, TableTag.vmtx, TableTag.CFF, TableTag.CFF2, TableTag.VORG,
			TableTag.fpgm, TableTag.prep, TableTag.cvt, TableTag.glyf, TableTag.gasp, TableTag.MERG, TableTag.CPAL, TableTag.COLR};

			if ((options & FontSubsetFlags.Kerning) != 0)
			{
				ctl.Add(TableTag.KernSubs);
			}
			if ((options & FontSubsetFlags.BitmapGlyphs) != 0)
			{
				ctl.Add(TableTag.EBDT);
				ctl.Add(TableTag.EBSC);
				ctl.Add(TableTag.CBDT);
				ctl.Add(TableTag.sbix);
			}
			if ((options & FontSubsetFlags.AdvancedPositioning) != 0)
			{
				ctl.Add(TableTag.GdefSubs);
				ctl.Add(TableTag.GposSubs);
				ctl.Add(TableTag.BaseSubs);
			}
			if ((options & FontSubsetFlags.DeviceMetrics) != 0)
			{
				ctl.Add(TableTag.hdmx);
				ctl.Add(TableTag.VDMX);
				ctl.Add(TableTag.LTSH);
			}
			if ((options & FontSubsetFlags.Svg) != 0)
			{
				ctl.Add(TableTag.SVG);
			}

			lock (font)
			{
				font.LoadTables(this, null, ctl.ToArray());
			}

			if (CmapData == null || Os2Data == null || NameData == null)
				return;

			HashSet<ushort> gids = null;
			if (uniCodes != null)
			{
				// 0xffff is added to the caller's own set before mapping, so it is mapped to a
				// glyph and also kept in the written cmap.
				uniCodes.Add(0xffff);
				gids = new HashSet<ushort>();
				foreach (var cp in uniCodes)
				{
					gids.Add(CmapData.GetGlyphIndex(cp));
				}

				AddRequiredGlyphs(gids);
			}

			WriteSubsetTables(fw, gids, uniCodes, (options & FontSubsetFlags.Woff) != 0);
		}

		/// <summary>
		/// Keeps the union of gids and the glyphs mapped from uniCodes. Both sets must be non-null
		/// because they are used directly, and both are changed in place. uniCodes is not passed
		/// on, so cmap is cut down by glyph set rather than by code point. Nothing is written when
		/// cmap, OS/2 or name is missing.
		/// </summary>
		internal unsafe void WriteMixedSubset(FontWriter fw, HashSet<ushort> gids, HashSet<int> uniCodes, FontSubsetFlags options)
		{
			var font = _font;
			var ctl = new List<TableTag>() { TableTag.head, TableTag.maxp, TableTag.hhea, TableTag.name, TableTag.OS2, TableTag.cmap,
			TableTag.hmtx, TableTag.post, TableTag.vhea, TableTag.vmtx, TableTag.CFF, TableTag.CFF2, TableTag.VORG, TableTag.fpgm, TableTag.prep, TableTag.cvt, TableTag.glyf, TableTag.gasp, TableTag.MERG, TableTag.CPAL, TableTag.COLR};

			if ((options & FontSubsetFlags.Kerning) != 0)
			{
				ctl.Add(TableTag.KernSubs);
			}
			if ((options & FontSubsetFlags.BitmapGlyphs) != 0)
			{
				ctl.Add(TableTag.EBDT);
				ctl.Add(TableTag.EBSC);
				ctl.Add(TableTag.CBDT);
				ctl.Add(TableTag.sbix);
			}
			if ((options & FontSubsetFlags.AdvancedPositioning) != 0)
			{
				ctl.Add(TableTag.GdefSubs);
				ctl.Add(TableTag.GposSubs);
				ctl.Add(TableTag.BaseSubs);
			}
			if ((options & FontSubsetFlags.DeviceMetrics) != 0)
			{
				ctl.Add(TableTag.hdmx);
				ctl.Add(TableTag.VDMX);
				ctl.Add(TableTag.LTSH);
			}
			if ((options & FontSubsetFlags.Svg) != 0)
			{
				ctl.Add(TableTag.SVG);
			}

			lock (font)
			{
				font.LoadTables(this, null, ctl.ToArray());
			}

			if (CmapData == null || Os2Data == null || NameData == null)
				return;

			uniCodes.Add(0xffff);
			foreach (var cp in uniCodes)
			{
				gids.Add(CmapData.GetGlyphIndex(cp));
			}

			AddRequiredGlyphs(gids);
			WriteSubsetTables(fw, gids, null, (options & FontSubsetFlags.Woff) != 0);
		}

		/// <summary>
		/// Shared back end of the three subset writers. It counts the tables, writes the bodies
		/// with glyph filtering, then emits either an sfnt header and directory or a WOFF wrapper.
		/// PostScript fonts write VORG, CFF and CFF2, and skip the TrueType-only tables; other
		/// fonts do the reverse.
		/// </summary>
		void WriteSubsetTables(FontWriter fw, HashSet<ushort> gids, HashSet<int> uniCodes, bool woff)
		{
			var font = _font;

			// The base of 4 covers head, hhea, maxp and hmtx, which are written unconditionally
			// below. Paired tables count 2 each, as in WriteCollection.
			int numTables = 4;
			if (NameData != null) numTables++;
			if (CmapData != null) numTables++;
			if (Os2Data != null) numTables++;
			if (PostData != null) numTables++;

			if (ColrData != null && CpalData != null)
				numTables += 2;

			if (MergData != null) numTables++;
			if (VheaData != null) numTables++;
			if (VmtxData != null) numTables++;

			if (KernSubsData != null) numTables++;
			if (BaseSubsData != null) numTables++;
			if (GdefSubsData != null) numTables++;
			if (GposSubsData != null) numTables++;

			if (font.PostScript)
			{
				if (VorgData != null) numTables++;
				if (CffData != null) numTables++;
				if (Cff2Data != null) numTables++;
			}
			else
			{
				if (HdmxData != null) numTables++;
				if (VdmxData != null) numTables++;
				if (LtshData != null) numTables++;
				if (FpgmData != null) numTables++;
				if (PrepData != null) numTables++;
				if (CvtData != null) numTables++;
				if (GaspData != null) numTables++;
				if (GlyfData != null) numTables += 2;
			}

			if (EbdtData != null)
				numTables += 2;
			if (EbscData != null)
				numTables += 1;
			if (CbdtData != null)
				numTables += 2;
			if (SbixData != null)
				numTables += 1;
			if (SvgData != null)
				numTables++;

			// Space for the directory is reserved from this first estimate. Later decrements
			// shrink only the count written into the header and the number of records read, while
			// the bodies stay where they were placed.
			fw.Position = numTables * 16 + 12;
			var l = new List<OT.TableRecord>(numTables);

			HeadData.Write(fw, l);
			HheaData.Write(fw, l, -1);
			MaxpData.Write(fw, l);
			Os2Data?.WriteTo(fw, l);
			NameData?.WriteTo(fw, l);
			HmtxData.Write(fw, l, font.NumGlyphs, font.HorizontalMetricCount);

			// With code points, cmap is cut to exactly those code points; otherwise it is cut to
			// the glyph set.
			if (uniCodes != null)
				CmapData?.WriteCodePointSubset(fw, l, uniCodes);
			else
				CmapData?.WriteGlyphSubset(fw, l, gids);
			PostData?.WriteTo(fw, l);

			// When the COLR subset writer returns false, CPAL is not written and both reserved
			// records are taken off the count.
			if (ColrData != null && CpalData != null)
			{
				if (ColrData.WriteSubset(fw, l, gids))
				{
					CpalData.WriteTo(fw, l);
				}
				else
				{
					numTables -= 2;
				}
			}

			MergData?.WriteTo(fw, l);
			VheaData?.Write(fw, l, -1);
			VmtxData?.Write(fw, l, font.NumGlyphs, font.VerticalMetricCount);
			KernSubsData?.WriteTo(fw, l);
			BaseSubsData?.WriteTo(fw, l);
			GdefSubsData?.WriteTo(fw, l);
			GposSubsData?.WriteTo(fw, l);

			var longLoca = font.UsesLongLocaOffsets;
			if (font.PostScript)
			{
				VorgData?.Write(fw, l, gids);
				CffData?.Write(fw, l, gids);
				Cff2Data?.Write(fw, l, gids);
			}
			else
			{
				HdmxData?.WriteTable(fw, l, font.NumGlyphs);
				VdmxData?.Write(fw, l);
				LtshData?.Write(fw, l);
				FpgmData?.WriteTo(fw, l);
				PrepData?.WriteTo(fw, l);
				CvtData?.WriteTable(fw, l);
				GaspData?.Write(fw, l);
				GlyfData?.WriteSubset(fw, l, gids, ref longLoca);
			}

			// A false result from EBDT or CBDT removes their pair of records, and SVG removes one,
			// keeping numTables equal to the records in l.
			if (EbdtData != null && !EbdtData.WriteSubset(fw, l, gids))
			{
				numTables -= 2;
			}

			EbscData?.WriteTo(fw, l);
			if (CbdtData != null && !CbdtData.WriteSubset(fw, l, gids))
			{
				numTables -= 2;
			}
			SbixData?.WriteStrikes(fw, l, gids, font.NumGlyphs);
			if (SvgData != null && !SvgData.WriteSubset(fw, l, gids))
				numTables--;

			// In WOFF mode no sfnt header or directory goes into fw; only the bodies and the
			// record list are used below.
			if (!woff)
			{
				fw.Position = 0;
				if (font.PostScript)
					fw.WriteUInt32(0x4F54544F);     // 'OTTO'
				else
					fw.WriteUInt32(0x00010000);
				fw.WriteInt16(numTables);

				var entrySelector = OT.UnicodeData.CodePointClassTable[numTables];
				var searchRange = (1 << entrySelector) * 16;
				var rangeShift = numTables * 16 - searchRange;
				fw.WriteInt16(searchRange);		// searchRange
				fw.WriteInt16(entrySelector);		// entrySelector
				fw.WriteInt16(rangeShift);		// rangeShift
			}

			var headOffset = 0;
			l.Sort();
			for (int i = 0; i < numTables; i++)
			{
				var t = l[i];
				if (t.Tag == TableTag.head)
				{
					headOffset = t.Offset;
					if (HeadData.IsLongLocFormat != longLoca)
					{
						var pos = fw.Position;
						fw.Position = headOffset + 50;
						fw.WriteWord(longLoca ? 1 : 0);
						fw.Position = pos;
					}
				}

				// The checksum of the uncompressed body is needed in both modes: it goes into the
				// sfnt directory here, and the WOFF directory below reads t.Checksum.
				t.Checksum = fw.ComputeChecksum(t.Offset, t.Length);
				if (!woff)
				{
					fw.WriteUInt32(OT.OpenTypeTags.GetTableTag(t.Tag));
					fw.WriteUInt32(t.Checksum);     // checksum
					fw.WriteInt32(t.Offset);
					fw.WriteInt32(t.Length);
				}
			}

			// sfntSize is the uncompressed sfnt length and becomes the WOFF totalSfntSize. In WOFF
			// mode head's checkSumAdjustment is not rewritten here.
			var sfntSize = fw.Length;
			if (!woff)
			{
				fw.Position = headOffset + 8;
				fw.WriteUInt32(0xB1B0AFBA - fw.ComputeChecksum(0, sfntSize));
			}
			else
			{
				// f2 is built on fw's allocated chunks. Its first body goes after the 44-byte WOFF
				// header and 20 bytes per directory entry; for example, 12 tables start at 284.
				var f2 = new FontWriter(fw.AllocatedChunks) { Position = numTables * 20 + 44 };

				using (var ms = new System.IO.MemoryStream())
				{
					for (int i = 0; i < numTables; i++)
					{
						var t = l[i];
						var length = t.Length;
						var ba = fw.ReadBytes(t.Offset, length);
						// Each table body is compressed into ms through OT.AdlerDeflateStream. The
						// using block closes the stream before ms.Length is read.
						using (var zs = new OT.AdlerDeflateStream(ms, System.IO.Compression.CompressionLevel.Optimal))
						{
							zs.Write(ba, 0, length);
						}

						// If compression does not shrink the table, the raw bytes are kept and the
						// stored length equals the original. For example, a 1000-byte table
						// compressing to 1010 stays raw with 1000, while one compressing to 400
						// stores 400.
						if (ms.Length >= length)
						{
							t.Reserved = length;
						}
						else
						{
							ba = ms.ToArray();
							t.Reserved = ba.Length;
						}
						// Clearing ms lets one buffer serve every table without mixing outputs.
						ms.SetLength(0);
						t.Offset = f2.Position;
						f2.WriteBytes(ba);
						// Each table starts on a 4-byte boundary, so padding follows each body.
						f2.PadToFourBytes();
					}
				}

				// The WOFF header is filled in last, once every body is placed and the total
				// length is known.
				f2.Position = 0;
				f2.WriteUInt32(0x774F4646);        // 'wOFF'
				if (font.PostScript)
					f2.WriteUInt32(0x4F54544F);    // 'OTTO'
				else
					f2.WriteUInt32(0x00010000);
				// f2.Length already includes all padded bodies, so it is the full WOFF file
				// length.
				f2.WriteInt32(f2.Length);

				f2.WriteInt16(numTables);   // numTables
				f2.WriteInt16(0);           // reserved
				f2.WriteInt32(sfntSize);    // totalSfntSize
				// Written as one 32-bit value: majorVersion 1 and minorVersion 0.
				f2.WriteUInt32(0x00010000);
				f2.WriteUInt32(0);           // metaOffset
				f2.WriteUInt32(0);           // metaLength
				f2.WriteUInt32(0);           // metaOrigLength
				f2.WriteUInt32(0);           // privOffset
				f2.WriteUInt32(0);           // privLength

				// Each entry is tag, offset, compressed length, original length and original
				// checksum, in the sorted record order.
				for (int i = 0; i < numTables; i++)
				{
					var t = l[i];
					f2.WriteUInt32(OT.OpenTypeTags.GetTableTag(t.Tag));
					f2.WriteInt32(t.Offset);
					f2.WriteInt32(t.Reserved);
					f2.WriteInt32(t.Length);
					f2.WriteUInt32(t.Checksum);
				}

				// fw takes over f2's state, so the caller's writer ends up holding the WOFF result
				// rather than the bare sfnt.
				fw.CopyStateFrom(f2);
			}
		}

		/// <summary>
		/// Adds glyphs that other kept glyphs depend on: RENREVO 0 always, glyph 1 and COLR layer
		/// glyphs when COLR exists, bitmap and sbix references, and glyf composite components.
		/// Composites are collected last, so components of glyphs added by the earlier steps are
		/// also kept.
		/// </summary>
		void AddRequiredGlyphs(HashSet<ushort> gids)
		{
			// RENREVO 0 is always included in the subset
			gids.Add(0);
			if (ColrData != null)
			{
				gids.Add(1);
				ColrData.AddLayerGlyphs(gids);
			}

			if (EbdtData != null)
				EbdtData.ExpandClosure(gids);
			if (CbdtData != null)
				CbdtData.ExpandClosure(gids);
			if (SbixData != null)
				SbixData.CollectReferencedGlyphs(gids);
			if (GlyfData != null)
				GlyfData.CollectDependencies(gids);
		}

		/// <summary>
		/// Subsets only the CFF table into fw, with no sfnt wrapper. Nothing is written when the
		/// font has no CFF. A non-null gids gains glyph 0 in place, and null is passed through
		/// unchanged.
		/// </summary>
		internal unsafe void WriteCffGlyphSubset(FontWriter fw, HashSet<ushort> gids)
		{
			var font = _font;

			lock (font)
			{
				// RENREVO subsetter is ONLY applied to CFF table, other tables should be handled elsewhere
				font.LoadTables(this, null, new TableTag[] { TableTag.CFF });
			}

			if (CffData == null)
				return;

			if (gids != null)
			{
				// There is a special meaning to RENREVO 0 which we should always subset
				// (RENREVO 0 should be shown as a box glyph)
				gids.Add(0);
			}

			CffData.WriteSubset(fw, gids);
		}

		/// <summary>
		/// Maps code points through cmap and writes only the CFF subset. Unlike WriteUnicodeSubset,
		/// it adds no 0xffff and does not call AddRequiredGlyphs; only glyph 0 joins the mapped
		/// set. Nothing is written when cmap or CFF is missing.
		/// </summary>
		internal unsafe void WriteCffUnicodeSubset(FontWriter fw, HashSet<int> uniCodes)
		{
			var font = _font;
			lock (font)
			{
				font.LoadTables(this, null, new TableTag[] { TableTag.cmap, TableTag.CFF });
			}

			if (CmapData == null || CffData == null)
				return;

			HashSet<ushort> gids = null;
			if (uniCodes != null)
			{
				gids = new HashSet<ushort>();
				foreach (int uc in uniCodes)
				{
					gids.Add(CmapData.GetGlyphIndex(uc));
				}
				// Kept for the same RENREVO 0 reason as in WriteCffGlyphSubset.
				gids.Add(0);
			}

			CffData.WriteSubset(fw, gids);
		}

		/// <summary>
		/// Same as WriteCffUnicodeSubset, but merges into the caller's gids. Both sets must be
		/// non-null, and gids is changed in place.
		/// </summary>
		internal unsafe void WriteCffMixedSubset(FontWriter fw, HashSet<ushort> gids, HashSet<int> uniCodes)
		{
			var font = _font;
			lock (font)
			{
				font.LoadTables(this, null, new TableTag[] { TableTag.cmap, TableTag.CFF });
			}

			if (CmapData == null || CffData == null)
				return;

			foreach (var uc in uniCodes)
			{
				gids.Add(CmapData.GetGlyphIndex(uc));
			}
			gids.Add(0);

			CffData.WriteSubset(fw, gids);
		}

		/// <summary>
		/// Needs cmap loaded; with CmapData null the call throws NullReferenceException.
		/// </summary>
		public ushort MapChar(int unicodeChar)
		{
			return CmapData.GetGlyphIndex(unicodeChar);
		}

		/// <summary>
		/// Delegates to the cmap table with both sets. cmap must already be loaded.
		/// </summary>
		public void TryMapChars(HashSet<int> unicodeChars, HashSet<int> mappedChars)
		{
			CmapData.AddMappedCodes(unicodeChars, mappedChars);
		}

		/// <summary>
		/// Returns a new set on each call, filled from the loaded cmap, so callers may change it
		/// freely.
		/// </summary>
		public HashSet<int> GetUnicodeChars()
		{
			var hs = new HashSet<int>();
			CmapData.CollectCodePoints(hs);
			return hs;
		}

		/// <summary>
		/// Returns the FeatureIndices of the first JSTF script record whose tag matches. It returns
		/// null when JSTF is not loaded or no record matches.
		/// </summary>
		public ushort[] GetExtenderGlyphs(ScriptTag scriptTag)
		{
			if (JstfData != null)
			{
				foreach (var srl in JstfData.ScriptRecords)
				{
					if (srl.Tag == scriptTag)
						return srl.FeatureIndices;
				}
			}
			return null;
		}

		/// <summary>
		/// Resolves the vertical origin Y in font units. PostScript fonts use VORG directly, or
		/// else the charstring top from CFF2 or CFF plus the vmtx top side bearing. Other fonts add
		/// the top side bearing to the glyph's yMax. For example, yMax 700 with bearing 80 gives
		/// 780. Every other case falls back to the typo ascender, and any exception is rethrown
		/// with the glyph index and font identity.
		/// </summary>
		public short GetGlyphVertOriginY(int glyphIndex)
		{
			try
			{
				if (_font.PostScript)
				{
					if (VorgData != null)
						return VorgData.GetOriginY(glyphIndex);
					if (VmtxData != null)
					{
						if (Cff2Data != null)
						{
							var cs2 = Cff2Data.CharStrings2[glyphIndex];
							cs2.GetCommands(Cff2Data);
							return (short)(cs2.Top + VmtxData.GetTopSideBearing(glyphIndex));
						}
						if (CffData != null)
						{
							var cs = CffData.CharStrings[glyphIndex];
							cs.GetCommands(CffData);
							return (short)(cs.YMax + VmtxData.GetTopSideBearing(glyphIndex));
						}
					}
				}
				else
				{
					if (VmtxData != null)
					{
						if (GlyfData != null)
						{
							var glyph = GlyfData.Glyphs[glyphIndex];
							// A null glyph entry falls through to the typo ascender fallback
							// instead of adding a bearing.
							if (glyph != null)
							{
								return (short)(glyph.YMax + VmtxData.GetTopSideBearing(glyphIndex));
							}
						}
						else if (GlyfDrawData != null)
						{
							var glyph = GlyfDrawData.Glyphs[glyphIndex];
							if (glyph != null)
							{
								return (short)(glyph.YMax + VmtxData.GetTopSideBearing(glyphIndex));
							}
						}
					}
				}

				return (short)_font.TypoAscenderValue;
			}
			catch (Exception ex)
			{
				throw new Exception($"GetGlyphVertOriginY failed: glyphIndex={glyphIndex}, font={_font.FullFontName}, path={_font.FontPath}", ex);
			}
		}

		/// <summary>
		/// Needs hmtx loaded; the advance comes straight from that table.
		/// </summary>
		public ushort GetGlyphWidth(int glyphIndex)
		{
			return HmtxData.GetAdvanceWidth(glyphIndex);
		}

		/// <summary>
		/// Without vmtx, every glyph gets the em size as its advance height, such as 1000 or 2048.
		/// </summary>
		public ushort GetGlyphHeight(int glyphIndex)
		{
			if (VmtxData == null)
				return (ushort)_font.UnitsPerEm;
			return VmtxData.GetAdvanceHeight(glyphIndex);
		}

		/// <summary>
		/// Returns ".notdef" both when no post table is loaded and when post yields null for the
		/// index.
		/// </summary>
		public string GetGlyphName(int glyphIndex)
		{
			return PostData?.GetGlyphName(glyphIndex) ?? ".notdef";
		}

		/// <summary>
		/// Without a post table this returns false with glyphIndex set to 0.
		/// </summary>
		public bool TryGetGlyphIndex(string glyphName, out ushort glyphIndex)
		{
			glyphIndex = 0;
			if (PostData == null)
				return false;
			return PostData.TryMapNameToGlyph(glyphName, out glyphIndex);
		}

		/// <summary>
		/// Labels are resolved from the name table at most once, on the first call made while name
		/// is loaded; before that they are returned unresolved. GetPalettes shares the same
		/// LabelsResolved flag.
		/// </summary>
		public string[] GetPaletteEntryLabels()
		{
			var cp2 = CpalDrawData;
			if (cp2 == null)
				return null;
			if (!cp2.LabelsResolved && NameData != null)
			{
				cp2.ResolveLabels(NameData);
			}
			return cp2.EntryLabels;
		}

		/// <summary>
		/// Returns null without the CpalDraw form. Otherwise it resolves labels the same way as
		/// GetPaletteEntryLabels before handing back the palettes.
		/// </summary>
		public CpalPalette[] GetPalettes()
		{
			var cp2 = CpalDrawData;
			if (cp2 == null)
				return null;
			if (NameData != null && !cp2.LabelsResolved)
			{
				cp2.ResolveLabels(NameData);
			}
			return cp2.Palettes;
		}

		/// <summary>
		/// Checks OS/2 Unicode range bits 0 to 122 in order and joins the block names of set bits
		/// with ", ". It returns an empty string when OS/2 is missing or no bit is set; bits 0 and
		/// 7 alone give "Basic Latin, Greek And Coptic". Several entries contain commas themselves,
		/// so the result cannot be split back into one entry per bit.
		/// </summary>
		public string GetUnicodeRanges()
		{
			var p = Os2Data;
			if (p == null)
				return string.Empty;

			var sb = new StringBuilder();

			if (p.HasUnicodeRange(0))
				Add("Basic Latin");
			if (p.HasUnicodeRange(1))
				Add("Latin-1 Supplement");
			if (p.HasUnicodeRange(2))
				Add("Latin Extended-A");
			if (p.HasUnicodeRange(3))
				Add("Latin Extended-B");
			if (p.HasUnicodeRange(4))
				Add("IPA Extensions, Phonetic Extensions, Phonetic Extensions Supplement");
			if (p.HasUnicodeRange(5))
				Add("Spacing Modifier Letters, Modifier Tone Letters");
			if (p.HasUnicodeRange(6))
				Add("Combining Diacritical Marks, Combining Diacritical Marks Supplement");
			if (p.HasUnicodeRange(7))
				Add("Greek And Coptic");
			if (p.HasUnicodeRange(8))
				Add("Coptic");
			if (p.HasUnicodeRange(9))
				Add("Cyrillic, Cyrillic Supplement, Cyrillic Extended-A, Cyrillic Extended-B");
			if (p.HasUnicodeRange(10))
				Add("Armenian");
			if (p.HasUnicodeRange(11))
				Add("Hebrew");
			if (p.HasUnicodeRange(12))
				Add("Vai");
			if (p.HasUnicodeRange(13))
				Add("Arabic, Arabic Supplement");
			if (p.HasUnicodeRange(14))
				Add("NKo");
			if (p.HasUnicodeRange(15))
				Add("Devanagari");
			if (p.HasUnicodeRange(16))
				Add("Bengali");
			if (p.HasUnicodeRange(17))
				Add("Gurmukhi");
			if (p.HasUnicodeRange(18))
				Add("Gujarati");
			if (p.HasUnicodeRange(19))
				Add("Oriya");
			if (p.HasUnicodeRange(20))
				Add("Tamil");
			if (p.HasUnicodeRange(21))
				Add("Telugu");
			if (p.HasUnicodeRange(22))
				Add("Kannada");
			if (p.HasUnicodeRange(23))
				Add("Malayalam");
			if (p.HasUnicodeRange(24))
				Add("Thai");
			if (p.HasUnicodeRange(25))
				Add("Lao");
			if (p.HasUnicodeRange(26))
				Add("Georgian, Georgian Supplement");
			if (p.HasUnicodeRange(27))
				Add("Balinese");
			if (p.HasUnicodeRange(28))
				Add("Hangul Jamo");
			if (p.HasUnicodeRange(29))
				Add("Latin Extended Additional, Latin Extended-C, Latin Extended-D");
			if (p.HasUnicodeRange(30))
				Add("Greek Extended");
			if (p.HasUnicodeRange(31))
				Add("General Punctuation, Supplemental Punctuation");
			if (p.HasUnicodeRange(32))
				Add("Superscripts And Subscripts");
			if (p.HasUnicodeRange(33))
				Add("Currency Symbols");
			if (p.HasUnicodeRange(34))
				Add("Combining Diacritical Marks For Symbols");
			if (p.HasUnicodeRange(35))
				Add("Letterlike Symbols");
			if (p.HasUnicodeRange(36))
				Add("Number Forms");
			if (p.HasUnicodeRange(37))
				Add("Arrows, Supplemental Arrows-A, Supplemental Arrows-B, Miscellaneous Symbols and Arrows");
			if (p.HasUnicodeRange(38))
				Add("Mathematical Operators, Supplemental Mathematical Operators, Miscellaneous Mathematical Symbols-A, Miscellaneous Mathematical Symbols-B");
			if (p.HasUnicodeRange(39))
				Add("Miscellaneous Technical");
			if (p.HasUnicodeRange(40))
				Add("Control Pictures");
			if (p.HasUnicodeRange(41))
				Add("Optical Character Recognition");
			if (p.HasUnicodeRange(42))
				Add("Enclosed Alphanumerics");
			if (p.HasUnicodeRange(43))
				Add("Box Drawing");
			if (p.HasUnicodeRange(44))
				Add("Block Elements");
			if (p.HasUnicodeRange(45))
				Add("Geometric Shapes");
			if (p.HasUnicodeRange(46))
				Add("Miscellaneous Symbols");
			if (p.HasUnicodeRange(47))
				Add("Dingbats");
			if (p.HasUnicodeRange(48))
				Add("CJK Symbols And Punctuation");
			if (p.HasUnicodeRange(49))
				Add("Hiragana");
			if (p.HasUnicodeRange(50))
				Add("Katakana, Katakana Phonetic Extensions");
			if (p.HasUnicodeRange(51))
				Add("Bopomofo, Bopomofo Extended");
			if (p.HasUnicodeRange(52))
				Add("Hangul Compatibility Jamo");
			if (p.HasUnicodeRange(53))
				Add("Phags-pa");
			if (p.HasUnicodeRange(54))
				Add("Enclosed CJK Letters And Months");
			if (p.HasUnicodeRange(55))
				Add("CJK Compatibility");
			if (p.HasUnicodeRange(56))
				Add("Hangul Syllables");
			if (p.HasUnicodeRange(57))
				Add("Non-Plane 0");
			if (p.HasUnicodeRange(58))
				Add("Phoenician");
			if (p.HasUnicodeRange(59))
				Add("CJK Unified Ideographs, CJK Radicals Supplement, Kangxi Radicals, Ideographic Description Characters, CJK Unified Ideographs Extension A, CJK Unified Ideographs Extension B, Kanbun");
			if (p.HasUnicodeRange(60))
				Add("Private Use Area (plane 0)");
			if (p.HasUnicodeRange(61))
				Add("CJK Strokes, CJK Compatibility Ideographs, CJK Compatibility Ideographs Supplement");
			if (p.HasUnicodeRange(62))
				Add("Alphabetic Presentation Forms");
			if (p.HasUnicodeRange(63))
				Add("Arabic Presentation Forms-A");
			if (p.HasUnicodeRange(64))
				Add("Combining Half Marks");
			if (p.HasUnicodeRange(65))
				Add("Vertical Forms, CJK Compatibility Forms");
			if (p.HasUnicodeRange(66))
				Add("Small Form Variants");
			if (p.HasUnicodeRange(67))
				Add("Arabic Presentation Forms-B");
			if (p.HasUnicodeRange(68))
				Add("Halfwidth And Fullwidth Forms");
			if (p.HasUnicodeRange(69))
				Add("Specials");
			if (p.HasUnicodeRange(70))
				Add("Tibetan");
			if (p.HasUnicodeRange(71))
				Add("Syriac");
			if (p.HasUnicodeRange(72))
				Add("Thaana");
			if (p.HasUnicodeRange(73))
				Add("Sinhala");
			if (p.HasUnicodeRange(74))
				Add("Myanmar");
			if (p.HasUnicodeRange(75))
				Add("Ethiopic, Ethiopic Supplement, Ethiopic Extended");
			if (p.HasUnicodeRange(76))
				Add("Cherokee");
			if (p.HasUnicodeRange(77))
				Add("Unified Canadian Aboriginal Syllabics");
			if (p.HasUnicodeRange(78))
				Add("Ogham");
			if (p.HasUnicodeRange(79))
				Add("Runic");
			if (p.HasUnicodeRange(80))
				Add("Khmer, Khmer Symbols");
			if (p.HasUnicodeRange(81))
				Add("Mongolian");
			if (p.HasUnicodeRange(82))
				Add("Braille Patterns");
			if (p.HasUnicodeRange(83))
				Add("Yi Syllables, Yi Radicals");
			if (p.HasUnicodeRange(84))
				Add("Tagalog, Hanunoo, Buhid, Tagbanwa");
			if (p.HasUnicodeRange(85))
				Add("Old Italic");
			if (p.HasUnicodeRange(86))
				Add("Gothic");
			if (p.HasUnicodeRange(87))
				Add("Deseret");
			if (p.HasUnicodeRange(88))
				Add("Byzantine Musical Symbols, Musical Symbols, Ancient Greek Musical Notation");
			if (p.HasUnicodeRange(89))
				Add("Mathematical Alphanumeric Symbols");
			if (p.HasUnicodeRange(90))
				Add("Private Use (plane 15), Private Use (plane 16)");
			if (p.HasUnicodeRange(91))
				Add("Variation Selectors, Variation Selectors Supplement");
			if (p.HasUnicodeRange(92))
				Add("Tags");
			if (p.HasUnicodeRange(93))
				Add("Limbu");
			if (p.HasUnicodeRange(94))
				Add("Tai Le");
			if (p.HasUnicodeRange(95))
				Add("New Tai Lue");
			if (p.HasUnicodeRange(96))
				Add("Buginese");
			if (p.HasUnicodeRange(97))
				Add("Glagolitic");
			if (p.HasUnicodeRange(98))
				Add("Tifinagh");
			if (p.HasUnicodeRange(99))
				Add("Yijing Hexagram Symbols");
			if (p.HasUnicodeRange(100))
				Add("Syloti Nagri");
			if (p.HasUnicodeRange(101))
				Add("Linear B Syllabary, Linear B Ideograms, Aegean Numbers");
			if (p.HasUnicodeRange(102))
				Add("Ancient Greek Numbers");
			if (p.HasUnicodeRange(103))
				Add("Ugaritic");
			if (p.HasUnicodeRange(104))
				Add("Old Persian");
			if (p.HasUnicodeRange(105))
				Add("Shavian");
			if (p.HasUnicodeRange(106))
				Add("Osmanya");
			if (p.HasUnicodeRange(107))
				Add("Cypriot Syllabary");
			if (p.HasUnicodeRange(108))
				Add("Kharoshthi");
			if (p.HasUnicodeRange(109))
				Add("Tai Xuan Jing Symbols");
			if (p.HasUnicodeRange(110))
				Add("Cuneiform, Cuneiform Numbers and Punctuation");
			if (p.HasUnicodeRange(111))
				Add("Counting Rod Numerals");
			if (p.HasUnicodeRange(112))
				Add("Sundanese");
			if (p.HasUnicodeRange(113))
				Add("Lepcha");
			if (p.HasUnicodeRange(114))
				Add("Ol Chiki");
			if (p.HasUnicodeRange(115))
				Add("Saurashtra");
			if (p.HasUnicodeRange(116))
				Add("Kayah Li");
			if (p.HasUnicodeRange(117))
				Add("Rejang");
			if (p.HasUnicodeRange(118))
				Add("Cham");
			if (p.HasUnicodeRange(119))
				Add("Ancient Symbols");
			if (p.HasUnicodeRange(120))
				Add("Phaistos Disc");
			if (p.HasUnicodeRange(121))
				Add("Carian, Lycian, Lydian");
			if (p.HasUnicodeRange(122))
				Add("Domino Tiles, Mahjong Tiles");
			return sb.ToString();

			// The separator goes in only before the second and later entries, so the string never
			// starts with ", ".
			void Add(string s)
			{
				if (sb.Length > 0)
					sb.Append(", ");
				sb.Append(s);
			}
		}
	}

}
