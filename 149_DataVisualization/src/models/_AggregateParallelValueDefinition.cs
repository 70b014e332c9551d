/*
 * Builds the aggregated value definition for a parallel-coordinates plot. It pairs two or more
 * fields, named in one field string, with a single aggregate. _parse turns the option into an
 * instance or null, and points later read _aggregate() to reduce their items per dimension.
 */
using DataVisualization.options;
using DataVisualization.core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _AggregateParallelValueDefinition : _ParallelValueDefinition
    {
        private Aggregate __aggregate;

        public _AggregateParallelValueDefinition(List<_FieldDefinition> fieldDefinitions, Aggregate aggregate) : base(fieldDefinitions)
        {
            this.__aggregate = aggregate;
        }
        /// <summary>
        /// Returns null for a missing field, a List aggregate or a non-string field. For example,
        /// "cat|price" with both names known gives two definitions. Names that
        /// _FieldDefinition._parse cannot resolve are dropped, and fewer than two survivors also
        /// give null.
        /// </summary>
        public static _AggregateParallelValueDefinition _parse(IValueAggregateEncodingOption option, Dictionary<string, _FieldInfo> fields)
        {
            if (option.field == null)
            {
                return null;
            }
            if (option.aggregate== Aggregate.List)
            {
                return null;
            }
            if (option.field.IsType<string>())
            {
                //parse "cat|price"
                string[] fieldArray = option.field.ToString().Split('|'); 
                List<_FieldDefinition> fieldDefinitions = new List<_FieldDefinition>();
                foreach (var item in fieldArray)
                {
                    var field = _FieldDefinition._parse(item, fields);
                    if (field != null)
                    {
                        fieldDefinitions.Add(field);
                    }
                }
                if (fieldDefinitions.Count>1)
                {
                    // A missing aggregate defaults to Sum.
                    return new _AggregateParallelValueDefinition(fieldDefinitions, option.aggregate ?? Aggregate.Sum);
                }
                return null;
            }
            else {
                return null;
            }
        }

        
        public Aggregate _aggregate()
        {
            return this.__aggregate;
        }
        /// <summary>
        /// Equal only when the other object is of this type, has the same aggregate and passes the
        /// base field-by-field comparison. The type check short-circuits before o is used, so a
        /// null o is never dereferenced.
        /// </summary>
        public override bool _equals(_ParallelValueDefinition obj)
        {
            var definition = obj as _AggregateParallelValueDefinition;
            var o = definition;
            return obj is _AggregateParallelValueDefinition &&
                this._aggregate() == o._aggregate() &&
                base._equals(obj);
        }
    }
}
