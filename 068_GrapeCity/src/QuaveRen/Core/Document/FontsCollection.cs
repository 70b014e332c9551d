/*
 * Holds a de-duplicated list of System.Drawing fonts for a document and moves it to and from a
 * binary stream. Add and GetFontIndices return the index of an equal font already in the list, and
 * append only when none matches, so indices can serve as font references. ReadFonts replaces the
 * list with fonts rebuilt from FontRecord entries. WriteFonts emits a version word, a count and
 * one FontRecord per font. Dispose releases every held font and empties the list.
 */
namespace GrapeCity.QuaveRen.Core.Document
{
    using GrapeCity.QuaveRen.Core.Document.Support;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;

    public class FontsCollection : CollectionBase, IDisposable
    {
        /// <summary>
        /// Record-format version. ReadFonts sets it from the stream and WriteFonts chooses it; it
        /// decides how face names are stored.
        /// </summary>
        private short fontVersion;
        private bool disposed;
        public FontsCollection()
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit path releases fonts. A call with disposing false does nothing, and
        /// repeat calls are ignored once disposed is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed && disposing)
            {
                foreach (object obj2 in base.List)
                {
                    ((Font) obj2).Dispose();
                }
                base.List.Clear();
                this.disposed = true;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Font this[int index]
        {
            get
            {
                // Reading an empty collection appends a default 8 pt regular font with a
                // resource-string face name, so index 0 becomes valid; this getter can change the
                // list.
                if (base.List.Count == 0)
                {
                    base.List.Add(new Font(ResourceStrings.GetString(35021), 8f, FontStyle.Regular));
                }
                return (Font) base.List[index];
            }
        }

        public int Add(Font inFont)
        {
            int count = base.List.Count;
            for (int i = 0; i < count; i++)
            {
                if (((Font) base.List[i]).Equals(inFont))
                {
                    return i;
                }
            }
            return base.List.Add(inFont);
        }

        /// <summary>
        /// Maps each font of another collection to its index here and appends any font not yet
        /// present. For example, if this holds [A, B] and fonts holds [B, C], the result is [1, 2]
        /// and C is appended. Null input gives null.
        /// </summary>
        internal short[] GetFontIndices(FontsCollection fonts)
        {
            if (fonts == null)
            {
                return null;
            }
            int count = fonts.Count;
            short[] numArray = new short[count];
            for (int i = 0; i < count; i++)
            {
                bool flag = false;
                Font font = fonts[i];
                int num3 = base.List.Count;
                for (short j = 0; j < num3; j = (short)(j + 1))
                {
                    if (font.Equals(base.List[j]))
                    {
                        numArray[i] = j;
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    numArray[i] = (short)base.List.Add(font);
                }
            }
            return numArray;
        }

        internal bool ReadFonts(BinaryReader reader)
        {
            base.List.Clear();
            this.fontVersion = reader.ReadInt16();
            uint num = reader.ReadUInt32();
            uint num2 = 0;
            while (num2 < num)
            {
                FontRecord record = FontRecord.Read(reader, this.fontVersion);
                if (record == null)
                {
                    return false;
                }
                Font font = record.CreateFont();
                base.List.Add(font);
                num2 += 1;
            }
            return true;
        }

        internal void WriteFonts(BinaryWriter writer, short documentVersion)
        {
            // Version 0xa1 (161) writes face names as length-prefixed strings. Documents below
            // version 3 get 160, the fixed 32-character name layout.
            this.fontVersion = 0xa1;
            if (documentVersion < 3)
            {
                this.fontVersion = 160;
            }
            writer.Write(this.fontVersion);
            uint num = (uint) base.List.Count;
            writer.Write(num);
            for (int i = 0; i < num; i++)
            {
                FontRecord record = new FontRecord(this[i]);
                record.Write(writer, this.fontVersion);
            }
        }
    }
}
