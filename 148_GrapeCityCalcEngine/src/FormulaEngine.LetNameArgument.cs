using System;
using System.Collections.Generic;

namespace GrapeCity.CalcEngine
{
    public partial class FormulaEngine
    {
        /// <summary>
        /// The parser's bindings of one LET/LAMBDA name (or, made from a function, of the LET/LAMBDA
        /// calls being read): a stack with the innermost binding on top. Each binding keeps the
        /// function nesting level and the argument position it was declared at.
        /// </summary>
        internal sealed class LetNameArgument
        {
            private struct Binding
            {
                internal EvaluatedNameExpression Expression;
                internal Function Function;
                internal int Level;
                internal int InputIndex;
            }

            private readonly List<Binding> _bindings = new List<Binding>(2);

            internal LetNameArgument(Function function)
            {
                Override(function);
            }

            internal LetNameArgument(EvaluatedNameExpression expression, int level, int inputIndex)
            {
                Override(expression, level, inputIndex);
            }

            private LetNameArgument(Binding binding)
            {
                _bindings.Add(binding);
            }

            internal EvaluatedNameExpression Expression => _bindings.Count == 0 ? null : _bindings[_bindings.Count - 1].Expression;

            internal Function Function => _bindings.Count == 0 ? null : _bindings[_bindings.Count - 1].Function;

            internal void Override(Function function)
            {
                _bindings.Add(new Binding { Function = function });
            }

            internal void Override(EvaluatedNameExpression expression, int level, int inputIndex)
            {
                _bindings.Add(new Binding { Expression = expression, Level = level, InputIndex = inputIndex });
            }

            /// <summary>
            /// The binding seen at a function level and argument position: the innermost one
            /// declared at an outer level, or at this level before this argument; null when none is.
            /// </summary>
            internal LetNameArgument Lookup(int level, int inputIndex)
            {
                for (int i = _bindings.Count - 1; i >= 0; i--)
                {
                    var b = _bindings[i];
                    if (b.Level < level || (b.Level == level && b.InputIndex < inputIndex))
                        return i == _bindings.Count - 1 ? this : new LetNameArgument(b);
                }
                return null;
            }

            /// <summary>
            /// Drops the innermost binding; true when none is left.
            /// </summary>
            internal bool Delete()
            {
                if (_bindings.Count > 0)
                    _bindings.RemoveAt(_bindings.Count - 1);
                return _bindings.Count == 0;
            }
        }

        /// <summary>
        /// Checks text a formula declares as a name: 0 when it can be a name, 2 when it reads as an A1
        /// reference, 3 when it reads as an R1C1 reference, 1 when it is no name at all.
        /// </summary>
        internal unsafe int IsValidName(char* name, int length, ICalcWorksheet scope, bool isA1Reference, byte options)
        {
            if (length <= 0 || !Function.IsValidName(name, 0, length, false))
                return 1;
            var range = new RangeReference();
            if (TryParseA1Reference(name, length, 0, 0, ref range) && range._topLeft.IsValid())
                return 2;
            range = new RangeReference();
            if (TryParseR1C1Reference(name, length, ref range))
                return 3;
            return 0;
        }

        /// <summary>
        /// <see cref="IsValidName(char*, int, ICalcWorksheet, bool, byte)"/> for a string: NoError when
        /// the text can be a name, else the code it gives.
        /// </summary>
        internal static unsafe NameErrorCodes IsValidName(string name, ICalcWorksheet scope, bool isA1Reference, byte options = 0)
        {
            fixed (char* chars = name)
                return (NameErrorCodes)DefaultInternal.IsValidName(chars, name?.Length ?? 0, scope, isA1Reference, options);
        }

        internal static bool IsValidDefinedName(string name, ICalcWorksheet scope, bool isA1Reference)
            => IsValidName(name, scope, isA1Reference) == NameErrorCodes.NoError;
    }
}
