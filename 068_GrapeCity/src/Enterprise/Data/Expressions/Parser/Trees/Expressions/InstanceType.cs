/*
 * The three Visual Basic instance keywords: Me, MyClass and MyBase.
 */
namespace GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Expressions {
    internal enum InstanceType {
        Me,
        MyClass,
        MyBase,
    }
}
