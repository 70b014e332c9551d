/*
 * Holds a field's widget annotations and keeps each widget's Field back-reference in step with
 * membership. Adding or replacing sets Field to the owner, and removing or clearing sets it to
 * null. A widget that already has a Field is refused.
 */
using System.Collections.ObjectModel;
using GrapeCity.Documents.Common.Localization;
using GrapeCity.Documents.Pdf.Annotations;

namespace GrapeCity.Documents.Pdf.AcroForms
{
	public class FieldWidgetCollection : Collection<WidgetAnnotation>
    {
        #region object model
        private Field _field;

        internal FieldWidgetCollection(Field field)
        {
            _field = field;
        }
        #endregion

        #region CollectionBase

        protected override void ClearItems()
        {
            foreach (var annot in this)
            {
                annot.Field = null;
            }
            base.ClearItems();
        }

        /// <summary>
        /// Because Field is set on insert, re-adding a widget that is already attached, even to
        /// this same field, throws. Null entries are allowed and left untouched.
        /// </summary>
        protected override void InsertItem(int index, WidgetAnnotation item)
        {
            if (item != null && item.Field != null)
                throw new System.Exception(Strings.WidgetBelongsToOtherField);

            base.InsertItem(index, item);
            if (item != null)
                item.Field = _field;
        }

        protected override void RemoveItem(int index)
        {
            var annot = this[index];
            base.RemoveItem(index);
            if (annot != null)
                annot.Field = null;
        }

        /// <summary>
        /// The new widget is attached before the old one is released, and a widget already attached
        /// anywhere throws, even if it is the one being replaced.
        /// </summary>
        protected override void SetItem(int index, WidgetAnnotation item)
        {
            if (item != null && item.Field != null)
                throw new System.Exception(Strings.WidgetBelongsToOtherField);

            var old = this[index];
            base.SetItem(index, item);
            if (item != null)
                item.Field = _field;
            if (old != null)
                old.Field = null;
        }
        #endregion

        public Field Owner => _field;
    }
}
