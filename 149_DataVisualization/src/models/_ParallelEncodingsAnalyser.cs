/*
 * Turns encoding options into definitions for a parallel-coordinates plot. Detail options are
 * parsed and remembered, and that result decides the value definition. With a detail field the
 * plot aggregates grouped items; without one, each item becomes a series of raw numbers. Only the
 * first detail option and the first value option are used, and no categorized dimension is
 * produced.
 */
using System.Collections.Generic;
using System.Linq;
using DataVisualization.options;
namespace DataVisualization.models
{
    internal class _ParallelEncodingsAnalyser : _EncodingsAnalyser
    {
        /// <summary>
        /// Set by CreateDetailDefinitions and read by CreateValueDefinition. It stays null until
        /// detail definitions have been created, so value definitions must be created after them.
        /// </summary>
        private List<_FieldDetailDefinition> __detailDefinitions;

        public _ParallelEncodingsAnalyser(Dictionary<string, _FieldInfo> fields):
            base( fields)
        {
        }
        protected List<_FieldDetailDefinition> _detailDefinitions()
        {
            return this.__detailDefinitions;
        }  
        
        protected override _CategoriedDimensionDefinition _createCategoriedDimensionDefinition(ICategoryEncodingOption option)
        {
            return null;
        }

        /// <summary>
        /// Always returns a list, empty when there are no options or the first one does not parse.
        /// </summary>
        protected override List<IValueDefinition> _createValueDefinitions(List<_ValueAggregateEncodingOption> options)
        {
            List<IValueDefinition> valueDefinition = new List<IValueDefinition>();
           
            if (options.Count > 0)
            {
                IValueDefinition valueDefinitions = this._createValueDefinition(options[0]);
                if (valueDefinitions != null)
                {
                    valueDefinition.Add(valueDefinitions);
                }
            }
            return valueDefinition;
        }
        protected override IValueDefinition _createValueDefinition(IValueAggregateEncodingOption option)
        {
            return this.CreateValueDefinition(option);
        }
        /// <summary>
        /// A null option gives null. A non-empty detail list selects the aggregate parser,
        /// otherwise the number parser is used. Both need a '|' separated field string naming at
        /// least two known fields.
        /// </summary>
        protected _ParallelValueDefinition CreateValueDefinition(IValueAggregateEncodingOption option)
        {
            if (option == null)
            {
                return null;
            }
            if (this._detailDefinitions().Count > 0)
            {
                return _AggregateParallelValueDefinition._parse(option, this._fields());
            }
            else
            {
                return _NumberParallelValueDefinition._parse(option, this._fields());
            }            
        }

        protected override List<_DetailDefinition> _createDetailDefinitions(List<_DetailEncodingOption> options)
        {
            return this.CreateDetailDefinitions(options).Select(i => i as _DetailDefinition).ToList();
        }
        /// <summary>
        /// Stores the list even when empty; an empty list later selects the number value
        /// definition.
        /// </summary>
        protected List<_FieldDetailDefinition> CreateDetailDefinitions(List<_DetailEncodingOption> options)
        {
            var detailDefinition = new List<_FieldDetailDefinition>();
            if (options.Count > 0)
            {
               var definition = this.CreateDetailDefinition(options[0]);
                if (definition != null)
                {
                    detailDefinition.Add(definition);
                }
            }
            this.__detailDefinitions = detailDefinition;
            return detailDefinition;
        }
        protected override _DetailDefinition _createDetailDefinition(IDetailEncodingOption option)
        {
            return this.CreateDetailDefinition(option);
        }
        protected _FieldDetailDefinition CreateDetailDefinition(IDetailEncodingOption option)
        {
            return _FieldDetailDefinition._parse(option,this._fields());
        }
        
    }
}
