/*
 * Base of the keyed operands: it stores a fixed key, a set of SvgFontFlags, a hidden flag and the
 * parsed IResultProvider. A subclass supplies only Evaluator. TryBind runs that parser and stores
 * the result, which Value, IsEmpty and NeedsRefresh then read, and Write hands key, value and
 * hidden flag to the formatter. Each flag property tests a single bit of attr.
 */
using System.IO;

namespace GrapeCity.Documents.OpenType
{
    internal abstract class FormulaOperand : ItemContainer, IEntry, IRenderable, IWritable
    {
        private readonly SvgFontFlags attr;
        private readonly string name;
        private bool escaped;
        private IResultProvider result;

        internal FormulaOperand(string propertyName, SvgFontFlags attr = SvgFontFlags.None)
        {
            this.name= propertyName;
            this.attr = attr;
        }

        internal abstract IShapeFactory Evaluator { get; }

        public override void Write(TextWriter writer, ITextFormatter ctx)
        {
            writer.Write(ctx.Wrap(Key, Value, IsHidden));
        }

        internal bool TryBind(PropertyDefinition definition)
        {
            // A null definition is swapped for PropertyDefinition.v before parsing. When the parse
            // gives null, Result keeps its earlier value and false is returned.
            var bound = Evaluator.CreateFromNodes(definition ?? PropertyDefinition.v);
            if (bound == null)
                return false;
            this.Result = bound;
            return true;
        }

        /// <summary>
        /// Falls back to Defaults.c while nothing is bound.
        /// </summary>
        public string Value => this.Result is null ? Defaults.c : this.Result.Code;

        /// <summary>
        /// Since &amp;&amp; binds before ||, this is true either when the
        /// ifAssignedNotCheckForDefaults bit is set and IsEmpty holds, or when a result exists and
        /// StringHelper.c returns true for its Code and Defaults.b.
        /// </summary>
        public bool NeedsRefresh => (this.attr & SvgFontFlags.ifAssignedNotCheckForDefaults) == SvgFontFlags.ifAssignedNotCheckForDefaults && this.IsEmpty || this.Result is { } && StringHelper.c(this.Result.Code, Defaults.b);

        public bool IsOptional => (this.attr & SvgFontFlags.isStringProperty) == SvgFontFlags.isStringProperty;

        /// <summary>
        /// An unbound operand always counts as empty.
        /// </summary>
        public bool IsEmpty => this.Result is null || StringHelper.c(this.Result.Code, Defaults.c);

        internal bool HasResult => this.Result is { };

		/// <summary>
		/// Each of these reads one bit whose name differs from the property: IsHidden2 reads
		/// isParsingCaseSensitive, IsReadOnly reads isUrlWithRelativeConversion, IsPublic reads
		/// ifAssignedNotCheckForDefaults and IsSecret reads allowsSubpropsWithoutValue.
		/// </summary>
		internal bool IsHidden2 => (this.attr & SvgFontFlags.isParsingCaseSensitive) == SvgFontFlags.isParsingCaseSensitive;

        internal bool IsReadOnly => (this.attr & SvgFontFlags.isUrlWithRelativeConversion) == SvgFontFlags.isUrlWithRelativeConversion;

        public bool IsPublic => (this.attr & SvgFontFlags.ifAssignedNotCheckForDefaults) == SvgFontFlags.ifAssignedNotCheckForDefaults;

		internal bool IsSecret => (this.attr & SvgFontFlags.allowsSubpropsWithoutValue) == SvgFontFlags.allowsSubpropsWithoutValue;

        public string Key => this.name;

        /// <summary>
        /// Kept apart from attr so it can change after construction; ArgumentFunction.BindArguments
        /// copies it from a function to the children it binds.
        /// </summary>
        public bool IsHidden
        {
          get => this.escaped;
          set =>
              this.escaped = value;
        }

        public string Description => Serializer.a(this);

		internal IResultProvider Result
        {
            get => this.result;
            set => this.result = value;
        }
    }
}
