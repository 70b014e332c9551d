/*
 * Declares an empty sealed attribute, applied as Embedded on RefSafetyRulesAttribute.
 */
using System;

namespace Microsoft.CodeAnalysis
{
	internal sealed class EmbeddedAttribute : Attribute
	{
	}
}
