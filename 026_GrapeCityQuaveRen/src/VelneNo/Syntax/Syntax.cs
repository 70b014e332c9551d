/*
 * Represents named values anchored at a text position, with Y as the line and X as the column, and
 * a collection of them that follows edits. A SyntaxAttribute measures its extent from the length
 * of its value's string form and calls protected hooks only when a property actually changes.
 * SyntaxAttributes shifts stored positions when text is inserted or removed, and drops the
 * attributes that fall inside a deleted block.
 */
using System;
using System.Drawing;
using VelneNo.Common;

namespace VelneNo.Syntax
{
    internal class SyntaxAttribute : ISyntaxAttribute, ICloneable
    {
        public SyntaxAttribute()
        {}

        public SyntaxAttribute(Point position, string name, object value)
        {
            this.position = position;
            this.name = name;
            this._value = value;
        }

        /// <summary>
        /// Overridable hooks, empty here, called by the setters after the field has been updated
        /// and only when the new value differs from the old one.
        /// </summary>
        protected virtual void OnNameChanged()
        {}
        protected virtual void OnValueChanged()
        {}
        protected virtual void OnPositionChanged()
        {}

        private string name = string.Empty;
        private object _value = null;
        private Point position = Point.Empty;

        /// <summary>
        /// Falls back to the type name when the name is empty.
        /// </summary>
        public override string ToString()
        {
            return this.name != string.Empty ? this.name : base.ToString();
        }

        #region IAttribute Members

        public virtual string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                if (this.name != value)
                {
                    this.name = value;
                    OnNameChanged();
                }
            }
        }

        public virtual object Value
        {
            get
            {
                return this._value;
            }
            set
            {
                // object != compares references, so assigning a different but equal object, or a
                // newly boxed value type, still counts as a change and calls OnValueChanged.
                if (this._value != value)
                {
                    this._value = value;
                    OnValueChanged();
                }
            }
        }


        /// <summary>
        /// Position of the syntax element in the file.
        /// </summary>
        public virtual Point Position
        {
            get
            {
                return this.position;
            }
            set
            {
                if (this.position != value)
                {
                    this.position = value;
                    OnPositionChanged();
                }
            }
        }

        #endregion

        #region ISyntaxAttribute Members

        public virtual Point EndPosition
        {
            get
            {
                // The width is the length of Value.ToString() on the same line, or zero for a null
                // value; for example, position (4, 2) with value "abc" ends at (7, 2).
                return new Point(this.position.X + (this._value != null ? this._value.ToString().Length : 0),
                    this.position.Y);
            }
        }

        public virtual IRange Range
        {
            get
            {
                return new Range(this.position, EndPosition);
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Copies Name, Value and Position into a new attribute. The value object is shared, not duplicated.
        /// </summary>
        public virtual object Clone()
        {
            // Builds a plain SyntaxAttribute whatever the runtime type of this instance, setting
            // each property through the interface.
            ISyntaxAttribute attr = new SyntaxAttribute();
            attr.Name = this.name;
            attr.Value = this.Value;
            attr.Position = this.Position;
            return attr;
        }

        #endregion
    }

    internal class SyntaxAttributes : SortList<ISyntaxAttribute>, ISyntaxAttributes
    {
        public SyntaxAttributes()
        { }
        
        /// <summary>
        /// Returns true when any attribute moved. The early break assumes the items are in
        /// ascending line order, so the list should be sorted before this runs.
        /// </summary>
        public virtual bool PositionChanged(int x, int y, int deltaX, int deltaY)
        {
            bool retVal = false;
            foreach (ISyntaxAttribute attr in this)
            {
                Point p = attr.Position;
                // Without a line change, elements beyond the changed line
                // are not affected, so stop there.
                if (deltaY == 0 && p.Y > y)
                    break;
                // The flag is true only for attributes named SyntaxConsts.DefinitionScopeEnd. The
                // updated point is written back only when UpdatePos reports a change, so untouched
                // attributes raise no hooks.
                if (Range.UpdatePos(x, y, deltaX, deltaY, ref p, attr.Name == SyntaxConsts.DefinitionScopeEnd))
                {
                    attr.Position = p;
                    retVal = true;
                }
            }
            return retVal;
        }
        
        public virtual bool BlockDeleting(Rectangle rect)
        {
            bool retVal = false;
            // Walks from the end so that RemoveAt does not shift the indices still to be visited;
            // returns true if anything was removed.
            for (int i = Count - 1; i >= 0; i--)
                if (InsideRange(this[i].Position, rect))
                {
                    RemoveAt(i);
                    retVal = true;
                }
            return retVal;
        }

        #region ISyntaxAttributes Members

        /// <summary>
        /// Exposes the inherited Sort through the interface.
        /// </summary>
        void ISyntaxAttributes.Sort()
        {
            Sort();
        }
        #endregion

    }
}
