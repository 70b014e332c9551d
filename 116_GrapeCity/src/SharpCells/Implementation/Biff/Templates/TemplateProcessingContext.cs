/*
 * Holds the mutable state shared by every record processor during one template pass over a BIFF
 * workbook stream. That state covers the input reader and output writer, the sheet collection and
 * current sheet index, the shared string table, the font, XF and column lists, and flags that say
 * where in the stream processing is. Processors are looked up through GetRecordProcessor.
 * PushState and PopState save and restore the positions of both streams, so both streams must be
 * set and the calls must be paired.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.SharpCells.Implementation.ExternalData;
using GrapeCity.SharpCells.Implementation.Biff.Templates.Drawing;
using GrapeCity.SharpCells.Templates;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	internal class TemplateProcessingContext
	{
		public int BiffVersion = 8;
		public bool InsideSheet;
		public bool InsideChart;
		public Sheets Sheets = new Sheets();
		public ExternalDataBlock ExternalData;
		public BinaryReader Input;
		public BinaryWriter Output;
		/// <summary>
		/// Stays -1 until a sheet is entered, and CurrentSheet indexes Sheets with it.
		/// </summary>
		public int CurrentSheetIndex = -1;
		public int SheetCount;
		public int ProcessedSheetCount;
		public bool EndOfWorkbookStream;
		public SstList Sst = new SstList();
		public Hashtable BoundSheetPositions = new Hashtable();
		public bool Reading = true;
		public ArrayList ExternSheetTable = new ArrayList();
		public ArrayList Fonts = new ArrayList();
		public ArrayList Xfs = new ArrayList();
		public ArrayList ColumnInfos = new ArrayList();

		private DataSourceCollection dataSource;
		private Stack states = new Stack();

		public TemplateProcessingContext(DataSourceCollection dataSource)
		{
			this.dataSource = dataSource;
		}

		#region

		public DataSourceCollection DataSource
		{ get { return dataSource; } }

		/// <summary>
		/// While InsideChart is set on a worksheet, this returns the chart of the worksheet's last
		/// shape, so the chart being read must already be its last shape; the cast throws if that
		/// shape is not a ChartShape.
		/// </summary>
		public Sheet CurrentSheet
		{
			get
			{
				Sheet sheet = Sheets[CurrentSheetIndex];
				if (sheet is Worksheet && InsideChart)
				{
					sheet = ((ChartShape)((Worksheet)sheet).Shapes[((Worksheet)sheet).Shapes.Count - 1]).Chart;
				}
				return sheet;
			}
		}

		private RecordProcessorFactory factory;
		private RecordProcessorFactory Factory
		{
			get
			{
				if (factory == null) factory = new RecordProcessorFactory();
				return factory;
			}
		}

		/// <summary>
		/// Falls back to the processor registered under -1 when the id has none, and stamps the
		/// requested id on whichever processor is returned so that a fallback shared by many ids
		/// carries the current one.
		/// </summary>
		public RecordProcessor GetRecordProcessor(RecordId id)
		{
			RecordProcessor processor = Factory.GetProcessor((short)id);
			if (processor == null) processor = Factory.GetProcessor(-1);
			processor.Id = id;

			return processor;
		}

		/// <summary>
		/// Captures the current Input and Output stream positions on a stack; PopState seeks both
		/// streams back in last-in, first-out order, so output written after a push is overwritten
		/// by later writes.
		/// </summary>
		public void PushState()
		{
			states.Push(new State(this));
		}

		public void PopState()
		{
			State state = (State)states.Pop();
			state.Restore();
		}

		public BiffRecord ExtSst;

		public int OpenedChartCount = 0;

		private ImageTable uniqueImages;
		/// <summary>
		/// Created lazily unless ShapeGroupHelper was assigned first; assigning a helper replaces
		/// this table with the helper's own, so the value must not be null.
		/// </summary>
		public ImageTable UniqueImages
		{
			get
			{
				if (uniqueImages == null) uniqueImages = new ImageTable();
				return uniqueImages;
			}
		}

		private ShapeGroupHelper shapeGroupHelper;
		public ShapeGroupHelper ShapeGroupHelper
		{
			get { return shapeGroupHelper; }
			set
			{
				shapeGroupHelper = value;
				uniqueImages = shapeGroupHelper.UniqueImages;
			}
		}

		private class State
		{
			private TemplateProcessingContext context;

			private long inputPosition;
			private long outputPosition;

			public State(TemplateProcessingContext context)
			{
				this.context = context;
				Store();
			}

			private void Store()
			{
				inputPosition = context.Input.BaseStream.Position;
				outputPosition = context.Output.BaseStream.Position;
			}

			public void Restore()
			{
				context.Input.BaseStream.Seek(inputPosition, SeekOrigin.Begin);
				context.Output.BaseStream.Seek(outputPosition, SeekOrigin.Begin);
			}
		}
		#endregion
		public TemplateProcessor TemplateProcessor;

		/// <summary>
		/// Shared string list that ignores duplicates; after SetRemoved it reuses the slots of
		/// template strings so the indices of ordinary strings stay the same.
		/// </summary>
		internal class SstList
		{
			private ArrayList removed;
			private bool isRemoved;

			/// <summary>
			/// Built once, on first use, from the strings present at that moment: for ["%%a", "x",
			/// "%%b"] it holds [0, 2].
			/// </summary>
			private ArrayList Removed
			{
				get
				{
					if (removed == null)
					{
						removed = new ArrayList();

						for (int i = 0; i < sst.Count; i++)
						{
							if (TemplateString.IsTemplate((string)sst[i]))
							{
								removed.Add(i);
							}
						}
					}
					return removed;
				}
			}

			public void SetRemoved()
			{
				isRemoved = true;
			}

			ArrayList sst = new ArrayList();

			public string this[int i]
			{
				get
				{
					return (string)sst[i];
				}
				set
				{
					sst[i] = value;
				}
			}

			/// <summary>
			/// A string already present is not added again. Once removal is on, new strings take
			/// free template slots in ascending order: with free slots [0, 2], adding "y" sets
			/// entry 0 to "y" and leaves [2]; when no slot is left, strings are appended.
			/// </summary>
			public void Add(string s)
			{
				if (!sst.Contains(s))
				{
					if (isRemoved)
					{
						if (Removed.Count > 0)
						{
							int index = (int)Removed[0];
							sst[index] = s;
							Removed.Remove(Removed[0]);
						}
						else
						{
							sst.Add(s);
						}
					}
					else
					{
						sst.Add(s);
					}
				}
			}

			public int Count
			{
				get
				{
					return sst.Count;
				}
			}

			public int IndexOf(string s)
			{
				return sst.IndexOf(s);
			}
		}
	}
}
