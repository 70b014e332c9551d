/*
 * Holds a rows-by-columns grid of CalcValue cells in one of three storages chosen in the
 * constructor. Grids of up to 2048 rows use a flat row-major array. Larger grids use chunks of
 * 1024 rows, each allocated on its first non-default write. When options are not Default, a
 * dictionary holds only the non-default cells. CellMatrix forwards indexing, copying and release
 * to the storage. Each storage hands out GridView objects for the whole grid or a row range; flat
 * and chunked views can also make a ChunkCursor over the storage's own arrays, so writes through
 * the cursor land in the storage.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

#nullable enable

namespace GrapeCity.Documents.Excel
{
  internal class CellMatrix : IEnumerable<CalcValue>
  {
    private readonly CellMatrix.GridStorage storage;
    private readonly int rowCount;
    private readonly int columnCount;

    public int RowCount
    {
      get => this.rowCount;
    }

    public int ColumnCount
    {
      get => this.columnCount;
    }

    public int CellCount
    {
      get => this.rowCount * this.columnCount;
    }

    public bool IsEmpty
    {
      // A matrix with zero rows or zero columns counts as empty; zero is allowed because only
      // negative sizes are rejected.
      get => this.rowCount == 0 || this.columnCount == 0;
    }

    public int Rank
    {
      get => 2;
    }

    public CalcValue this[int row, int column]
    {
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      get => this.storage[row, column];
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      set => this.storage[row, column] = value;
    }

    /// <summary>
    /// Dimension 0 is rows and 1 is columns; any other value throws ArgumentOutOfRangeException.
    /// </summary>
    public int GetDimension(int dim)
    {
      if (dim == 0)
        return this.rowCount;
      if (dim == 1)
        return this.columnCount;
      throw new ArgumentOutOfRangeException(nameof (dim));
    }

    /// <summary>
    /// Creates an array of the given size.
    /// </summary>
    /// <param name="defaultValue">Value used to initialize all the elements in the array.</param>
    public CellMatrix(
      int rowCount,
      int columnCount,
      CalcValue defaultValue = default,
      ArrayOptions options = ArrayOptions.Default,
      AllocationKind allocation = AllocationKind.None)
    {
      if (rowCount < 0 || columnCount < 0)
        throw new ArgumentException("Max size is 2 GB");
      if (options == ArrayOptions.Default)
      {
        // Example: 2048 rows gives one flat array, while 5000 rows gives ChunkedStorage with
        // ceil(5000 / 1024) = 5 chunk slots, all null until written. Only the chunked storage
        // receives the allocation kind, so flat and sparse storage never use the pool.
        if (rowCount <= 2048)
          this.storage = (CellMatrix.GridStorage) new CellMatrix.FlatStorage(rowCount, columnCount, defaultValue);
        else
          this.storage = (CellMatrix.GridStorage) new CellMatrix.ChunkedStorage(rowCount, columnCount, defaultValue, 1024, allocation);
      }
      else
        this.storage = (CellMatrix.GridStorage) new CellMatrix.SparseStorage(rowCount, columnCount, defaultValue);
      this.rowCount = rowCount;
      this.columnCount = columnCount;
    }

    private CellMatrix(CellMatrix.GridStorage source, int rowCount, int columnCount)
    {
      this.storage = source;
      this.rowCount = rowCount;
      this.columnCount = columnCount;
    }

    /// <summary>
    /// Returns null for a null array. Otherwise the matrix uses default options, so up to 2048 rows
    /// get flat storage and more get chunked storage, and values are copied row by row.
    /// </summary>
    public static CellMatrix? FromArray(CalcValue[,]? values)
    {
      if (values == null)
        return null;
      CellMatrix matrix = new CellMatrix(values.GetLength(0), values.GetLength(1));
      // A cursor over all rows writes cells in the same row-major order as the loops. It is null
      // only when a flat matrix has zero rows, and then the indexer loop runs instead.
      ChunkCursor? cursor = matrix.GetRows(0, matrix.rowCount).TryGetCursor();
      if (cursor != null)
      {
        for (int index1 = 0; index1 < values.GetLength(0); ++index1)
        {
          for (int index2 = 0; index2 < values.GetLength(1); ++index2)
          {
            // Advance comes before the write because a new cursor sits one position before its
            // first cell.
            cursor.Advance();
            cursor.Current2 = values[index1, index2];
          }
        }
        return matrix;
      }
      for (int index1 = 0; index1 < values.GetLength(0); ++index1)
      {
        for (int index2 = 0; index2 < values.GetLength(1); ++index2)
          matrix[index1, index2] = values[index1, index2];
      }
      return matrix;
    }

    /// <summary>
    /// The clone gets its own copy of the storage, so later writes to either matrix do not show in
    /// the other.
    /// </summary>
    public CellMatrix Clone() => new CellMatrix(this.storage.Copy(), this.rowCount, this.columnCount);

    /// <summary>
    /// Enumeration uses RowView, which covers every row. CellView is not used because for chunked
    /// storage it can skip leading and trailing unallocated chunks.
    /// </summary>
    public IEnumerator<CalcValue> GetEnumerator() => this.RowView.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

    /// <summary>
    /// Only chunked storage built with pool allocation does anything here; flat and sparse storage
    /// have nothing to return.
    /// </summary>
    public void Release() => this.storage.Release();

    public GridView CellView => this.storage.FullView;

    public GridView RowView => this.storage.GetRange(0, this.rowCount);

    public CalcValue DefaultValue => this.storage.DefaultValue;

    public GridView GetRows(int start, int end) => this.storage.GetRange(start, end);

    private abstract class GridStorage
    {
      public abstract CalcValue this[int row, int column] { get; set; }

      public abstract CellMatrix.GridStorage Copy();

      public abstract GridView FullView { get; }

      public abstract CalcValue DefaultValue { get; }

      public abstract void Release();

      public abstract int RowCount { get; }

      public abstract int ColumnCount { get; }

      /// <summary>
      /// The base range is a StorageSlice with no cursor, so enumerating it goes through the
      /// indexer. Flat and chunked storage override this method.
      /// </summary>
      public virtual GridView GetRange(int start, int end)
      {
        return (GridView) new CellMatrix.GridStorage.StorageSlice(this, start, end);
      }

      private sealed class StorageSlice : GridView
      {
        private readonly CellMatrix.GridStorage storage;
        private readonly int rowStart;
        private readonly int rowEnd;

        public StorageSlice(CellMatrix.GridStorage storage, int rowStart, int rowEnd)
        {
          this.storage = storage;
          this.rowStart = rowStart;
          this.rowEnd = rowEnd;
        }

        /// <summary>
        /// Rows and columns pass through unchanged, so callers index with absolute rows, not
        /// offsets from rowStart.
        /// </summary>
        public override CalcValue this[int row, int column] => this.storage[row, column];

        public override int RowStart => this.rowStart;

        public override int ColumnStart => 0;

        public override int RowExtent => this.rowEnd - this.rowStart;

        public override int ColumnExtent => this.storage.ColumnCount;
      }
    }

    private sealed class SparseStorage : CellMatrix.GridStorage
    {
      /// <summary>
      /// Stays null until the first non-default value is written; each key packs a row and a column
      /// as GetKey builds it.
      /// </summary>
      private Dictionary<long, CalcValue>? values;
      private readonly int rowCount;
      private readonly int columnCount;
      private readonly CalcValue defaultValue;

      public override GridView FullView
      {
        get => (GridView) new CellMatrix.SparseStorage.SparseView(this);
      }

      public override CalcValue DefaultValue => this.defaultValue;

      public override int RowCount => this.rowCount;

      public override int ColumnCount => this.columnCount;

      public SparseStorage(int rowCount, int columnCount, CalcValue defaultValue)
      {
        this.rowCount = rowCount;
        this.columnCount = columnCount;
        this.defaultValue = defaultValue;
      }

      public override CalcValue this[int row, int column]
      {
        get
        {
          this.CheckBounds(row, column);
          if (this.values == null)
            return this.defaultValue;
          long key = this.GetKey(row, column);
          CalcValue value;
          return this.values.TryGetValue(key, out value) ? value : this.defaultValue;
        }
        set
        {
          this.CheckBounds(row, column);
          // A value equal to the default is not stored while the dictionary is still null, so
          // reads keep falling back to the default value without allocating.
          if (this.values == null && value.Equals(this.defaultValue))
            return;
          if (this.values == null)
            this.values = new Dictionary<long, CalcValue>();
          long key = this.GetKey(row, column);
          // Writing the default removes the entry, so the dictionary holds only cells that differ
          // from the default.
          if (value.Equals(this.defaultValue))
          {
            this.values.Remove(key);
          }
          else
          {
            this.values[key] = value;
          }
        }
      }

      /// <summary>
      /// The row fills the low 32 bits and the column the high 32 bits. CheckBounds has already
      /// made both non-negative, so the row cannot sign-extend over the column. Example: row 5,
      /// column 2 gives 0x0000000200000005.
      /// </summary>
      private long GetKey(int row, int column) => (long) row | (long) column << 32;

      private void CheckBounds(int row, int column)
      {
        if (row < 0 || row >= this.rowCount)
          throw new ArgumentOutOfRangeException(nameof (row));
        if (column < 0 || column >= this.columnCount)
          throw new ArgumentOutOfRangeException(nameof (column));
      }

      public override CellMatrix.GridStorage Copy()
      {
        return (CellMatrix.GridStorage) new CellMatrix.SparseStorage(this.rowCount, this.columnCount, this.defaultValue)
        {
          // The copy gets a new dictionary with the same entries, or null if no value was ever
          // stored.
          values = this.values == null ? (Dictionary<long, CalcValue>?) null : new Dictionary<long, CalcValue>((IDictionary<long, CalcValue>) this.values)
        };
      }

      public override void Release()
      {
      }

      private sealed class SparseView : GridView
      {
        private readonly CellMatrix.SparseStorage storage;

        public SparseView(CellMatrix.SparseStorage storage) => this.storage = storage;

        public override CalcValue this[int row, int column] => this.storage[row, column];

        public override int RowExtent => this.storage.rowCount;

        public override int ColumnExtent => this.storage.columnCount;

        public override int RowStart => 0;

        public override int ColumnStart => 0;
      }
    }

    private sealed class ChunkedStorage : CellMatrix.GridStorage
    {
      public const int DefaultChunkWidth = 1024;
      /// <summary>
      /// One slot per block of chunkRows rows; a null slot means every cell in that block holds the
      /// default value.
      /// </summary>
      private readonly CalcValue[][] chunks;
      private readonly CalcValue defaultValue;
      private readonly AllocationKind allocationKind;
      private readonly int chunkRows;
      private readonly int columnCount;
      private readonly int rowCount;
      private readonly ArrayAllocator allocator;
      /// <summary>
      /// True while pooled chunks may still need returning. ReleaseChunks clears it, so a later
      /// Release or finalizer run does nothing.
      /// </summary>
      private volatile bool needsRelease;

      public ChunkedStorage(int rowCount, int columnCount, CalcValue defaultValue, int chunkRows = 1024, AllocationKind allocation = AllocationKind.None)
      {
        // A chunk holds chunkRows times columnCount cells in one array, so that product must fit
        // an int. With 1024 rows per chunk, columnCount can be at most 2097151.
        if ((long) chunkRows * (long) columnCount > (long) int.MaxValue)
          throw new ArgumentException(nameof (columnCount));
        this.chunkRows = chunkRows;
        this.columnCount = columnCount;
        this.rowCount = rowCount;
        // The number of chunk slots is rounded up. Example: 3000 rows at 1024 per chunk gives 3
        // slots, and the last one holds rows 2048 to 2999 plus unused space.
        int length = (int) Math.Ceiling((double) rowCount / (double) chunkRows);
        this.chunks = new CalcValue[length][];
        this.defaultValue = defaultValue;
        this.allocationKind = allocation;
        // Without pool allocation there is nothing to return, so the finalizer is suppressed.
        // Otherwise chunks come from the shared pool, and the finalizer calls ReleaseChunks if
        // Release was not called.
        if (allocation == AllocationKind.None)
        {
          this.allocator = (ArrayAllocator) DirectAllocator.Instance;
          GC.SuppressFinalize((object) this);
        }
        else
        {
          this.allocator = (ArrayAllocator) PooledAllocator.Instance;
          this.needsRelease = true;
        }
      }

      private ChunkedStorage(CalcValue[][] chunks, int chunkRows, int columnCount, int rowCount)
      {
        this.chunks = chunks;
        this.chunkRows = chunkRows;
        this.columnCount = columnCount;
        this.rowCount = rowCount;
        this.allocationKind = AllocationKind.None;
        this.allocator = (ArrayAllocator) DirectAllocator.Instance;
        GC.SuppressFinalize((object) this);
      }

      ~ChunkedStorage()
      {
        if (!this.needsRelease)
          return;
        this.ReleaseChunks(false);
      }

      public override CalcValue this[int row, int column]
      {
        get
        {
          // Example: with chunkRows 1024 and 10 columns, row 2050, column 3 reads chunk 2, local
          // row 2, slot 2 * 10 + 3 = 23. A missing chunk reads as the default.
          int num = row / this.chunkRows;
          CalcValue[] chunk = this.chunks[num];
          if (chunk == null)
            return this.defaultValue;
          int index = row - this.chunkRows * num;
          return chunk[index * this.columnCount + column];
        }
        set
        {
          int index1 = row / this.chunkRows;
          CalcValue[] chunk = this.chunks[index1];
          if (chunk == null)
          {
            // Writing the default into a missing chunk changes nothing, so no chunk is allocated.
            if (this.defaultValue.Equals(value))
              return;
            CalcValue[] allocated = this.allocator.Allocate(this.chunkRows * this.columnCount, this.defaultValue);
            this.chunks[index1] = allocated;
            chunk = allocated;
          }
          int index2 = row - this.chunkRows * index1;
          chunk[index2 * this.columnCount + column] = value;
        }
      }

      public override GridView FullView
      {
        get => (GridView) new CellMatrix.ChunkedStorage.ChunkedFullView(this);
      }

      public override CalcValue DefaultValue => this.defaultValue;

      public override int RowCount => this.rowCount;

      public override int ColumnCount => this.columnCount;

      /// <summary>
      /// The copy always uses direct allocation, so it needs no Release even when this storage
      /// rents from the pool. Unallocated chunks stay null, and each allocated chunk is copied into
      /// a new array.
      /// </summary>
      public override CellMatrix.GridStorage Copy()
      {
        CellMatrix.ChunkedStorage copy = new CellMatrix.ChunkedStorage(this.rowCount, this.columnCount, this.defaultValue, this.chunkRows);
        CalcValue[][] copies = copy.chunks;
        for (int index = 0; index < this.chunks.Length; ++index)
        {
          CalcValue[] source = this.chunks[index];
          if (source != null)
            copies[index] = ((IEnumerable<CalcValue>) source).ToArray<CalcValue>();
        }
        return (CellMatrix.GridStorage) copy;
      }

      public override void Release() => this.ReleaseChunks(true);

      private void ReleaseChunks(bool disposing)
      {
        // Only pool-allocated storage that still holds its buffers returns them. The flag is
        // cleared before the loop, so a second call does nothing.
        if (this.allocationKind != AllocationKind.PoolAllocatedItems || !this.needsRelease)
          return;
        this.needsRelease = false;
        for (int index = 0; index < this.chunks.Length; ++index)
        {
          CalcValue[] buffer = this.chunks[index];
          if (buffer != null)
          {
            // The slot is cleared before the buffer goes back to the pool, so later reads of those
            // rows give the default and not pool contents.
            this.chunks[index] = null!;
            ArrayPool<CalcValue>.Shared.Return(buffer);
          }
        }
        // From the finalizer, disposing is false and there is nothing to suppress. From Release,
        // suppressing stops the finalizer from running after the buffers are gone.
        if (!disposing)
          return;
        GC.SuppressFinalize((object) this);
      }

      public override GridView GetRange(int start, int end)
      {
        return (GridView) new CellMatrix.ChunkedStorage.ChunkedRangeView(this, start, end);
      }

      private sealed class ChunkedFullView : GridView
      {
        private readonly CellMatrix.ChunkedStorage storage;
        private readonly int rowExtent;
        private readonly int rowStart;

        /// <summary>
        /// The view spans from the first to the last allocated chunk, clipped to rowCount; with no
        /// chunk allocated, start and extent both stay 0. Example: 3000 rows with only chunk 2
        /// allocated gives rowStart 2048 and extent min(952, 1024) = 952. The span is fixed when
        /// the view is built.
        /// </summary>
        public ChunkedFullView(CellMatrix.ChunkedStorage storage)
        {
          this.storage = storage;
          CalcValue[][] chunks = storage.chunks;
          int length = chunks.Length;
          int num1 = -1;
          int num2 = -1;
          for (int index = 0; index < length; ++index)
          {
            if (chunks[index] != null)
            {
              if (num1 == -1)
                num1 = index;
              num2 = index;
            }
          }
          if (num1 == -1)
            return;
          this.rowStart = num1 * storage.chunkRows;
          this.rowExtent = Math.Min(this.storage.rowCount - this.RowStart, (num2 - num1 + 1) * storage.chunkRows);
        }

        public override CalcValue this[int row, int column] => this.storage[row, column];

        public override int RowExtent
        {
          get => this.rowExtent;
        }

        public override int ColumnExtent
        {
          get => this.storage.columnCount;
        }

        public override int RowStart
        {
          get => this.rowStart;
        }

        public override int ColumnStart => 0;

        public override ChunkCursor? TryGetCursor()
        {
          // The cursor covers only the rows this view spans.
          return this.storage.GetRange(this.RowStart, this.RowStart + this.RowExtent).TryGetCursor();
        }
      }

      private sealed class ChunkedRangeView : GridView
      {
        private readonly CellMatrix.ChunkedStorage storage;
        private readonly int rowStart;
        private readonly int rowEnd;

        public ChunkedRangeView(CellMatrix.ChunkedStorage storage, int rowStart, int rowEnd)
        {
          this.storage = storage;
          this.rowStart = rowStart;
          this.rowEnd = rowEnd;
        }

        public override CalcValue this[int row, int column] => this.storage[row, column];

        public override int RowStart => this.rowStart;

        public override int ColumnStart => 0;

        public override int RowExtent => this.rowEnd - this.rowStart;

        public override int ColumnExtent => this.storage.ColumnCount;

        public override ChunkCursor? TryGetCursor()
        {
          // The cursor gets this storage's own chunk array and allocator, so chunks it allocates
          // on write stay in the storage.
          return new ChunkCursor(this.storage.chunks, this.storage.defaultValue, this.storage.chunkRows, this.rowStart, this.storage.columnCount, this.storage.allocator);
        }
      }
    }

    private sealed class FlatStorage : CellMatrix.GridStorage
    {
      private readonly CalcValue[] values;
      private readonly int columnCount;
      private readonly int rowCount;
      private readonly CalcValue defaultValue;

      private FlatStorage(CalcValue[] values, CalcValue defaultValue, int rowCount, int columnCount)
      {
        this.values = values;
        this.defaultValue = defaultValue;
        this.columnCount = columnCount;
        this.rowCount = rowCount;
      }

      public FlatStorage(int rowCount, int columnCount, CalcValue defaultValue)
      {
        // Cells are stored row-major, so cell (r, c) sits at r * columnCount + c.
        this.values = new CalcValue[rowCount * columnCount];
        this.rowCount = rowCount;
        this.columnCount = columnCount;
        if (defaultValue.RawType == default)
          return;
        Span<CalcValue> span = MemoryExtensions.AsSpan<CalcValue>(this.values);
        CalcValue obj = defaultValue;
        span.Fill(obj);
        this.defaultValue = defaultValue;
      }

      public override CalcValue this[int row, int column]
      {
        get => this.values[row * this.columnCount + column];
        set => this.values[row * this.columnCount + column] = value;
      }

      public override GridView FullView
      {
        get => (GridView) new CellMatrix.FlatStorage.FlatFullView(this);
      }

      public override CalcValue DefaultValue => this.defaultValue;

      public override int RowCount => this.rowCount;

      public override int ColumnCount => this.columnCount;

      public override CellMatrix.GridStorage Copy()
      {
        // The clone copies the array, so the new storage shares no cells with this one.
        return (CellMatrix.GridStorage) new CellMatrix.FlatStorage((CalcValue[]) this.values.Clone(), this.defaultValue, this.rowCount, this.columnCount);
      }

      public override void Release()
      {
      }

      public override GridView GetRange(int start, int end)
      {
        return (GridView) new CellMatrix.FlatStorage.FlatRangeView(this, start, end);
      }

      private sealed class FlatFullView : GridView
      {
        private readonly CellMatrix.FlatStorage storage;

        public FlatFullView(CellMatrix.FlatStorage storage) => this.storage = storage;

        public override CalcValue this[int row, int column] => this.storage[row, column];

        public override int RowStart => 0;

        public override int ColumnStart => 0;

        public override int RowExtent => this.storage.rowCount;

        public override int ColumnExtent => this.storage.columnCount;

        /// <summary>
        /// Delegates to a range over all rows, which yields null for a zero-row grid.
        /// </summary>
        public override ChunkCursor? TryGetCursor() => this.storage.GetRange(0, this.RowExtent).TryGetCursor();
      }

      private sealed class FlatRangeView : GridView
      {
        private readonly CellMatrix.FlatStorage storage;
        private readonly int rowStart;
        private readonly int rowEnd;

        public FlatRangeView(CellMatrix.FlatStorage storage, int rowStart, int rowEnd)
        {
          this.storage = storage;
          this.rowStart = rowStart;
          this.rowEnd = rowEnd;
        }

        public override CalcValue this[int row, int column] => this.storage[row, column];

        public override int RowStart => this.rowStart;

        public override int ColumnStart => 0;

        public override int RowExtent => this.rowEnd - this.rowStart;

        public override int ColumnExtent => this.storage.ColumnCount;

        public override ChunkCursor? TryGetCursor()
        {
          // An empty row range yields no cursor, so enumeration and FromArray fall back to the
          // indexer.
          if (this.rowStart >= this.rowEnd)
            return null;
          // The whole array is passed as a single chunk with chunkRows equal to rowCount, so the
          // cursor never crosses a chunk boundary inside the grid. Example: 100 rows, 4 columns
          // and rowStart 10 give chunkIndex 0 and position 39.
          return new ChunkCursor(new CalcValue[1][]
          {
            this.storage.values
          }, this.storage.defaultValue, this.storage.rowCount, this.rowStart, this.storage.columnCount, (ArrayAllocator) DirectAllocator.Instance);
        }
      }
    }
  }
}
