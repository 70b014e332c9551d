/*
 * Clamps each non-null angle in a list into the range -90 to 90 in place, reporting
 * Validation_OptionInvalid for every angle it changes. Null entries are left untouched, and a null
 * list becomes a new empty list.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// class _LabelAngleValidator {
	/// </summary>
	public class _LabelAngleValidator : _BaseValidator<List<double?>>
	{
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="strictMode">strictMode</param>
		public _LabelAngleValidator(bool strictMode = true) : base(strictMode)
		{
			return;
		}

		/// <summary>
		/// validate
		/// </summary>
		/// <param name="value">value</param>
		/// <param name="propName">propName</param>
		/// <param name="instance">instance</param>
		/// <returns></returns>
		public override List<double?> validate(List<double?> value, string propName, object instance)
		{
			if (value == null)
			{
				return new List<double?>();
			}

			for (int i = 0; i < value.Count; i++)
			{
				double? angle = ArrayExtension.get(value, i);
				if (angle != null)
				{
					// angle < -90 THEN angle = -90
					if (angle < -90 && angle != null)
					{
						this._processError(angle, propName, instance, ErrorCode.Validation_OptionInvalid);
						// This writes into the caller's list, so the list returned is the same
						// instance that was passed in; for example, -120 becomes -90.
						ArrayExtension.set(value, i, -90);
					}
					// angle > 90 THEN angle = 90
					else
					{
						// Only angles of -90 or more reach this point, so this branch handles just
						// the upper bound; an angle of exactly 90 is kept.
						double tmp = angle.Value;
						if (tmp > 90 && angle != null)
						{
							this._processError(angle, propName, instance, ErrorCode.Validation_OptionInvalid);
							ArrayExtension.set(value, i, 90);
						}
					}
				}
			}
			return value;
		}
	}
}
