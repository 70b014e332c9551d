/*
 * Describes one spreadsheet function for the calculation engine: its name, numeric id,
 * argument-count limits, settings and expression flags, plus virtual hooks that derived functions
 * override to evaluate and to describe their arguments. The engine enters through EvaluateCore,
 * which forwards to Evaluate only while the Detached flag is clear and otherwise sets
 * CalcError.Name on the evaluation context. Built-in ids hash and compare by id alone, while ids
 * from CUSTOM_FUNCTION upward also hash and compare by name. FunctionSet keeps functions in 256
 * hash buckets chained through each function's private nextSibling field, so a function can sit in
 * only one chain. UnknownFunction stands in for names that resolve to nothing and yields #N/A, and
 * Category maps built-in ids to broad groups.
 */
#nullable disable

using NetUtils = GrapeCity.CoreRT;
using System;

namespace GrapeCity.CalcEngine
{
    /*
	 http://office.microsoft.com/en-001/excel-help/february-2012-excel-functions-library-finance-and-analysis-functions-HA010204301.aspx
	 */

    public class Function : IEquatable<Function>
    {
        /// <summary>
        /// Count of built-in ids. The four sentinel ids below sit just past it at 654, 655, 656 and
        /// 657. GetHashCode and Equals treat any id of 654 or more as one whose name must also
        /// match.
        /// </summary>
        internal const int BUILTIN_FUNCTION_LENGTH = 653;

        /// <summary>
        /// Default value of _functionId, so any function built through a name-only constructor
        /// carries this id. It therefore hashes and compares by name as well as by id.
        /// </summary>
        internal const BuiltinFunction CUSTOM_FUNCTION = (BuiltinFunction)(BUILTIN_FUNCTION_LENGTH + 1);
        internal const BuiltinFunction TABLE_FUNCTION = (BuiltinFunction)(BUILTIN_FUNCTION_LENGTH + 2);
        internal const BuiltinFunction EVALUATE_FUNCTION = (BuiltinFunction)(BUILTIN_FUNCTION_LENGTH + 3);
        /// <summary>
        /// Id given to every UnknownFunction and tested by IsUnknownFunction; at 657 it is also at
        /// or above CUSTOM_FUNCTION, so unknown functions compare by name.
        /// </summary>
        internal const BuiltinFunction UNKNOWN_FUNCTION = (BuiltinFunction)(BUILTIN_FUNCTION_LENGTH + 4);

        /// <summary>
        /// Writable static shared by every instance. 255 is also the largest count that the
        /// byte-backed MinArgs and MaxArgs can hold.
        /// </summary>
        public static int MaxSupportedArguments = 255;

        //------------------------

        private Function nextSibling = null;

        /// <summary>
        /// Stored exactly as passed to the constructor, with no case normalization. FunctionSet
        /// hashes this string verbatim, and Equals compares it ordinally for ids of CUSTOM_FUNCTION
        /// and above.
        /// </summary>
        internal string _functionName;
        // Using _functionId instead of functionType because giving a number is faster than comparing strings.
        internal BuiltinFunction _functionId = CUSTOM_FUNCTION;

        /// <summary>
        /// Within this class only the two-argument UnknownFunction constructor assigns it; every
        /// other instance keeps the enum's default value.
        /// </summary>
        internal FunctionType _functionType;

        /// <summary>
        /// Both bounds go through an unchecked byte cast, so only the low 8 bits survive: 300
        /// becomes 44 and int.MaxValue becomes 255.
        /// </summary>
        private byte minArgs;
        private byte maxArgs;

        // Set of properties that will be used for calculating evaluation flags at run time.
        internal FunctionSettings _settings;

        /// <summary>
        /// Only the Detached bit is read here. It drives IsAttached, which in turn decides whether
        /// EvaluateCore runs Evaluate or reports a name error.
        /// </summary>
        internal ExpressionFlags _flags;

        //------------------------

        [System.Security.SecuritySafeCritical]
        protected unsafe Function(string functionName, int minArgs, int maxArgs, FunctionAttributes attributes)
            : this(functionName, minArgs, maxArgs, (ExpressionFlags)((long)attributes) | ExpressionFlags.Detached)
        {
            // The chained constructor has already stored every field before this check runs. The
            // attribute bits pass through long straight into ExpressionFlags, and Detached is
            // always added. A function built this way therefore stays detached, and EvaluateCore
            // returns a name error, until IsAttached is set to true or overridden.
            fixed (char* name = functionName)
            {
                // Validated in alias mode, so the first character must be a letter or underscore
                // and later ones letters, digits, underscores or dots. For example, "MY.FUNC" and
                // "_X1" pass, but "2SUM" and "MY-FUNC" throw.
                if (!IsValidName(name, 0, functionName.Length, true))
                    throw new ArgumentException("functionName");
            }
        }

        /// <summary>
        /// _functionId keeps its CUSTOM_FUNCTION initializer here, and unlike the protected
        /// constructor this one performs no name validation.
        /// </summary>
        internal Function(string functionName, int minArgs, int maxArgs, ExpressionFlags flags)
        {
            _functionName = functionName;
            this.minArgs = unchecked((byte)minArgs);
            this.maxArgs = unchecked((byte)maxArgs);
            _flags = flags;
        }

        /// <summary>
        /// Used when the stored name must differ from the enum member name; the id decides built-in
        /// hashing and equality regardless of the name given.
        /// </summary>
        internal Function(BuiltinFunction functionId, string functionName, int minArgs, int maxArgs, ExpressionFlags flags)
        {
            _functionId = functionId;
            _functionName = functionName;
            this.minArgs = unchecked((byte)minArgs);
            this.maxArgs = unchecked((byte)maxArgs);
            _flags = flags;
        }

        /// <summary>
        /// Takes the name from the enum member. For example, BuiltinFunction.SUM yields "SUM", and
        /// a member such as NORM_DIST keeps its underscore in the name.
        /// </summary>
        internal Function(BuiltinFunction functionId, int minArgs, int maxArgs, ExpressionFlags flags)
            : this(functionId, functionId.ToString(), minArgs, maxArgs, flags)
        {
        }

        protected internal FunctionSettings Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        public bool Hidden
        {
            // True when the Hidden bit is set in _settings; no other setting affects it.
            get { return (_settings & FunctionSettings.Hidden) != 0; }
        }

        // Indicates that the behavior of the function has changed between these two compatibility modes.
        protected internal virtual bool IsChangedBehavior(WorkbookCompatibility from, WorkbookCompatibility to)
        {
            // Base answer is false for every pair of modes; derived functions override it to
            // report a change.
            return false;
        }

        /// <summary>
        /// Base version sets a 1x1 size and returns false for any arguments.
        /// </summary>
        protected internal virtual bool CalculateFormulaArrayDimensions(IArguments arguments, out int rowCount, out int columnCount)
        {
            // Default behavior, it should be overridden by the virtual functions.
            rowCount = 1;
            columnCount = 1;
            return false;
        }

        // 배열 처리 중 배열 처리 수행 중인 값에 대한 열/행 정보를 반환한다.
        protected void GetFormulaArrayDimensions(IEvaluationContext context, IValue value, out int rowCount, out int columnCount)
        {
            // Starts at 1x1, and only a Value that is evaluating single cells updates the counts.
            // Both casts require the engine's own Value and EvaluationContext types; any other
            // implementation of IValue or IEvaluationContext makes the cast throw
            // InvalidCastException.
            rowCount = columnCount = 1;
            Value v = (Value)value;
            if (v.IsSingleCellsEvaluating)
            {
                v.UpdateArrayDimensions((EvaluationContext)context, ref rowCount, ref columnCount);
            }
        }

        /// <summary>
        /// Checks length characters starting at startIndex. The two branches differ only in the
        /// first character: alias mode requires a letter or underscore, while the other mode also
        /// allows a digit. Every later character must be a letter, digit, underscore or dot.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal static unsafe bool IsValidName(char* name, int startIndex, int length, bool usingFunctionAlias)
        {
            // The first character is read with no length check, and the loop ends only when
            // startIndex reaches endIndex exactly. Callers must therefore pass a length of at
            // least one.
            char ch = name[startIndex];

            if (usingFunctionAlias)
            {
                if (char.IsLetter(ch) || ch == '_')
                {
                    int endIndex = startIndex + length;
                    // Pre-increment skips the first character, which was already checked above,
                    // and stops right at startIndex + length.
                    while (++startIndex != endIndex)
                    {
                        ch = name[startIndex];
                        if (!char.IsLetterOrDigit(ch) && ch != '_' && ch != '.')
                            goto WrongName;
                    }
                    return true;
                }
            }
            else
            {
                // Non-alias mode accepts a leading digit: "1ABC" passes here but fails in alias
                // mode.
                if (char.IsLetterOrDigit(ch) || ch == '_')
                {
                    int endIndex = startIndex + length;
                    while (++startIndex != endIndex)
                    {
                        ch = name[startIndex];
                        if (!char.IsLetterOrDigit(ch) && ch != '_' && ch != '.')
                            goto WrongName;
                    }
                    return true;
                }
            }

        // Every rejected character, and a rejected first character, lands here.
        WrongName:
            return false;
        }

        // FUNCTION INFORMATION
        // ----------------------------

        public string Name
        {
            get { return _functionName; }
        }

        public int MinArgs
        {
            get { return minArgs; }
            // Same truncating byte cast as the constructors, so a value of 256 is stored as 0.
            internal set { minArgs = unchecked((byte)value); }
        }

        public int MaxArgs
        {
            get { return maxArgs; }
            internal set { maxArgs = unchecked((byte)value); }
        }

        // EVALUATION  BEHAVIOR
        // ---------------------------

        // Determines whether the current object is attached to a CalcEngine instance or not
        // while creating expression trees in execution of it's parent expressions.
        //
        // WARNING: If your function is created dynamically per evaluation, make sure that this property
        // returns 'false'. Otherwise, you may be faced with unwanted memory pressure.
        public virtual bool IsAttached
        {
            // Attached means the Detached bit is clear. The setter flips only that bit and leaves
            // every other expression flag as it was.
            get { return (_flags & ExpressionFlags.Detached) == 0; }
            protected internal set
            {
                if (value)
                    _flags &= ~ExpressionFlags.Detached;
                else
                    _flags |= ExpressionFlags.Detached;
            }
        }

        /// <summary>
        /// Base returns null; callers receive a copy only from subclasses that override this.
        /// </summary>
        protected internal virtual Function Clone()
        {
            return null;
        }

        /// <summary>
        /// Checks the bounds first and the parity setting second. For example, with bounds 1 to 255
        /// and OddArguments, 3 is accepted while 4 and 0 are rejected. If both parity bits are set,
        /// the masked value matches neither case and every count within bounds is accepted.
        /// </summary>
        internal bool IsAcceptedArgumentCount(int argsCount)
        {
            if (minArgs <= argsCount && maxArgs >= argsCount)
            {
                // If the function has a specific argument count feature, check it out.
                switch (_settings & (FunctionSettings.OddArguments | FunctionSettings.EvenArguments))
                {
                    case FunctionSettings.OddArguments:
                        // The low bit of the count is 1 for odd counts, so this is true for 1, 3,
                        // 5 and so on.
                        return (argsCount & 1) == 1;

                    case FunctionSettings.EvenArguments:
                        return (argsCount & 1) == 0;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Decided by id rather than a virtual call, so only LET and LAMBDA report true and a
        /// subclass cannot change the answer.
        /// </summary>
        internal bool SupportsInputNames()
        {
            switch (_functionId)
            {
                case BuiltinFunction.LET:
                case BuiltinFunction.LAMBDA:
                    return true;
            }

            return false;
        }

        protected internal virtual void Evaluate(IArguments arguments, IValue result)
        {
        }

        internal virtual void EvaluateCore(Arguments arguments, Value result)
        {
            // Goes through the virtual IsAttached property, so a subclass that overrides it
            // controls this branch even if the Detached flag is set.
            if (IsAttached)
            {
                Evaluate(arguments, result);
                return;
            }

            // A detached function leaves result untouched; the error is placed on the evaluation
            // context instead.
            arguments.EvaluationContext.Error = CalcError.Name;
        }

        protected internal virtual void StartEvaluatingFormulaArray(IArguments arguments)
        {
        }

        protected internal virtual void FinishEvaluatingFormulaArray(IArguments arguments)
        {
        }

        //----------------------------

        public override bool Equals(object obj)
        {
            // `as` yields null for objects that are not Function, so those compare unequal.
            var other = obj as Function;
            if (other != null)
                return Equals(other);
            return false;
        }

        /// <summary>
        /// Ids below 654 hash to the id itself. For ids of 654 and above, the name hash is shifted
        /// left 10 bits and the id is OR-ed into the freed low bits; 654 to 657 all fit below 1024.
        /// High bits lost in the shift are simply dropped.
        /// </summary>
        public override int GetHashCode()
        {
            // Only extension functions are case sensitive.
            if ((short)_functionId >= (short)CUSTOM_FUNCTION)
                return (_functionName.GetHashCode() << 10) | (short)_functionId;
            return (short)_functionId;
        }

        public bool Equals(Function other)
        {
            // Ids must match first. A built-in id below CUSTOM_FUNCTION then suffices, except for
            // DBCS, which also needs the same name. All other ids need an ordinal, case-sensitive
            // name match, so "Foo" and "FOO" differ. Equal objects always hash alike under
            // GetHashCode.
            return _functionId == other._functionId
                && (((short)_functionId < (short)CUSTOM_FUNCTION && _functionId != BuiltinFunction.DBCS)
                    || _functionName == other._functionName);
        }

        /// <summary>
        /// Read by BaseIfVolatileFunctionExpression (154) in array formulas; no function of this engine is marked to skip
        /// implicit intersection (no file sets such a mark), so it reads as a mark never set.
        /// </summary>
        internal bool IgnoreImplicitIntersection => false;

        protected internal virtual bool IsArrayParameter(int argIndex)
        {
            // Base answer is true for every argument index.
            return true;
        }

        protected internal virtual bool IsExplicitPrecedent(int argIndex)
        {
            // Base answer is false for every argument index.
            return false;
        }

        /// <summary>
        /// Bit flags, so Both (3) is the union of Rows (1) and Columns (2).
        /// </summary>
        [Flags]
        protected internal enum VisibilityDependent
        {
            None = 0x0,
            Rows = 0x1,
            Columns = 0x2,
            Both = Rows | Columns
        }

        protected internal virtual VisibilityDependent GetVisibilityDependent(int argIndex, int argumentCount)
        {
            // Base answer is None for every argument, regardless of the argument count.
            return VisibilityDependent.None;
        }

        internal virtual bool IsInputName(int argIndex, int argCount)
        {
            // Base answer is false for every argument.
            return false;
        }

        /// <summary>
        /// Public, non-virtual entry point; the behavior lives in GetArgumentTypeCore, which only
        /// derived classes in this assembly can override because it is private protected.
        /// </summary>
        public ArgumentType GetArgumentType(int argIndex, int argCount)
        {
            return GetArgumentTypeCore(argIndex, argCount);
        }

        private protected virtual ArgumentType GetArgumentTypeCore(int argIndex, int argCount)
        {
            // Default implementation.
            return ArgumentType.Value;
        }

        protected internal virtual bool CanReturnDelegate()
        {
            // Decided by id, so only IF, CHOOSE, SWITCH and LET report true unless a subclass
            // overrides the method.
            switch (_functionId)
            {
                case BuiltinFunction.IF:
                case BuiltinFunction.CHOOSE:
                case BuiltinFunction.SWITCH:
                case BuiltinFunction.LET:
                    return true;
            }

            return false;
        }

        protected internal virtual int GetMinimumArgumentCount(int overload)
        {
            // Base version ignores the overload number and returns the byte-backed MinArgs.
            return MinArgs;
        }

        protected internal virtual string GetFunctionName(ICalcEngineLanguagePackage languagePackage)
        {
            // The display name comes from the language package rather than from _functionName.
            return languagePackage.GetName(this);
        }
        internal bool IsUnknownFunction()
        {
            // True only for id 657, which is the id every UnknownFunction constructor assigns.
            return _functionId == UNKNOWN_FUNCTION;
        }

        /// <summary>
        /// Stands in for a name that did not resolve to a function; evaluating it always produces
        /// #N/A.
        /// </summary>
        internal sealed class UnknownFunction : Function
        {
            internal const string XLL_PREFIX = @"_xll.";

            /// <summary>
            /// One shared instance named "UNKNOWN", created once when the type is first used.
            /// </summary>
            internal static UnknownFunction Default = new UnknownFunction("UNKNOWN");

            internal UnknownFunction(string name)
                : base(name, 0, int.MaxValue, ExpressionFlags.Constant | ExpressionFlags.Detached | ExpressionFlags.Number | ExpressionFlags.Text)
            {
                // Set after the base constructor, replacing the CUSTOM_FUNCTION default with the
                // unknown id.
                _functionId = UNKNOWN_FUNCTION;
            }

            internal UnknownFunction(string name, FunctionType functionType)
                : base(name, 0, int.MaxValue, ExpressionFlags.Constant | ExpressionFlags.Detached | ExpressionFlags.Number | ExpressionFlags.Text)
            {
                _functionId = UNKNOWN_FUNCTION;
                // The only place in this class that assigns _functionType.
                _functionType = functionType;
            }

            /// <summary>
            /// Skips the IsAttached check in the base EvaluateCore, so even though this function is
            /// detached it writes #N/A to the result instead of a name error on the context.
            /// </summary>
            internal override void EvaluateCore(Arguments arguments, Value result)
            {
                result.SetValue(CalcError.NotAvailable);
            }
        }

        /// <summary>
        /// Auto layout lets the runtime order the fields. Because this is a struct, a copy shares
        /// the bucket array but has its own Count, so it must be changed in place.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
        internal struct FunctionSet
        {
            /// <summary>
            /// 256 buckets, matching the &amp; 0xff mask used for indexing.
            /// </summary>
            private const int BUCKET_SIZE = (1 << 8);

            /// <summary>
            /// Stays null until the first Add; every reader checks for that.
            /// </summary>
            private Function[] _functionBuckets;

            /// <summary>
            /// Incremented once per Add with no duplicate check, so adding the same name twice
            /// counts two.
            /// </summary>
            internal int Count;

            /// <summary>
            /// Pushes the function onto the head of its bucket chain by reusing its nextSibling
            /// field. A function must be added only once and to only one set, because a second Add
            /// rewrites that single link.
            /// </summary>
            public void Add(Function function)
            {
                if (_functionBuckets == null)
                    _functionBuckets = new Function[BUCKET_SIZE];

                // Masking with 0xff keeps the low 8 bits, so even a negative hash gives an index
                // from 0 to 255.
                int index = function._functionName.GetHashCode() & 0xff;
                function.nextSibling = _functionBuckets[index];
                _functionBuckets[index] = function;
                Count++;
            }

            /// <summary>
            /// Results come in bucket order and newest-first within each bucket, not sorted by
            /// name. An empty or never-used set returns an empty list.
            /// </summary>
            public DynamicArray<Function> GetFunctions(string prefix)
            {
                var list = new DynamicArray<Function>(0);

                if (_functionBuckets == null)
                    return list;

                foreach (var head in _functionBuckets)
                {
                    for (var node = head; node != null;)
                    {
                        if (Utils.MatchIntelliSense(node.Name, prefix))
                            list.Add(node);

                        // Reading the next link before moving on walks the whole chain without
                        // changing it.
                        var next = node.nextSibling;
                        node = next;
                    }
                }

                return list;
            }

            public Function GetFunction(string functionName)
            {
                // The public overload always upper-cases the name before lookup.
                return GetFunction(functionName, false);
            }

            /// <summary>
            /// When uppercase is true, the caller promises the name is already upper-case and the
            /// ToUpperInvariant calls are skipped. The optional prefixes are stripped first, so a
            /// prefixed name and its bare name reach the same bucket.
            /// </summary>
            internal Function GetFunction(string functionName, bool uppercase)
            {
                // The cuts at offsets 6 and 12 assume that the first prefix spans six characters
                // and that the second sits right after it and also spans six. For example, a name
                // made of both prefixes followed by "filter" becomes "FILTER" when uppercase is
                // false.
                if (NetUtils.StartsWithOrdinal(functionName, GrapeCity.CalcEngine.BuiltInFunctions.XlfnFunction.PREFIX, 0))
                {
                    if (NetUtils.StartsWithOrdinal(functionName, GrapeCity.CalcEngine.BuiltInFunctions.XlwsFunction.PREFIX, 6))
                    {
                        functionName = uppercase
                            ? functionName.Substring(12, functionName.Length - 12)
                            : functionName.Substring(12, functionName.Length - 12).ToUpperInvariant();
                    }
                    else
                    {
                        functionName = uppercase
                            ? functionName.Substring(6, functionName.Length - 6)
                            : functionName.Substring(6, functionName.Length - 6).ToUpperInvariant();
                    }
                }
                else if (!uppercase)
                {
                    functionName = functionName.ToUpperInvariant();
                }

                // Normalization runs first, but an empty set still returns null before any
                // hashing.
                if (_functionBuckets == null)
                    return null;

                // The bucket comes from the normalized query's case-sensitive hash. A stored
                // function is reached only if its name hashes the same, so names are expected to
                // be registered in upper-invariant form.
                var index = functionName.GetHashCode() & 0xff;
                for (var f = _functionBuckets[index]; f != null; f = f.nextSibling)
                {
                    // The case-insensitive compare only distinguishes names that already share
                    // this bucket. The first match wins, so the most recently added function of a
                    // given name hides earlier ones.
                    if (NetUtils.EqualsOrdinalIgnoreCase(f._functionName, functionName))
                        return f;
                }

                return null;
            }
        }

        // General categories, not traditional Excel function categories.
        public virtual FunctionCategory Category
        {
            get
            {
                // Grouped by id, so a custom function's name plays no part. C# rejects duplicate
                // case labels, so moving an id to another category means removing it from its old
                // group.
                switch (_functionId)
                {
                    #region Financial Functions

                    // Ids in this group return Financial.
                    case BuiltinFunction.NPV:
                    case BuiltinFunction.PV:
                    case BuiltinFunction.FV:
                    case BuiltinFunction.NPER:
                    case BuiltinFunction.PMT:
                    case BuiltinFunction.RATE:
                    case BuiltinFunction.MIRR:
                    case BuiltinFunction.IRR:
                    case BuiltinFunction.SLN:
                    case BuiltinFunction.SYD:
                    case BuiltinFunction.DDB:
                    case BuiltinFunction.IPMT:
                    case BuiltinFunction.PPMT:
                    case BuiltinFunction.USDOLLAR:
                    case BuiltinFunction.VDB:
                    case BuiltinFunction.DB:
                    case BuiltinFunction.ISPMT:
                    case BuiltinFunction.XIRR:
                    case BuiltinFunction.XNPV:
                    case BuiltinFunction.PRICEMAT:
                    case BuiltinFunction.YIELDMAT:
                    case BuiltinFunction.INTRATE:
                    case BuiltinFunction.RECEIVED:
                    case BuiltinFunction.DISC:
                    case BuiltinFunction.PRICEDISC:
                    case BuiltinFunction.YIELDDISC:
                    case BuiltinFunction.TBILLEQ:
                    case BuiltinFunction.TBILLPRICE:
                    case BuiltinFunction.TBILLYIELD:
                    case BuiltinFunction.PRICE:
                    case BuiltinFunction.YIELD:
                    case BuiltinFunction.DOLLARDE:
                    case BuiltinFunction.DOLLARFR:
                    case BuiltinFunction.NOMINAL:
                    case BuiltinFunction.EFFECT:
                    case BuiltinFunction.CUMPRINC:
                    case BuiltinFunction.CUMIPMT:
                    case BuiltinFunction.COUPDAYBS:
                    case BuiltinFunction.COUPDAYS:
                    case BuiltinFunction.COUPDAYSNC:
                    case BuiltinFunction.COUPNCD:
                    case BuiltinFunction.COUPNUM:
                    case BuiltinFunction.COUPPCD:
                    case BuiltinFunction.DURATION:
                    case BuiltinFunction.MDURATION:
                    case BuiltinFunction.ODDLPRICE:
                    case BuiltinFunction.ODDLYIELD:
                    case BuiltinFunction.ODDFPRICE:
                    case BuiltinFunction.ODDFYIELD:
                    case BuiltinFunction.AMORDEGRC:
                    case BuiltinFunction.AMORLINC:
                    case BuiltinFunction.ACCRINT:
                    case BuiltinFunction.ACCRINTM:
                    case BuiltinFunction.FVSCHEDULE:
                    case BuiltinFunction.PDURATION:
                    case BuiltinFunction.RRI:
                        return FunctionCategory.Financial;

                    #endregion

                    #region Date&Time Functions

                    // Date and time ids return DateTime.
                    case BuiltinFunction.DATE:
                    case BuiltinFunction.TIME:
                    case BuiltinFunction.DAY:
                    case BuiltinFunction.MONTH:
                    case BuiltinFunction.YEAR:
                    case BuiltinFunction.WEEKDAY:
                    case BuiltinFunction.HOUR:
                    case BuiltinFunction.MINUTE:
                    case BuiltinFunction.SECOND:
                    case BuiltinFunction.NOW:
                    case BuiltinFunction.DATEVALUE:
                    case BuiltinFunction.TIMEVALUE:
                    case BuiltinFunction.DAYS360:
                    case BuiltinFunction.TODAY:
                    case BuiltinFunction.EDATE:
                    case BuiltinFunction.EOMONTH:
                    case BuiltinFunction.YEARFRAC:
                    case BuiltinFunction.WEEKNUM:
                    case BuiltinFunction.WORKDAY:
                    case BuiltinFunction.NETWORKDAYS:
                    case BuiltinFunction.NETWORKDAYS_INTL:
                    case BuiltinFunction.WORKDAY_INTL:
                    case BuiltinFunction.DAYS:
                    case BuiltinFunction.ISOWEEKNUM:
                        return FunctionCategory.DateTime;

                    #endregion

                    #region Math & Trigonometry Functions

                    // Ids in this group return MathTrigonometry, including CEILING_MATH and
                    // FLOOR_MATH, while plain CEILING and FLOOR fall under Compatibility.
                    case BuiltinFunction.SUM:
                    case BuiltinFunction.SIN:
                    case BuiltinFunction.COS:
                    case BuiltinFunction.TAN:
                    case BuiltinFunction.ATAN:
                    case BuiltinFunction.PI:
                    case BuiltinFunction.SQRT:
                    case BuiltinFunction.EXP:
                    case BuiltinFunction.LN:
                    case BuiltinFunction.LOG10:
                    case BuiltinFunction.ABS:
                    case BuiltinFunction.INT:
                    case BuiltinFunction.SIGN:
                    case BuiltinFunction.ROUND:
                    case BuiltinFunction.MOD:
                    case BuiltinFunction.RAND:
                    case BuiltinFunction.ATAN2:
                    case BuiltinFunction.ASIN:
                    case BuiltinFunction.ACOS:
                    case BuiltinFunction.LOG:
                    case BuiltinFunction.MDETERM:
                    case BuiltinFunction.MINVERSE:
                    case BuiltinFunction.MMULT:
                    case BuiltinFunction.PRODUCT:
                    case BuiltinFunction.FACT:
                    case BuiltinFunction.TRUNC:
                    case BuiltinFunction.ROUNDUP:
                    case BuiltinFunction.ROUNDDOWN:
                    case BuiltinFunction.SUMPRODUCT:
                    case BuiltinFunction.SINH:
                    case BuiltinFunction.COSH:
                    case BuiltinFunction.TANH:
                    case BuiltinFunction.ASINH:
                    case BuiltinFunction.ACOSH:
                    case BuiltinFunction.ATANH:
                    case BuiltinFunction.COMBIN:
                    case BuiltinFunction.EVEN:
                    case BuiltinFunction.ODD:
                    case BuiltinFunction.SUMXMY2:
                    case BuiltinFunction.SUMX2MY2:
                    case BuiltinFunction.SUMX2PY2:
                    case BuiltinFunction.SUMSQ:
                    case BuiltinFunction.POWER:
                    case BuiltinFunction.RADIANS:
                    case BuiltinFunction.DEGREES:
                    case BuiltinFunction.SUBTOTAL:
                    case BuiltinFunction.SUMIF:
                    case BuiltinFunction.ROMAN:
                    case BuiltinFunction.SERIESSUM:
                    case BuiltinFunction.FACTDOUBLE:
                    case BuiltinFunction.SQRTPI:
                    case BuiltinFunction.QUOTIENT:
                    case BuiltinFunction.MROUND:
                    case BuiltinFunction.RANDBETWEEN:
                    case BuiltinFunction.RENLABEX:
                    case BuiltinFunction.MULTINOMIAL:
                    case BuiltinFunction.LCM:
                    case BuiltinFunction.SUMIFS:
                    case BuiltinFunction.AGGREGATE:
                    case BuiltinFunction.CEILING_MATH:
                    case BuiltinFunction.FLOOR_MATH:
                    case BuiltinFunction.ACOT:
                    case BuiltinFunction.ACOTH:
                    case BuiltinFunction.COT:
                    case BuiltinFunction.COTH:
                    case BuiltinFunction.CSC:
                    case BuiltinFunction.CSCH:
                    case BuiltinFunction.SEC:
                    case BuiltinFunction.SECH:
                    case BuiltinFunction.ARABIC:
                    case BuiltinFunction.BASE:
                    case BuiltinFunction.MUNIT:
                    case BuiltinFunction.COMBINA:
                    case BuiltinFunction.DECIMAL:
                    case BuiltinFunction.RANDARRAY:
                    case BuiltinFunction.SEQUENCE:
                        return FunctionCategory.MathTrigonometry;

                    #endregion

                    #region Statistical Functions

                    // Ids in this group return Statistical, including the dotted-name variants
                    // written here with underscores.
                    case BuiltinFunction.COUNT:
                    case BuiltinFunction.AVERAGE:
                    case BuiltinFunction.MIN:
                    case BuiltinFunction.MAX:
                    case BuiltinFunction.LINEST:
                    case BuiltinFunction.TREND:
                    case BuiltinFunction.LOGEST:
                    case BuiltinFunction.GROWTH:
                    case BuiltinFunction.COUNTA:
                    case BuiltinFunction.MEDIAN:
                    case BuiltinFunction.FREQUENCY:
                    case BuiltinFunction.AVEDEV:
                    case BuiltinFunction.GAMMALN:
                    case BuiltinFunction.FISHER:
                    case BuiltinFunction.FISHERINV:
                    case BuiltinFunction.STANDARDIZE:
                    case BuiltinFunction.PERMUT:
                    case BuiltinFunction.CORREL:
                    case BuiltinFunction.INTERCEPT:
                    case BuiltinFunction.PEARSON:
                    case BuiltinFunction.RSQ:
                    case BuiltinFunction.STEYX:
                    case BuiltinFunction.SLOPE:
                    case BuiltinFunction.PROB:
                    case BuiltinFunction.DEVSQ:
                    case BuiltinFunction.GEOMEAN:
                    case BuiltinFunction.HARMEAN:
                    case BuiltinFunction.KURT:
                    case BuiltinFunction.SKEW:
                    case BuiltinFunction.LARGE:
                    case BuiltinFunction.SMALL:
                    case BuiltinFunction.TRIMMEAN:
                    case BuiltinFunction.COUNTIF:
                    case BuiltinFunction.COUNTBLANK:
                    case BuiltinFunction.AVERAGEA:
                    case BuiltinFunction.MAXA:
                    case BuiltinFunction.MINA:
                    case BuiltinFunction.STDEVPA:
                    case BuiltinFunction.VARPA:
                    case BuiltinFunction.STDEVA:
                    case BuiltinFunction.VARA:
                    case BuiltinFunction.COUNTIFS:
                    case BuiltinFunction.AVERAGEIF:
                    case BuiltinFunction.AVERAGEIFS:
                    case BuiltinFunction.BETA_DIST:
                    case BuiltinFunction.BETA_INV:
                    case BuiltinFunction.BINOM_DIST:
                    case BuiltinFunction.BINOM_INV:
                    case BuiltinFunction.CHISQ_DIST:
                    case BuiltinFunction.CHISQ_DIST_RT:
                    case BuiltinFunction.CHISQ_INV:
                    case BuiltinFunction.CHISQ_INV_RT:
                    case BuiltinFunction.CHISQ_TEST:
                    case BuiltinFunction.CONFIDENCE_NORM:
                    case BuiltinFunction.CONFIDENCE_T:
                    case BuiltinFunction.COVARIANCE_P:
                    case BuiltinFunction.COVARIANCE_S:
                    case BuiltinFunction.EXPON_DIST:
                    case BuiltinFunction.F_DIST:
                    case BuiltinFunction.F_DIST_RT:
                    case BuiltinFunction.F_INV:
                    case BuiltinFunction.F_INV_RT:
                    case BuiltinFunction.F_TEST:
                    case BuiltinFunction.GAMMA_DIST:
                    case BuiltinFunction.GAMMA_INV:
                    case BuiltinFunction.GAMMALN_PRECISE:
                    case BuiltinFunction.HYPGEOM_DIST:
                    case BuiltinFunction.LOGNORM_DIST:
                    case BuiltinFunction.LOGNORM_INV:
                    case BuiltinFunction.MODE_MULT:
                    case BuiltinFunction.MODE_SNGL:
                    case BuiltinFunction.NEGBINOM_DIST:
                    case BuiltinFunction.NORM_DIST:
                    case BuiltinFunction.NORM_INV:
                    case BuiltinFunction.NORM_S_DIST:
                    case BuiltinFunction.NORM_S_INV:
                    case BuiltinFunction.PERCENTILE_EXC:
                    case BuiltinFunction.PERCENTILE_INC:
                    case BuiltinFunction.PERCENTRANK_EXC:
                    case BuiltinFunction.PERCENTRANK_INC:
                    case BuiltinFunction.POISSON_DIST:
                    case BuiltinFunction.QUARTILE_EXC:
                    case BuiltinFunction.QUARTILE_INC:
                    case BuiltinFunction.RANK_AVG:
                    case BuiltinFunction.RANK_EQ:
                    case BuiltinFunction.STDEV_P:
                    case BuiltinFunction.STDEV_S:
                    case BuiltinFunction.T_DIST:
                    case BuiltinFunction.T_DIST_2T:
                    case BuiltinFunction.T_DIST_RT:
                    case BuiltinFunction.T_INV:
                    case BuiltinFunction.T_INV_2T:
                    case BuiltinFunction.T_TEST:
                    case BuiltinFunction.VAR_P:
                    case BuiltinFunction.VAR_S:
                    case BuiltinFunction.WEIBULL_DIST:
                    case BuiltinFunction.Z_TEST:
                    case BuiltinFunction.PERMUTATIONA:
                    case BuiltinFunction.GAUSS:
                    case BuiltinFunction.PHI:
                    case BuiltinFunction.BINOM_DIST_RANGE:
                    case BuiltinFunction.GAMMA:
                    case BuiltinFunction.SKEW_P:
                    case BuiltinFunction.FORECAST_ETS_STAT:
                    case BuiltinFunction.FORECAST_ETS:
                    case BuiltinFunction.FORECAST_ETS_CONFINT:
                    case BuiltinFunction.FORECAST_LINEAR:
                    case BuiltinFunction.FORECAST_ETS_SEASONALITY:
                    case BuiltinFunction.MINIFS:
                    case BuiltinFunction.MAXIFS:
                        return FunctionCategory.Statistical;

                    #endregion

                    #region Lookup & Reference Functions

                    // CHOOSE is grouped here, even though CanReturnDelegate treats it like the
                    // logical IF and SWITCH.
                    case BuiltinFunction.ROW:
                    case BuiltinFunction.COLUMN:
                    case BuiltinFunction.LOOKUP:
                    case BuiltinFunction.INDEX:
                    case BuiltinFunction.MATCH:
                    case BuiltinFunction.AREAS:
                    case BuiltinFunction.ROWS:
                    case BuiltinFunction.COLUMNS:
                    case BuiltinFunction.OFFSET:
                    case BuiltinFunction.TRANSPOSE:
                    case BuiltinFunction.CHOOSE:
                    case BuiltinFunction.HLOOKUP:
                    case BuiltinFunction.VLOOKUP:
                    case BuiltinFunction.INDIRECT:
                    case BuiltinFunction.ADDRESS:
                    case BuiltinFunction.GETPIVOTDATA:
                    case BuiltinFunction.HYPERLINK:
                    case BuiltinFunction.RTD:
                    case BuiltinFunction.TRIMRANGE:
                    case BuiltinFunction.XLOOKUP:
                    case BuiltinFunction.XMATCH:
                    case BuiltinFunction.FORMULATEXT:
                    case BuiltinFunction.FILTER:
                    case BuiltinFunction.SORT:
                    case BuiltinFunction.SORTBY:
                    case BuiltinFunction.UNIQUE:
                    case BuiltinFunction.FIELDVALUE:
                    case BuiltinFunction.VSTACK:
                    case BuiltinFunction.HSTACK:
                    case BuiltinFunction.TOROW:
                    case BuiltinFunction.TOCOL:
                    case BuiltinFunction.WRAPROWS:
                    case BuiltinFunction.WRAPCOLS:
                    case BuiltinFunction.TAKE:
                    case BuiltinFunction.DROP:
                    case BuiltinFunction.CHOOSEROWS:
                    case BuiltinFunction.CHOOSECOLS:
                    case BuiltinFunction.EXPAND:
                        return FunctionCategory.LookupReference;

                    #endregion

                    #region Database Functions

                    // Ids in this group return Database.
                    case BuiltinFunction.DCOUNT:
                    case BuiltinFunction.DSUM:
                    case BuiltinFunction.DAVERAGE:
                    case BuiltinFunction.DMIN:
                    case BuiltinFunction.DMAX:
                    case BuiltinFunction.DSTDEV:
                    case BuiltinFunction.DVAR:
                    case BuiltinFunction.DPRODUCT:
                    case BuiltinFunction.DSTDEVP:
                    case BuiltinFunction.DVARP:
                    case BuiltinFunction.DCOUNTA:
                    case BuiltinFunction.DGET:
                        return FunctionCategory.Database;

                    #endregion

                    #region Text Functions

                    // CONCAT returns Text, whereas CONCATENATE is listed under Compatibility.
                    case BuiltinFunction.DOLLAR:
                    case BuiltinFunction.FIXED:
                    case BuiltinFunction.REPT:
                    case BuiltinFunction.MID:
                    case BuiltinFunction.LEN:
                    case BuiltinFunction.VALUE:
                    case BuiltinFunction.TEXT:
                    case BuiltinFunction.SEARCH:
                    case BuiltinFunction.CHAR:
                    case BuiltinFunction.LOWER:
                    case BuiltinFunction.UPPER:
                    case BuiltinFunction.PROPER:
                    case BuiltinFunction.LEFT:
                    case BuiltinFunction.RIGHT:
                    case BuiltinFunction.EXACT:
                    case BuiltinFunction.TRIM:
                    case BuiltinFunction.REPLACE:
                    case BuiltinFunction.SUBSTITUTE:
                    case BuiltinFunction.CODE:
                    case BuiltinFunction.FIND:
                    case BuiltinFunction.T:
                    case BuiltinFunction.CLEAN:
                    case BuiltinFunction.BAHTTEXT:
                    case BuiltinFunction.REGEXTEST:
                    case BuiltinFunction.REGEXEXTRACT:
                    case BuiltinFunction.REGEXREPLACE:
                    case BuiltinFunction.UNICODE:
                    case BuiltinFunction.UNICHAR:
                    case BuiltinFunction.NUMBERVALUE:
                    case BuiltinFunction.TEXTJOIN:
                    case BuiltinFunction.CONCAT:
                    case BuiltinFunction.ARRAYTOTEXT:
                    case BuiltinFunction.VALUETOTEXT:
                    case BuiltinFunction.TEXTBEFORE:
                    case BuiltinFunction.TEXTAFTER:
                    case BuiltinFunction.TEXTSPLIT:
                        return FunctionCategory.Text;

                    #endregion

                    #region Logical Functions

                    // LET, LAMBDA and the array helpers that follow are grouped under Logical
                    // here.
                    case BuiltinFunction.IF:
                    case BuiltinFunction.TRUE:
                    case BuiltinFunction.FALSE:
                    case BuiltinFunction.AND:
                    case BuiltinFunction.OR:
                    case BuiltinFunction.NOT:
                    case BuiltinFunction.IFERROR:
                    case BuiltinFunction.XOR:
                    case BuiltinFunction.IFNA:
                    case BuiltinFunction.IFS:
                    case BuiltinFunction.SWITCH:
                    case BuiltinFunction.LET:
                    case BuiltinFunction.MAP:
                    case BuiltinFunction.REDUCE:
                    case BuiltinFunction.SCAN:
                    case BuiltinFunction.MAKEARRAY:
                    case BuiltinFunction.BYROW:
                    case BuiltinFunction.BYCOL:
                    case BuiltinFunction.LAMBDA:
                        return FunctionCategory.Logical;

                    #endregion

                    #region Information Functions

                    // Ids in this group return Information.
                    case BuiltinFunction.ISNA:
                    case BuiltinFunction.ISERROR:
                    case BuiltinFunction.NA:
                    case BuiltinFunction.TYPE:
                    case BuiltinFunction.ISREF:
                    case BuiltinFunction.CELL:
                    case BuiltinFunction.ISERR:
                    case BuiltinFunction.ISTEXT:
                    case BuiltinFunction.ISNUMBER:
                    case BuiltinFunction.ISBLANK:
                    case BuiltinFunction.N:
                    case BuiltinFunction.ISNONTEXT:
                    case BuiltinFunction.ISLOGICAL:
                    case BuiltinFunction.INFO:
                    case BuiltinFunction.ERROR_TYPE:
                    case BuiltinFunction.ISEVEN:
                    case BuiltinFunction.ISODD:
                    case BuiltinFunction.ISFORMULA:
                    case BuiltinFunction.SHEET:
                    case BuiltinFunction.SHEETS:
                    case BuiltinFunction.ISOMITTED:
                        return FunctionCategory.Information;

                    #endregion

                    #region Engineering Functions

                    // Ids in this group return Engineering.
                    case BuiltinFunction.HEX2BIN:
                    case BuiltinFunction.HEX2DEC:
                    case BuiltinFunction.HEX2OCT:
                    case BuiltinFunction.DEC2BIN:
                    case BuiltinFunction.DEC2HEX:
                    case BuiltinFunction.DEC2OCT:
                    case BuiltinFunction.OCT2BIN:
                    case BuiltinFunction.OCT2HEX:
                    case BuiltinFunction.OCT2DEC:
                    case BuiltinFunction.BIN2DEC:
                    case BuiltinFunction.BIN2OCT:
                    case BuiltinFunction.BIN2HEX:
                    case BuiltinFunction.IMSUB:
                    case BuiltinFunction.IMDIV:
                    case BuiltinFunction.IMPOWER:
                    case BuiltinFunction.IMABS:
                    case BuiltinFunction.IMSQRT:
                    case BuiltinFunction.IMLN:
                    case BuiltinFunction.IMLOG2:
                    case BuiltinFunction.IMLOG10:
                    case BuiltinFunction.IMSIN:
                    case BuiltinFunction.IMCOS:
                    case BuiltinFunction.IMEXP:
                    case BuiltinFunction.IMARGUMENT:
                    case BuiltinFunction.IMCONJUGATE:
                    case BuiltinFunction.IMAGINARY:
                    case BuiltinFunction.IMREAL:
                    case BuiltinFunction.COMPLEX:
                    case BuiltinFunction.IMSUM:
                    case BuiltinFunction.IMPRODUCT:
                    case BuiltinFunction.DELTA:
                    case BuiltinFunction.GESTEP:
                    case BuiltinFunction.ERF:
                    case BuiltinFunction.ERFC:
                    case BuiltinFunction.BESSELJ:
                    case BuiltinFunction.BESSELK:
                    case BuiltinFunction.BESSELY:
                    case BuiltinFunction.BESSELI:
                    case BuiltinFunction.CONVERT:
                    case BuiltinFunction.ERF_PRECISE:
                    case BuiltinFunction.ERFC_PRECISE:
                    case BuiltinFunction.IMCSC:
                    case BuiltinFunction.IMCOSH:
                    case BuiltinFunction.BITLSHIFT:
                    case BuiltinFunction.IMTAN:
                    case BuiltinFunction.IMSINH:
                    case BuiltinFunction.BITOR:
                    case BuiltinFunction.BITAND:
                    case BuiltinFunction.BITXOR:
                    case BuiltinFunction.BITRSHIFT:
                    case BuiltinFunction.IMCOT:
                    case BuiltinFunction.IMCSCH:
                    case BuiltinFunction.IMSEC:
                    case BuiltinFunction.IMSECH:
                        return FunctionCategory.Engineering;

                    #endregion

                    #region Compatibility Functions

                    // Older function ids with newer counterparts elsewhere in this switch return
                    // Compatibility.
                    case BuiltinFunction.STDEV:
                    case BuiltinFunction.VAR:
                    case BuiltinFunction.STDEVP:
                    case BuiltinFunction.VARP:
                    case BuiltinFunction.RANK:
                    case BuiltinFunction.BETADIST:
                    case BuiltinFunction.BETAINV:
                    case BuiltinFunction.BINOMDIST:
                    case BuiltinFunction.CHIDIST:
                    case BuiltinFunction.CHIINV:
                    case BuiltinFunction.CONFIDENCE:
                    case BuiltinFunction.CRITBINOM:
                    case BuiltinFunction.EXPONDIST:
                    case BuiltinFunction.FDIST:
                    case BuiltinFunction.FINV:
                    case BuiltinFunction.FLOOR:
                    case BuiltinFunction.GAMMADIST:
                    case BuiltinFunction.GAMMAINV:
                    case BuiltinFunction.CEILING:
                    case BuiltinFunction.HYPGEOMDIST:
                    case BuiltinFunction.LOGNORMDIST:
                    case BuiltinFunction.LOGINV:
                    case BuiltinFunction.NEGBINOMDIST:
                    case BuiltinFunction.NORMDIST:
                    case BuiltinFunction.NORMSDIST:
                    case BuiltinFunction.NORMINV:
                    case BuiltinFunction.NORMSINV:
                    case BuiltinFunction.POISSON:
                    case BuiltinFunction.TDIST:
                    case BuiltinFunction.WEIBULL:
                    case BuiltinFunction.CHITEST:
                    case BuiltinFunction.COVAR:
                    case BuiltinFunction.FORECAST:
                    case BuiltinFunction.FTEST:
                    case BuiltinFunction.TTEST:
                    case BuiltinFunction.ZTEST:
                    case BuiltinFunction.QUARTILE:
                    case BuiltinFunction.PERCENTILE:
                    case BuiltinFunction.PERCENTRANK:
                    case BuiltinFunction.MODE:
                    case BuiltinFunction.TINV:
                    case BuiltinFunction.CONCATENATE:
                        return FunctionCategory.Compatibility;

                    #endregion

                    #region Web Functions

                    // Ids in this group return Web.
                    case BuiltinFunction.ENCODEURL:
                    case BuiltinFunction.FILTERXML:
                    case BuiltinFunction.WEBSERVICE:
                    case BuiltinFunction.IMAGE:
                        return FunctionCategory.Web;

                    #endregion

                    #region Additional Functions

                    // Reached by the sentinel ids and by any built-in id missing from every group
                    // above. Because the property is virtual, a subclass can report its own
                    // category instead.
                    default:
                        return FunctionCategory.Custom;

                        #endregion
                }
            }
        }
    }
}
