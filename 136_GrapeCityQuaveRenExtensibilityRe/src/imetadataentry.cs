/*
 * Declares two metadata contracts. IMetadataDictionary is both an entry and a container of
 * entries: it adds, merges and removes them, indexes them by ID or by position, and finds one by
 * name or by point. IMetadataEntry stands apart and pairs a visual shape with one appearance for
 * each interactivity state.
 */
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public interface IMetadataDictionary : IMetadataDictionaryEntry
    {
        void Add(IMetadataDictionaryEntry entry);

        /// <summary>
        /// Method allows to add entry without name if entry name is already exist in directory
        /// This approach is used by XPS extension where name is not used
        /// </summary>  
        void Add(IMetadataDictionaryEntry entry, bool allowDuplicate);

        void Merge(IMetadataDictionaryEntry entry, IMetadataDictionaryEntry mergeWith);

        void Remove(string id);

        int Count { get; }

        IMetadataDictionaryEntry this[string id] { get; }

        IMetadataDictionaryEntry this[int index] { get; }

        IMetadataDictionaryEntry FindEntryByName(string name);

        IMetadataDictionaryEntry AreaFromPoint(PointFEx fromPoint);

        /// <summary>
        /// The interface does not inherit IEnumerable, but foreach still works on a value of this
        /// type through the public GetEnumerator pattern and yields object items.
        /// </summary>
        IEnumerator GetEnumerator();

        /// <summary>
        /// These new members hide the inherited IMetadataDictionaryEntry members with the same
        /// signatures, so an implementer can give the two sets separate bodies by explicit
        /// implementation.
        /// </summary>
        new object Contents { get; }

        new string Name { get; set; }

        new string ID { get; }

        new RectangleFEx VisualRectangle { get; }

        new ILayoutArea LayoutArea { get; set; }

        new IReportItem ReportItem { get; }
    }

    public interface IMetadataEntry
    {
        RectangleFEx VisualRectangle { get; }

        IVisualShape VisualShape { get; }

        /// <summary>
        /// Selects an appearance by InteractivityStates, a flags enum; SetAppearances supplies the
        /// whole set as one array.
        /// </summary>
        IVisualAppearance GetAppearance(InteractivityStates state);

        void SetAppearances(IVisualAppearance[] appearances);

        string Name { get; set; }

        string ID { get; }

        object Contents { get; }

        MetadataType ContentType { get; }
    }
}
