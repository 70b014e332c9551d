/*
 * Holds a list of style designers and subscribes to each one's name events while it is in the
 * list, unsubscribing on remove, clear or dispose. Before a rename it throws if another member
 * already has the new name. After a rename it passes the change on through its own event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal class StyleTypedDesignerList : IEnumerable<StyleTypedDesigner>, IDisposable
    {
        private readonly List<StyleTypedDesigner> _styleTypedDesigners =
            new List<StyleTypedDesigner>();

        /// <summary>
        /// Raised after any member is renamed, with this list as sender rather than the renamed
        /// designer.
        /// </summary>
        internal event StyleTypedDesigner.NameChageEventHandler ItemNameChanged;

        public int Count => _styleTypedDesigners.Count;

        public void Add(StyleTypedDesigner styleTypedDesigner)
        {
            AttachEvents(styleTypedDesigner);
            _styleTypedDesigners.Add(styleTypedDesigner);
        }

        public void Remove(StyleTypedDesigner styleTypedDesigner)
        {
            DetachEvents(styleTypedDesigner);
            // Removing a handler that was never attached does nothing, so passing a designer that
            // is not in the list is harmless.
            _styleTypedDesigners.Remove(styleTypedDesigner);
        }

        public void Clear()
        {
            // Detaching first means cleared designers no longer run the duplicate check against
            // this list.
            foreach (var sd in _styleTypedDesigners)
                DetachEvents(sd);
            _styleTypedDesigners.Clear();
        }

        private void StyleTypedDesignerOnNameChanging(object sender, StyleTypedDesigner.NameChangeEventArgs e)
        {
            var styleTypedDesigner = (StyleTypedDesigner) sender;
            // ReferenceEquals skips the renaming designer itself, so renaming "A" to "A" passes,
            // but renaming another member to "A" throws to whoever raised NameChanging.
            if (_styleTypedDesigners.Any(s => !ReferenceEquals(s, styleTypedDesigner) && s.Name == e.NewName))
                throw new Exception(StyleSheetResources.ErrorDuplicateStyleName);
        }

        private void StyleTypedDesignerOnNameChanged(object sender, StyleTypedDesigner.NameChangeEventArgs e)
        {
            ItemNameChanged?.Invoke(this, e);
        }

        private void AttachEvents(StyleTypedDesigner styleTypedDesigner)
        {
            styleTypedDesigner.NameChanging += StyleTypedDesignerOnNameChanging;
            styleTypedDesigner.NameChanged += StyleTypedDesignerOnNameChanged;
        }

        private void DetachEvents(StyleTypedDesigner styleTypedDesigner)
        {
            styleTypedDesigner.NameChanging -= StyleTypedDesignerOnNameChanging;
            styleTypedDesigner.NameChanged -= StyleTypedDesignerOnNameChanged;
        }

        public IEnumerator<StyleTypedDesigner> GetEnumerator()
        {
            return _styleTypedDesigners.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            // Only clears the list; the designers themselves are not disposed.
            Clear();
        }
    }
}
