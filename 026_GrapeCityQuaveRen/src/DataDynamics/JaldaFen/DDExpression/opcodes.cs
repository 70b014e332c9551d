/*
 * Lists expression node kinds with implicit values from 0, so IfTrue is 0 and GetMember is 37; the
 * binary operators run in C# precedence order, lowest first, and moving a member renumbers all
 * after it.
 */
namespace DataDynamics.JaldaFen.DDExpression
{
    internal enum Opcodes
    {
        IfTrue, //(? :)
        Cond_Or, //||
        Cond_And, //&&
        Or, //|
        Xor, //^
        And, //&
        Equal, //==
        NotEqual, //!=
        Less, //<
        LessEqual, //<=
        Greater, //>
        GreaterEqual, //>=
        Is,
        As,
        ShiftLeft, //<<
        ShiftRight, //>>
        Add, //+
        Sub, //-
        Multiply, //*
        Divide, // /
        Mod, // (%)
        /// <summary>
        /// Unary minus, a separate kind from Sub though both use '-'.
        /// </summary>
        ReverseSign, //(-)
        Cond_Not, // (!)
        BitwiseComplement, //(~)
        Dereference, // (*)
        Cast, //(type)value
        Value, //number
        This, //this keyword
        TypeName,
        ArrayAccess, //identifier [expression]
        Invoke, //identifier()
        TypeOf,
        SizeOf, //unary ops
        CreateObject,
        MemberName,
        NamedItem, //parameter argument
        Class,
        GetMember
    }
}
