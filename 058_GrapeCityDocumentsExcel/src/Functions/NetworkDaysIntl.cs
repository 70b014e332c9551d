/*
 * Evaluates NETWORKDAYS.INTL(start, end, weekend, holidays). Both dates are read with
 * DateFunctions2.ToSerialNumberFromRange and swapped if start is later. The inclusive span, the
 * weekend setting and the holidays then go to DateFunctions2.NetworkDays. Listed holidays are
 * removed afterwards by SubtractListedWorkdays, and the sign is restored at the end. Any exception
 * becomes #NUM!.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class NetworkDaysIntl : NumberFunction
	{
		public NetworkDaysIntl()
			: base("NETWORKDAYS.INTL")
		{
			this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value),
				new Operand(ArgumentValueFlags.Value),
				new Operand(ArgumentValueFlags.Element),
				new Operand(ArgumentValueFlags.Value, default, false, false)
				);
		}

		protected override double EvaluateNumber(EvalContext instance, ArgumentReader engine)
		{
			CalcReferenceBase dates = engine.EvaluateAt(instance, 0);
			CalcReferenceBase dates2 = engine.EvaluateAt(instance, 1);
			CalcValue? ju3;
			// The weekend argument is read as a scalar only when it is pending; otherwise it stays
			// null and the default of 1 is used.
			if (engine.IsPending(2))
			{
				ju3 = engine.GetScalarAt(instance, 2);
			}
			else
			{
				ju3 = null;
			}
			CalcReferenceBase dates5 = engine.EvaluateAt(instance, 3);
			try
			{
				CalcError calcError = CalcError.None;
				double num = DateFunctions2.ToSerialNumberFromRange(instance, ref calcError, dates.Context, dates, dates.Calc);
				if (calcError != CalcError.None)
				{
					instance.Error = calcError;
					return 0.0;
				}
				double num2 = DateFunctions2.ToSerialNumberFromRange(instance, ref calcError, dates2.Context, dates2, dates2.Calc);
				if (calcError != CalcError.None)
				{
					instance.Error = calcError;
					return 0.0;
				}
				if (num >= 2958466.0 || num2 >= 2958466.0)
				{
					instance.Error = CalcError.Num;
					return 0.0;
				}
				DateTime startDate = DateConverter.ToDateTime(num);
				DateTime endDate = DateConverter.ToDateTime(num2);
				int num3 = (int)num;
				int num4 = (int)num2;
				bool flag = false;
				// Swapping keeps the working count positive, and the flag negates the result at
				// the end, so start 14 with end 10 gives the negative of 10 to 14.
				if (num3 > num4)
				{
					DateTime dateTime = startDate;
					int num5 = num3;
					num3 = num4;
					num4 = num5;
					startDate = endDate;
					endDate = dateTime;
					flag = true;
				}
				// The count is inclusive, so serials 10 to 14 give 5 days.
				int num6 = num4 - num3 + 1;
				object weekendParameters = 1;
				// A number is truncated and text is passed through as it is. TRUE means 1, FALSE
				// or an empty value gives #NUM!, and an error value is propagated. Any other kind
				// keeps the initial 1.
				if (ju3 != null)
				{
					if (ju3.Value.Type == ValueKind2.Number)
					{
						weekendParameters = (int)ju3.Value.NumberValue;
					}
					else if (ju3.Value.Type == ValueKind2.Text)
					{
						weekendParameters = ju3.Value.GetText(engine.Settings);
					}
					else if (ju3.Value.Type == ValueKind2.Logical)
					{
						if (ju3.Value.LogicalValue)
						{
							weekendParameters = 1;
						}
						else
						{
							instance.Error = CalcError.Num;
							return 0.0;
						}
					}
					else if (ju3.Value.Type == ValueKind2.Empty)
					{
						instance.Error = CalcError.Num;
						return 0.0;
					}
					else if (ju3.Value.Type == ValueKind2.Error)
					{
						instance.Error = ju3.Value.ErrorValue;
						return 0.0;
					}
				}
				else
				{
					weekendParameters = 1;
				}
				num6 = (int)DateFunctions2.NetworkDays(ref calcError, startDate, endDate, num6, weekendParameters, dates5);
				if (calcError != CalcError.None)
				{
					instance.Error = calcError;
					return 0.0;
				}
				// A non-positive count returns 0 before any holidays are subtracted or the sign is
				// applied.
				if (num6 <= 0)
				{
					return 0.0;
				}
				num6 = DateFunctions2.SubtractListedWorkdays(ref calcError, dates5, num3, num4, num6, engine.Settings, weekendParameters);
				if (calcError != CalcError.None)
				{
					instance.Error = calcError;
					return 0.0;
				}
				// For example, a swapped range with a count of 3 returns -3.
				num6 = ((!flag) ? num6 : (-num6));
				return num6;
			}
			catch
			{
				instance.Error = CalcError.Num;
			}
			return 0.0;
		}
	}
}
