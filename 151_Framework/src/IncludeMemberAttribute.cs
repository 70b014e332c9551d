/*
 * Marker for properties and fields, exposed by MemberAttributeAnalysis as XmlIncludeAttribute.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
internal class IncludeMemberAttribute : Attribute
{
}
