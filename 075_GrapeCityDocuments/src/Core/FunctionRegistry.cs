/*
 * Builds a whole expression language on a caller-supplied IExpressionSyntax. That language covers
 * string quote pairs, constants, operators, bracket and dot tokens, and several families of
 * functions. Register is the single entry point: it resets the syntax object, then calls one
 * private static helper per family. Each helper pairs an AddItem call (display name, call
 * template, category and argument descriptors) with a RegisterFunction, RegisterToken or
 * RegisterConstant call that binds an upper-case name to a handler, token id or value. The helpers
 * share only the syntax object and the numeric type array built in Register.
 */
using System;
using System.Collections.Generic;
using C1.CalcEngine;
using C1.CalcEngine.ExpressionEngine;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// FunctionRegistry has no fields, so one instance can configure any number of syntax objects.
    /// All of its work happens on the object passed to Register.
    /// </summary>
    internal class FunctionRegistry
    {
        /// <summary>
        /// Fills syntax in a fixed sequence: reset, quote pairs, constants, operators, bracket and
        /// dot tokens, then the function families with custom functions last. Nothing is returned;
        /// the result is the changed state of syntax.
        /// </summary>
        public void Register(IExpressionSyntax syntax)
        {
            // The reset runs before any registration in this method. If it were moved below the
            // helper calls, it would act on entries this method had just added.
            syntax.ClearItems();
            // Four delimiter pairs are accepted: a closing curly quote on both sides, an opening
            // then a closing curly quote, an opening curly quote on both sides, and the plain
            // double quote on both sides. A literal that opens with a closing curly quote and ends
            // with an opening one matches none of them. So does a literal that mixes a plain quote
            // with a curly one.
            syntax.StringQuotes.Add(new Quotes('”', '”'));
            syntax.StringQuotes.Add(new Quotes('“', '”'));
            syntax.StringQuotes.Add(new Quotes('“', '“'));
            syntax.StringQuotes.Add(new Quotes('"', '"'));
            // Constants and operators are added before the brackets and functions. None of the
            // helpers reads back what an earlier helper added, so their order only decides the
            // order in which items reach the syntax object.
            FunctionRegistry.RegisterConstants(syntax);
            FunctionRegistry.RegisterOperators(syntax);
            // The parentheses and the dot are single-character tokens of type TKTYPE.Identifier.
            // The operator tokens instead use Operator, MulDiv, Comparision or Keyword. BRL and
            // BRR pair the opening and closing bracket.
            syntax.RegisterToken('(', TKID.BRL, TKTYPE.Identifier);
            syntax.RegisterToken(')', TKID.BRR, TKTYPE.Identifier);
            syntax.RegisterToken('.', TKID.DOT, TKTYPE.Identifier);
            // This array is built once and passed to both the math and aggregate helpers. Abs,
            // Sign, Average, Max, Min and Sum all describe their argument with these seven types,
            // so adding one here changes the metadata of all six. Byte and the unsigned types
            // produced by CByte, CUint, CULong and CUShort are not in the list.
            Type[] numericTypes = new Type[]
            {
                typeof(decimal),
                typeof(double),
                typeof(float),
                typeof(int),
                typeof(short),
                typeof(sbyte),
                typeof(long)
            };
            // Only the math and aggregate helpers receive numericTypes. Every other helper builds
            // its argument types inline.
            FunctionRegistry.RegisterMathFunctions(syntax, numericTypes);
            FunctionRegistry.RegisterLogicalFunctions(syntax);
            FunctionRegistry.RegisterTextFunctions(syntax);
            FunctionRegistry.RegisterDateTimeFunctions(syntax);
            FunctionRegistry.RegisterAggregateFunctions(syntax, numericTypes);
            FunctionRegistry.RegisterConversionFunctions(syntax);
            // Custom functions come last, so their Count item lands after the other aggregate
            // items even though it shares the Aggregate category. Format likewise lands after the
            // text functions.
            FunctionRegistry.RegisterCustomFunctions(syntax);
        }

        /// <summary>
        /// Registers the conversion family with handlers from ConvertFunctions. Each function has
        /// exactly one argument except CType, which has two. The registered name is the display
        /// name in upper case, so "CDbl" becomes "CDBL" and "CUShort" becomes "CUSHORT".
        /// </summary>
        private static void RegisterConversionFunctions(IExpressionSyntax syntax)
        {
            // Every function below follows the same pattern. AddItem supplies what a user sees:
            // the display name, a template whose commas show the argument count minus one, the
            // category and the argument descriptors. RegisterFunction then binds the upper-case
            // name and an argument count to the delegate that evaluates the call. When renaming a
            // function or changing its arity, edit both calls together.
            syntax.AddItem(new ExpressionItem("CBool", "CBool()", ItemType.Conversion)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Convert.string", typeof(bool))
                    {
                        IsShowDescription = false
                    }
                }
            });
            // The fixed count 1 registers CBOOL for exactly one argument. Where a range is
            // allowed, this file uses the overload that takes a minimum and a maximum.
            syntax.RegisterFunction("CBOOL", 1, new Func<List<IExpression>, object>(ConvertFunctions.CBool), ItemType.Conversion);
            // CByte, CChar, CDate, CDbl, CDec, CInt and CLng share one shape: the label
            // "Convert.string", type string, description hidden, count 1.
            syntax.AddItem(new ExpressionItem("CByte", "CByte()", ItemType.Conversion)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Convert.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("CBYTE", 1, new Func<List<IExpression>, object>(ConvertFunctions.CByte), ItemType.Conversion);
            syntax.AddItem(new ExpressionItem("CChar", "CChar()", ItemType.Conversion)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Convert.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("CCHAR", 1, new Func<List<IExpression>, object>(ConvertFunctions.CChar), ItemType.Conversion);
            syntax.AddItem(new ExpressionItem("CDate", "CDate()", ItemType.Conversion)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Convert.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            // CDate also describes its input as a string, in the same form as the numeric
            // conversions, rather than as DateTime.
            syntax.RegisterFunction("CDATE", 1, new Func<List<IExpression>, object>(ConvertFunctions.CDate), ItemType.Conversion);
            syntax.AddItem(new ExpressionItem("CDbl", "CDbl()", ItemType.Conversion)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Convert.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("CDBL", 1, new Func<List<IExpression>, object>(ConvertFunctions.CDbl), ItemType.Conversion);
            syntax.AddItem(new ExpressionItem("CDec", "CDec()", ItemType.Conversion)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Convert.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("CDEC", 1, new Func<List<IExpression>, object>(ConvertFunctions.CDec), ItemType.Conversion);
            syntax.AddItem(new ExpressionItem("CInt", "CInt()", ItemType.Conversion)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Convert.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("CINT", 1, new Func<List<IExpression>, object>(ConvertFunctions.CInt), ItemType.Conversion);
            syntax.AddItem(new ExpressionItem("CLng", "CLng()", ItemType.Conversion)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Convert.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("CLNG", 1, new Func<List<IExpression>, object>(ConvertFunctions.CLng), ItemType.Conversion);
            // CObj and CStr label their argument "Specified.value" with type object. The
            // aggregates and IsNull use the same label, whereas the other conversions use
            // "Convert.string".
            syntax.AddItem(new ExpressionItem("CObj", "CObj()", ItemType.Conversion)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.value", typeof(object))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("COBJ", 1, new Func<List<IExpression>, object>(ConvertFunctions.CObj), ItemType.Conversion);
            // CSByte keeps the "Convert.string" label but types its argument as object rather than
            // string.
            syntax.AddItem(new ExpressionItem("CSByte", "CSByte()", ItemType.Conversion)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Convert.string", typeof(object))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("CSBYTE", 1, new Func<List<IExpression>, object>(ConvertFunctions.CSByte), ItemType.Conversion);
            syntax.AddItem(new ExpressionItem("CShort", "CShort()", ItemType.Conversion)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Convert.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("CSHORT", 1, new Func<List<IExpression>, object>(ConvertFunctions.CShort), ItemType.Conversion);
            syntax.AddItem(new ExpressionItem("CSng", "CSng()", ItemType.Conversion)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Convert.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("CSNG", 1, new Func<List<IExpression>, object>(ConvertFunctions.CSng), ItemType.Conversion);
            syntax.AddItem(new ExpressionItem("CStr", "CStr()", ItemType.Conversion)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.value", typeof(object))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("CSTR", 1, new Func<List<IExpression>, object>(ConvertFunctions.CStr), ItemType.Conversion);
            // CType is the only two-parameter conversion, so its template carries one comma and
            // its Arguments list has two entries. The first is the value, typed object. The second
            // is the target type, described as a string rather than a Type. Neither entry sets
            // IsShowDescription, so both keep the Argument default.
            syntax.AddItem(new ExpressionItem("CType", "CType(,)", ItemType.Conversion)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("CType.value", typeof(object)),
                    new Argument("CType.type", typeof(string))
                }
            });
            // The count 2 matches the two descriptors above. This is the only conversion
            // registration that differs from a count of 1.
            syntax.RegisterFunction("CTYPE", 2, new Func<List<IExpression>, object>(ConvertFunctions.CType), ItemType.Conversion);
            // CUint, CULong and CUShort close the family with the same one-string-argument shape
            // as CByte.
            syntax.AddItem(new ExpressionItem("CUint", "CUint()", ItemType.Conversion)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Convert.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("CUINT", 1, new Func<List<IExpression>, object>(ConvertFunctions.CUint), ItemType.Conversion);
            syntax.AddItem(new ExpressionItem("CULong", "CULong()", ItemType.Conversion)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Convert.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("CULONG", 1, new Func<List<IExpression>, object>(ConvertFunctions.CULong), ItemType.Conversion);
            syntax.AddItem(new ExpressionItem("CUShort", "CUShort()", ItemType.Conversion)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Convert.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("CUSHORT", 1, new Func<List<IExpression>, object>(ConvertFunctions.CUShort), ItemType.Conversion);
        }

        /// <summary>
        /// Every aggregate accepts from 1 up to int.MaxValue arguments, which in
        /// practice means no upper limit. IsMultiArguments tells the editor that the single listed
        /// argument may repeat.
        /// </summary>
        private static void RegisterAggregateFunctions(IExpressionSyntax syntax, Type[] numericTypes)
        {
            // Average, Max, Min and Sum type their repeatable argument with numericTypes. First
            // and Last type theirs as object, so their metadata describes any value as valid.
            syntax.AddItem(new ExpressionItem("Average", "Average()", ItemType.Aggregate)
            {
                IsMultiArguments = true,
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.value", numericTypes)
                    {
                        IsShowDescription = false
                    }
                }
            });
            // The upper bound int.MaxValue stands for "any number of arguments".
            // Calling with zero arguments fails the count check.
            syntax.RegisterFunction("AVERAGE", 1, int.MaxValue, new Func<List<IExpression>, object>(AggregateFunctions.Average), ItemType.Aggregate);
            // First and Last use the same open-ended registration range as the numeric aggregates.
            // Only the argument type in their metadata differs.
            syntax.AddItem(new ExpressionItem("First", "First()", ItemType.Aggregate)
            {
                IsMultiArguments = true,
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.value", typeof(object))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("FIRST", 1, int.MaxValue, new Func<List<IExpression>, object>(AggregateFunctions.First), ItemType.Aggregate);
            syntax.AddItem(new ExpressionItem("Last", "Last()", ItemType.Aggregate)
            {
                IsMultiArguments = true,
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.value", typeof(object))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("LAST", 1, int.MaxValue, new Func<List<IExpression>, object>(AggregateFunctions.Last), ItemType.Aggregate);
            // Max and Min are described identically apart from their names and handlers. Both use
            // numericTypes with the description hidden.
            syntax.AddItem(new ExpressionItem("Max", "Max()", ItemType.Aggregate)
            {
                IsMultiArguments = true,
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.value", numericTypes)
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("MAX", 1, int.MaxValue, new Func<List<IExpression>, object>(AggregateFunctions.Max), ItemType.Aggregate);
            syntax.AddItem(new ExpressionItem("Min", "Min()", ItemType.Aggregate)
            {
                IsMultiArguments = true,
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.value", numericTypes)
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("MIN", 1, int.MaxValue, new Func<List<IExpression>, object>(AggregateFunctions.Min), ItemType.Aggregate);
            syntax.AddItem(new ExpressionItem("Sum", "Sum()", ItemType.Aggregate)
            {
                IsMultiArguments = true,
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.value", numericTypes)
                    {
                        IsShowDescription = false
                    }
                }
            });
            // Sum closes this helper. Count is registered separately in RegisterCustomFunctions,
            // with LogicalFunctions.CountValues and the same range of 1 to int.MaxValue.
            syntax.RegisterFunction("SUM", 1, int.MaxValue, new Func<List<IExpression>, object>(AggregateFunctions.Sum), ItemType.Aggregate);
        }

        /// <summary>
        /// Registers date and time functions with handlers from DateTimeFunctions. Now, Today and
        /// UtcNow take no arguments. The Add* entries take a date plus an amount, the DateDiff*
        /// entries take two dates, and the Get* entries take a single date.
        /// </summary>
        private static void RegisterDateTimeFunctions(IExpressionSyntax syntax)
        {
            // Now, Today and UtcNow are added without an Arguments list, and their templates have
            // empty parentheses. RegisterFunction gives each of them a count of 0.
            syntax.AddItem(new ExpressionItem("Now", "Now()", ItemType.DateTime));
            syntax.RegisterFunction("NOW", 0, new Func<List<IExpression>, object>(DateTimeFunctions.Now), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("Today", "Today()", ItemType.DateTime));
            syntax.RegisterFunction("TODAY", 0, new Func<List<IExpression>, object>(DateTimeFunctions.Today), ItemType.DateTime);
            // Every Add* entry puts the date first and the amount second, matching the single
            // comma in its template. Each amount is described as double. That includes AddMonths,
            // AddYears and AddTicks, whose names suggest whole units.
            syntax.AddItem(new ExpressionItem("AddDays", "AddDays(,)", ItemType.DateTime)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.date", typeof(DateTime)),
                    new Argument("AddDays.days", typeof(double))
                }
            });
            syntax.RegisterFunction("ADDDAYS", 2, new Func<List<IExpression>, object>(DateTimeFunctions.AddDays), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("AddHours", "AddHours(,)", ItemType.DateTime)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.date", typeof(DateTime)),
                    new Argument("AddHours.hours", typeof(double))
                }
            });
            syntax.RegisterFunction("ADDHOURS", 2, new Func<List<IExpression>, object>(DateTimeFunctions.AddHours), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("AddMilliSeconds", "AddMilliSeconds(,)", ItemType.DateTime)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.date", typeof(DateTime)),
                    new Argument("AddMilliSeconds.milliseconds", typeof(double))
                }
            });
            syntax.RegisterFunction("ADDMILLISECONDS", 2, new Func<List<IExpression>, object>(DateTimeFunctions.AddMilliSeconds), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("AddMinutes", "AddMinutes(,)", ItemType.DateTime)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.date", typeof(DateTime)),
                    new Argument("AddMinutes.minutes", typeof(double))
                }
            });
            syntax.RegisterFunction("ADDMINUTES", 2, new Func<List<IExpression>, object>(DateTimeFunctions.AddMinutes), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("AddMonths", "AddMonths(,)", ItemType.DateTime)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.date", typeof(DateTime)),
                    new Argument("AddMonths.months", typeof(double))
                }
            });
            syntax.RegisterFunction("ADDMONTHS", 2, new Func<List<IExpression>, object>(DateTimeFunctions.AddMonths), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("AddSeconds", "AddSeconds(,)", ItemType.DateTime)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.date", typeof(DateTime)),
                    new Argument("AddSeconds.seconds", typeof(double))
                }
            });
            syntax.RegisterFunction("ADDSECONDS", 2, new Func<List<IExpression>, object>(DateTimeFunctions.AddSeconds), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("AddTicks", "AddTicks(,)", ItemType.DateTime)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.date", typeof(DateTime)),
                    new Argument("AddTicks.ticks", typeof(double))
                }
            });
            syntax.RegisterFunction("ADDTICKS", 2, new Func<List<IExpression>, object>(DateTimeFunctions.AddTicks), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("AddTimeSpan", "AddTimeSpan(,)", ItemType.DateTime)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.date", typeof(DateTime)),
                    new Argument("AddTimeSpan.timespan", typeof(double))
                }
            });
            // AddTimeSpan describes its second argument as double, like the other Add* entries,
            // and not as a TimeSpan.
            syntax.RegisterFunction("ADDTIMESPAN", 2, new Func<List<IExpression>, object>(DateTimeFunctions.AddTimeSpan), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("AddYears", "AddYears(,)", ItemType.DateTime)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.date", typeof(DateTime)),
                    new Argument("AddYears.years", typeof(double))
                }
            });
            syntax.RegisterFunction("ADDYEARS", 2, new Func<List<IExpression>, object>(DateTimeFunctions.AddYears), ItemType.DateTime);
            // The DateDiff* entries hide the description of both dates, while the Add* entries
            // leave it at the default. The labels date1 and date2 fix only the order shown to a
            // user; which date is subtracted from which is decided by the handler.
            syntax.AddItem(new ExpressionItem("DateDiffDay", "DateDiffDay(,)", ItemType.DateTime)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.date1", typeof(DateTime))
                    {
                        IsShowDescription = false
                    },
                    new Argument("Specified.date2", typeof(DateTime))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("DATEDIFFDAY", 2, new Func<List<IExpression>, object>(DateTimeFunctions.DateDiffDay), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("DateDiffHour", "DateDiffHour(,)", ItemType.DateTime)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.date1", typeof(DateTime))
                    {
                        IsShowDescription = false
                    },
                    new Argument("Specified.date2", typeof(DateTime))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("DATEDIFFHOUR", 2, new Func<List<IExpression>, object>(DateTimeFunctions.DateDiffHour), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("DateDiffMilliSecond", "DateDiffMilliSecond(,)", ItemType.DateTime)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.date1", typeof(DateTime))
                    {
                        IsShowDescription = false
                    },
                    new Argument("Specified.date2", typeof(DateTime))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("DATEDIFFMILLISECOND", 2, new Func<List<IExpression>, object>(DateTimeFunctions.DateDiffMilliSecond), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("DateDiffMinute", "DateDiffMinute(,)", ItemType.DateTime)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.date1", typeof(DateTime))
                    {
                        IsShowDescription = false
                    },
                    new Argument("Specified.date2", typeof(DateTime))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("DATEDIFFMINUTE", 2, new Func<List<IExpression>, object>(DateTimeFunctions.DateDiffMinute), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("DateDiffSecond", "DateDiffSecond(,)", ItemType.DateTime)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.date1", typeof(DateTime))
                    {
                        IsShowDescription = false
                    },
                    new Argument("Specified.date2", typeof(DateTime))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("DATEDIFFSECOND", 2, new Func<List<IExpression>, object>(DateTimeFunctions.DateDiffSecond), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("DateDiffTick", "DateDiffTick(,)", ItemType.DateTime)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.date1", typeof(DateTime))
                    {
                        IsShowDescription = false
                    },
                    new Argument("Specified.date2", typeof(DateTime))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("DATEDIFFTICK", 2, new Func<List<IExpression>, object>(DateTimeFunctions.DateDiffTick), ItemType.DateTime);
            // The Get* entries all have the same shape: one DateTime argument labelled
            // "Specified.date", description hidden, count 1. Only the handler differs.
            syntax.AddItem(new ExpressionItem("GetDate", "GetDate()", ItemType.DateTime)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.date", typeof(DateTime))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("GETDATE", 1, new Func<List<IExpression>, object>(DateTimeFunctions.GetDate), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("GetDay", "GetDay()", ItemType.DateTime)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.date", typeof(DateTime))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("GETDAY", 1, new Func<List<IExpression>, object>(DateTimeFunctions.GetDay), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("GetDayOfWeek", "GetDayOfWeek()", ItemType.DateTime)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.date", typeof(DateTime))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("GETDAYOFWEEK", 1, new Func<List<IExpression>, object>(DateTimeFunctions.GetDayOfWeek), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("GetDayOfYear", "GetDayOfYear()", ItemType.DateTime)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.date", typeof(DateTime))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("GETDAYOFYEAR", 1, new Func<List<IExpression>, object>(DateTimeFunctions.GetDayOfYear), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("GetHour", "GetHour()", ItemType.DateTime)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.date", typeof(DateTime))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("GETHOUR", 1, new Func<List<IExpression>, object>(DateTimeFunctions.GetHour), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("GetMilliSecond", "GetMilliSecond()", ItemType.DateTime)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.date", typeof(DateTime))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("GETMILLISECOND", 1, new Func<List<IExpression>, object>(DateTimeFunctions.GetMilliSecond), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("GetMinute", "GetMinute()", ItemType.DateTime)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.date", typeof(DateTime))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("GETMINUTE", 1, new Func<List<IExpression>, object>(DateTimeFunctions.GetMinute), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("GetMonth", "GetMonth()", ItemType.DateTime)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.date", typeof(DateTime))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("GETMONTH", 1, new Func<List<IExpression>, object>(DateTimeFunctions.GetMonth), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("GetSecond", "GetSecond()", ItemType.DateTime)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.date", typeof(DateTime))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("GETSECOND", 1, new Func<List<IExpression>, object>(DateTimeFunctions.GetSecond), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("GetTimeOfDay", "GetTimeOfDay()", ItemType.DateTime)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.date", typeof(DateTime))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("GETTIMEOFDAY", 1, new Func<List<IExpression>, object>(DateTimeFunctions.GetTimeOfDay), ItemType.DateTime);
            syntax.AddItem(new ExpressionItem("GetYear", "GetYear()", ItemType.DateTime)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.date", typeof(DateTime))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("GETYEAR", 1, new Func<List<IExpression>, object>(DateTimeFunctions.GetYear), ItemType.DateTime);
            // UtcNow is registered at the end of the family rather than beside Now and Today. Like
            // them, it has no Arguments list and a count of 0.
            syntax.AddItem(new ExpressionItem("UtcNow", "UtcNow()", ItemType.DateTime));
            syntax.RegisterFunction("UTCNOW", 0, new Func<List<IExpression>, object>(DateTimeFunctions.UtcNow), ItemType.DateTime);
        }

        /// <summary>
        /// Registers text functions with handlers from TextFunctions. RSet, Remove, LSet, InStr and
        /// Mid each get two AddItem entries, one per accepted argument count, followed by a single
        /// RegisterFunction with a minimum and maximum. Concat is open-ended, and the rest have a
        /// fixed count.
        /// </summary>
        private static void RegisterTextFunctions(IExpressionSyntax syntax)
        {
            // Replace takes three strings in the order source, value to find, replacement,
            // matching the two commas in "Replace(,,)".
            syntax.AddItem(new ExpressionItem("Replace", "Replace(,,)", ItemType.Text)
            {
                Arguments = new List<Argument>(3)
                {
                    new Argument("Specified.string", typeof(string)),
                    new Argument("Replace.oldValue", typeof(string)),
                    new Argument("Replace.newValue", typeof(string))
                }
            });
            syntax.RegisterFunction("REPLACE", 3, new Func<List<IExpression>, object>(TextFunctions.Replace), ItemType.Text);
            // RSet appears twice under the same display name. "RSet(,)" takes a string and a
            // length, and "RSet(,,)" adds a pad character. The three-argument form labels its
            // length "RSet.3.length" instead of "RSet.length". A single delegate serves both
            // shapes.
            syntax.AddItem(new ExpressionItem("RSet", "RSet(,)", ItemType.Text)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.string", typeof(string)),
                    new Argument("RSet.length", typeof(int))
                }
            });
            syntax.AddItem(new ExpressionItem("RSet", "RSet(,,)", ItemType.Text)
            {
                Arguments = new List<Argument>(3)
                {
                    new Argument("Specified.string", typeof(string)),
                    new Argument("RSet.3.length", typeof(int)),
                    new Argument("RSet.char", typeof(string))
                }
            });
            // With a minimum of 2 and a maximum of 3, RSET(s, 5) and RSET(s, 5, c) are both in
            // range. RSET(s) has one argument, below the minimum.
            syntax.RegisterFunction("RSET", 2, 3, new Func<List<IExpression>, object>(TextFunctions.RSet), ItemType.Text);
            // Remove uses the same two-entry scheme as RSet. The optional third argument is a
            // count that follows the start position.
            syntax.AddItem(new ExpressionItem("Remove", "Remove(,)", ItemType.Text)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.string", typeof(string)),
                    new Argument("Remove.start", typeof(int))
                }
            });
            syntax.AddItem(new ExpressionItem("Remove", "Remove(,,)", ItemType.Text)
            {
                Arguments = new List<Argument>(3)
                {
                    new Argument("Specified.string", typeof(string)),
                    new Argument("Remove.start", typeof(int)),
                    new Argument("Remove.count", typeof(int))
                }
            });
            syntax.RegisterFunction("REMOVE", 2, 3, new Func<List<IExpression>, object>(TextFunctions.Remove), ItemType.Text);
            // LSet mirrors RSet entry for entry, including the "LSet.3.length" label in its
            // three-argument form.
            syntax.AddItem(new ExpressionItem("LSet", "LSet(,)", ItemType.Text)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.string", typeof(string)),
                    new Argument("LSet.length", typeof(int))
                }
            });
            syntax.AddItem(new ExpressionItem("LSet", "LSet(,,)", ItemType.Text)
            {
                Arguments = new List<Argument>(3)
                {
                    new Argument("Specified.string", typeof(string)),
                    new Argument("LSet.3.length", typeof(int)),
                    new Argument("LSet.char", typeof(string))
                }
            });
            syntax.RegisterFunction("LSET", 2, 3, new Func<List<IExpression>, object>(TextFunctions.LSet), ItemType.Text);
            // UCase and LCase each take one string with its description hidden and have a fixed
            // count of 1.
            syntax.AddItem(new ExpressionItem("UCase", "UCase()", ItemType.Text)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("UCASE", 1, new Func<List<IExpression>, object>(TextFunctions.UCase), ItemType.Text);
            syntax.AddItem(new ExpressionItem("LCase", "LCase()", ItemType.Text)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("LCASE", 1, new Func<List<IExpression>, object>(TextFunctions.LCase), ItemType.Text);
            // Insert places the index between the source string and the inserted value, so
            // "Insert(,,)" reads source, position, text.
            syntax.AddItem(new ExpressionItem("Insert", "Insert(,,)", ItemType.Text)
            {
                Arguments = new List<Argument>(3)
                {
                    new Argument("Specified.string", typeof(string)),
                    new Argument("Insert.index", typeof(int)),
                    new Argument("Insert.value", typeof(string))
                }
            });
            syntax.RegisterFunction("INSERT", 3, new Func<List<IExpression>, object>(TextFunctions.Insert), ItemType.Text);
            syntax.AddItem(new ExpressionItem("Len", "Len()", ItemType.Text)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("LEN", 1, new Func<List<IExpression>, object>(TextFunctions.Len), ItemType.Text);
            syntax.AddItem(new ExpressionItem("Trim", "Trim()", ItemType.Text)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("TRIM", 1, new Func<List<IExpression>, object>(TextFunctions.Trim), ItemType.Text);
            // StartsWith, EndsWith and Contains each take the source string first and the value to
            // test second. Contains and InStr label that second argument "Seek.value" rather than
            // with their own name.
            syntax.AddItem(new ExpressionItem("StartsWith", "StartsWith(,)", ItemType.Text)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.string", typeof(string)),
                    new Argument("StartsWith.value", typeof(string))
                }
            });
            syntax.RegisterFunction("STARTSWITH", 2, new Func<List<IExpression>, object>(TextFunctions.StartsWith), ItemType.Text);
            syntax.AddItem(new ExpressionItem("StrReverse", "StrReverse()", ItemType.Text)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("STRREVERSE", 1, new Func<List<IExpression>, object>(TextFunctions.StrReverse), ItemType.Text);
            syntax.AddItem(new ExpressionItem("EndsWith", "EndsWith(,)", ItemType.Text)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.string", typeof(string)),
                    new Argument("EndsWith.value", typeof(string))
                }
            });
            syntax.RegisterFunction("ENDSWITH", 2, new Func<List<IExpression>, object>(TextFunctions.EndsWith), ItemType.Text);
            syntax.AddItem(new ExpressionItem("Contains", "Contains(,)", ItemType.Text)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.string", typeof(string)),
                    new Argument("Seek.value", typeof(string))
                }
            });
            syntax.RegisterFunction("CONTAINS", 2, new Func<List<IExpression>, object>(TextFunctions.Contains), ItemType.Text);
            // InStr has a two-argument and a three-argument entry. The optional start position
            // comes last, after the value being sought, and the registration range is 2 to 3.
            syntax.AddItem(new ExpressionItem("InStr", "InStr(,)", ItemType.Text)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.string", typeof(string)),
                    new Argument("Seek.value", typeof(string))
                }
            });
            syntax.AddItem(new ExpressionItem("InStr", "InStr(,,)", ItemType.Text)
            {
                Arguments = new List<Argument>(3)
                {
                    new Argument("Specified.string", typeof(string)),
                    new Argument("Seek.value", typeof(string)),
                    new Argument("InStr.start", typeof(int))
                }
            });
            syntax.RegisterFunction("INSTR", 2, 3, new Func<List<IExpression>, object>(TextFunctions.InStr), ItemType.Text);
            // Mid takes a start position and an optional length, in that order, with a range of 2
            // to 3. Its two entries differ only by the Mid.length descriptor.
            syntax.AddItem(new ExpressionItem("Mid", "Mid(,)", ItemType.Text)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.string", typeof(string)),
                    new Argument("Mid.start", typeof(int))
                }
            });
            syntax.AddItem(new ExpressionItem("Mid", "Mid(,,)", ItemType.Text)
            {
                Arguments = new List<Argument>(3)
                {
                    new Argument("Specified.string", typeof(string)),
                    new Argument("Mid.start", typeof(int)),
                    new Argument("Mid.length", typeof(int))
                }
            });
            syntax.RegisterFunction("MID", 2, 3, new Func<List<IExpression>, object>(TextFunctions.Mid), ItemType.Text);
            // Chr and Asc both describe their single argument as a string with its description
            // hidden.
            syntax.AddItem(new ExpressionItem("Chr", "Chr()", ItemType.Text)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("CHR", 1, new Func<List<IExpression>, object>(TextFunctions.Chr), ItemType.Text);
            syntax.AddItem(new ExpressionItem("Asc", "Asc()", ItemType.Text)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.string", typeof(string))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("ASC", 1, new Func<List<IExpression>, object>(TextFunctions.Asc), ItemType.Text);
            // Concat is the only text function marked IsMultiArguments. Its template and metadata
            // show two arguments, but the registration accepts one up to int.MaxValue, so
            // Concat(s) passes the count check. RegisterOperators also adds a separate item named
            // Concat for the "&" operator, so two items share that display name under different
            // categories.
            syntax.AddItem(new ExpressionItem("Concat", "Concat(,)", ItemType.Text)
            {
                IsMultiArguments = true,
                Arguments = new List<Argument>(2)
                {
                    new Argument("Specified.string", typeof(string)),
                    new Argument("Concat.value", typeof(string))
                }
            });
            syntax.RegisterFunction("CONCAT", 1, int.MaxValue, new Func<List<IExpression>, object>(TextFunctions.Concat), ItemType.Text);
        }

        /// <summary>
        /// Registers IsNull and Iif. Both handlers are written with the full
        /// C1.CalcEngine.ExpressionEngine.LogicalFunctions path, whereas RegisterCustomFunctions
        /// uses the bare name LogicalFunctions. C# looks up a bare name in the enclosing namespaces
        /// before applying using directives, so the bare name can resolve to a different class. The
        /// full path keeps these two bound to the ExpressionEngine class.
        /// </summary>
        private static void RegisterLogicalFunctions(IExpressionSyntax syntax)
        {
            syntax.AddItem(new ExpressionItem("IsNull", "IsNull()", ItemType.Logical)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.value", typeof(object))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("ISNULL", 1, new Func<List<IExpression>, object>(C1.CalcEngine.ExpressionEngine.LogicalFunctions.IsNull), ItemType.Logical);
            // Iif has exactly three descriptors: a condition typed bool, followed by the result
            // for true and the result for false, both typed object. The registration count of 3
            // matches them.
            syntax.AddItem(new ExpressionItem("Iif", "Iif(,,)", ItemType.Logical)
            {
                Arguments = new List<Argument>(3)
                {
                    new Argument("Iif.condition", typeof(bool)),
                    new Argument("Iif.resultTrue", typeof(object)),
                    new Argument("Iif.resultFalse", typeof(object))
                }
            });
            syntax.RegisterFunction("IIF", 3, new Func<List<IExpression>, object>(C1.CalcEngine.ExpressionEngine.LogicalFunctions.Iif), ItemType.Logical);
        }

        /// <summary>
        /// Registers math functions with handlers from MathFunctions. Most take one double. Abs and
        /// Sign accept any type in numericTypes, and Ceiling and Floor accept double or decimal.
        /// Round, Atan2, Pow and RandBetween take two arguments, Log takes one or two, and Rand
        /// takes none.
        /// </summary>
        private static void RegisterMathFunctions(IExpressionSyntax syntax, Type[] numericTypes)
        {
            syntax.AddItem(new ExpressionItem("Abs", "Abs()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.number", numericTypes)
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("ABS", 1, new Func<List<IExpression>, object>(MathFunctions.Abs), ItemType.Math);
            // Round describes its digits argument as int, separately from the double value. The
            // fixed count of 2 means both must be supplied.
            syntax.AddItem(new ExpressionItem("Round", "Round(,)", ItemType.Math)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Round.value", typeof(double)),
                    new Argument("Round.digits", typeof(int))
                }
            });
            syntax.RegisterFunction("ROUND", 2, new Func<List<IExpression>, object>(MathFunctions.Round), ItemType.Math);
            // Acos and Asin leave IsShowDescription at its default, unlike most neighbouring
            // single-argument entries, which hide it.
            syntax.AddItem(new ExpressionItem("Acos", "Acos()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Acos.number", typeof(double))
                }
            });
            syntax.RegisterFunction("ACOS", 1, new Func<List<IExpression>, object>(MathFunctions.Acos), ItemType.Math);
            syntax.AddItem(new ExpressionItem("Asin", "Asin()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Asin.number", typeof(double))
                }
            });
            syntax.RegisterFunction("ASIN", 1, new Func<List<IExpression>, object>(MathFunctions.Asin), ItemType.Math);
            syntax.AddItem(new ExpressionItem("Atan", "Atan()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Atan.number", typeof(double))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("ATAN", 1, new Func<List<IExpression>, object>(MathFunctions.Atan), ItemType.Math);
            // Atan2's descriptors name x first and y second. Any change to argument order has to
            // be made in both these descriptors and MathFunctions.Atan2.
            syntax.AddItem(new ExpressionItem("Atan2", "Atan2(,)", ItemType.Math)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Atan2.x", typeof(double)),
                    new Argument("Atan2.y", typeof(double))
                }
            });
            syntax.RegisterFunction("ATAN2", 2, new Func<List<IExpression>, object>(MathFunctions.Atan2), ItemType.Math);
            // Ceiling and Floor build an inline array of double and decimal instead of using
            // numericTypes, so integer types are not listed for them.
            syntax.AddItem(new ExpressionItem("Ceiling", "Ceiling()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Ceiling.number", new Type[]
                    {
                        typeof(double),
                        typeof(decimal)
                    })
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("CEILING", 1, new Func<List<IExpression>, object>(MathFunctions.Ceiling), ItemType.Math);
            // Cos labels its argument "Specified.number". Cosh, Sin, Sinh, Tan and Tanh use
            // "Specified.angle" for the same double argument.
            syntax.AddItem(new ExpressionItem("Cos", "Cos()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.number", typeof(double))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("COS", 1, new Func<List<IExpression>, object>(MathFunctions.Cos), ItemType.Math);
            syntax.AddItem(new ExpressionItem("Cosh", "Cosh()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.angle", typeof(double))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("COSH", 1, new Func<List<IExpression>, object>(MathFunctions.Cosh), ItemType.Math);
            // Exp labels its single double argument "Exp.power" and has a count of 1.
            syntax.AddItem(new ExpressionItem("Exp", "Exp()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Exp.power", typeof(double))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("EXP", 1, new Func<List<IExpression>, object>(MathFunctions.Exp), ItemType.Math);
            syntax.AddItem(new ExpressionItem("Floor", "Floor()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Floor.number", new Type[]
                    {
                        typeof(double),
                        typeof(decimal)
                    })
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("FLOOR", 1, new Func<List<IExpression>, object>(MathFunctions.Floor), ItemType.Math);
            // Log10 reuses the "Log.number" label from Log and has a fixed count of 1, so it has
            // no base argument.
            syntax.AddItem(new ExpressionItem("Log10", "Log10()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Log.number", typeof(double))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("LOG10", 1, new Func<List<IExpression>, object>(MathFunctions.Log10), ItemType.Math);
            // Log has two AddItem entries: the number alone, or the number plus a base. A single
            // registration with a range of 1 to 2 covers both. LOG(8) and LOG(8, 2) are in range,
            // while a third argument exceeds the maximum.
            syntax.AddItem(new ExpressionItem("Log", "Log()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Log.number", typeof(double))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.AddItem(new ExpressionItem("Log", "Log(,)", ItemType.Math)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Log.number", typeof(double)),
                    new Argument("Log.base", typeof(double))
                }
            });
            syntax.RegisterFunction("LOG", 1, 2, new Func<List<IExpression>, object>(MathFunctions.Log), ItemType.Math);
            syntax.AddItem(new ExpressionItem("Pow", "Pow(,)", ItemType.Math)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("Pow.number", typeof(double)),
                    new Argument("Pow.power", typeof(double))
                }
            });
            syntax.RegisterFunction("POW", 2, new Func<List<IExpression>, object>(MathFunctions.Pow), ItemType.Math);
            // Rand has no Arguments list and a count of 0, matching Now, Today and UtcNow.
            syntax.AddItem(new ExpressionItem("Rand", "Rand()", ItemType.Math));
            syntax.RegisterFunction("RAND", 0, new Func<List<IExpression>, object>(MathFunctions.Rand), ItemType.Math);
            // RandBetween describes min and max as int, in that order, with a fixed count of 2.
            syntax.AddItem(new ExpressionItem("RandBetween", "RandBetween()", ItemType.Math)
            {
                Arguments = new List<Argument>(2)
                {
                    new Argument("RandBetween.min", typeof(int)),
                    new Argument("RandBetween.max", typeof(int))
                }
            });
            syntax.RegisterFunction("RANDBETWEEN", 2, new Func<List<IExpression>, object>(MathFunctions.RandBetween), ItemType.Math);
            // Sign takes its argument types from numericTypes, as Abs does, so both accept the
            // same seven types.
            syntax.AddItem(new ExpressionItem("Sign", "Sign()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Sign.number", numericTypes)
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("SIGN", 1, new Func<List<IExpression>, object>(MathFunctions.Sign), ItemType.Math);
            syntax.AddItem(new ExpressionItem("Sin", "Sin()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.angle", typeof(double))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("SIN", 1, new Func<List<IExpression>, object>(MathFunctions.Sin), ItemType.Math);
            syntax.AddItem(new ExpressionItem("Sinh", "Sinh()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.angle", typeof(double))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("SINH", 1, new Func<List<IExpression>, object>(MathFunctions.Sinh), ItemType.Math);
            // Sqrt describes its argument as a plain double with the "Specified.number" label and
            // has a count of 1.
            syntax.AddItem(new ExpressionItem("Sqrt", "Sqrt()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.number", typeof(double))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("SQRT", 1, new Func<List<IExpression>, object>(MathFunctions.Sqrt), ItemType.Math);
            syntax.AddItem(new ExpressionItem("Tan", "Tan()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.angle", typeof(double))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("TAN", 1, new Func<List<IExpression>, object>(MathFunctions.Tan), ItemType.Math);
            syntax.AddItem(new ExpressionItem("Tanh", "Tanh()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.angle", typeof(double))
                    {
                        IsShowDescription = false
                    }
                }
            });
            syntax.RegisterFunction("TANH", 1, new Func<List<IExpression>, object>(MathFunctions.Tanh), ItemType.Math);
        }

        /// <summary>
        /// Registers functions whose handlers come through the bare name LogicalFunctions: Format,
        /// four single-argument entries filed under Math, and Count filed under Aggregate. The
        /// delegate names differ from the registered names. FORMAT maps to FormatText, INDEX to
        /// LastMatchIndex, ISFIRST to IsFirstMatch, ISLAST to HasRelatedMatch and COUNT to
        /// CountValues.
        /// </summary>
        private static void RegisterCustomFunctions(IExpressionSyntax syntax)
        {
            // Format lists three descriptors (value, format string and culture name) and is
            // registered for 1 to 3 arguments. FORMAT(x), FORMAT(x, f) and FORMAT(x, f, c) are
            // therefore all in range. Its category is Text even though it is registered here.
            syntax.AddItem(new ExpressionItem("Format", "Format(,)", ItemType.Text)
            {
                Arguments = new List<Argument>(3)
                {
                    new Argument("Format.value", typeof(object)),
                    new Argument("Format.format", typeof(string)),
                    new Argument("Format.cultureName", typeof(string))
                }
            });
            syntax.RegisterFunction("FORMAT", 1, 3, new Func<List<IExpression>, object>(LogicalFunctions.FormatText), ItemType.Text);
            // Index, IsFirst, IsLast and IsEmpty each take one object argument, fall under the
            // Math category, have a fixed count of 1 and keep the default description setting.
            syntax.AddItem(new ExpressionItem("Index", "Index()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("Index.value", typeof(object))
                }
            });
            syntax.RegisterFunction("INDEX", 1, new Func<List<IExpression>, object>(LogicalFunctions.LastMatchIndex), ItemType.Math);
            syntax.AddItem(new ExpressionItem("IsFirst", "IsFirst()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("IsFirst.value", typeof(object))
                }
            });
            syntax.RegisterFunction("ISFIRST", 1, new Func<List<IExpression>, object>(LogicalFunctions.IsFirstMatch), ItemType.Math);
            syntax.AddItem(new ExpressionItem("IsLast", "IsLast()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("IsLast.value", typeof(object))
                }
            });
            // ISLAST is bound to HasRelatedMatch, not to a handler named after IsLast, so renaming
            // either side means editing this line.
            syntax.RegisterFunction("ISLAST", 1, new Func<List<IExpression>, object>(LogicalFunctions.HasRelatedMatch), ItemType.Math);
            syntax.AddItem(new ExpressionItem("IsEmpty", "IsEmpty()", ItemType.Math)
            {
                Arguments = new List<Argument>(1)
                {
                    new Argument("IsEmpty.value", typeof(object))
                }
            });
            syntax.RegisterFunction("ISEMPTY", 1, new Func<List<IExpression>, object>(LogicalFunctions.IsEmpty), ItemType.Math);
            // Count types its repeatable argument as object rather than using numericTypes, so its
            // metadata admits any value.
            syntax.AddItem(new ExpressionItem("Count", "Count()", ItemType.Aggregate)
            {
                IsMultiArguments = true,
                Arguments = new List<Argument>(1)
                {
                    new Argument("Specified.value", typeof(object))
                    {
                        IsShowDescription = false
                    }
                }
            });
            // int.MaxValue means no practical upper limit on arguments.
            syntax.RegisterFunction("COUNT", 1, int.MaxValue, new Func<List<IExpression>, object>(LogicalFunctions.CountValues), ItemType.Aggregate);
        }

        /// <summary>
        /// Registers operators, each as an item with a display name and symbol followed by a token
        /// binding. Single-character symbols are passed as char. Multi-character symbols and word
        /// operators are cast to object, which selects the RegisterToken overload that takes object
        /// rather than char. The token types group them: Operator for + &amp; -, MulDiv for * /
        /// MOD, Comparision for the six comparisons, and Keyword for the four logical words.
        /// </summary>
        private static void RegisterOperators(IExpressionSyntax syntax)
        {
            syntax.AddItem(new ExpressionItem("Plus", "+", ItemType.Operators));
            syntax.RegisterToken('+', TKID.Plus, TKTYPE.Operator);
            // The "&" item is named Concat, the same display name as the text function Concat
            // registered later.
            syntax.AddItem(new ExpressionItem("Concat", "&", ItemType.Operators));
            syntax.RegisterToken('&', TKID.Concat, TKTYPE.Operator);
            syntax.AddItem(new ExpressionItem("Minus", "-", ItemType.Operators));
            syntax.RegisterToken('-', TKID.Minus, TKTYPE.Operator);
            syntax.AddItem(new ExpressionItem("Multiply", "*", ItemType.Operators));
            syntax.RegisterToken('*', TKID.Mul, TKTYPE.MulDiv);
            syntax.AddItem(new ExpressionItem("Divide", "/", ItemType.Operators));
            syntax.RegisterToken('/', TKID.Div, TKTYPE.MulDiv);
            // The item shows "Mod", but the token is registered as "MOD". The same upper-case
            // convention applies to AND, OR, NOT and XOR below.
            syntax.AddItem(new ExpressionItem("Modulus", "Mod", ItemType.Operators));
            syntax.RegisterToken((object)"MOD", TKID.MOD, TKTYPE.MulDiv);
            // "=" is registered as the equality token EQ. This method adds no separate "==" token.
            syntax.AddItem(new ExpressionItem("Equal", "=", ItemType.Operators));
            syntax.RegisterToken('=', TKID.EQ, TKTYPE.Comparision);
            syntax.AddItem(new ExpressionItem("GreaterThan", ">", ItemType.Operators));
            syntax.RegisterToken('>', TKID.GT, TKTYPE.Comparision);
            syntax.AddItem(new ExpressionItem("LessThan", "<", ItemType.Operators));
            syntax.RegisterToken('<', TKID.LT, TKTYPE.Comparision);
            // "<>", ">=" and "<=" are registered as whole strings, while '<' and '>' also exist as
            // single-character tokens above. Choosing between "<" and "<=" when scanning is left
            // to the syntax object.
            syntax.AddItem(new ExpressionItem("NotEqual", "<>", ItemType.Operators));
            syntax.RegisterToken((object)"<>", TKID.NE, TKTYPE.Comparision);
            syntax.AddItem(new ExpressionItem("GreaterOrEqual", ">=", ItemType.Operators));
            syntax.RegisterToken((object)">=", TKID.GE, TKTYPE.Comparision);
            syntax.AddItem(new ExpressionItem("LessOrEqual", "<=", ItemType.Operators));
            syntax.RegisterToken((object)"<=", TKID.LE, TKTYPE.Comparision);
            // The logical words use TKTYPE.Keyword rather than Comparision or Operator, so And,
            // Or, Not and Xor form their own token group.
            syntax.AddItem(new ExpressionItem("And", "And", ItemType.Operators));
            syntax.RegisterToken((object)"AND", TKID.AND, TKTYPE.Keyword);
            syntax.AddItem(new ExpressionItem("Or", "Or", ItemType.Operators));
            syntax.RegisterToken((object)"OR", TKID.OR, TKTYPE.Keyword);
            syntax.AddItem(new ExpressionItem("Not", "Not", ItemType.Operators));
            syntax.RegisterToken((object)"NOT", TKID.NOT, TKTYPE.Keyword);
            syntax.AddItem(new ExpressionItem("Xor", "Xor", ItemType.Operators));
            syntax.RegisterToken((object)"XOR", TKID.XOR, TKTYPE.Keyword);
        }

        /// <summary>
        /// Registers three constants. The display text is lower case ("true", "false", "null"),
        /// while the registered name is upper case. Each constant carries its actual value: the two
        /// booleans and a null reference.
        /// </summary>
        private static void RegisterConstants(IExpressionSyntax syntax)
        {
            syntax.AddItem(new ExpressionItem("True", "true", ItemType.Constants));
            syntax.RegisterConstant("TRUE", true);
            syntax.AddItem(new ExpressionItem("False", "false", ItemType.Constants));
            syntax.RegisterConstant("FALSE", false);
            // NULL is bound to a null reference itself rather than to a marker object, so anything
            // reading this constant receives null.
            syntax.AddItem(new ExpressionItem("Null", "null", ItemType.Constants));
            syntax.RegisterConstant("NULL", null);
        }
    }
}
