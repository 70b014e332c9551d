/*
 * Describes the category part of an unpivot: the list of source field paths and the name of the
 * category field to create. Both start null, and each setter runs its value through a validator
 * and stores the validator's result. A supplied JSON element is passed to b.a only after the
 * defaults are set.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _UnpivotCategoryOption : _Option, IUnpivotCategoryOption, IOption
	{
		private List<string> _from;

		private string _fieldAs;

		/// <summary>
		///  Gets or sets source fields paths.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_StringArrayConverter), new object[] { true })]
		[Validator(typeof(_StringArrayValidator), new object[] { true })]
		public List<string> from
		{
			get
			{
				return _from;
			}
			set
			{
				value = new _StringArrayValidator(true).validate(value, "from", this);
				// The list is compared by reference, so an equal but distinct list still replaces
				// the stored one.
				if (_from != value)
				{
					_from = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of category field to be created.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_StringConverter), new object[] { true })]
		[Validator(typeof(_StringValidator), new object[] { true, false, true })]
		public string fieldAs
		{
			get
			{
				return _fieldAs;
			}
			set
			{
				value = new _StringValidator(true).validate(value, "fieldAs", this);
				if (value != _fieldAs)
				{
					_fieldAs = value;
				}
			}
		}

		public _UnpivotCategoryOption(System.Text.Json.JsonElement? option = null, bool? strictMode = null)
			: base(null, strictMode)
		{
			_from = null;
			_fieldAs = null;
			if (option.HasValue)
			{
				global::b.a<_UnpivotCategoryOption>(this, option, strictMode);
			}
		}
	}
}
