/*
 * Supplies CalcValue arrays filled with a given default for chunked storage. DirectAllocator makes
 * exact-length arrays, and PooledAllocator rents arrays from the shared ArrayPool; both are
 * stateless singletons reached through Instance.
 */
using System;
using System.Buffers;
using System.Runtime.CompilerServices;

#nullable enable

namespace GrapeCity.Documents.Excel
{
  internal abstract class ArrayAllocator
  {
    public abstract CalcValue[] Allocate(int length, CalcValue defaultValue);
  }

  internal sealed class DirectAllocator : ArrayAllocator
  {
    private static readonly DirectAllocator instance = new DirectAllocator();

    public static DirectAllocator Instance => DirectAllocator.instance;

    private DirectAllocator()
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override CalcValue[] Allocate(int length, CalcValue defaultValue)
    {
      // A new array already holds default(CalcValue) in each slot, so the fill runs only when the
      // default's RawType differs from its own default.
      CalcValue[] array = new CalcValue[length];
      if (defaultValue.RawType != default)
        array.AsSpan<CalcValue>().Fill(defaultValue);
      return array;
    }
  }

  /// <summary>Allocates value array from the shared buffer pool.</summary>
  internal sealed class PooledAllocator : ArrayAllocator
  {
    private static readonly PooledAllocator instance = new PooledAllocator();

    public static PooledAllocator Instance => PooledAllocator.instance;

    private PooledAllocator()
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override CalcValue[] Allocate(int length, CalcValue defaultValue)
    {
      // Rent may return a longer array than asked for, and a rented array can still hold an
      // earlier user's values, so the whole buffer is filled, extra slots included.
      CalcValue[] buffer = ArrayPool<CalcValue>.Shared.Rent(length);
      buffer.AsSpan<CalcValue>().Fill(defaultValue);
      return buffer;
    }
  }
}
