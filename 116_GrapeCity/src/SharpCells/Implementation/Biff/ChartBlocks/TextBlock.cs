/*
 * Converts a chart's text element (the legend, the chart title or an axis title) to and from a
 * BIFF Text block. The block is a Text header record, a Begin record, child records and an End
 * record. Writing goes through BuildTextInfo, which copies the element's settings into a TextInfo;
 * the header and contents writers then emit records from it. Reading runs the other way:
 * ReadBlockHeader and ReadBlockContents fill a TextInfo, and MakeDesition copies it onto the chart
 * element chosen by the context and LinkedTo. The TextInfo is the only state passed between the
 * steps, and each call creates its own.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Drawing;
using System.Globalization;
using GrapeCity.SharpCells;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using GrapeCity.SharpCells.Implementation.Charts;
	internal class TextBlock
	{
		
		#region Write
		/// <summary>
		/// Emits the header, Begin, the children and End in that order; ReadBlockContents relies on
		/// the closing End to know where the children stop. seriesNumber and pointNumber are
		/// truncated to ushort, so -1 becomes 65535.
		/// </summary>
		public static void Write(TextContext context,GrapeCity.SharpCells.Implementation.Charts.ChartData chart,int seriesNumber,int pointNumber,BinaryWriter bw)
		{
			TextInfo textInfo = BuildTextInfo(context,chart,seriesNumber,pointNumber);
			WriteBlockHeader(textInfo,bw);
			WriteBegin(bw);
			WriteBlockContents(textInfo,bw,chart.Workbook);
			WriteEnd(bw);
		}

		/// <summary>
		/// Starts from the TextInfo defaults and overrides them per context; a context missing from
		/// the switch keeps the defaults. In the Chart context only seriesNumber 65535 fills in the
		/// title, and any other number leaves everything at its default except the two numbers.
		/// </summary>
		private static TextInfo BuildTextInfo(TextContext context,GrapeCity.SharpCells.Implementation.Charts.ChartData chart,int seriesNumber,int pointNumber)
		{
			TextInfo textInfo = new TextInfo(chart);
			textInfo.SeriesNumber = (ushort)seriesNumber;
			textInfo.PointNumber = (ushort)pointNumber;			
			switch(context)
			{
				case TextContext.Legend:
					textInfo.FontX = (ushort)chart.Legend.Font.Index;
					textInfo.AutoColor = true;
					textInfo.Generated = true;
					textInfo.AutoText = true;
					textInfo.Border = null;
					textInfo.Interior = null;
					// 65535 makes WriteBlockContents leave out the ObjectLink record, and the null
					// Border and Interior drop the Frame block as well.
					textInfo.LinkedTo = 65535;
					break;
				case TextContext.Chart:
				{	
					// 65535 selects the chart title; the series and point numbers are then reset
					// to 0 before writing.
					if(seriesNumber == 65535)
					{
						textInfo.SeriesNumber = 0;
						textInfo.PointNumber = 0;
						textInfo.LinkedTo = 1;
						textInfo.AutoColor = true;
						textInfo.AutomaticBackground = true;
						textInfo.Generated = false;
						textInfo.FontX = (ushort)chart.ChartTitle.Font.Index;
						textInfo.Border = chart.ChartTitle.Border;
						textInfo.Interior = chart.ChartTitle.Interior;
						textInfo.Shadow = chart.ChartTitle.Shadow;

						// A title with a default border, a default interior and no shadow gets no
						// Frame block, because WriteBlockContents writes one only when both are
						// non-null.
						if(IsDefault(chart.ChartTitle.border) && IsDefault(chart.ChartTitle.Interior) && chart.ChartTitle.Shadow == false)
						{
							textInfo.Border = null;
							textInfo.Interior = null;
						}
						// An empty title is written as automatic, generated text; Text stays
						// empty, so no SeriesText record follows.
						if(chart.ChartTitle.Text.ToString().Length == 0)
						{
							textInfo.AutoText = true;
							textInfo.Generated = true;
						}
						else
						{
							textInfo.Text = chart.ChartTitle.Text.ToString();
						}
						// Casting to ushort wraps negative orientations, e.g. -90 becomes 65446.
						textInfo.Rotation = (ushort)(int)chart.ChartTitle.Orientation;
						textInfo.VerticalAlignment = chart.ChartTitle.VerticalAlignment;
						textInfo.HorizontalAlignment = chart.ChartTitle.HorizontalAlignment;
						// With a formula set, WriteBlockContents writes a cell-range Ai record
						// instead of a plain title Ai.
						if(chart.ChartTitle.TextReference != null)
						{
							textInfo.TextReference = chart.ChartTitle.TextReference;
						}
					}
					break;
				}
				// LinkedTo 2, 3 and 7 mark the value, category and series axis titles;
				// MakeDesition uses the same numbers to route a read block back to the matching
				// axis.
				case TextContext.ValueAxisTitle:
					textInfo.LinkedTo = 2;
					textInfo.FontX = (ushort)chart.Axes(AxisType.Value).AxisTitle.Font.Index;
					textInfo.Border = chart.Axes(AxisType.Value).AxisTitle.Border;
					textInfo.Interior = chart.Axes(AxisType.Value).AxisTitle.Interior;
					textInfo.Text = chart.Axes(AxisType.Value).AxisTitle.Text;
					textInfo.Rotation = (ushort)(int)chart.Axes(AxisType.Value).AxisTitle.Orientation;
					textInfo.VerticalAlignment = chart.Axes(AxisType.Value).AxisTitle.VerticalAlignment;
					textInfo.HorizontalAlignment = chart.Axes(AxisType.Value).AxisTitle.HorizontalAlignment;
					textInfo.Shadow = chart.Axes(AxisType.Value).AxisTitle.Shadow;
					break;
				case TextContext.CategoryAxisTitle:
					textInfo.LinkedTo = 3;
					textInfo.FontX = (ushort)chart.Axes(AxisType.Category).AxisTitle.Font.Index;
					textInfo.Border = chart.Axes(AxisType.Category).AxisTitle.Border;
					textInfo.Interior = chart.Axes(AxisType.Category).AxisTitle.Interior;
					textInfo.Text = chart.Axes(AxisType.Category).AxisTitle.Text;
					textInfo.Rotation = (ushort)(int)chart.Axes(AxisType.Category).AxisTitle.Orientation;
					textInfo.VerticalAlignment = chart.Axes(AxisType.Category).AxisTitle.VerticalAlignment;
					textInfo.HorizontalAlignment = chart.Axes(AxisType.Category).AxisTitle.HorizontalAlignment;
					textInfo.Shadow = chart.Axes(AxisType.Category).AxisTitle.Shadow;
					break;
				case TextContext.SeriesAxisTitle:
					textInfo.LinkedTo = 7;
					textInfo.FontX = (ushort)chart.Axes(AxisType.SeriesAxis).AxisTitle.Font.Index;
					textInfo.Border = chart.Axes(AxisType.SeriesAxis).AxisTitle.Border;
					textInfo.Interior = chart.Axes(AxisType.SeriesAxis).AxisTitle.Interior;
					textInfo.Text = chart.Axes(AxisType.SeriesAxis).AxisTitle.Text;
					textInfo.Rotation = (ushort)(int)chart.Axes(AxisType.SeriesAxis).AxisTitle.Orientation;
					textInfo.VerticalAlignment = chart.Axes(AxisType.SeriesAxis).AxisTitle.VerticalAlignment;
					textInfo.HorizontalAlignment = chart.Axes(AxisType.SeriesAxis).AxisTitle.HorizontalAlignment;
					textInfo.Shadow = chart.Axes(AxisType.SeriesAxis).AxisTitle.Shadow;
					break;
			}
			return textInfo;
		}
		#endregion
		#region Read
		/// <summary>
		/// Unlike Write, it starts at the header's length field, so the caller must already have
		/// consumed the Text record id. ReadBegin throws ApplicationException if no Begin record
		/// follows the header.
		/// </summary>
		public static void Read(TextContext textContext,GrapeCity.SharpCells.Implementation.Charts.ChartData chart,BinaryReader br)
		{
			TextInfo textInfo = new TextInfo(chart);
			ReadBlockHeader(textInfo,br);
			ReadBegin(br);
			ReadBlockContents(textInfo,br,chart.Workbook);
			MakeDesition(textInfo,chart,textContext);	
		}
		
		/// <summary>
		/// Only the Legend and Chart contexts change the chart; a block read under an axis-title
		/// context is parsed and then dropped. In the Chart context, LinkedTo 1 targets the title
		/// and 2, 3 and 7 target the axis titles; 4, 5, 6 or any other value leave the chart
		/// unchanged.
		/// </summary>
		private static void MakeDesition(TextInfo info,GrapeCity.SharpCells.Implementation.Charts.ChartData chart,TextContext textContext)
		{
			bool success = false;
			switch(textContext)	
			{
				case TextContext.Legend:
					// FontX keeps its TextInfo default of 65535 only when the block held no FontX
					// record.
					if(info.FontX != 65535)
					{
						chart.Legend.font = chart.Workbook.FontTable[info.FontX];
					}
					break;
				case TextContext.Chart:
					switch(info.LinkedTo)
					{
						case 1:
							if(info.FontX != 65535)
							{
								chart.ChartTitle.font = chart.Workbook.FontTable[info.FontX];
							}
							// A block linked to the title is what turns HasTitle on.
							chart.HasTitle = true;
							chart.ChartTitle.border = info.Border;
							chart.ChartTitle.interior = info.Interior;
							chart.ChartTitle.Text = info.Text;
							chart.ChartTitle.Orientation = info.Rotation;
							chart.ChartTitle.VerticalAlignment = info.VerticalAlignment;
							chart.ChartTitle.HorizontalAlignment = info.HorizontalAlignment;
							if(info.TextReference != null)
							{
								chart.ChartTitle.TextReference = info.TextReference;
							}
							break;
						case 2:
							chart.Axes(AxisType.Value).HasTitle = true;
							if(info.FontX != 65535)
							{
								chart.Axes(AxisType.Value).AxisTitle.font = chart.Workbook.FontTable[info.FontX];
							}
							chart.Axes(AxisType.Value).AxisTitle.border = info.Border;
							chart.Axes(AxisType.Value).AxisTitle.interior = info.Interior;
							chart.Axes(AxisType.Value).AxisTitle.Text = info.Text;
							chart.Axes(AxisType.Value).AxisTitle.Orientation = info.Rotation;
							chart.Axes(AxisType.Value).AxisTitle.VerticalAlignment = info.VerticalAlignment;
							chart.Axes(AxisType.Value).AxisTitle.HorizontalAlignment = info.HorizontalAlignment;
							break;
						case 3:
							chart.Axes(AxisType.Category).HasTitle = true;
							// No FontX record read (65535) leaves the font as it was.
							success = info.FontX == 65535;
							// Falls back to lower font indices when the stored one is out of
							// range. For example, with FontX 5 and the lookups at 5 and 4 throwing
							// IndexOutOfRangeException, the font at 3 is used. Reaching 0 without
							// success rethrows. FontX is decremented in place, so info ends up
							// holding the index actually used.
							while(!success)
							{
								try
								{
									chart.Axes(AxisType.Category).AxisTitle.font = chart.Workbook.FontTable[info.FontX];
									success = true;
								}
								catch(IndexOutOfRangeException)
								{
									if(info.FontX == 0)
										throw;
									info.FontX --;
								}
							}
							chart.Axes(AxisType.Category).AxisTitle.border = info.Border;
							chart.Axes(AxisType.Category).AxisTitle.interior = info.Interior;
							chart.Axes(AxisType.Category).AxisTitle.Text = info.Text;
							chart.Axes(AxisType.Category).AxisTitle.Orientation = info.Rotation;
							chart.Axes(AxisType.Category).AxisTitle.VerticalAlignment = info.VerticalAlignment;
							chart.Axes(AxisType.Category).AxisTitle.HorizontalAlignment = info.HorizontalAlignment;
							break;
						case 4:
							break;
						case 5:
							break;
						case 6:
							break;
						case 7:
							chart.Axes(AxisType.SeriesAxis).HasTitle = true;
							if(info.FontX != 65535)
							{
								chart.Axes(AxisType.SeriesAxis).AxisTitle.font = chart.Workbook.FontTable[info.FontX];
							}
							chart.Axes(AxisType.SeriesAxis).AxisTitle.border = info.Border;
							chart.Axes(AxisType.SeriesAxis).AxisTitle.interior = info.Interior;
							chart.Axes(AxisType.SeriesAxis).AxisTitle.Text = info.Text;
							chart.Axes(AxisType.SeriesAxis).AxisTitle.Orientation = info.Rotation;
							chart.Axes(AxisType.SeriesAxis).AxisTitle.VerticalAlignment = info.VerticalAlignment;
							chart.Axes(AxisType.SeriesAxis).AxisTitle.HorizontalAlignment = info.HorizontalAlignment;
							break;
					}
					break;
			}
		}
		#endregion
		#region Read compounds
		/// <summary>
		/// Dispatches each child record by id until the End record. Ids it does not handle go to
		/// UnknownBlock.Read, which skips the record and any Begin/End block after it.
		/// FrameBlock.Read receives the Interior and Border objects made by the TextInfo
		/// constructor and returns Shadow, AutoSize and AutoPosition through out parameters.
		/// </summary>
		private static void ReadBlockContents(TextInfo textInfo,BinaryReader br,WorkbookData workbook)
		{
			RecordId rId;
			do
			{
				rId = (RecordId)br.ReadUInt16();
				switch(rId)
				{
					case RecordId.End:
						break;
					case RecordId.FontX:
						textInfo.FontX = (ushort)FontXProcessor.ReadItem(br);
						break;
					case RecordId.SeriesText:
						textInfo.Text = SeriesTextProcessor.ReadItem(br);
						break;
					case RecordId.ObjectLink:
						ObjectLinkProcessor.ReadItem(textInfo,br);
						break;
					case RecordId.Frame:
						FrameBlock.Read(textInfo.Interior,textInfo.Border,out textInfo.Shadow,out textInfo.AutoSize,out textInfo.AutoPosition,br);
						break;
					case RecordId.Ai:
						AiProcessor.ReadItem(textInfo,br,workbook);
						break;
					default:
						UnknownBlock.Read(br);
						break;
				}
			}
			while(rId != RecordId.End);
			// Consumes the End record's length word, which WriteEnd writes as 0.
			ushort len = br.ReadUInt16();
		}

		/// <summary>
		/// Reads the 32 bytes that WriteBlockHeader writes after the length: two alignment bytes,
		/// the background mode, 20 skipped bytes, the flag word, the colour, the label placement
		/// and the rotation.
		/// </summary>
		private static void ReadBlockHeader(TextInfo textInfo,BinaryReader br)
		{
			ushort len = br.ReadUInt16();
			textInfo.HorizontalAlignment = (HAlign)br.ReadByte();
			textInfo.VerticalAlignment = (VAlign)br.ReadByte();

			ushort bgMode = br.ReadUInt16();
			// Only 1 reads as transparent; any other stored value, 0 included, becomes opaque.
			if(bgMode == 1)
				textInfo.BackgroundMode = Background.Transparent;
			else
				textInfo.BackgroundMode = Background.Opaque;
			// These 20 bytes are written as zeros by WriteBlockHeader and are only skipped here.
			br.ReadUInt32();
			br.ReadUInt64();
			br.ReadUInt64();
			// Each bit of the flag word maps to one boolean; for example 0x31 sets AutoColor,
			// AutoText and Generated.
			ushort fAuto = br.ReadUInt16();
			textInfo.AutoColor = (fAuto&0x01) > 0;
			textInfo.ShowKey = (fAuto & 0x02) > 0;
			textInfo.ShowValue = (fAuto & 0x04) > 0;
			textInfo.IsVertical = (fAuto & 0x08) > 0;
			textInfo.AutoText = (fAuto & 0x10) > 0;
			textInfo.Generated = (fAuto & 0x20) > 0;
			textInfo.Deleted = (fAuto & 0x40) > 0;
			textInfo.AutomaticBackground = (fAuto & 0x80) > 0;
			textInfo.ShowCatAndValPercentage =  (fAuto & 0x800) > 0 ;
			textInfo.ShowValPercentage =  (fAuto & 0x1000) > 0 ;
			textInfo.ShowBubbleSizes =  (fAuto & 0x2000) > 0 ;
			textInfo.ShowLabel =  (fAuto & 0x4000) > 0 ;

			textInfo.ColorIndex = (ushort)Colors.TransformIndexFromBiff(br.ReadUInt16());

			ushort dataLabPlacement = br.ReadUInt16();
			// Only the low four bits hold the placement, so a word of 0x0012 reads as 2.
			textInfo.DataLabelPosition = (DataLabelPosition)(dataLabPlacement & 0xF);
			textInfo.Rotation = br.ReadUInt16();
		}
		#endregion
		#region Write compounds
		/// <summary>
		/// Writes the children in a fixed order: Pos, FontX, Ai, then optional SeriesText, Frame
		/// and ObjectLink records. The TextInfo constructor makes Interior and Border non-null, so
		/// the Frame is left out only when BuildTextInfo clears one of them.
		/// </summary>
		private static void WriteBlockContents(TextInfo info,BinaryWriter bw,WorkbookData workbook)
		{
			PosProcessor.WriteItem(0x2,0x2,bw);
			FontXProcessor.WriteItem(info.FontX,bw);

			if(info.TextReference != null)
			{
				AiProcessor.WriteItem(0,(byte)AiType.CellRange,info.TextReference,bw,workbook);
			}
			else
			{
				AiProcessor.WriteItem(0,(byte)AiType.Title,bw);
			}
			// Empty Text means automatic text, so no SeriesText record is written.
			if(info.Text.Length != 0)
				SeriesTextProcessor.WriteItem(info.Text,bw);
			if(info.Interior != null && info.Border != null)
				FrameBlock.Write(info.Interior,info.Border,info.Shadow,true,true,bw);

			if(info.LinkedTo != 65535)
				ObjectLinkProcessor.WriteItem(info,bw);
		}

		/// <summary>
		/// The fixed length of 32 matches the fields that follow: 1+1+2+8+8+4+2+2+2+2 bytes.
		/// </summary>
		private static void WriteBlockHeader(TextInfo info,BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Text); 
			bw.Write((ushort)32);
			bw.Write((byte)info.HorizontalAlignment);
			bw.Write((byte)info.VerticalAlignment);
			bw.Write((ushort)info.BackgroundMode);
			bw.Write((long)0);
			bw.Write((long)0);
			bw.Write((int)0);
			ushort fAuto = 0;
			if(info.AutoColor)
				fAuto |= 0x1;
			if(info.ShowKey)
				fAuto |= 0x2;
			if(info.ShowValue)
				fAuto |= 0x4;
			if(info.IsVertical)
				fAuto |= 0x8;
			if(info.AutoText)
				fAuto |= 0x10;
			if(info.Generated)
				fAuto |= 0x20;
			if(info.Deleted)
				fAuto |= 0x40;
			if(info.AutomaticBackground)
				fAuto |= 0x80;
			if(info.ShowCatAndValPercentage)
				fAuto |= 0x800;
			if(info.ShowValPercentage)
				fAuto |= 0x1000;
			if(info.ShowBubbleSizes)
				fAuto |= 0x2000;

			bw.Write(fAuto);
			
			// The colour written comes from the font at FontX, not from ColorIndex, so FontX must
			// index the workbook's font table when this runs.
			bw.Write(Colors.TransformIndexToBiff(info.Chart.Workbook.FontTable[info.FontX].ColorIndex));
			
			ushort dataLabPlacement = (ushort)info.DataLabelPosition;
			bw.Write(dataLabPlacement);
			bw.Write(info.Rotation);
		}

		/// <summary>
		/// Begin and End records carry no payload: just the id followed by a zero length.
		/// </summary>
		public static void WriteBegin(BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Begin);
			bw.Write((ushort)0);
		}

		/// <summary>
		/// Unlike the header readers, this reads the record id itself and checks it; any payload
		/// after the length is skipped.
		/// </summary>
		private static void ReadBegin(BinaryReader br)
		{
			RecordId rId = (RecordId)br.ReadUInt16();
			if(rId != RecordId.Begin)
				throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("FileFormatError"),"begin of text block"));
			ushort len = br.ReadUInt16();
			br.ReadBytes(len);
		}

		public static void WriteEnd(BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.End);
			bw.Write((ushort)0);
		}

		#endregion Write compounds

		#region  Utility functions

		/// <summary>
		/// A border counts as default only when its colour index is 0 and both its line style and
		/// weight are Undefined.
		/// </summary>
		private static bool IsDefault(IBorders border)
		{
			if(border.ColorIndex == 0 && border.LineStyle == BorderLineStyle.Undefined && border.Weight == BorderWeight.Undefined)
				return true;
			return false;
		}

		/// <summary>
		/// An interior counts as default only with colour 0, the automatic pattern and pattern
		/// colour 0.
		/// </summary>
		private static bool IsDefault(IInterior interior)
		{
			if(interior.ColorIndex == 0 && interior.Pattern == Pattern.Automatic && interior.PatternColorIndex == 0)
				return true;
			return false;
		}

		#endregion  Utility functions

		#region TextInfo
		/// <summary>
		/// Carries one Text block's values from building or reading to writing or applying; a field
		/// keeps its default here when neither the context nor a record sets it.
		/// </summary>
		internal class TextInfo
		{
			public GrapeCity.SharpCells.Implementation.Charts.ChartData Chart;
			public IInterior Interior;
			public IBorders Border;
			public HAlign HorizontalAlignment = HAlign.Center;
			public VAlign VerticalAlignment = VAlign.Center;
			public Background BackgroundMode = Background.Transparent;
			public ushort ColorIndex;
			public ushort Rotation;
			public bool Generated = true;
			public bool AutoColor;
			public bool ShowKey;
			public bool ShowValue;
			public bool IsVertical;
			public bool AutoText;
			public bool AutomaticBackground = true;
			public bool Deleted;
			public bool ShowCatAndValPercentage;
			public bool ShowValPercentage;
			public bool ShowBubbleSizes;
			public bool ShowLabel;
			public DataLabelPosition DataLabelPosition = DataLabelPosition.BestFit;
			/// <summary>
			/// 65535 means no FontX record; MakeDesition checks for it before any font table
			/// lookup.
			/// </summary>
			public ushort FontX = ushort.MaxValue;
			/// <summary>
			/// Stays 0 unless BuildTextInfo or a read record sets it; 0 still produces an
			/// ObjectLink record on write, while 65535 suppresses it.
			/// </summary>
			public ushort LinkedTo;
			public string Text = string.Empty;
			public ushort SeriesNumber = 0xFFFF;
			public ushort PointNumber = 0xFFFF;
			public bool Shadow;
			public bool AutoSize = true;
			public bool AutoPosition = true;
			public Formula TextReference;

			/// <summary>
			/// Gives each TextInfo its own Interior and Border for the chart's workbook, so
			/// ReadBlockContents always has objects to hand to FrameBlock.Read.
			/// </summary>
			public TextInfo(GrapeCity.SharpCells.Implementation.Charts.ChartData chart)
			{
				Chart = chart;
				Interior = new InteriorImplementation(Chart.Workbook);
				Border = new Border(Chart.Workbook);
			}
		}
		#endregion
	}
}
