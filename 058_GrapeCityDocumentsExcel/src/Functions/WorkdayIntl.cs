/*
 * Evaluates WORKDAY.INTL(start, days, weekend, holidays) by walking one calendar day at a time.
 * DateFunctions2.ParseWeekendMask turns the weekend argument into a mask, and holiday serials are
 * gathered into a list. Each step moves the date and a weekday index together, and only days that
 * are neither masked nor listed count toward the total. The serial of the final date is returned,
 * and any exception becomes #NUM!.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
	internal sealed class WorkdayIntl : NumberFunction
	{
		public WorkdayIntl()
			: base("WORKDAY.INTL")
		{
			this.FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Element),
				new Operand(ArgumentValueFlags.Element),
				new Operand(ArgumentValueFlags.Element),
				new Operand(ArgumentValueFlags.Element, default, false, false)
				);
		}

		protected override double EvaluateNumber(EvalContext instance, ArgumentReader engine)
		{
			CalcReferenceBase dates = engine.EvaluateAt(instance, 0);
			CalcReferenceBase dates2 = engine.EvaluateAt(instance, 1);
			CalcValue? ju3;
			if (engine.IsPending(2))
			{
				ju3 = engine.GetScalarAt(instance, 2);
			}
			else
			{
				ju3 = null;
			}
			CalcReferenceBase dates5 = engine.EvaluateAt(instance, 3);
			double result;
			try
			{
				CalcError calcError = CalcError.None;
				double num = DateFunctions2.ToSerialNumberFromRange(instance, ref calcError, engine.Settings, dates, engine.Formatting);
				if (calcError != CalcError.None)
				{
					instance.Error = calcError;
					result = 0.0;
				}
				else
				{
					double num2 = DateFunctions2.ToSerialNumberFromRange(instance, ref calcError, engine.Settings, dates2, engine.Formatting);
					if (calcError != CalcError.None)
					{
						instance.Error = calcError;
						result = 0.0;
					}
					else
					{
						// Only the start is range-checked here; the day count has no upper bound.
						if (num >= 2958466.0)
						{
							instance.Error = CalcError.Num;
							result = 0.0;
						}
						else
						{
							DateTime dateTime = DateConverter.ToDateTime(num);
							// The day count is truncated toward zero, so 2.9 counts as 2 and -2.9
							// counts as -2.
							num2 = (int)num2;
							// Zero days returns the start serial exactly as read, with any
							// fraction kept and without looking at the mask.
							if (num2 == 0.0)
							{
								result = num;
							}
							else
							{
								// This text default survives only when the weekend value is of a
								// kind the branches below don't handle; an absent argument becomes
								// 1 instead.
								object weekendString = "0000011";
								if (ju3 != null)
								{
									if (ju3.Value.Type == ValueKind2.Number)
									{
										weekendString = (int)ju3.Value.NumberValue;
									}
									else if (ju3.Value.Type == ValueKind2.Text)
									{
										weekendString = ju3.Value.GetText(engine.Settings);
									}
									else if (ju3.Value.Type == ValueKind2.Logical)
									{
										if (ju3.Value.LogicalValue)
										{
											weekendString = 1;
										}
										else
										{
											instance.Error = CalcError.Num;
											result = 0.0;
											return result;
										}
									}
									else if (ju3.Value.Type == ValueKind2.Empty)
									{
										instance.Error = CalcError.Num;
										result = 0.0;
										return result;
									}
									else if (ju3.Value.Type == ValueKind2.Error)
									{
										instance.Error = ju3.Value.ErrorValue;
										result = 0.0;
										return result;
									}
								}
								else
								{
									weekendString = 1;
								}
								int[] value = DateFunctions2.ParseWeekendMask(ref calcError, weekendString);
								if (calcError != CalcError.None)
								{
									instance.Error = calcError;
									result = 0.0;
								}
								else
								{
									string s = string.Join("", System.Linq.Enumerable.Reverse(value).Select((int a) => a.ToString()).ToArray());
									// A mask of all ones leaves no day that could count, so the
									// function gives #VALUE! rather than walking.
									if (s == "1111111")
									{
										instance.Error = CalcError.Value;
										result = 0.0;
									}
									else
									{
										List<double> list = new List<double>();
										// Holidays are read while the reference reports numeric
										// values. A number at or above 2958466 gives #NUM!, an
										// error value is propagated, and values of other kinds are
										// not added.
										if (dates5 != null)
                                        {
											dates5.Reset();
											while (dates5.IsNumericValue())
											{
												CalcValue ju8 = dates5.GetValue();
												if (ju8.Type == ValueKind2.Number)
												{
													if (ju8.NumberValue >= 2958466.0)
													{
														instance.Error = CalcError.Num;
														result = 0.0;
														return result;
													}
													list.Add(ju8.NumberValue);
												}
												else if (ju8.Type == ValueKind2.Error)
												{
													instance.Error = ju8.ErrorValue;
													result = 0.0;
													return result;
												}
											}
										}
										// WEEKDAY type 3 numbers Monday as 0 through Sunday as 6,
										// so num4 can index the mask array directly.
										double num3 = DateFunctions.WeekDay(ref calcError, num, 3.0);
										if (calcError != CalcError.None)
										{
											instance.Error = calcError;
											result = 0.0;
										}
										else
										{
											int num4 = (int)num3;
											// In the backward walk, the index wraps from 0 to 6. A
											// masked or listed day subtracts 1, which cancels the
											// loop's increment so that day is not counted.
											for (; num2 < 0.0; num2 += 1.0)
											{
												try
												{
													dateTime = dateTime.AddDays(-1.0);
												}
												catch
												{
													instance.Error = CalcError.Num;
													return 0.0;
												}
												if (num4 == 0)
												{
													num4 = 6;
												}
												else
												{
													num4--;
												}
												if (value[num4] != 0)
												{
													num2 -= 1.0;
												}
												else if (list.IndexOf(DateSerial.DateTimeToSerialRounded(dateTime)) >= 0)
												{
													num2 -= 1.0;
												}
											}
											// The forward walk mirrors the backward one. For
											// example, 1 day from a date followed by two masked
											// days takes three steps: the first two add 1 back,
											// and only the third, unmasked day brings the count to
											// 0.
											for (; num2 > 0.0; num2 -= 1.0)
											{
												try
												{
													dateTime = dateTime.AddDays(1.0);
												}
												catch
												{
													instance.Error = CalcError.Num;
													result = 0.0;
													return result;
												}
												if (num4 == 6)
												{
													num4 = 0;
												}
												else
												{
													num4++;
												}
												if (value[num4] != 0)
												{
													num2 += 1.0;
												}
												else if (list.IndexOf(DateSerial.DateTimeToSerialRounded(dateTime)) >= 0)
												{
													num2 += 1.0;
												}
											}
											// The landing date is converted back to a rounded
											// serial for the result.
											result = DateSerial.DateTimeToSerialRounded(dateTime);
										}
									}
								}
							}
						}
					}
				}
			}
			catch
			{
				instance.Error = CalcError.Num;
				result = 0.0;
			}
			return result;
		}
	}
}
