/*
 * Builds the value definition for a parallel plot without details: two or more numeric fields
 * named in one field string. Each point later reads its raw value rather than an aggregate. The
 * analyser uses this parser when no detail definition exists.
 */
using DataVisualization.options;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _NumberParallelValueDefinition : _ParallelValueDefinition
    {
        public _NumberParallelValueDefinition(List<_NumberFieldDefinition> fieldDefinitions) : base(fieldDefinitions.Select(i => i as _FieldDefinition).ToList())
        {
        }

        /// <summary>
        /// Follows the same rules as the aggregate variant, minus the aggregate: a null or
        /// non-string field gives null. For example, "height|weight" resolves each name with
        /// _NumberFieldDefinition._parse, drops those that fail, and needs at least two left.
        /// </summary>
        public static _NumberParallelValueDefinition _parse(IValueAggregateEncodingOption option, Dictionary<string, _FieldInfo> fields)
        {
            if (option.field == null)
            {
                return null;
            }           
            {
                if (option.field.IsType<string>())
                {
                    string[] fieldArray = option.field.ToString().Split('|');
                    List<_NumberFieldDefinition> numberFieldDefinitions = new List<_NumberFieldDefinition>();
                    foreach (var item in fieldArray)
                    {
                        var field = _NumberFieldDefinition._parse(item, fields);
                        if (field != null)
                        {
                            numberFieldDefinitions.Add(field);
                        }
                    }
                    if (numberFieldDefinitions.Count > 1)
                    {
                        return new _NumberParallelValueDefinition(numberFieldDefinitions);
                    }
                    return null;
                }
                else {
                    return null;
                }                
            }
        }
        public override List<_FieldDefinition> _fieldDefinitions()
        {
            return base._fieldDefinitions();
        }
        /// <summary>
        /// Casts each stored definition back. The constructor only accepts number field
        /// definitions, so the casts hold for instances made here.
        /// </summary>
        public List<_NumberFieldDefinition> FieldDefinitions()
        {
            return base._fieldDefinitions().Select(p => p as _NumberFieldDefinition).ToList();
        }
        /// <summary>
        /// Requires the other definition to be of this type as well as equal field by field.
        /// </summary>
        public override bool _equals(_ParallelValueDefinition obj)
        {
            return obj is _NumberParallelValueDefinition && base._equals(obj);
        }


        
    }
}
