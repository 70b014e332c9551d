namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// class _IntegerValidator {
	/// </summary>
	public class _IntegerValidator : _BaseValidator<int>
	{
		private _IntegerOrNullValidator _IntegerOrNullValidator;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="strictMode">strictMode</param>
		/// <param name="defaultValue"></param>
		/// <param name="min"></param>
		/// <param name="max"></param>
		/// <param name="autoCorrect"></param>
		public _IntegerValidator(bool strictMode, int? defaultValue = null, int? min = null, int? max = null, bool autoCorrect = false) : base(strictMode)
		{
			this._IntegerOrNullValidator = new _IntegerOrNullValidator(strictMode, defaultValue, min, max, autoCorrect);
			return;
		}

		/// <summary>
		/// validate
		/// </summary>
		/// <param name="value"></param>
		/// <param name="propName"></param>
		/// <param name="instance"></param>
		/// <returns></returns>
		public override int validate(int value, string propName, object instance)
		{
			return this._IntegerOrNullValidator.validate((int?)value, propName, instance).Value;
		}
	}
}
