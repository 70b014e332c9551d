/*
 * Reads a rectangle of cells row by row, either through the indexer or through a ChunkCursor that
 * walks the backing arrays directly. GridView.GetEnumerator asks TryGetCursor first and falls back
 * to per-cell indexing when it returns null. ChunkCursor keeps a chunk index and a position inside
 * that chunk, and each Advance moves one cell in row-major order. Current2 reads or writes the
 * current cell, allocating a missing chunk only on the first non-default write. A cursor starts
 * one cell before its first cell, so it is advanced once before the first read or write.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

#nullable enable

namespace GrapeCity.Documents.Excel
{
  internal abstract class GridView : IEnumerable<CalcValue>
  {
    public abstract int RowStart { get; }

    public abstract int ColumnStart { get; }

    public abstract int RowExtent { get; }

    public abstract int ColumnExtent { get; }

    public abstract CalcValue this[int row, int column] { get; }

    public virtual IEnumerator<CalcValue> GetEnumerator()
    {
      ChunkCursor? cursor = this.TryGetCursor();
      if (cursor != null)
      {
        // The cursor yields exactly RowExtent times ColumnExtent cells; for example, 3 rows of 4
        // columns gives 12 successful MoveNext calls.
        int size = this.RowExtent * this.ColumnExtent;
        return cursor.Enumerate(size);
      }
      return this.EnumerateCells();
    }

    private IEnumerator<CalcValue> EnumerateCells()
    {
      int rowIndex = this.RowStart;
      int rowEnd = rowIndex + this.RowExtent;
      int columnStart = this.ColumnStart;
      int columnEnd = columnStart + this.ColumnExtent;
      int row;
      for (row = rowIndex; row < rowEnd; ++row)
      {
        int column;
        for (column = columnStart; column < columnEnd; ++column)
          yield return this[row, column];
      }
    }

    IEnumerator IEnumerable.GetEnumerator() => (IEnumerator) this.GetEnumerator();

    public virtual ChunkCursor? TryGetCursor() => null;
  }

  /// <summary>
  /// Allows to quickly iterate and modify a rectangular array.
  /// </summary>
  internal sealed class ChunkCursor
  {
    private readonly CalcValue[][] chunks;
    private readonly CalcValue defaultValue;
    private readonly int chunkLength;
    private readonly ArrayAllocator allocator;
    private CalcValue[]? chunk;
    private int chunkIndex;
    private int position;
    private bool isEmptyChunk;

    public ChunkCursor(
      CalcValue[][] chunks,
      CalcValue defaultValue,
      int chunkRows,
      int startRow,
      int columnCount,
      ArrayAllocator allocator)
    {
      this.chunks = chunks;
      this.defaultValue = defaultValue;
      this.chunkLength = chunkRows * columnCount;
      this.allocator = allocator;
      this.chunkIndex = startRow / chunkRows;
      int num = startRow % chunkRows;
      // Position starts one before the first cell of startRow, so the first Advance lands on it.
      // Example: chunkRows 1024, startRow 1030 and columnCount 3 give chunkIndex 1 and position
      // 17, and Advance then moves to 18, which is row 1030, column 0.
      this.position = num != 0 ? num * columnCount - 1 : -1;
      this.chunk = this.chunks[this.chunkIndex];
      this.isEmptyChunk = this.chunk == null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Advance()
    {
      ++this.position;
      if (this.position < this.chunkLength)
        return;
      // Crossing a chunk boundary moves to the next chunk's first cell. A null chunk there is
      // flagged, so reads return the default.
      this.position = 0;
      ++this.chunkIndex;
      this.chunk = this.chunks[this.chunkIndex];
      this.isEmptyChunk = this.chunk == null;
    }

    public CalcValue Current2
    {
      [MethodImpl(MethodImplOptions.AggressiveInlining)] get
      {
        return this.isEmptyChunk ? this.defaultValue : this.chunk![this.position];
      }
      [MethodImpl(MethodImplOptions.AggressiveInlining)] set
      {
        // Writing the default value to a missing chunk is skipped, so that chunk stays unallocated.
        if (this.isEmptyChunk && value.Equals(this.defaultValue))
          return;
        if (this.isEmptyChunk)
        {
          this.isEmptyChunk = false;
          // The new chunk is stored in the shared chunks array, so the owning storage sees it and
          // later cursors reuse it.
          this.chunk = this.allocator.Allocate(this.chunkLength, this.defaultValue);
          this.chunks[this.chunkIndex] = this.chunk;
        }
        this.chunk![this.position] = value;
      }
    }

    public IEnumerator<CalcValue> Enumerate(int size) => (IEnumerator<CalcValue>) new ChunkCursor.CursorEnumerator(this, size);

    private sealed class CursorEnumerator : IEnumerator<CalcValue>, IDisposable, IEnumerator
    {
      private readonly ChunkCursor cursor;
      private readonly int count;
      private int index;

      public CursorEnumerator(ChunkCursor cursor, int count)
      {
        this.cursor = cursor;
        this.count = count;
      }

      object? IEnumerator.Current => (object) this.Current;

      public CalcValue Current => this.cursor.Current2;

      public void Dispose()
      {
      }

      /// <summary>
      /// Each MoveNext advances the cursor, so Current is valid only after the first call. The
      /// cursor only moves forward, which is why Reset throws.
      /// </summary>
      public bool MoveNext()
      {
        if (this.index >= this.count)
          return false;
        ++this.index;
        this.cursor.Advance();
        return true;
      }

      public void Reset() => throw new NotSupportedException();
    }
  }
}
