using GrapeCity.Documents.Excel;

namespace GrapeCity.Documents.SolvoVio
{
    /// <summary>
    /// A package part that writes its whole content to the part's stream (docProps, comments,
    /// slicers, slicer caches).
    /// </summary>
    internal abstract class PartWriterBase : XmlPart
    {
        protected PartWriterBase(string name) : base(name)
        {
        }

        /// <summary>The part is written even when it holds nothing.</summary>
        public virtual bool IsRequired => false;
    }
}
