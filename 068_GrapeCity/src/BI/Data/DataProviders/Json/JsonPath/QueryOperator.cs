/*
 * Names the kinds of step and operator that a JSON path query is built from.
 */
using System;
namespace GrapeCity.BI.Data.DataProviders.Json.JsonPath
{
    internal enum QueryOperator
    {
        Root,
        Current,
        Child,
        Descendant,
        Wildcard,
        Index,
        Slice,
        Union,
        Filter,
        Script,
        Length,
        Exists,
        Negate
    }
}
