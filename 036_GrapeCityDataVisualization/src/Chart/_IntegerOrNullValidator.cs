namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// class _IntegerOrNullValidator {
	/// </summary>
	public class _IntegerOrNullValidator : _BaseValidator<int?>
	{
		private readonly int? _defaultValue;
		private readonly int? _min;
		private readonly int? _max;
		private bool _autoCorrect;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="strictMode">strictMode</param>
		/// <param name="defaultValue"></param>
		/// <param name="min"></param>
		/// <param name="max"></param>
		/// <param name="autoCorrect"></param>
		public _IntegerOrNullValidator(bool strictMode, int? defaultValue = null, int? min = null, int? max = null, bool autoCorrect = false) : base(strictMode)
		{
			this._defaultValue = defaultValue;
			this._min = min;
			this._max = max;
			this._autoCorrect = autoCorrect;
			return;
		}

		/// <summary>
		/// validate
		/// </summary>
		/// <param name="value"></param>
		/// <param name="propName"></param>
		/// <param name="instance"></param>
		/// <returns></returns>
		public override int? validate(int? value, string propName, object instance)
		{
			if (value == null)
			{
				return this._defaultValue;
			}
			else if (this._min != null && value < this._min)
			{
				//smaller than min
				this._processError(value, propName, instance, ErrorCode.Validation_OptionTooSmall, new object[] { this._min });
				return this._autoCorrect ? this._min : this._defaultValue;
			}
			else if (this._max != null && value > this._max)
			{
				//bigger than max
				this._processError(value, propName, instance, ErrorCode.Validation_OptionTooBig, new object[] { this._max });
				return this._autoCorrect ? this._max : this._defaultValue;
			}

			return value;
		}
	}
}
