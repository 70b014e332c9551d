using System;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// Marks an argument array parameter with the number of leading elements that must be given
    /// (BETAINV: [fyx(3)], its first three arguments). Written from its one caller; nothing reads
    /// it back.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class fyxAttribute : Attribute
    {
        private readonly int requiredCount;

        public fyxAttribute(int requiredCount)
        {
            this.requiredCount = requiredCount;
        }
    }
}
