/*
 * Repeats the text of the first operand the number of times given by the second, converted with
 * CastToInt after the limits are checked. Results are limited to 32767 characters. Counts up to 3
 * are built by plain concatenation, and larger counts use the context's shared StringBuilder.
 */
using System;
using System.Text;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class ReptFunctionExpression : TwoArgumentsFunctionExpression
    {
        public ReptFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            switch (operand1._valueType)
            {
                // An Empty first operand leaves result untouched and sets no error.
                case ValueType.Empty:
                    break;
                case ValueType.Error:
                    context.Error = operand1._error;
                    break;
                default:
                    {
                        // Excel interprets the number of repeatations as a double
                        string t = operand1.GetText(context, true);
                        if (context.Error != CalcError.None)
                        {
                            break;
                        }

                        double n = operand2.GetNumber(context, true);
                        // The limit is checked on the unconverted double; e.g. a 4-character text
                        // allows counts up to 8191.75, since 4 * 8192 = 32768 exceeds 32767.
                        if (n < 0 || t.Length * n > 32767)
                        {
                            context.Error = CalcError.Value;
                            break;
                        }

                        int repeatation = context.CastToInt(n);
                        switch (repeatation)
                        {
                            case 0:
                                {
                                    result.SetValue("");
                                    break;
                                }
                            case 1:
                                {
                                    result.SetValue(t);
                                    break;
                                }
                            case 2:
                                {
                                    result.SetValue(t + t);
                                    break;
                                }
                            case 3:
                                {
                                    result.SetValue(t + t + t);
                                    break;
                                }

                            default:
                                {
                                    StringBuilder sb = context._stringBuilder;
                                    // Insert with a count writes every copy at once; e.g. "ab"
                                    // repeated 4 times gives "abababab". The length is reset to 0
                                    // afterwards because the builder is shared through the
                                    // context.
                                    sb.Insert(0, t, repeatation);
                                    result.SetValue(sb.ToString());
                                    sb.Length = 0;
                                    break;
                                }
                        }
                        break;
                    }
            }
        }
    }
}
