using System;
using System.Collections.Generic;
using System.Globalization;

namespace C1.CalcEngine.ExpressionEngine
{
    /// <summary>
    /// Token identifiers: what an operator or punctuation token means.
    /// </summary>
    public enum TKID
    {
        ATOM,
        BRL,
        BRR,
        DOT,
        COMMA,
        END,
        Plus,
        Minus,
        Mul,
        Div,
        MOD,
        Concat,
        EQ,
        NE,
        GT,
        GE,
        LT,
        LE,
        AND,
        OR,
        NOT,
        XOR,
    }

    /// <summary>
    /// Token groups. Identifier is the group of brackets and the dot; IDENTIFIER is a value
    /// (literal, name or field).
    /// </summary>
    public enum TKTYPE
    {
        IDENTIFIER,
        Identifier,
        Operator,
        MulDiv,
        Comparision,
        Keyword,
    }

    /// <summary>
    /// A token of an expression.
    /// </summary>
    public class Token
    {
        public Token(object value, TKID id, TKTYPE type)
        {
            Value = value;
            ID = id;
            Type = type;
        }

        public object Value { get; }

        public TKID ID { get; }

        public TKTYPE Type { get; }
    }

    /// <summary>
    /// Marks an engine (the object expressions are evaluated with).
    /// </summary>
    public interface IEngine
    {
    }

    /// <summary>
    /// The engine an expression belongs to.
    /// </summary>
    public interface IExpressionEngine : IEngine
    {
        CultureInfo CultureInfo { get; }

        int CurrentIndex { get; set; }

        int GetItemsCount(IExpression expression);

        object GetValue(IEnumerable<object> keys);

        void AddError(int position, int length, ErrorType type);
    }

    /// <summary>
    /// A parsed expression.
    /// </summary>
    public interface IExpression
    {
        IExpressionEngine Engine { get; }

        /// <summary>
        /// The sub-expressions (operands or arguments); null for a leaf.
        /// </summary>
        List<IExpression> Expressions { get; }

        object Evaluate();
    }

    /// <summary>
    /// The words of an expression language: string quotes, operator tokens, constants, functions,
    /// field name aliases and the items shown by an expression editor.
    /// </summary>
    public interface IExpressionSyntax
    {
        List<Quotes> StringQuotes { get; }

        IList<ExpressionItem> Items { get; }

        void ClearItems();

        void AddItem(ExpressionItem item);

        void RegisterToken(object symbol, TKID id, TKTYPE type);

        void RegisterConstant(string name, object value);

        void RegisterFunction(string name, int argCount, Func<List<IExpression>, object> function, ItemType type);

        void RegisterFunction(string name, int minArgs, int maxArgs, Func<List<IExpression>, object> function, ItemType type);

        bool TryGetFunction(string name, out FunctionDefinition function);

        bool TryGetConstant(string name, out object value);

        /// <summary>
        /// The field name <paramref name="name"/> stands for (itself when it is no alias).
        /// </summary>
        string GetFieldName(string name);

        bool TryAddAlias(string alias, string fieldName);
    }

    /// <summary>
    /// The default expression syntax. Names of functions, constants and keyword operators are
    /// matched without regard to case.
    /// </summary>
    public class ExpressionSyntax : IExpressionSyntax
    {
        private readonly List<ExpressionItem> _items = new List<ExpressionItem>();
        private readonly Dictionary<string, FunctionDefinition> _functions = new Dictionary<string, FunctionDefinition>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, object> _constants = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Token> _symbols = new Dictionary<string, Token>(StringComparer.Ordinal);
        private readonly Dictionary<string, Token> _keywords = new Dictionary<string, Token>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _aliases = new Dictionary<string, string>(StringComparer.Ordinal);

        public List<Quotes> StringQuotes { get; } = new List<Quotes>();

        public IList<ExpressionItem> Items => _items;

        /// <summary>
        /// Forgets every item, token, constant, function, alias and string quote.
        /// </summary>
        public void ClearItems()
        {
            _items.Clear();
            _functions.Clear();
            _constants.Clear();
            _symbols.Clear();
            _keywords.Clear();
            _aliases.Clear();
            StringQuotes.Clear();
        }

        public void AddItem(ExpressionItem item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            _items.Add(item);
        }

        /// <summary>
        /// Registers an operator or punctuation: a char or a string of symbols, or a word (a
        /// keyword operator such as AND).
        /// </summary>
        public void RegisterToken(object symbol, TKID id, TKTYPE type)
        {
            string text = symbol is char c ? c.ToString() : symbol as string;
            if (string.IsNullOrEmpty(text))
                throw new ArgumentException(nameof(symbol));
            var token = new Token(text, id, type);
            if (char.IsLetter(text[0]))
                _keywords[text] = token;
            else
                _symbols[text] = token;
        }

        public void RegisterConstant(string name, object value) => _constants[name] = value;

        public void RegisterFunction(string name, int argCount, Func<List<IExpression>, object> function, ItemType type)
            => RegisterFunction(name, argCount, argCount, function, type);

        public void RegisterFunction(string name, int minArgs, int maxArgs, Func<List<IExpression>, object> function, ItemType type)
        {
            if (function == null)
                throw new ArgumentNullException(nameof(function));
            _functions[name] = new FunctionDefinition(name, minArgs, maxArgs, function, type);
        }

        public bool TryGetFunction(string name, out FunctionDefinition function) => _functions.TryGetValue(name, out function);

        public bool TryGetConstant(string name, out object value) => _constants.TryGetValue(name, out value);

        /// <summary>
        /// The operator token written as <paramref name="text"/>, or null.
        /// </summary>
        public Token GetSymbol(string text) => _symbols.TryGetValue(text, out Token t) ? t : null;

        /// <summary>
        /// The keyword operator written as <paramref name="word"/>, or null.
        /// </summary>
        public Token GetKeyword(string word) => _keywords.TryGetValue(word, out Token t) ? t : null;

        public string GetFieldName(string name)
        {
            if (name != null && _aliases.TryGetValue(name, out string fieldName))
                return fieldName;
            return name;
        }

        public bool TryAddAlias(string alias, string fieldName)
        {
            if (alias == null || _aliases.ContainsKey(alias))
                return false;
            _aliases.Add(alias, fieldName);
            return true;
        }
    }
}
