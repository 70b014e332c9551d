/*
 * Map-specific encodings analysis. It produces no categorized dimension, turns value options into
 * aggregate definitions, and turns detail options into field detail definitions parsed against the
 * analyser's field table. The protected Create* helpers return the concrete types, and the
 * overrides hand those to the base class through its base types.
 */
using System.Collections.Generic;
using System.Linq;

using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization.Map.models
{
	class _BaseMapEncodingsAnalyser : _EncodingsAnalyser
	{
		public _BaseMapEncodingsAnalyser(Dictionary<string, _FieldInfo>fields):base(fields)
		{

		}

		override protected _CategoriedDimensionDefinition _createCategoriedDimensionDefinition(ICategoryEncodingOption option)
		{
			// Always null, so map analysis yields no categorized dimension.
			return null;
		}

		override protected IValueDefinition _createValueDefinition(IValueAggregateEncodingOption option)
		{
			return CreateValueDefinition(option);
		}

		protected _AggregateValueDefinition CreateValueDefinition(IValueAggregateEncodingOption option )
		{
			return _AggregateValueDefinition._parse(option, this._fields());
		}

		override protected List<_DetailDefinition> _createDetailDefinitions(List<_DetailEncodingOption> options)
		{
			return CreateDetailDefinitions(options).Select(i => (_DetailDefinition)i).ToList();
		}

		protected List<_FieldDetailDefinition> CreateDetailDefinitions(List<_DetailEncodingOption> options)
		{
			List<_FieldDetailDefinition> Ret = new List<_FieldDetailDefinition>();

			// Only the first detail option is parsed, and the rest are ignored. A null or empty
			// list gives an empty result, and a null parse result is dropped.
			if(options != null && options.Count > 0)
			{
				_FieldDetailDefinition item = CreateDetailDefinition(options[0]);
				if(item != null)
				{
					Ret.Add(item);
				}
			}

			return Ret;
		}

		override protected _DetailDefinition _createDetailDefinition(IDetailEncodingOption option)
		{
			return CreateDetailDefinition(option);
		}

		protected _FieldDetailDefinition CreateDetailDefinition(IDetailEncodingOption option)
		{
			// A null option yields null, which CreateDetailDefinitions leaves out of its list.
			if(option == null )
			{
				return null;
			}

			return _FieldDetailDefinition._parse(option, this._fields());
		}
	}
}
