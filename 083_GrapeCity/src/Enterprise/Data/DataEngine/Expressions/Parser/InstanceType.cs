/*
 * Which instance keyword an expression refers to: Me, MyClass or MyBase.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser
{
    internal enum InstanceType
    {
        Me,
        MyClass,
        MyBase
    }
}
