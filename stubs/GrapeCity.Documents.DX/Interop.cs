// Stand-in for the interop base of the GrapeCity.Documents.DX wrapper over the Windows DirectX
// APIs (COM object lifetime, callbacks handed to native code, raw memory streams and pointers),
// which can't be had here. Written from the callers in 060 (the Devices font loaders): only the
// members they call. Memory is plain unmanaged memory from Marshal.AllocHGlobal.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace GrapeCity.Documents.DX
{
    /// <summary>Base of the wrapper's disposable objects.</summary>
    public abstract class DisposeBase : IDisposable
    {
        public abstract void Dispose();
    }

    /// <summary>A reference-counted object; NativePointer turns zero when the last reference goes.</summary>
    public class ComObject : DisposeBase
    {
        GCHandle handle;
        int references = 1;

        protected ComObject()
        {
            handle = GCHandle.Alloc(this, GCHandleType.Weak);
        }

        /// <summary>Identifies the live object; zero once it is released.</summary>
        public IntPtr NativePointer => handle.IsAllocated ? GCHandle.ToIntPtr(handle) : IntPtr.Zero;

        public int AddReference() => ++references;

        public override void Dispose()
        {
            if (references > 0 && --references == 0)
            {
                Dispose(true);
                handle.Free();
            }
        }

        protected virtual void Dispose(bool disposing) { }
    }

    /// <summary>Base of the callback objects the code hands to the native side.</summary>
    public abstract class CallbackBase : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }
    }

    /// <summary>A pointer with the size of the memory it points to.</summary>
    public struct DataPointer
    {
        public IntPtr Pointer;
        public int Size;

        public DataPointer(IntPtr pointer, int size)
        {
            Pointer = pointer;
            Size = size;
        }
    }

    /// <summary>A stream over raw memory, either its own or a view over memory it was given.</summary>
    public unsafe class DataStream : Stream
    {
        byte* buffer;
        readonly long size;
        readonly bool canRead, canWrite, owns;
        long position;

        /// <summary>Allocates <paramref name="sizeInBytes"/> bytes of its own.</summary>
        public DataStream(int sizeInBytes, bool canRead, bool canWrite)
        {
            buffer = (byte*)Marshal.AllocHGlobal(sizeInBytes);
            size = sizeInBytes;
            this.canRead = canRead;
            this.canWrite = canWrite;
            owns = true;
        }

        /// <summary>A view over memory that stays the caller's: nothing is copied.</summary>
        public DataStream(IntPtr userBuffer, long sizeInBytes, bool canRead, bool canWrite)
        {
            buffer = (byte*)userBuffer;
            size = sizeInBytes;
            this.canRead = canRead;
            this.canWrite = canWrite;
        }

        public override bool CanRead => canRead;
        public override bool CanSeek => true;
        public override bool CanWrite => canWrite;
        public override long Length => size;
        public long RemainingLength => size - position;
        public IntPtr DataPointer => (IntPtr)buffer;
        public IntPtr PositionPointer => (IntPtr)(buffer + position);

        public override long Position
        {
            get => position;
            set => Seek(value, SeekOrigin.Begin);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            long target = origin == SeekOrigin.Begin ? offset : origin == SeekOrigin.Current ? position + offset : size + offset;
            if (target < 0 || target > size)
                throw new ArgumentOutOfRangeException(nameof(offset));
            return position = target;
        }

        public void Write<T>(T value) where T : unmanaged
        {
            CheckSpace(sizeof(T), canWrite);
            *(T*)(buffer + position) = value;
            position += sizeof(T);
        }

        public override void Write(byte[] source, int offset, int count)
        {
            CheckSpace(count, canWrite);
            Marshal.Copy(source, offset, (IntPtr)(buffer + position), count);
            position += count;
        }

        public override int Read(byte[] target, int offset, int count)
        {
            if (!canRead)
                throw new NotSupportedException();
            int n = (int)Math.Min(count, RemainingLength);
            Marshal.Copy((IntPtr)(buffer + position), target, offset, n);
            position += n;
            return n;
        }

        void CheckSpace(long count, bool allowed)
        {
            if (!allowed)
                throw new NotSupportedException();
            if (count > RemainingLength)
                throw new EndOfStreamException();
        }

        public override void Flush() { }
        public override void SetLength(long value) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (owns && buffer != null)
                Marshal.FreeHGlobal((IntPtr)buffer);
            buffer = null;
            base.Dispose(disposing);
        }
    }

    public static unsafe class DXUtil
    {
        public static T Read<T>(IntPtr source) where T : unmanaged => *(T*)source;

        public static void CopyMemory(IntPtr destination, IntPtr source, int sizeInBytes)
            => Buffer.MemoryCopy((void*)source, (void*)destination, sizeInBytes, sizeInBytes);

        /// <summary>Disposes the object, if any, and clears the reference.</summary>
        public static void Dispose<T>(ref T value) where T : class, IDisposable
        {
            value?.Dispose();
            value = null;
        }
    }
}
