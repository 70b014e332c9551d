/*
 * Checks that a field used as a function argument holds a value of a type that function accepts.
 * Validate reads the field's current value through the engine and unwraps ValueNode, JsonElement
 * and JToken values to CLR values. It then looks up the value's exact type in a table keyed by
 * lowercase function name. The table is built on first use: numeric functions share one set of
 * numeric types, and string and conversion functions share one set holding char and string. Null
 * and mismatched values either pass or throw ArgumentException, depending on the engine's options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using GrapeCity.Documents.Word;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Core
{
    class ExpressionValidator
    {

        private DataTemplateExpressionEngine engine;
        private bool initialized;
        /// <summary>
        /// Maps each lowercase function name to its accepted types. The sets are shared between
        /// names, so adding a type to one name's set affects every name mapped to it.
        /// </summary>
        private Dictionary<string,HashSet<System.Type>> functionTypes = new Dictionary<string, HashSet<System.Type>>();

        public ExpressionValidator(DataTemplateExpressionEngine engine)
        {
            this.engine = engine;
        }
        public bool Validate(TemplateNode node, FieldReference field)
        {
            // Fields with no function scope pass without any lookup.
            if (string.IsNullOrEmpty(field.ScopeName))
                return true;
            if (!initialized)
                this.EnsureInitialized();
            // The value is fetched before the table lookup, so a missing field can throw under
            // Strict missing-field handling even when its function is not in the table.
            object value = engine.GetValue(field.Path.Cast<object>());
            if (!functionTypes.ContainsKey(field.ScopeName.ToLower()))
                return true;
            // A null value fails only when null handling is not Relaxed. The message names the
            // path without indices and the function, and includes node context when a node is
            // given.
            if (value == null)
            {
                if (engine.Options.ExpressionNullsHandling == DataTemplateExpressionNullsHandling.Relaxed)
                    return true;
                if (node == null)
                    throw new ArgumentException(ErrorMessages.Format(string.Format(LocalizedMessages.Label085, field.GetPath(true), field.ScopeName)));
                throw new ArgumentException(ErrorMessages.Format(node, string.Format(LocalizedMessages.Label085, field.GetPath(true), field.ScopeName)));
            }
            HashSet<System.Type> types = functionTypes[field.ScopeName.ToLower()];
            // Wrapped values are converted so the type check sees the converted CLR value rather
            // than the wrapper type.
            if (value is ValueNode)
                value = ((ValueNode)value).Raw;
            else if (value is JsonElement)
                value = JsonDocumentSource.ToClrValue((JsonElement) value);
            else if (value is JToken)
                value = NewtonsoftJsonSource.ToClrValue((JToken) value);
            Type type = value.GetType();
            // Types must match exactly, so a uint passed to sum is not in the set; any non-Strict
            // type handling lets a mismatch pass.
            if (!types.Contains(type) && engine.Options.ExpressionIncompatibleTypesHandling == DataTemplateExpressionIncompatibleTypesHandling.Strict)
            {
                if (node == null)
                    throw new ArgumentException(ErrorMessages.Format(string.Format(LocalizedMessages.Label086, (object) field.ScopeName, (object) type.ToString())));
                throw new ArgumentException(ErrorMessages.Format(node, string.Format(LocalizedMessages.Label086, (object) field.ScopeName, (object) type.ToString())));
            }
            return value != null;
        }

        private void EnsureInitialized()
        {
            // The flag is set before the tables are filled, since a second fill would throw on the
            // duplicate "sum" and "len" keys passed to Dictionary.Add.
            initialized = true;
            this.AddNumericFunctions();
            this.AddStringFunctions();
        }
        
        private void AddNumericFunctions()
	    {
		    functionTypes.Add("sum",new HashSet<System.Type>(ReferenceComparer.Instance));
		    var types = functionTypes["sum"];
		    functionTypes["average"] = types;
		    functionTypes["max"] = types;
		    functionTypes["min"] = types;
		    functionTypes["abs"] = types;
		    functionTypes["round"] = types;
		    functionTypes["acos"] = types;
		    functionTypes["asin"] = types;
		    functionTypes["atan"] = types;
		    functionTypes["atan2"] = types;
		    functionTypes["ceiling"] = types;
		    functionTypes["cos"] = types;
		    functionTypes["cosh"] = types;
		    functionTypes["exp"] = types;
		    functionTypes["floor"] = types;
		    functionTypes["log10"] = types;
		    functionTypes["log"] = types;
		    functionTypes["pow"] = types;
		    functionTypes["randbetween"] = types;
		    functionTypes["sign"] = types;
		    functionTypes["sin"] = types;
		    functionTypes["sinh"] = types;
		    functionTypes["sqrt"] = types;
		    functionTypes["tan"] = types;
		    functionTypes["tanh"] = types;
		    functionTypes["max"] = types;
		    functionTypes["min"] = types;
		    functionTypes["average"] = types;
		    // Types are added after all names are mapped, which works because every name refers to
		    // the same set. Repeated names and the second int add leave the table unchanged.
		    types.Add(typeof(float));
		    types.Add(typeof(double));
		    types.Add(typeof(int));
		    types.Add(typeof(int));
		    types.Add(typeof(long));
		    types.Add(typeof(short));
		    types.Add(typeof(byte));
		    types.Add(typeof(sbyte));
		    types.Add(typeof(decimal));
	    }
        
        private void AddStringFunctions()
        {
            functionTypes.Add("len",new HashSet<Type>(ReferenceComparer.Instance));
            var types = functionTypes["len"];
            functionTypes["ucase"] = types;
            functionTypes["lcase"] = types;
            functionTypes["trim"] = types;
            functionTypes["startswith"] = types;
            functionTypes["strreverse"] = types;
            functionTypes["endswith"] = types;
            functionTypes["contains"] = types;
            functionTypes["concat"] = types;
            // Conversion functions such as cint or cdate share the string set, so under Strict
            // type handling their field arguments must be char or string.
            functionTypes["cbool"] = types;
            functionTypes["cbyte"] = types;
            functionTypes["cchar"] = types;
            functionTypes["cdate"] = types;
            functionTypes["cdbl"] = types;
            functionTypes["cdec"] = types;
            functionTypes["cint"] = types;
            functionTypes["clng"] = types;
            functionTypes["cobj"] = types;
            functionTypes["csbyte"] = types;
            functionTypes["cshort"] = types;
            functionTypes["csng"] = types;
            functionTypes["cstr"] = types;
            functionTypes["cuint"] = types;
            functionTypes["culong"] = types;
            functionTypes["cushort" ] = types;
            types.Add(typeof(char));
            types.Add(typeof(string));
	    }
    }
}
