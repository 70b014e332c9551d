using DataVisualization.core.collections;
using System.Collections.Generic;

namespace DataVisualization.models
{
    /// <summary>
    /// Groups items by the value the field definition maps each single item to.
    /// </summary>
    internal class _FieldDefinitionGroupDescription : GroupDescription
    {
        public readonly _FieldDefinition _definition;

        public _FieldDefinitionGroupDescription(_FieldDefinition definition)
        {
            this._definition = definition;
        }

        public override MultiType groupNameFromItem(object item, double level)
        {
            return this._definition._field()._toItem(new List<object>() { item });
        }

        /// <summary>
        /// Compares by value, so two equal boxed values that are different objects count as the
        /// same group.
        /// </summary>
        public override bool namesMatch(object groupName, object itemName)
        {
            return object.Equals(groupName, itemName);
        }
    }
}
