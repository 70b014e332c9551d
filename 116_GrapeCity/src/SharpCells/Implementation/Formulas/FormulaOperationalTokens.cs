/*
 * Rebuilds formula text from tokens through a stack of StringBuilders held in the evaluation
 * context. Each token's EvaluateString pops the operand text, adds its own symbol and the
 * whitespace recorded before it, then pushes the same builder back for the next token. PreString
 * and PostString join the whitespace runs in the order they were added.
 */
using System;
using System.Text;
using System.Collections.Specialized;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
    /// <summary>
    /// Subclasses supply the text rendering and the symbol, and the id is fixed at construction.
    /// </summary>
    internal abstract class Token
    {
        public abstract void EvaluateString(EvaluationContext context, CultureInfo culture);
        public abstract string GetName(CultureInfo culture);   // culture specific

        /// <summary>
        /// Both lists start empty, so PreString and PostString return an empty string until runs
        /// are added.
        /// </summary>
        public StringCollection PreWhitespaces = new StringCollection();
        public StringCollection PostWhitespaces = new StringCollection();


        protected FormulaTokenId id;

        protected Token(FormulaTokenId id)
        {
            this.id = id;
        }

        /// <summary>
        /// Virtual so a subclass can report a different id, and IsPrefix and GetName switch on this
        /// property rather than on the field.
        /// </summary>
        virtual public FormulaTokenId Id
        {
            get // read-only
            {
                return id;
            }
        }

        public string PreString
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                foreach (string ws in PreWhitespaces)
                {
                    sb.Append(ws);
                }

                return sb.ToString();
            }
        }

        public string PostString
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                foreach (string ws in PostWhitespaces)
                {
                    sb.Append(ws);
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Only the preceding whitespace is prepended to s; the context is not read and
        /// PostWhitespaces is not used here.
        /// </summary>
        public void ProcessWhitespaces(EvaluationContext context, StringBuilder s)
        {
            s.Insert(0, PreString);
        }
    }


    // <summary>
    // For Uplus, Uminus and Percent
    // </summary>
    internal class UnaryOperatorToken : Token
    {
        public UnaryOperatorToken(FormulaTokenId id)
            : base(id)
        {
        }

        /// <summary>
        /// The order matters: for a prefix, inserting the symbol and then the whitespace at index 0
        /// leaves the whitespace in front of the symbol. For example, "A1" with Uminus and one
        /// leading space becomes " -A1", while Percent appends to give "A1 %".
        /// </summary>
        override public void EvaluateString(EvaluationContext context, CultureInfo culture)
        {
            StringBuilder argument = (StringBuilder)context.Stack.Pop();

            if (IsPrefix(culture))
            {
                argument.Insert(0, this.GetName(culture));
                argument.Insert(0, this.PreString);
            }
            else
            {
                argument.Append(this.PreString);
                argument.Append(this.GetName(culture));
            }

            context.Stack.Push(argument);
        }

        /// <summary>
        /// Uplus and Uminus are written before their operand and Percent after it. Any other id
        /// throws an ApplicationException with a formatted internal-error message, and the culture
        /// is not consulted.
        /// </summary>
        public bool IsPrefix(CultureInfo culture)
        {
            switch (Id)
            {
                case FormulaTokenId.Uplus:
                    return true;
                case FormulaTokenId.Uminus:
                    return true;
                case FormulaTokenId.Percent:
                    return false;
                default:
                    throw new ApplicationException(String.Format(CultureInfo.InvariantCulture,
                       Resources.GetString("InternalError"), 158, "Incorrect Formula Token Id " + Id.ToString()));
            }
        }

        /// <summary>
        /// The symbols are the same for every culture, and unknown ids throw just as they do in
        /// IsPrefix.
        /// </summary>
        override public string GetName(CultureInfo culture)
        {
            switch (Id)
            {
                case FormulaTokenId.Uplus:
                    return "+";
                case FormulaTokenId.Uminus:
                    return "-";
                case FormulaTokenId.Percent:
                    return "%";
                default:
                    throw new ApplicationException(String.Format(CultureInfo.InvariantCulture,
                       Resources.GetString("InternalError"), 158, "Incorrect Formula Token Id " + Id.ToString()));
            }
        }
    }
}
