/*
 * Holds the settings of one slicer cache (name, caption, cache name, style and filter flags) as a
 * shape kind that can be copied into a drawing context or detached from it. Presentation links to
 * the live view, and both Duplicate and Detach clear it.
 */
using System;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal class SlicerCache4 : AutoShapeKind
    {
        public string Name;

        public string Caption;
        public long Id;

        public int Index;
        public int Version;

        public bool IsEnabled = true;
        public int Scale = 1;

        private string styleName;
        public bool IsHidden;

        private string cacheName;

        public string Description;
        public string TargetName;

        private bool isFiltered;
        private bool isSelectable;

        public IPivotRefreshable Presentation;

        public string CacheName
        {
            get => cacheName;
            set => cacheName = value;
        }

        public bool IsFiltered
        {
            get => isFiltered;
            set => isFiltered = value;
        }

        public bool IsSelectable
        {
            get => isSelectable;
            set => isSelectable = value;
        }

        public string StyleName
        {
            get => styleName;
            set => styleName = value;
        }

        public SlicerCache4()
        {
        }

        public SlicerCache4(string name, string caption, int id)
        {
            this.Name = name;
            this.Caption = caption;
            this.Id = id;
        }

        string AutoShapeKind.Name2
        {
            get => this.Name;
            set => this.Name = value;
        }

        public AutoShapeKind Duplicate(DrawingContext parent)
        {
            // Makes a shallow copy retargeted to the new parent's name; the presentation is not
            // carried over.
            var clone = (SlicerCache4)MemberwiseClone();
            clone.TargetName = parent.Name;
            clone.Presentation = null;
            return clone;
        }

        public void Detach(DrawingContext parent)
        {
            // Drops the presentation first, then asks the parent's slicer context to remove this
            // shape.
            Presentation = null;
            parent.SlicerContext.RemoveSlicerShape(this, false);
        }
    }
}
