/*
 * Holds the ordered list of fields a parallel plot shows as its axes, derives a name and label
 * from them, and compares definitions field by field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace DataVisualization.models
{
    internal class _ParallelValueDefinition : IValueDefinition
    {
        private List<_FieldDefinition> __fieldDefinitions = new List<_FieldDefinition>();
        private string __name;
        public _ParallelValueDefinition(List<_FieldDefinition> fieldDefinitions)
        {
            this.__fieldDefinitions = fieldDefinitions;
        }

        /// <summary>
        /// Field names joined with '-'; for example, cat and price give "cat-price".
        /// </summary>
        public string name
        {
            get
            {
                return string.Join("-", this._fieldDefinitions().Select(value => value._name()));
            }           
        }
        public string _label()
        {
            return string.Join("-", this._fieldDefinitions().Select(value => value._label()));
        }
        public virtual List<_FieldDefinition> _fieldDefinitions()
        {
            return this.__fieldDefinitions;
        }
        /// <summary>
        /// Returns false for null. The same list object counts as equal. Otherwise both lists must
        /// be non-null, of the same length and equal position by position, so the same fields in a
        /// different order are not equal.
        /// </summary>
        public virtual bool _equals(_ParallelValueDefinition obj)
        {
            if (obj != null)
            {
                if(this._fieldDefinitions() == obj._fieldDefinitions())
                {
                    return true;
                }
                if (this._fieldDefinitions() != null && obj._fieldDefinitions() != null)
                {
                    if (this._fieldDefinitions().Count == obj._fieldDefinitions().Count)
                    {
                        for (int i = 0; i< this._fieldDefinitions().Count;i++)
                        {
                            if(!this._fieldDefinitions()[i]._equals(obj._fieldDefinitions()[i]))
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
