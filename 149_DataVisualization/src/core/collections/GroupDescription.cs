/*
 * Decides how items are grouped: groupNameFromItem gives an item's group name at a level, and
 * namesMatch tells whether a name belongs to an existing group. The base class names every item
 * with a null-valued MultiType and matches names by reference. PropertyGroupDescription reads the
 * name through a _Binding on one property path and matches names by value.
 */
using System.ComponentModel;

using DataVisualization.options;

namespace DataVisualization.core.collections
{
    internal class GroupDescription
    {
        public virtual MultiType groupNameFromItem(object item, double level)
        {
            return new MultiType(null);
        }

        public virtual bool namesMatch(object groupName, object itemName)
        {
            return groupName == itemName;
        }
    }

    internal class PropertyGroupDescription : GroupDescription
    {
        private _Binding _bnd;

        public PropertyGroupDescription(string property)
        {
            _bnd = new _Binding(property);
        }

        private string propertyName
        {
            get
            {
                return _bnd._path(null);
            }
        }

        public override MultiType groupNameFromItem(object item, double level)
        {
            return new MultiType(_bnd.getValue(item));
        }

        /// <summary>
        /// Names are compared by value, so boxed values that are equal but separate objects
        /// match.
        /// </summary>
        public override bool namesMatch(object groupName, object itemName)
        {
            return object.Equals(groupName, itemName);
        }
    }
}
