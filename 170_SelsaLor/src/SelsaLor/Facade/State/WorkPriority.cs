/*
 * Four priority levels whose comparisons follow declaration order, Low lowest.
 */
using SmartAssembly.Attributes;

namespace SelsaLor.Facade.State
{
    [DoNotObfuscate]
    public enum WorkPriority
    {
        Low,
        Normal,
        High,
        Immediate
    }
}
