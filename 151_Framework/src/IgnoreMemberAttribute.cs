/*
 * Marker for properties and fields, exposed by MemberAttributeAnalysis as XmlIgnoreAttribute.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
internal class IgnoreMemberAttribute : Attribute
{
}
