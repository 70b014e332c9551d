/*
 * Plain mutable record grouping a code, a name, an index and an optional width, with no behavior
 * of its own.
 */
using System;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    internal class FontEntryData
    {
        public uint Code;

        public string Name;

        public int Index;

        public Single? Width;
    }
}
