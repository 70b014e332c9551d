/*
 * Presents a rectangular block of worksheet cells, anchored at row and column and spanning width
 * columns and height rows, as one object whose value and formatting are read or written together.
 * The setters loop over the block and write the same value into each cell. The getters walk the
 * block and return the shared value, or a mixed-value marker (null, -4142, -1 or an Undefined enum
 * member) when cells differ. Interior, border and font access goes through nested helper classes
 * that are created lazily and keep a back reference to the Area, so they read its ws, row, column,
 * width and height fields. Per-edge border access picks an Executor by BordersIndex, which visits
 * only the cells touching that edge and runs a set or compare Operation on each; compare
 * operations signal a mismatch by throwing NotSupportedException, which the Get methods turn into
 * the marker.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>
	/// Wrapper to the ExcelRange
	/// </summary>
	internal class Area
	{
		/// <summary>
		/// Number of rows in the block; every loop runs i from row while i &lt; row + height, so a
		/// height of zero or less leaves the loops empty.
		/// </summary>
		private readonly int height;
		private readonly WorksheetData ws;
		private readonly int row;
		private readonly int column;
		/// <summary>
		/// Number of columns in the block, bounding the inner loops as j &lt; column + width in the
		/// same way.
		/// </summary>
		private readonly int width;
		/// <summary>
		/// Cached helpers, null until Interior, Borders or Font is first read, then reused for the
		/// life of this Area.
		/// </summary>
		private IInterior interior;
		private IBorders borders;
		private IFont font;

		/// <summary>
		/// Stores the coordinates without checking them; a zero or negative width or height gives a
		/// block whose getters and setters visit no cells.
		/// </summary>
		public Area( WorksheetData ws, int row, int column, int width, int height )
		{
			this.height = height;
			this.ws = ws;
			this.row = row;
			this.column = column;
			this.width = width;
		}

		public int Height
		{
			get
			{
				return height;
			}
		}

		public WorksheetData Ws
		{
			get
			{
				return ws;
			}
		}

		public int Row
		{
			get
			{
				return row;
			}
		}

		public int Column
		{
			get
			{
				return column;
			}
		}

		public int Width
		{
			get
			{
				return width;
			}
		}

		public object Value
		{
			get
			{
				// Starts as null and takes the first non-null cell value met in row-major order,
				// so null cells before it are passed over: cells (null, 5, 5) give 5.
				object val = null;

				for( int i = row; i < row + height; i++ )
				{
					for( int j = column; j < column + width; j++ )
					{
						if( val == null )
						{
							val = ws.GetCell( i, j, true ).Value;
						}
						else
						{
							// Once val is set, any cell whose value does not Equals it ends the
							// scan with null, a later null cell included: (5, null) gives null.
							// Equals is the boxed runtime type's, so an int 5 and a double 5.0
							// count as different.
							if( !val.Equals( ws.GetCell( i, j, true ).Value ) )
							{
								return null;
							}
						}
					}
				}

				return val;
			}
			set
			{
				// Cells are written row by row with no rollback, so an exception from one cell
				// leaves the earlier cells already changed.
				for( int i = row; i < row + height; i++ )
				{
					for( int j = column; j < column + width; j++ )
					{
						ws.GetCell( i, j, true ).Value = value;
					}
				}
			}
		}

		/// <summary>
		/// Records the block as one merged region keyed by its top-left cell, then links each other
		/// cell to that top-left cell.
		/// </summary>
		public void Merge()
		{
			// A single cell is left alone, so nothing is recorded and no cell is flagged.
			if( width == 1 && height == 1 )
			{
				return;
			}

			// Bounds are inclusive: row 2, column 3, width 2 and height 3 give rows 2 to 4 and
			// columns 3 to 4.
			var mergedArea = new WorksheetData.AreaAddress( row, height + row - 1, column, column + width - 1 );
			var address = new WorksheetData.CellAddress( row, column );
			ws.MergedAreas.Add( address, mergedArea );

			for( int i = row; i < row + height; i++ )
			{
				for( int j = column; j < column + width; j++ )
				{
					Cell cell = ws.GetCell( i, j, true );
					// The top-left cell is skipped, so it keeps its own format and stays the
					// target the other cells are merged into; only the other cells get MergeCells
					// set and centre alignment.
					if( cell.Row != row || cell.Column != column )
					{
						cell.Merge( ws.GetCell( row, column ) );
						cell.CellXf.MergeCells = true;
						cell.CellXf.HAlign = HAlign.Center;
					}
				}
			}
		}

		public IInterior Interior
		{
			get
			{
				// Created on first read and then reused; the helper reads this Area's fixed fields
				// each time, so it always covers the same block.
				if( interior == null )
				{
					interior = new InteriorImpl( this );
				}

				return interior;
			}
		}

		public IBorders Borders
		{
			get
			{
				if( borders == null )
				{
					borders = new BordersImpl( this );
				}

				return borders;
			}
		}

		public IFont Font
		{
			get
			{
				if( font == null )
				{
					font = new FontImpl( this );
				}

				return font;
			}
		}

		#region inner classes

		/// <summary>
		/// Reads and writes fill settings on each cell's CellXf.Interior across the whole block.
		/// </summary>
		private class InteriorImpl : IInterior
		{
			private readonly Area area;

			public InteriorImpl( Area area )
			{
				this.area = area;
			}

			public Color Color
			{
				get
				{
					// Converts the block's shared palette index to a Color through the workbook's
					// Colors table.
					return area.ws.Workbook.Colors[ColorIndex];
				}
				set
				{
					// Colours are stored as palette indexes, so setting goes through GetColorIndex
					// and then the ColorIndex setter, which writes every cell.
					ColorIndex = area.ws.Workbook.Colors.GetColorIndex( value );
				}
			}

			public int ColorIndex
			{
				get
				{
					// -4142 serves both as the not-yet-read state and as the mixed-block result; a
					// cell whose own index is -4142 leaves val unset, so the next cell's index is
					// taken instead. Example: indices (3, 3, 5) return -4142 once 5 is seen, while
					// (3, 3) return 3.
					int val = -4142;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							if( val == -4142 )
							{
								val = area.ws.GetCell( i, j, true ).CellXf.Interior.ColorIndex;
							}
							else
							{
								if( val != area.ws.GetCell( i, j, true ).CellXf.Interior.ColorIndex )
								{
									return -4142;
								}
							}
						}
					}
					return val;
				}
				set
				{
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							area.ws.GetCell( i, j, true ).CellXf.Interior.ColorIndex = value;
						}
					}
				}
			}

			public BooleanWrapper InvertIfNegative
			{
				get
				{
					return null;
				}
				set
				{
				}
			}

			public Pattern Pattern
			{
				get
				{
					// Pattern.Undefined plays the same double role here as -4142 in ColorIndex:
					// start state and mixed result.
					Pattern val = Pattern.Undefined;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							if( val == Pattern.Undefined )
							{
								val = area.ws.GetCell( i, j, true ).CellXf.Interior.Pattern;
							}
							else
							{
								if( val != area.ws.GetCell( i, j, true ).CellXf.Interior.Pattern )
								{
									return Pattern.Undefined;
								}
							}
						}
					}
					return val;
				}
				set
				{
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							area.ws.GetCell( i, j, true ).CellXf.Interior.Pattern = value;
						}
					}
				}
			}

			public Color PatternColor
			{
				get
				{
					return area.ws.Workbook.Colors[PatternColorIndex];
				}
				set
				{
					PatternColorIndex = area.ws.Workbook.Colors.GetColorIndex( value );
				}
			}

			public int PatternColorIndex
			{
				get
				{
					// Same scan as ColorIndex, applied to the pattern colour index of each cell.
					int val = -4142;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							if( val == -4142 )
							{
								val = area.ws.GetCell( i, j, true ).CellXf.Interior.PatternColorIndex;
							}
							else
							{
								if( val != area.ws.GetCell( i, j, true ).CellXf.Interior.PatternColorIndex )
								{
									return -4142;
								}
							}
						}
					}
					return val;
				}
				set
				{
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							area.ws.GetCell( i, j, true ).CellXf.Interior.PatternColorIndex = value;
						}
					}
				}
			}
		}

		/// <summary>
		/// The property forms without an index act on each cell's whole CellXf.Borders; the indexed
		/// methods choose an Executor for one edge, inside line or diagonal and run an Operation
		/// only on the cells it touches.
		/// </summary>
		private class BordersImpl : IBorders
		{
			private Area area;

			public BordersImpl( Area area )
			{
				this.area = area;
			}

			public Color Color
			{
				get
				{
					int colorIndex = ColorIndex;
					// ColorIndex reports a mixed block as -1, which is mapped to Color.Empty
					// instead of a palette lookup.
					if( colorIndex == -1 )
						return Color.Empty;

					return area.ws.Workbook.Colors[colorIndex];
				}
				set
				{
					ColorIndex = area.ws.Workbook.Colors.GetColorIndex( value );
				}
			}

			public int ColorIndex
			{
				get
				{
					WorksheetData ws = area.ws;
					// The top-left cell is the reference; the loop compares it with every cell,
					// itself included, and returns -1 at the first difference.
					int sourceColorIndex = ws.GetCell( area.row, area.column ).CellXf.Borders.ColorIndex;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							if( ws.GetCell( i, j ).CellXf.Borders.ColorIndex != sourceColorIndex )
							{
								return -1;
							}
						}
					}

					return sourceColorIndex;
				}
				set
				{
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							area.ws.GetCell( i, j ).CellXf.Borders.ColorIndex = value;
						}
					}
				}
			}

			public BorderLineStyle LineStyle
			{
				get
				{
					WorksheetData ws = area.ws;
					// Same top-left reference scan as ColorIndex, with BorderLineStyle.Undefined
					// as the mixed result.
					BorderLineStyle sourceLineStyle = ws.GetCell( area.row, area.column ).CellXf.Borders.LineStyle;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							if( ws.GetCell( i, j ).CellXf.Borders.LineStyle != sourceLineStyle )
							{
								return BorderLineStyle.Undefined;
							}
						}
					}

					return sourceLineStyle;
				}
				set
				{
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							area.ws.GetCell( i, j ).CellXf.Borders.LineStyle = value;
						}
					}
				}
			}

			public BorderWeight Weight
			{
				get
				{
					WorksheetData ws = area.ws;
					// Same top-left reference scan, with BorderWeight.Undefined as the mixed
					// result.
					BorderWeight source = ws.GetCell( area.row, area.column ).CellXf.Borders.Weight;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							if( ws.GetCell( i, j ).CellXf.Borders.Weight != source )
							{
								return BorderWeight.Undefined;
							}
						}
					}

					return source;
				}
				set
				{
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							area.ws.GetCell( i, j ).CellXf.Borders.Weight = value;
						}
					}
				}
			}

			public Color GetColor( BordersIndex index )
			{
				// GetColorIndex gives -1 both for differing cells and when no cell is visited;
				// either way this returns Color.Empty.
				int colorIndex = GetColorIndex( index );
				if( colorIndex == -1 )
					return Color.Empty;

				return area.ws.Workbook.Colors[colorIndex];
			}

			public void SetColor( BordersIndex index, Color color )
			{
				SetColorIndex( index, area.ws.Workbook.Colors.GetColorIndex( color ) );
			}

			public int GetColorIndex( BordersIndex index )
			{
				// A fresh operation is needed for each call because it keeps first-cell state
				// between Run calls.
				var op = new CompareColorIndexOperation();
				try
				{
					// The compare operation throws NotSupportedException on the first cell whose
					// edge colour differs from the first one, and the catch turns that into -1; if
					// all match, firstColorIndex holds the shared value. An index with no
					// registered executor visits no cells, so the initial -1 comes back.
					Executor.GetExecutor( index ).Execute( area, op );
					return op.firstColorIndex;
				}
				catch( NotSupportedException )
				{
					return -1;
				}
			}

			public void SetColorIndex( BordersIndex index, int colorIndex )
			{
				var op = new SetColorIndexOperation( colorIndex );
				// Set operations return false from Run, so the executor visits every cell on the
				// chosen edge, and no exception handling is needed.
				Executor.GetExecutor( index ).Execute( area, op );
			}

			public BorderLineStyle GetLineStyle( BordersIndex index )
			{
				var op = new CompareLineStyleOperation();
				try
				{
					Executor.GetExecutor( index ).Execute( area, op );
					// As in GetColorIndex, a mismatch surfaces as an exception and an unvisited
					// edge leaves Undefined.
					return op.firstLineStyle;
				}
				catch( NotSupportedException )
				{
					return BorderLineStyle.Undefined;
				}
			}

			public void SetLineStyle( BordersIndex index, BorderLineStyle lineStyle )
			{
				var op = new SetLineStyleOperation( lineStyle );
				Executor.GetExecutor( index ).Execute( area, op );
			}

			public BorderWeight GetWeight( BordersIndex index )
			{
				var op = new CompareWeightOperation();
				try
				{
					Executor.GetExecutor( index ).Execute( area, op );
					// Same pattern again, with BorderWeight.Undefined for a mismatch or an
					// unvisited edge.
					return op.firstWeight;
				}
				catch( NotSupportedException )
				{
					return BorderWeight.Undefined;
				}
			}

			public void SetWeight( BordersIndex index, BorderWeight borderWeight )
			{
				var op = new SetWeightOperation( borderWeight );
				Executor.GetExecutor( index ).Execute( area, op );
			}

			#region inner types
			/// <summary>
			/// Writes a fixed colour index to one edge of each visited cell's borders; returning
			/// false tells the executor to keep going.
			/// </summary>
			private class SetColorIndexOperation : Operation
			{
				public int Value;

				public SetColorIndexOperation( int value )
				{
					Value = value;
				}

				public override bool Run( IBorders borders, BordersIndex index )
				{
					borders.SetColorIndex( index, Value );
					return false;
				}
			}

			private class SetLineStyleOperation : Operation
			{
				public BorderLineStyle Value;

				public SetLineStyleOperation( BorderLineStyle value )
				{
					Value = value;
				}

				public override bool Run( IBorders borders, BordersIndex index )
				{
					borders.SetLineStyle( index, Value );
					return false;
				}
			}

			private class SetWeightOperation : Operation
			{
				public BorderWeight Value;

				public SetWeightOperation( BorderWeight value )
				{
					Value = value;
				}

				public override bool Run( IBorders borders, BordersIndex index )
				{
					borders.SetWeight( index, Value );
					return false;
				}
			}

			/// <summary>
			/// Keeps the first visited cell's value and throws on any later cell that differs;
			/// isFirstCell makes the first Run record instead of compare, so one instance serves
			/// one Execute pass.
			/// </summary>
			private class CompareColorIndexOperation : Operation
			{
				private bool isFirstCell = true;
				/// <summary>
				/// Stays -1 if Run is never called, which is what GetColorIndex then returns.
				/// </summary>
				internal int firstColorIndex = -1;

				public override bool Run( IBorders borders, BordersIndex index )
				{
					if( isFirstCell )
					{
						firstColorIndex = borders.GetColorIndex( index );
						isFirstCell = false;
					}

					// On the first cell this compares the value with itself, which always matches.
					if( firstColorIndex != borders.GetColorIndex( index ) )
					{
						throw new NotSupportedException( string.Format( System.Globalization.CultureInfo.InvariantCulture, Resources.GetString( "Unsupported" ), " border colors" ) );
					}

					return false;
				}
			}

			private class CompareLineStyleOperation : Operation
			{
				private bool isFirstCell = true;
				/// <summary>
				/// Stays Undefined if Run is never called, and GetLineStyle returns it as is.
				/// </summary>
				internal BorderLineStyle firstLineStyle = BorderLineStyle.Undefined;

				public override bool Run( IBorders borders, BordersIndex index )
				{
					if( isFirstCell )
					{
						firstLineStyle = borders.GetLineStyle( index );
						isFirstCell = false;
					}

					if( firstLineStyle != borders.GetLineStyle( index ) )
					{
						throw new NotSupportedException( string.Format( System.Globalization.CultureInfo.InvariantCulture, Resources.GetString( "Unsupported" ), " border line styles" ) );
					}

					return false;
				}
			}

			private class CompareWeightOperation : Operation
			{
				private bool isFirstCell = true;
				internal BorderWeight firstWeight = BorderWeight.Undefined;

				public override bool Run( IBorders borders, BordersIndex index )
				{
					if( isFirstCell )
					{
						firstWeight = borders.GetWeight( index );
						isFirstCell = false;
					}

					if( firstWeight != borders.GetWeight( index ) )
					{
						throw new NotSupportedException( string.Format( System.Globalization.CultureInfo.InvariantCulture, Resources.GetString( "Unsupported" ), " border colors" ) );
					}
					return false;
				}
			}

			/// <summary>
			/// Run returns true to stop the executor early; each operation here returns false, so
			/// an executor covers all its cells unless an exception ends the pass.
			/// </summary>
			private abstract class Operation
			{
				public abstract bool Run( IBorders borders, BordersIndex index );
			}

			private abstract class Executor
			{
				/// <summary>
				/// Built once and shared by every caller; the executors keep no per-call state,
				/// only DiagonalExecutor's fixed index.
				/// </summary>
				private static IDictionary<BordersIndex, Executor> _executors;

				/// <summary>
				/// The static constructor runs before the first GetExecutor call, so the table is
				/// filled before any lookup.
				/// </summary>
				static Executor()
				{
					_executors = CreateExecutors();
				}

				private static IDictionary<BordersIndex, Executor> CreateExecutors()
				{
					return new Dictionary<BordersIndex, Executor>
					{
						{ BordersIndex.EdgeTop, new TopExecutor() },
						{ BordersIndex.EdgeBottom, new BottomExecutor() },
						{ BordersIndex.EdgeLeft, new LeftExecutor() },
						{ BordersIndex.EdgeRight, new RightExecutor() },
						{ BordersIndex.InsideHorizontal, new InsideHorizontalExecutor() },
						{ BordersIndex.InsideVertical, new InsideVerticalExecutor() },
						{ BordersIndex.DiagonalDown, new DiagonalExecutor( BordersIndex.DiagonalDown ) },
						{ BordersIndex.DiagonalUp, new DiagonalExecutor( BordersIndex.DiagonalUp ) }
					};
				}

				/// <summary>
				/// An unknown index gets a new EmptyExecutor rather than an exception, so Set calls
				/// change nothing and Get calls return the operation's initial value.
				/// </summary>
				public static Executor GetExecutor( BordersIndex index )
				{
					Executor exec;
					if( !_executors.TryGetValue( index, out exec ) )
					{
						return new EmptyExecutor();
					}
					return exec;
				}

				public abstract void Execute( Area area, Operation op );

				private class EmptyExecutor : Executor
				{
					public override void Execute( Area area, Operation op )
					{
						// empty implementation
					}
				}

				private class LeftExecutor : Executor
				{
					public override void Execute( Area area, Operation op )
					{
						WorksheetData ws = area.ws;
						// Visits the left-edge border of each cell in the block's first column,
						// top to bottom.
						for( int i = area.row; i < area.row + area.height; i++ )
						{
							if( op.Run( ws.GetCell( i, area.column ).CellXf.Borders, BordersIndex.EdgeLeft ) )
								return;
						}
					}
				}

				private class RightExecutor : Executor
				{
					public override void Execute( Area area, Operation op )
					{
						WorksheetData ws = area.ws;
						// Last column of the block: column 3 with width 2 gives column 4.
						int col = area.column + area.width - 1;
						for( int i = area.row; i < area.row + area.height; i++ )
						{
							if( op.Run( ws.GetCell( i, col ).CellXf.Borders, BordersIndex.EdgeRight ) )
								return;
						}
					}
				}

				private class TopExecutor : Executor
				{
					public override void Execute( Area area, Operation op )
					{
						WorksheetData ws = area.ws;
						// Visits the top-edge border of each cell in the block's first row, left
						// to right.
						for( int i = area.column; i < area.column + area.width; i++ )
						{
							if( op.Run( ws.GetCell( area.row, i ).CellXf.Borders, BordersIndex.EdgeTop ) )
								return;
						}
					}
				}

				private class BottomExecutor : Executor
				{
					public override void Execute( Area area, Operation op )
					{
						WorksheetData ws = area.ws;
						// Last row of the block: row 2 with height 3 gives row 4.
						int row = area.row + area.height - 1;
						for( int i = area.column; i < area.column + area.width; i++ )
						{
							if( op.Run( ws.GetCell( row, i ).CellXf.Borders, BordersIndex.EdgeBottom ) )
								return;
						}
					}
				}


				private class InsideHorizontalExecutor : Executor
				{
					public override void Execute( Area area, Operation op )
					{
						// Covers the horizontal lines between rows: the bottom edge of the first
						// row, the top edge of the last row, and both edges of each row in
						// between. For height 3 starting at row 2, row 2 gets its bottom, row 4
						// its top and row 3 both. With height 1 the first two loops visit the same
						// row's bottom and top edges, and the middle loop is empty.
						WorksheetData ws = area.ws;

						for( int i = area.column; i < area.column + area.width; i++ )
						{
							if( op.Run( ws.GetCell( area.row, i ).CellXf.Borders, BordersIndex.EdgeBottom ) )
								return;
						}

						int row = area.row + area.height - 1;
						for( int i = area.column; i < area.column + area.width; i++ )
						{
							if( op.Run( ws.GetCell( row, i ).CellXf.Borders, BordersIndex.EdgeTop ) )
								return;
						}

						for( int i = area.row + 1; i < area.row + area.height - 1; i++ )
						{
							for( int j = area.column; j < area.column + area.width; j++ )
							{
								IBorders borders = ws.GetCell( i, j ).CellXf.Borders;
								// The || skips the bottom edge when the top edge's Run returns
								// true; with the operations here both edges are always visited.
								if( op.Run( borders, BordersIndex.EdgeTop ) || op.Run( borders, BordersIndex.EdgeBottom ) )
									return;
							}
						}
					}
				}

				private class InsideVerticalExecutor : Executor
				{
					public override void Execute( Area area, Operation op )
					{
						// Mirrors InsideHorizontalExecutor by columns: right edge of the first
						// column, left edge of the last column, and both side edges of each column
						// in between.
						WorksheetData ws = area.ws;

						for( int i = area.row; i < area.row + area.height; i++ )
						{
							if( op.Run( ws.GetCell( i, area.column ).CellXf.Borders, BordersIndex.EdgeRight ) )
								return;
						}

						int column = area.column + area.width - 1;
						for( int i = area.row; i < area.row + area.height; i++ )
						{
							if( op.Run( ws.GetCell( i, column ).CellXf.Borders, BordersIndex.EdgeLeft ) )
								return;
						}

						for( int i = area.row; i < area.row + area.height; i++ )
						{
							for( int j = area.column + 1; j < area.column + area.width - 1; j++ )
							{
								IBorders borders = ws.GetCell( i, j ).CellXf.Borders;
								if( op.Run( borders, BordersIndex.EdgeLeft ) || op.Run( borders, BordersIndex.EdgeRight ) )
									return;
							}
						}
					}
				}

				/// <summary>
				/// Shared by DiagonalDown and DiagonalUp; the index given at construction is passed
				/// for every cell in the block.
				/// </summary>
				private class DiagonalExecutor : Executor
				{
					protected BordersIndex index;

					public DiagonalExecutor( BordersIndex index )
					{
						this.index = index;
					}

					public override void Execute( Area area, Operation op )
					{
						WorksheetData ws = area.ws;
						for( int i = area.row; i < area.row + area.height; i++ )
						{
							for( int j = area.column; j < area.column + area.width; j++ )
							{
								if( op.Run( ws.GetCell( i, j ).CellXf.Borders, index ) )
									return;
							}
						}
					}
				}
			}
			#endregion
		}

		/// <summary>
		/// Each getter compares every cell's font property with the top-left cell's and returns a
		/// marker when any differ: null for BooleanWrapper and string properties, -4142 for
		/// numbers, Undefined for the enums.
		/// </summary>
		private class FontImpl : IFont
		{
			private readonly Area area;

			public FontImpl( Area area )
			{
				this.area = area;
			}

			public Background Background
			{
				get
				{
					Background source = area.ws.GetCell( area.row, area.column, true ).CellXf.Font.Background;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							if( source != area.ws.GetCell( i, j, true ).CellXf.Font.Background )
							{
								return Background.Undefined;
							}
						}
					}

					return source;
				}
				set
				{
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							area.ws.GetCell( i, j, true ).CellXf.Font.Background = value;
						}
					}
				}
			}

			public BooleanWrapper Bold
			{
				get
				{
					// The loop compares each cell (i, j) with the top-left cell.
					BooleanWrapper source = area.ws.GetCell( area.row, area.column, true ).CellXf.Font.Bold;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							if( source != area.ws.GetCell( i, j, true ).CellXf.Font.Bold )
							{
								return null;
							}
						}
					}

					return source;
				}
				set
				{
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							area.ws.GetCell( i, j, true ).CellXf.Font.Bold = value;
						}
					}
				}
			}

			public Color Color
			{
				get
				{
					// Converts the shared font colour index to a Color through the workbook
					// palette.
					return area.ws.Workbook.Colors[ColorIndex];
				}
				set
				{
					ColorIndex = area.ws.Workbook.Colors.GetColorIndex( value );
				}
			}

			public int ColorIndex
			{
				get
				{
					int val = area.ws.GetCell( area.row, area.column, true ).CellXf.Font.ColorIndex;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							if( area.ws.GetCell( i, j, true ).CellXf.Font.ColorIndex != val )
							{
								return -4142;
							}
						}
					}

					return val;
				}
				set
				{
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							area.ws.GetCell( i, j, true ).CellXf.Font.ColorIndex = value;
						}
					}
				}
			}

			public String FontStyle
			{
				get
				{
					String val = area.ws.GetCell( area.row, area.column, true ).CellXf.Font.FontStyle;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							// String != compares contents, so two separately built but equal
							// strings count as the same style.
							if( area.ws.GetCell( i, j, true ).CellXf.Font.FontStyle != val )
							{
								return null;
							}
						}
					}

					return val;
				}
				set
				{
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							area.ws.GetCell( i, j, true ).CellXf.Font.FontStyle = value;
						}
					}
				}
			}

			public BooleanWrapper Italic
			{
				get
				{
					BooleanWrapper val = area.ws.GetCell( area.row, area.column, true ).CellXf.Font.Italic;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							if( val != area.ws.GetCell( i, j, true ).CellXf.Font.Italic )
							{
								return null;
							}
						}
					}

					return val;
				}
				set
				{
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							area.ws.GetCell( i, j, true ).CellXf.Font.Italic = value;
						}
					}
				}
			}

			public BooleanWrapper OutlineFont
			{
				get
				{
					BooleanWrapper val = area.ws.GetCell( area.row, area.column, true ).CellXf.Font.OutlineFont;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							if( val != area.ws.GetCell( i, j, true ).CellXf.Font.OutlineFont )
							{
								return null;
							}
						}
					}

					return val;
				}
				set
				{
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							area.ws.GetCell( i, j, true ).CellXf.Font.OutlineFont = value;
						}
					}
				}
			}

			public BooleanWrapper Shadow
			{
				get
				{
					BooleanWrapper val = area.ws.GetCell( area.row, area.column, true ).CellXf.Font.Shadow;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							if( val != area.ws.GetCell( i, j, true ).CellXf.Font.Shadow )
							{
								return null;
							}
						}
					}

					return val;
				}
				set
				{
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							area.ws.GetCell( i, j, true ).CellXf.Font.Shadow = value;
						}
					}
				}
			}

			public double Size
			{
				get
				{
					double val = area.ws.GetCell( area.row, area.column, true ).CellXf.Font.Size;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							if( val != area.ws.GetCell( i, j, true ).CellXf.Font.Size )
							{
								// The mixed-size marker is -4142 converted to double; the exact !=
								// on doubles means 10 and 10.0000001 count as different.
								return -4142;
							}
						}
					}

					return val;
				}
				set
				{
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							area.ws.GetCell( i, j, true ).CellXf.Font.Size = value;
						}
					}
				}
			}

			public BooleanWrapper Strikethrough
			{
				get
				{
					BooleanWrapper val = area.ws.GetCell( area.row, area.column, true ).CellXf.Font.Strikethrough;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							if( val != area.ws.GetCell( i, j, true ).CellXf.Font.Strikethrough )
							{
								return null;
							}
						}
					}

					return val;
				}
				set
				{
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							area.ws.GetCell( i, j, true ).CellXf.Font.Strikethrough = value;
						}
					}
				}
			}

			public BooleanWrapper Subscript
			{
				get
				{
					BooleanWrapper val = area.ws.GetCell( area.row, area.column, true ).CellXf.Font.Subscript;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							if( val != area.ws.GetCell( i, j, true ).CellXf.Font.Subscript )
							{
								return null;
							}
						}
					}

					return val;
				}
				set
				{
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							area.ws.GetCell( i, j, true ).CellXf.Font.Subscript = value;
						}
					}
				}
			}

			public BooleanWrapper Superscript
			{
				get
				{
					BooleanWrapper val = area.ws.GetCell( area.row, area.column, true ).CellXf.Font.Superscript;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							if( val != area.ws.GetCell( i, j, true ).CellXf.Font.Superscript )
							{
								return null;
							}
						}
					}

					return val;
				}
				set
				{
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							area.ws.GetCell( i, j, true ).CellXf.Font.Superscript = value;
						}
					}
				}
			}

			public UnderlineStyle Underline
			{
				get
				{
					UnderlineStyle val = area.ws.GetCell( area.row, area.column, true ).CellXf.Font.Underline;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							if( val != area.ws.GetCell( i, j, true ).CellXf.Font.Underline )
							{
								return UnderlineStyle.Undefined;
							}
						}
					}

					return val;
				}
				set
				{
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							area.ws.GetCell( i, j, true ).CellXf.Font.Underline = value;
						}
					}
				}
			}

			/// <summary>
			/// Read-only; a block's font index is changed through Rebind instead.
			/// </summary>
			public int Index
			{
				get
				{
					int val = area.ws.GetCell( area.row, area.column, true ).CellXf.Font.Index;
					for( int i = area.row; i < area.row + area.height; i++ )
					{
						for( int j = area.column; j < area.column + area.width; j++ )
						{
							if( val != area.ws.GetCell( i, j, true ).CellXf.Font.Index )
							{
								return -4142;
							}
						}
					}

					return val;
				}
			}

			/// <summary>
			/// Calls Rebind with the same index on each cell's font, row by row.
			/// </summary>
			public void Rebind( int index )
			{
				for( int i = area.row; i < area.row + area.height; i++ )
				{
					for( int j = area.column; j < area.column + area.width; j++ )
					{
						area.ws.GetCell( i, j, true ).CellXf.Font.Rebind( index );
					}
				}
			}
		}
		#endregion
	}
}
