using System;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;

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
