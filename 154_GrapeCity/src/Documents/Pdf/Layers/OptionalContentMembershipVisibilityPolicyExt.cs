using System;

namespace GrapeCity.Documents.Pdf.Layers
{
    internal static class OptionalContentMembershipVisibilityPolicyExt
    {
        /// <summary>The policy the name names, or the default for a missing or unknown name.</summary>
        internal static OptionalContentMembershipVisibilityPolicy GetEnumValue(this string name, OptionalContentMembershipVisibilityPolicy defValue)
            => Enum.TryParse(name, false, out OptionalContentMembershipVisibilityPolicy value) ? value : defValue;
    }
}
