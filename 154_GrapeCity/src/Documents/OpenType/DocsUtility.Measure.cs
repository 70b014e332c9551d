/*
 * Turns a file path, stream or byte array into one or more Font objects, and also defines the
 * node, stack and float-pair types used during measurement. ListNode subclasses carry an int, a
 * float, or a float with a byte array, and NodeList chains them into a capacity-bounded doubly
 * linked stack that pops at both ends and can rotate. FontLoader gets a raw byte pointer for every
 * input, from a memory-mapped view or a pinned array, and runs CheckHeaderBounds on it. It then
 * dispatches on the first big-endian 32-bit tag to CreateFont or CreateFontIfNameMatches. Path
 * loads set FontPath on the result, byte loads set FontData, and stream loads go through the byte
 * path.
 */
using System;
using GrapeCity.Documents.Text;
using System.IO;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Base node for NodeList, which owns the Previous/Next links. Every node has a float Value;
    /// IntNode overrides IsInteger and IntValue.
    /// </summary>
    public abstract class ListNode
    {
        private ListNode previous;
        private ListNode next;

        public abstract float Value { get; }

        /// <summary>
        /// Subclasses build a fresh node with the same payload and no Previous/Next links, so a
        /// clone can be added to another list.
        /// </summary>
        public abstract ListNode Clone();

        public ListNode Previous
        {
            get { return previous; }
            set { previous = value; }
        }

        public ListNode Next
        {
            get { return next; }
            set { next = value; }
        }

        public virtual bool IsInteger
        {
            get { return false; }
        }

        /// <summary>
        /// For nodes that don't override it, this goes to ErrorThrower.ThrowError18, and the
        /// trailing return 0 runs only if that call comes back. Check IsInteger before reading
        /// IntValue.
        /// </summary>
        public virtual int IntValue
        {
            get
            {
                ErrorThrower.ThrowError18();
                return 0;
            }
        }
    }

    internal class IntNode : ListNode
    {
        readonly int number;

        internal IntNode(int number)
        {
            this.number = number;
        }

        public override bool IsInteger
        {
            get
            {
                return true;
            }
        }

        public override int IntValue
        {
            get { return number; }
        }

        /// <summary>
        /// The int widens to float here, so magnitudes above 16,777,216 may not be exact in Value
        /// while IntValue stays exact.
        /// </summary>
        public override float Value
        {
            get { return number; }
        }

        public override ListNode Clone()
        {
            return new IntNode(number);
        }
    }

    internal class FloatNode : ListNode
    {
        private readonly float number;

        internal FloatNode(float number)
        {
            this.number = number;
        }

        public override float Value
        {
            get { return number; }
        }

        public override ListNode Clone()
        {
            return new FloatNode(number);
        }
    }

    internal class DataNode : FloatNode
    {
        private readonly byte[] data;

        internal DataNode(float number, byte[] data)
            : base(number)
        {
            this.data = data;
        }

        internal byte[] Data
        {
            get
            {
                return this.data;
            }
        }

        /// <summary>
        /// Passes the same byte array reference to the new node, so the original and the clone
        /// share one buffer.
        /// </summary>
        public override ListNode Clone()
        {
            return new DataNode(Value, Data);
        }
    }

    // linked list stack
    internal class NodeList
    {
        /// <summary>
        /// top is the most recently added node, seen as index 0 by NodeAt, First and PopFirst*.
        /// bottom is the oldest node and is taken by PopLast*.
        /// </summary>
        private ListNode top;
        private ListNode bottom;
        /// <summary>
        /// AddLast calls ErrorThrower.ThrowErrorInt01 once Count reaches this; the constructor does
        /// not validate it.
        /// </summary>
        private readonly int capacity;
        /// <summary>
        /// Count is the only emptiness test. Pops move top or bottom without clearing links, and
        /// AddLast on an empty list resets both ends.
        /// </summary>
        private int count;

        internal NodeList(int capacity)
        {
            this.capacity = capacity;
        }

        internal int Count
        {
            get
            {
                return count;
            }
            private set
            {
                count = value;
            }
        }

        /// <summary>
        /// Drops only the end references; detached nodes keep their own links.
        /// </summary>
        internal void Clear()
        {
            top = null;
            bottom = null;
            Count = 0;
        }

        /// <summary>
        /// Despite the name, this pushes at the top: the new node becomes top and NodeAt(0), and
        /// bottom changes only when the list was empty. Example: AddLast(A) then AddLast(B) gives
        /// top B and bottom A.
        /// </summary>
        internal void AddLast(ListNode node)
        {
            if (Count == capacity)
            {
                ErrorThrower.ThrowErrorInt01(capacity);
            }
            if (Count > 0)
            {
                top.Previous = node;
                node.Next = top;
                top = node;
                Count++;
            }
            else
            {
                top = node;
                bottom = node;
                Count = 1;
            }
        }

        internal ListNode First()
        {
            if (Count == 0)
            {
                ErrorThrower.ThrowError04();
            }
            return top;
        }

        /// <summary>
        /// Walks Next from top, so index 0 is the newest node and Count - 1 the oldest; the cost
        /// grows with index.
        /// </summary>
        internal ListNode NodeAt(int index)
        {
            if (index >= Count || index < 0)
            {
                ErrorThrower.ThrowErrorIntPair01(index, Count);
            }
            ListNode node = top;
            for (; index > 0; index--)
            {
                node = node.Next;
            }
            return node;
        }

        /// <summary>
        /// Removes from the top (newest). The Int and Float variants below do the same but return
        /// the payload instead of the node.
        /// </summary>
        internal ListNode PopFirst()
        {
            if (Count == 0)
            {
                ErrorThrower.ThrowError04();
            }
            Count--;
            ListNode node = top;
            top = node.Next;
            return node;
        }

        /// <summary>
        /// The node is unlinked and Count decremented before IntValue is read, so a non-integer top
        /// is gone from the stack even when IntValue reports an error.
        /// </summary>
        internal int PopFirstInt()
        {
            if (Count == 0)
            {
                ErrorThrower.ThrowError04();
            }
            Count--;
            ListNode node = top;
            top = node.Next;
            return node.IntValue;
        }

        internal float PopFirstFloat()
        {
            if (Count == 0)
            {
                ErrorThrower.ThrowError04();
            }
            Count--;
            ListNode node = top;
            top = node.Next;
            return node.Value;
        }

        /// <summary>
        /// Removes from the bottom (oldest); the two variants below return the payload instead.
        /// </summary>
        internal ListNode PopLast()
        {
            if (Count == 0)
            {
                ErrorThrower.ThrowError04();
            }
            Count--;
            ListNode node = bottom;
            bottom = node.Previous;
            return node;
        }

        internal int PopLastInt()
        {
            if (Count == 0)
            {
                ErrorThrower.ThrowError04();
            }
            Count--;
            ListNode node = bottom;
            bottom = node.Previous;
            return node.IntValue;
        }

        internal float PopLastFloat()
        {
            if (Count == 0)
            {
                ErrorThrower.ThrowError04();
            }
            Count--;
            ListNode node = bottom;
            bottom = node.Previous;
            return node.Value;
        }

        // Rolling part of stack include [Count - count, Count - 1]
        internal void Rotate(int shift, int count)
        {
            // count must be in 1..Count; the error reports count - 1 as the offending index.
            if (count > Count || count <= 0)
            {
                ErrorThrower.ThrowErrorIntPair01(count - 1, Count);
            }
            // Brings shift into 0..count-1. Example: shift -1 with count 3 gives -1 % 3 = -1, then
            // 2. Any multiple of count returns with no change.
            shift %= count;
            if (shift < 0)
            {
                shift += count;
            }
            else if (shift == 0)
            {
                return;
            }
            ListNode node = top;
            // Whole-stack case: after walking shift nodes down from top, the two ends are joined
            // into a ring and cut just before node, so the first shift nodes move to the bottom.
            // Example: A,B,C,D (top first) with shift 1 gives B,C,D,A. The ring links stay in
            // place; Count bounds every walk.
            if (count == Count)
            {
                for (; shift > 0; shift--)
                {
                    node = node.Next;
                }
                top.Previous = bottom;
                bottom.Next = top;
                bottom = node.Previous;
                top = node;
                return;
            }
            // Partial case: count becomes the section length left after the first shift nodes.
            // node ends at index shift, before at shift - 1, end at the old count (the first node
            // below the section) and beforeEnd at the section's last node.
            count -= shift;
            for (; shift > 0; shift--)
            {
                node = node.Next;
            }
            ListNode before = node.Previous;
            ListNode end = node;
            for (; count > 0; count--)
            {
                end = end.Next;
            }
            ListNode beforeEnd = end.Previous;
            // Relinks so the run node..beforeEnd comes first, then old top..before, then end
            // onward. Example: A,B,C,D,E with count 3 and shift 1 gives node B, before A, end D,
            // beforeEnd C, and the result B,C,A,D,E.
            end.Previous = before;
            before.Next = end;
            top.Previous = beforeEnd;
            beforeEnd.Next = top;
            top = node;
        }
    }

    /// <summary>
    /// Shared settable First/Second pair. Offset2 and Extent add only constructors, so they differ
    /// from each other only by type.
    /// </summary>
    internal abstract class FloatPair
    {
        protected float first;
        protected float second;

        internal float First
        {
            get { return first; }
            set { first = value; }
        }

        internal float Second
        {
            get { return second; }
            set { second = value; }
        }
    }

    internal class Offset2 : FloatPair
    {
        internal Offset2(float first, float second)
        {
            this.first = first;
            this.second = second;
        }
    }

    internal class Extent : FloatPair
    {
        internal Extent(float first, float second)
        {
            this.first = first;
            this.second = second;
        }
    }

    internal class FloatRect : FloatPair
    {
        private readonly float width;
        private readonly float height;
        private readonly float x;
        private readonly float y;

        /// <summary>
        /// Argument order is width, height, x, y, then first and second. The four rectangle values
        /// are readonly, while First/Second stay settable.
        /// </summary>
        internal FloatRect(float width, float height, float x, float y, float first, float second)
        {
            this.width = width;
            this.height = height;
            this.x = x;
            this.y = y;
            this.first = first;
            this.second = second;
        }

        internal float Width
        {
            get
            {
                return this.width;
            }
        }

        internal float Height
        {
            get
            {
                return this.height;
            }
        }

        internal float X
        {
            get
            {
                return this.x;
            }
        }

        internal float Y
        {
            get
            {
                return this.y;
            }
        }

    }

    internal static class FontLoader
    {
        /// <summary>
        /// Maps the whole file read-only, since capacity 0 and view size 0 take the file's length.
        /// The stream is left open by CreateFromFile (last argument true), so the outer using
        /// closes it. The header is checked against the stream length before one font is parsed.
        /// </summary>
        internal static unsafe Font LoadFont(string path, bool flag, string[] fallbacks)
        {
            Font font = null;
            path = Path.GetFullPath(path);

            using (var fileStream = new FileStream(path,
                FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
            {
                using (MemoryMappedFile file = MemoryMappedFile.CreateFromFile(fileStream, null, 0, MemoryMappedFileAccess.Read, HandleInheritability.None, true))
                {
                    using (var accessor = file.CreateViewAccessor(0, 0, MemoryMappedFileAccess.Read))
                    {
                        byte* ptr = null;
                        try
                        {
                            // ptr is valid only between AcquirePointer and ReleasePointer, so all
                            // parsing must finish inside this try. The finally releases only when
                            // acquisition actually set ptr.
                            accessor.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
                            CheckHeaderBounds(ptr, fileStream.Length);
                            font = LoadFromPointer(ptr, flag, fallbacks);
                        }
                        finally
                        {
                            if (ptr != null)
                            {
                                accessor.SafeMemoryMappedViewHandle.ReleasePointer();
                            }
                        }
                    }
                }
            }
            // A null result, such as from a collection with zero entries, gets no FontPath. The
            // stored path is the absolute one from GetFullPath.
            if (font != null)
            {
                font.FontPath = path;
            }
            return font;
        }

        /// <summary>
        /// Same mapping as LoadFont, but returns the first font whose name string matches name, or
        /// null.
        /// </summary>
        internal static unsafe Font LoadFontByName(string path, string name)
        {
            Font font = null;
            path = Path.GetFullPath(path);

            using (var fileStream = new FileStream(path,
                FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
            {
                using (MemoryMappedFile file = MemoryMappedFile.CreateFromFile(fileStream, null, 0, MemoryMappedFileAccess.Read, HandleInheritability.None, true))
                {
                    using (var accessor = file.CreateViewAccessor(0, 0, MemoryMappedFileAccess.Read))
                    {
                        byte* ptr = null;
                        try
                        {
                            accessor.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
                            CheckHeaderBounds(ptr, fileStream.Length);
                            font = LoadFromPointerByName(ptr, name);
                        }
                        finally
                        {
                            if (ptr != null)
                            {
                                accessor.SafeMemoryMappedViewHandle.ReleasePointer();
                            }
                        }
                    }
                }
            }
            if (font != null)
            {
                font.FontPath = path;
            }

            return font;
        }

        internal static unsafe int LoadFontCollection(string path, List<Font> fonts, bool flag)
        {
            // The count before loading marks which entries this call appends, so only those get
            // FontPath. Example: a list holding 2 fonts plus a file yielding 3 sets indices 2..4
            // and returns 3.
            var nCount = fonts.Count;

            path = Path.GetFullPath(path);

            using (var fileStream = new FileStream(path,
                FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
            {
                using (MemoryMappedFile file = MemoryMappedFile.CreateFromFile(fileStream, null, 0, MemoryMappedFileAccess.Read, HandleInheritability.None, true))
                {
                    using (var accessor = file.CreateViewAccessor(0, 0, MemoryMappedFileAccess.Read))
                    {
                        byte* ptr = null;
                        try
                        {
                            accessor.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
                            CheckHeaderBounds(ptr, fileStream.Length);
                            LoadCollectionFromPointer(ptr, fonts, flag);
                        }
                        finally
                        {
                            if (ptr != null)
                            {
                                accessor.SafeMemoryMappedViewHandle.ReleasePointer();
                            }
                        }
                    }
                }
            }

            var nNewCount = fonts.Count;
            for (int i = nCount; i < nNewCount; i++)
            {
                fonts[i].FontPath = path;
            }
            return nNewCount - nCount;
        }

        /// <summary>
        /// A negative length means read the rest of the stream. Seekable streams use Length -
        /// Position, where Convert.ToInt32 throws OverflowException above int.MaxValue;
        /// non-seekable streams are drained by ReadAllBytes. Any other length is handed to
        /// BitFlags.ReadBytes.
        /// </summary>
        internal static Font FromStream(Stream stream, int length, bool flag, string[] fallbacks)
        {
            byte[] data = null;
            if (length < 0)
            {
                if (stream.CanSeek)
                {
                    length = Convert.ToInt32(stream.Length - stream.Position);
                }
                else
                {
                    data = ReadAllBytes(stream);
                }
            }
            if (data == null)
            {
                data = BitFlags.ReadBytes(stream, length);
            }
            return FromBytes(data, flag, fallbacks);
        }

        /// <summary>
        /// Same length handling as FromStream, then name matching through FromBytesByName.
        /// </summary>
        internal static Font FromStreamByName(Stream stream, string name, int length)
        {
            byte[] data = null;
            if (length < 0)
            {
                if (stream.CanSeek)
                {
                    length = Convert.ToInt32(stream.Length - stream.Position);
                }
                else
                {
                    data = ReadAllBytes(stream);
                }
            }
            if (data == null)
            {
                data = BitFlags.ReadBytes(stream, length);
            }
            return FromBytesByName(data, name);
        }

        /// <summary>
        /// Same length handling as FromStream, then appends every font found through
        /// LoadCollectionFromBytes and returns how many were added.
        /// </summary>
        internal static int LoadCollectionFromStream(Stream stream, List<Font> fonts, int length, bool flag)
        {
            byte[] data = null;
            if (length < 0)
            {
                if (stream.CanSeek)
                {
                    length = Convert.ToInt32(stream.Length - stream.Position);
                }
                else
                {
                    data = ReadAllBytes(stream);
                }
            }
            if (data == null)
            {
                data = BitFlags.ReadBytes(stream, length);
            }
            return LoadCollectionFromBytes(data, fonts, flag);
        }

        /// <summary>
        /// Reads until Read returns 0, in 16192-byte chunks. A chunk is kept only if it received
        /// bytes, and reading continues only while the last chunk filled completely.
        /// </summary>
        private static byte[] ReadAllBytes(Stream stream)
        {
            var array = new List<byte[]>(80);
            int nReaded;

            do
            {
                var chunk = new byte[16192];
                var toRead = 16192;
                nReaded = 0;
                do
                {
                    var count = stream.Read(chunk, nReaded, toRead);
                    if (count == 0)
                    {
                        break;
                    }
                    nReaded += count;
                    toRead -= count;
                } while (toRead != 0);
                if (nReaded > 0)
                {
                    array.Add(chunk);
                }
            } while (nReaded == 16192);

            // nReaded is the byte count of the last kept chunk. A value of 0 means the final empty
            // chunk was dropped, so the last kept chunk is full. Example: exactly 16192 bytes
            // gives one chunk and nReaded 0→16192. An empty stream gives num2 -1 and a buffer of
            // -16192 + 16192 = 0 bytes with no copy.
            if (nReaded == 0)
                nReaded = 16192;

            int num2 = array.Count - 1;
            // Example: 16292 bytes gives two chunks, num2 1 and nReaded 100. The buffer is 16192 +
            // 100 bytes: all of chunk 0 is copied, then 100 bytes of chunk 1.
            var buffer = new byte[(num2 * 16192) + nReaded];

            if (num2 >= 0)
            {
                for (int i = 0; i < num2; i++)
                {
                    System.Array.Copy(array[i], 0, buffer, i * 16192, 16192);
                }
                System.Array.Copy(array[num2], 0, buffer, num2 * 16192, nReaded);
            }

            return buffer;
        }

        internal static unsafe Font FromBytes(byte[] data, bool flag, string[] fallbacks)
        {
            Font font = null;
            // fixed pins the array only for the check and the parse; the pointer must not outlive
            // this block.
            fixed (byte* ptr = data)
            {
                CheckHeaderBounds(ptr, data.Length);
                font = LoadFromPointer(ptr, flag, fallbacks);
            }
            // The array is attached through FontData only when a font came back.
            if (font != null)
            {
                font.FontData = data;
            }
            return font;
        }

        internal static unsafe Font FromBytesByName(byte[] data, string name)
        {
            Font font = null;
            fixed (byte* ptr = data)
            {
                CheckHeaderBounds(ptr, data.Length);
                font = LoadFromPointerByName(ptr, name);
            }
            if (font != null)
            {
                font.FontData = data;
            }
            return font;
        }

        internal static unsafe int LoadCollectionFromBytes(byte[] data, List<Font> fonts, bool flag)
        {
            // Like LoadFontCollection, but each appended font gets the byte array through FontData
            // instead of a path.
            var nCount = fonts.Count;
            fixed (byte* ptr = data)
            {
                CheckHeaderBounds(ptr, data.Length);
                LoadCollectionFromPointer(ptr, fonts, flag);
            }
            var nNewCount = fonts.Count;
            for (int i = nCount; i < nNewCount; i++)
            {
                fonts[i].FontData = data;
            }
            return nNewCount - nCount;
        }

        /// <summary>
        /// Every input needs 8 bytes, enough for the tag reads at offsets 0 and 4 in the
        /// dispatchers. Only the tag that LoadFromPointer sends to LoadFirstFromCollection gets
        /// further checks.
        /// </summary>
        private static unsafe void CheckHeaderBounds(byte* data, long length)
        {
            if (length < 8)
            {
                ErrorThrower.ThrowErrorIntPair01(7, (int)Math.Min(length, int.MaxValue));
                return;
            }
            if (BigEndian.ReadUInt32(data) != 1953784678u)
            {
                return;
            }
            if (length < 12)
            {
                ErrorThrower.ThrowErrorIntPair01(11, (int)Math.Min(length, int.MaxValue));
                return;
            }
            // Layout as read here: an entry count at offset 8, then that many big-endian 32-bit
            // offsets from offset 12. The table must fit, so a count of 2 needs 12 + 8 = 20 bytes.
            // long arithmetic keeps 4 * num from overflowing.
            long num = BigEndian.ReadUInt32(data + 8);
            if (12 + 4 * num > length)
            {
                ErrorThrower.ThrowErrorIntPair01((int)Math.Min(12 + 4 * num - 1, int.MaxValue), (int)Math.Min(length, int.MaxValue));
                return;
            }
            // Each entry offset must fit in int, because the loaders cast it, and must leave 4
            // bytes for the tag read there. If an ErrorThrower call comes back, the return after
            // it stops further checks.
            for (long i = 0; i < num; i++)
            {
                long offset = BigEndian.ReadUInt32(data, (int)(12 + 4 * i));
                if (offset > int.MaxValue || offset + 4 > length)
                {
                    ErrorThrower.ThrowErrorIntPair01((int)Math.Min(offset, int.MaxValue), (int)Math.Min(length, int.MaxValue));
                    return;
                }
            }
        }

        /// <summary>
        /// Maps the leading tag to CreateFont flags: two tags give isCff false and one gives isCff
        /// true. Another tag means one of those three sits at offset 4 and sets isWoff true. One
        /// tag goes to ThrowError26, and any other value goes to ThrowErrorUInt01. For collections
        /// only the first entry is loaded.
        /// </summary>
        private static unsafe Font LoadFromPointer(byte* data, bool flag, string[] fallbacks)
        {
            switch (BigEndian.ReadUInt32(data))
            {
                case 1953784678u:
                    return LoadFirstFromCollection(data, flag, fallbacks);
                case 65536u:
                case 1953658213u:
                    return CreateFont(data, 0, false, false, flag, fallbacks);
                case 1330926671u:
                    return CreateFont(data, 0, true, false, flag, fallbacks);
                case 2001684038u:
                    var tag = BigEndian.ReadUInt32(data + 4);
                    switch (tag)
                    {
                        case 65536u:
                        case 1953658213u:
                            return CreateFont(data, 0, false, true, flag, fallbacks);
                        case 1330926671u:
                            return CreateFont(data, 0, true, true, flag, fallbacks);
                        default:
                            ErrorThrower.ThrowErrorUInt01(tag);
                            break;
                    }
                    break;
                case 2001684018u:
                    ErrorThrower.ThrowError26();
                    break;
                default:
                    ErrorThrower.ThrowErrorUInt01(BigEndian.ReadUInt32(data));
                    break;
            }
            return null;
        }

        /// <summary>
        /// Same tag dispatch as LoadFromPointer, but each branch checks the font's name against
        /// name instead of loading unconditionally.
        /// </summary>
        private static unsafe Font LoadFromPointerByName(byte* data, string name)
        {
            switch (BigEndian.ReadUInt32(data))
            {
                case 1953784678u:
                    return LoadFromCollectionByName(data, name);
                case 65536u:
                case 1953658213u:
                    return CreateFontIfNameMatches(data, 0, name, false, false);
                case 1330926671u:
                    return CreateFontIfNameMatches(data, 0, name, true, false);
                case 2001684038u:
                    var tag = BigEndian.ReadUInt32(data + 4);
                    switch (tag)
                    {
                        case 65536u:
                        case 1953658213u:
                            return CreateFontIfNameMatches(data, 0, name, false, true);
                        case 1330926671u:
                            return CreateFontIfNameMatches(data, 0, name, true, true);
                        default:
                            ErrorThrower.ThrowErrorUInt01(tag);
                            break;
                    }
                    break;
                case 2001684018u:
                    ErrorThrower.ThrowError26();
                    break;
                default:
                    ErrorThrower.ThrowErrorUInt01(BigEndian.ReadUInt32(data));
                    break;
            }
            return null;
        }

        /// <summary>
        /// Same tag dispatch, but results are appended to fonts. A single-font input adds exactly
        /// one font, and fallbacks are always null here.
        /// </summary>
        private static unsafe void LoadCollectionFromPointer(byte* data, List<Font> fonts, bool flag)
        {
            switch (BigEndian.ReadUInt32(data))
            {
                case 1953784678u:
                    LoadAllFromCollection(data, fonts, flag);
                    break;
                case 65536u:
                case 1953658213u:
                    fonts.Add(CreateFont(data, 0, false, false, flag, null));
                    break;
                case 1330926671u:
                    fonts.Add(CreateFont(data, 0, true, false, flag, null));
                    break;
                case 2001684038u:
                    var tag = BigEndian.ReadUInt32(data + 4);
                    switch (tag)
                    {
                        case 65536u:
                        case 1953658213u:
                            fonts.Add(CreateFont(data, 0, false, true, flag, null));
                            break;
                        case 1330926671u:
                            fonts.Add(CreateFont(data, 0, true, true, flag, null));
                            break;
                        default:
                            ErrorThrower.ThrowErrorUInt01(tag);
                            break;
                    }
                    break;
                case 2001684018u:
                    ErrorThrower.ThrowError26();
                    break;
                default:
                    ErrorThrower.ThrowErrorUInt01(BigEndian.ReadUInt32(data));
                    break;
            }
        }

        /// <summary>
        /// An empty collection returns null without an error. Otherwise the first offset comes from
        /// byte 12 and the tag at that offset decides isCff. Entries never get isWoff, and the
        /// wrapping tag is not accepted inside a collection.
        /// </summary>
        private static unsafe Font LoadFirstFromCollection(byte* data, bool flag, string[] fallbacks)
        {
            if (BigEndian.ReadUInt32(data + 8) > 0)
            {
                var num2 = (int)BigEndian.ReadUInt32(data, 12);
                var num3 = BigEndian.ReadUInt32(data, num2);
                if (num3 == 65536 || num3 == 1953658213)
                {
                    return CreateFont(data, num2, false, false, flag, fallbacks);
                }
                if (num3 == 1330926671)
                {
                    return CreateFont(data, num2, true, false, flag, fallbacks);
                }
                ErrorThrower.ThrowErrorUInt01(num3);
            }
            return null;
        }

        /// <summary>
        /// Tries entries in order and stops at the first name match. An unknown entry tag stops the
        /// search and returns null even if later entries would match; no match also gives null.
        /// </summary>
        private static unsafe Font LoadFromCollectionByName(byte* data, string name)
        {
            Font font = null;
            uint num = BigEndian.ReadUInt32(data + 8);
            var dpBuf = 12;
            for (uint i = 0u; i < num; i++)
            {
                var num3 = (int)BigEndian.ReadUInt32(data, dpBuf);
                var num4 = BigEndian.ReadUInt32(data, num3);
                if (num4 == 65536 || num4 == 1953658213)
                {
                    font = CreateFontIfNameMatches(data, num3, name, false, false);
                }
                else if (num4 == 1330926671)
                {
                    font = CreateFontIfNameMatches(data, num3, name, true, false);
                }
                else
                {
                    ErrorThrower.ThrowErrorUInt01(num4);
                    return null;
                }
                if (font != null)
                {
                    break;
                }
                dpBuf += 4;
            }
            return font;
        }

        /// <summary>
        /// Appends one font per entry in order. An unknown tag stops the loop, but fonts already
        /// appended stay in the list and the callers still tag them.
        /// </summary>
        private static unsafe void LoadAllFromCollection(byte* numPtr, List<Font> fonts, bool flag)
        {
            uint num = BigEndian.ReadUInt32(numPtr + 8);
            var dpBuf = 12;
            for (uint i = 0u; i < num; i++)
            {
                var num3 = (int)BigEndian.ReadUInt32(numPtr, dpBuf);
                var num4 = BigEndian.ReadUInt32(numPtr, num3);
                if (num4 == 65536 || num4 == 1953658213)
                {
                    fonts.Add(CreateFont(numPtr, num3, false, false, flag, null));
                }
                else if (num4 == 1330926671)
                {
                    fonts.Add(CreateFont(numPtr, num3, true, false, flag, null));
                }
                else
                {
                    ErrorThrower.ThrowErrorUInt01(num4);
                    return;
                }
                dpBuf += 4;
            }
        }

        /// <summary>
        /// Reads the table directory at offset, then initializes from tables using the file's base
        /// pointer, not data + offset. The third constructor argument is true for any nonzero
        /// offset: single-font paths pass 0, and collection paths pass the entry's offset.
        /// </summary>
        private static unsafe Font CreateFont(byte* data, int offset, bool isCff, bool isWoff, bool flag, string[] fallbacks)
        {
            var font = new Font(isCff, isWoff, offset > 0);
            font.ReadTableDirectory(data, offset);
            font.InitializeFromTables(data, flag, fallbacks);
            return font;
        }

        /// <summary>
        /// Reads only the directory and the name string for each candidate. Full initialization,
        /// with flag false and no fallbacks, runs only on an ordinal case-insensitive match, so a
        /// rejected candidate is dropped without it. string.Compare treats two nulls as equal, so a
        /// null name matches only a null name string.
        /// </summary>
        private static unsafe Font CreateFontIfNameMatches(byte* data, int offset, string name, bool isCff, bool isWoff)
        {
            var font = new Font(isCff, isWoff, offset > 0);
            font.ReadTableDirectory(data, offset);
            if (string.Compare(font.ReadNameString(data), name, StringComparison.OrdinalIgnoreCase) == 0)
            {
                font.InitializeFromTables(data, false, null);
                return font;
            }
            return null;
        }
    }
}
