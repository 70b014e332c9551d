/*
 * Keeps a workbook's slicer caches in a list that is also exposed through ekp. Both Add overloads
 * reject a name already present, but Insert and the setters do not check names. Remove also takes
 * the slicer's presentation off its shapes.
 */
#nullable disable
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal class SlicerCacheCollection3 : IList<SlicerCache4>, ekp
    {
        private readonly Workbook2 workbook;
        private readonly List<SlicerCache4> fields = new List<SlicerCache4>();

        public SlicerCacheCollection3(Workbook2 workbook)
        {
            this.workbook = workbook;
        }

        public SlicerCache4 this[int index]
        {
            get => fields[index];
            set => fields[index] = value;
        }

        public SlicerCache4 this[string name]
        {
            // Scans every entry without stopping, so with duplicate names the last match is
            // returned; null when none matches.
            get
            {
                SlicerCache4 found = null;
                foreach (var f in fields)
                {
                    if (f.Name == name)
                        found = f;
                }

                return found;
            }
            set
            {
                // Replaces the first entry with that name; an unknown name changes nothing.
                for (var i = 0; i < fields.Count; i++)
                {
                    if (fields[i].Name == name)
                    {
                        fields[i] = value;
                        return;
                    }
                }
            }
        }

        public int Count => fields.Count;

        public bool IsReadOnly => false;

        public void Add(SlicerCache4 item)
        {
            // Names are compared with string.Equals, so case matters.
            foreach (var i in fields)
            {
                if (i.Name.Equals(item.Name))
                    throw new ArgumentException(ResourceStrings.ExceptionSlicerDulicateName);
            }

            fields.Add(item);
        }

        void ekp.Add(AutoShapeKind field)
        {
            Add((SlicerCache4)field);
        }

        public SlicerCache4 Add(string name, string caption, string cacheName)
        {
            if (name == null || caption == null)
                throw new ArgumentNullException();

            foreach (var i in fields)
            {
                if (i.Name.Equals(name))
                    throw new ArgumentException(ResourceStrings.ExceptionSlicerDulicateName);
            }

            // New caches get a fixed Id and the default slicer style from the workbook's style
            // table.
            var f = new SlicerCache4();
            f.Name = name;
            f.Caption = caption;
            f.CacheName = cacheName;
            f.Id = 225425L;
            f.StyleName = ((IWorksheetModel)workbook.RenderContext).Layout.NameStyleTable.DefaultStyleTable.SlicerStyle;
            fields.Add(f);
            return f;
        }

        AutoShapeKind ekp.Add(string name, string caption, string cacheName)
        {
            return Add(name, caption, cacheName);
        }

        public void Clear()
        {
            fields.Clear();
        }

        public bool Contains(SlicerCache4 item)
        {
            return fields.Contains(item);
        }

        public void CopyTo(SlicerCache4[] array, int arrayIndex)
        {
            fields.CopyTo(array, arrayIndex);
        }

        public IEnumerator<SlicerCache4> GetEnumerator()
        {
            return fields.GetEnumerator();
        }

        public int IndexOf(SlicerCache4 item)
        {
            return fields.IndexOf(item);
        }

        public void Insert(int index, SlicerCache4 item)
        {
            fields.Insert(index, item);
        }

        public bool Remove(SlicerCache4 item)
        {
            var removed = fields.Remove(item);
            // The presentation is removed even when the item was not in the list.
            if (item.Presentation != null)
                item.Presentation.RemoveFromShapes();
            return removed;
        }

        bool ekp.Remove(AutoShapeKind field)
        {
            return Remove(field as SlicerCache4);
        }

        public void RemoveAt(int index)
        {
            // Goes through Remove so that the presentation is removed too.
            Remove(this[index]);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return fields.GetEnumerator();
        }
    }
}
