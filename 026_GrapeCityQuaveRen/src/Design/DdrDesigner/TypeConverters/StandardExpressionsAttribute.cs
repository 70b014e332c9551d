/*
 * Attribute carrying a name-to-expression map that ExpressionConverter uses for display names,
 * parsing and drop-down values; a null map is rejected at construction.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
    sealed class StandardExpressionsAttribute : Attribute
    {
        public StandardExpressionsAttribute(IDictionary<string, ExpressionInfo> map)
        {
            if (map == null)
                throw new ArgumentNullException("map");

            // The dictionary is stored by reference, so later changes to it are seen by the
            // converters.
            Map = map;
        }

        /// <summary>
        /// Gets the dictionary of standard expressions.
        /// </summary>
        public IDictionary<string, ExpressionInfo> Map { get; private set; }
    }
}
