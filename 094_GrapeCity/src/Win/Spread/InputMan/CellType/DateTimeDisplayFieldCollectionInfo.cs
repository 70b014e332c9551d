/*
 * A named, serializable collection of date display-field descriptors. It can be filled by parsing
 * a format string, and it is applied to a DateTimeDisplayFieldCollection in one of two ways. For
 * painting, it updates existing control fields by index. For editing, it clears and rebuilds the
 * control collection from fresh field objects. Cloning copies each descriptor.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using GrapeCity.Win.Spread.InputMan.CellType.Fields;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class DateTimeDisplayFieldCollectionInfo : NamedObjectCollection<DateDisplayFieldInfo>, ICloneable
    {
        public DateTimeDisplayFieldCollectionInfo()
        {
        }

        /// <summary>
        /// The parsed fields are appended after any existing items, so callers wanting a
        /// replacement must clear first. An invalid format throws ArgumentException and leaves the
        /// collection unchanged.
        /// </summary>
        public void AddRange(string format)
        {
            DateDisplayFieldInfo[] infoArray = DateDisplayFieldInfosBuilder.BuildFields(format);
            if (infoArray != null)
            {
                base.AddRange(infoArray);
            }
        }

        /// <summary>
        /// Items pair by position, so the control collection needs at least as many entries as this
        /// one, and in the same order.
        /// </summary>
        internal void InitializePaintHelper(DateTimeDisplayFieldCollection controlCollection, bool forText, bool isGrayScale)
        {
            for (int i = 0; i < base.Count; i++)
            {
                this[i].InitializePaintHelper(controlCollection[i], forText, isGrayScale);
            }
        }

        /// <summary>
        /// The control collection is rebuilt from scratch: each descriptor creates its own editing
        /// object, configures it, and is added in order.
        /// </summary>
        internal void InitializeEditingControl(DateTimeDisplayFieldCollection controlCollection)
        {
            if (controlCollection.Count > 0)
            {
                controlCollection.Clear();
            }
            for (int i = 0; i < base.Count; i++)
            {
                DateDisplayFieldInfo info = this[i];
                DisplayField item = info.CreateEditingControlObject();
                info.InitializeEditingControl(item);
                controlCollection.Add(item as DateDisplayField);
            }
        }

        /// <summary>
        /// Each item is cloned, so changes to the copy's descriptors do not affect this collection.
        /// </summary>
        internal DateTimeDisplayFieldCollectionInfo Clone()
        {
            DateTimeDisplayFieldCollectionInfo infos = new DateTimeDisplayFieldCollectionInfo();
            for (int i = 0; i < base.Count; i++)
            {
                infos.Add(this[i].Clone() as DateDisplayFieldInfo);
            }
            return infos;
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
