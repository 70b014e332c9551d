/*
 * Configures an unpivot transform: the field paths to unpivot, a category definition, the name of
 * the created value field and the output field name. It builds on _TransformOption, keeping names
 * in the base's ___names field through an override. The constructor sets type to
 * TransformType.Unpivot before any JSON element reaches b.a. Every setter first runs its value
 * through a validator and stores whatever the validator returns.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _UnpivotTransformOption : _TransformOption, IUnpivotTransformOption, ITransformOption, IOption
	{
		private IUnpivotCategoryOption _category;

		private string _valueFieldAs;

		private string _outputAs;

		/// <summary>
		/// Gets or sets fields paths to be unpivoted.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_StringArrayConverter), new object[] { true })]
		[Validator(typeof(_StringArrayValidator), new object[] { true, false, false, false, 1 })]
		public override List<string> names
		{
			get
			{
				// names has no field of its own; it reads and writes base.___names, so the base
				// class sees the same list.
				return base.___names;
			}
			set
			{
				value = new _StringArrayValidator(true).validate(value, "names", this);
				if (base.___names != value)
				{
					base.___names = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets category field definition.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_OptionConverter), new object[] { true, "_UnpivotCategoryOption" })]
		[Validator(typeof(_UnpivotCategoryOptionValidator), new object[] { true })]
		public IUnpivotCategoryOption category
		{
			get
			{
				return _category;
			}
			set
			{
				// The category object is checked here, and the reference stored is the one the
				// validator returns.
				value = new _UnpivotCategoryOptionValidator().validate(value, "category", this);
				if (_category != value)
				{
					_category = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets created value field name.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_StringConverter), new object[] { true })]
		[Validator(typeof(_StringValidator), new object[] { true, false, true })]
		public string valueFieldAs
		{
			get
			{
				return _valueFieldAs;
			}
			set
			{
				value = new _StringValidator(true).validate(value, "valueFieldAs", this);
				if (_valueFieldAs != value)
				{
					_valueFieldAs = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets output field name.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_StringConverter), new object[] { true })]
		[Validator(typeof(_StringValidator), new object[] { true, false, true })]
		public string outputAs
		{
			get
			{
				return _outputAs;
			}
			set
			{
				value = new _StringValidator(true).validate(value, "outputAs", this);
				if (this._outputAs != value)
				{
					this._outputAs = value;
				}
			}
		}

		public _UnpivotTransformOption(System.Text.Json.JsonElement? option = null, bool? strictMode = null)
			: base(null, strictMode)
		{
			_category = null;
			_outputAs = null;
			_valueFieldAs = null;
			// The transform type is set before the b.a call, so it is already Unpivot when that
			// call runs.
			type = TransformType.Unpivot;
			if (option.HasValue)
			{
				global::b.a<_UnpivotTransformOption>(this, option, strictMode);
			}
		}
	}
}
