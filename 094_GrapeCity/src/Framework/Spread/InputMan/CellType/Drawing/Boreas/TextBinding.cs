/*
 * Keeps text inserts and text attachments in one list sorted by where they start in the text, so
 * enumerating yields them front to back. Inserts sort by their position and attachments by the
 * start of their range. TextInsert and TextAttachment pair that location with an arbitrary object
 * and are not changed after construction.
 */
using System.Collections;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
    internal sealed class TextBindingCollection : IEnumerable
    {
        private ArrayList _bindings = new ArrayList();

        public IEnumerator GetEnumerator()
        {
            return _bindings.GetEnumerator();
        }

        /// <summary>
        /// Anything that is not an ITextInsert is read as an attachment, which holds because only
        /// the two Add overloads reach this.
        /// </summary>
        private int PositionOf(object value)
        {
            if (value is ITextInsert)
                return (value as ITextInsert).Position;
            else
                return (value as ITextAttachment).Range.Start;
        }

        private void InternalAdd(object value)
        {
            int position = PositionOf(value);
            for (int i = 0; i < _bindings.Count; i++)
            {
                // A strictly greater position is needed, so equal positions keep the order they
                // were added in: adding at 5, 5, then 3 gives 3, the first 5, then the second 5.
                if (position < PositionOf(_bindings[i]))
                {
                    _bindings.Insert(i, value);
                    return;
                }
            }
            // Reached on an empty list or when no stored item starts later.
            _bindings.Add(value);
        }

        public void Add(ITextAttachment value)
        {
            InternalAdd(value);
        }

        public void Add(ITextInsert value)
        {
            InternalAdd(value);
        }
    }
    internal class TextInsert : ITextInsert
    {
        private int _position;
        private object _insertedObject;

        public TextInsert(int position, object insertedObject)
        {
            _position = position;
            _insertedObject = insertedObject;
        }

        public int Position
        {
            get
            {
                return _position;
            }
        }

        public object InsertedObject
        {
            get
            {
                return _insertedObject;
            }
        }
    }

    internal class TextAttachment : ITextAttachment
    {
        private TextRange _range;
        private object _attachedObject;

        public TextAttachment(TextRange range, object attachedObject)
        {
            _range = range;
            _attachedObject = attachedObject;
        }

        public TextRange Range
        {
            get
            {
                return _range;
            }
        }

        public object AttachedObject
        {
            get
            {
                return _attachedObject;
            }
        }
    }
}
