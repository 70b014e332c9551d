using System;
using System.Collections.Generic;
using C1.CalcEngine.ExpressionEngine;

namespace C1.CalcEngine
{
    /// <summary>
    /// The category of an expression item or function.
    /// </summary>
    public enum ItemType
    {
        Aggregate,
        Column,
        Constants,
        Conversion,
        DateTime,
        Logical,
        Math,
        Operators,
        Text,
    }

    /// <summary>
    /// The kind of an error found while parsing or evaluating an expression.
    /// </summary>
    public enum ErrorType
    {
        /// <summary>The text is not a valid expression.</summary>
        Syntax,
        /// <summary>A value has a type the operation cannot use.</summary>
        WrongType,
        /// <summary>No function has the name used.</summary>
        UnknownFunction,
        /// <summary>A name is neither a constant nor a field.</summary>
        UnknownIdentifier,
        /// <summary>A function is called with too few or too many arguments.</summary>
        WrongArgumentsCount,
        /// <summary>A bracket or quote is not closed.</summary>
        Unclosed,
    }

    /// <summary>
    /// A function the engine can call: its handler, the allowed argument counts and its category.
    /// </summary>
    public class FunctionDefinition
    {
        public FunctionDefinition(string name, int minArgs, int maxArgs, Func<List<IExpression>, object> function, ItemType functionType)
        {
            Name = name;
            MinArgs = minArgs;
            MaxArgs = maxArgs;
            Function = function;
            FunctionType = functionType;
        }

        public string Name { get; }

        public int MinArgs { get; }

        public int MaxArgs { get; }

        public Func<List<IExpression>, object> Function { get; }

        public ItemType FunctionType { get; }
    }

    /// <summary>
    /// An entry of the expression editor: the name shown, the text inserted and the arguments
    /// described.
    /// </summary>
    public class ExpressionItem
    {
        public ExpressionItem(string name, string text, ItemType type)
        {
            Name = name;
            Text = text;
            Type = type;
        }

        public string Name { get; }

        public string Text { get; }

        public ItemType Type { get; }

        public List<Argument> Arguments { get; set; } = new List<Argument>();

        /// <summary>
        /// True when the last argument can be repeated.
        /// </summary>
        public bool IsMultiArguments { get; set; }
    }

    /// <summary>
    /// An argument of an expression item: the key of its description and the types it accepts.
    /// </summary>
    public class Argument
    {
        public Argument(string description, params Type[] types)
        {
            Description = description;
            Types = types ?? new Type[0];
        }

        public string Description { get; }

        public Type[] Types { get; }

        public bool IsShowDescription { get; set; } = true;
    }

    /// <summary>
    /// A pair of characters that open and close a string literal.
    /// </summary>
    public class Quotes
    {
        public Quotes(char open, char close)
        {
            Open = open;
            Close = close;
        }

        public char Open { get; }

        public char Close { get; }
    }
}
