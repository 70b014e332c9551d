/*
 * Code serializer for a GroupInfoCollection that builds no statements of its own in Serialize.
 * Serialize hands the value to whatever serializer the manager returns for ICollection, and
 * Deserialize returns null for any input. A helper can build a single AddRange-style call that
 * passes every item that serializes in one typed array.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using FarPoint.Win.Spread;
using Microsoft.DotNet.DesignTools.Serialization;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    class GroupInfoCollectionCodeDomSerializer : CodeDomSerializer
    {
        void OnCancel(Object sender, EventArgs e)
        {
        }


        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            // Nothing is restored from code here; the result is null whatever statements are
            // passed.
            return null;
        }

        /// <devdoc>
        /// Serializes the given object into a CodeDom object.
        /// </devdoc>
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            // The lookup is by the ICollection type, so the collection is written like any other
            // collection; with no such serializer the result is null.
            CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(typeof(ICollection), typeof(CodeDomSerializer));
            if (serializer != null)
            {
                return serializer.Serialize(manager, value);
            }
            return null;
        }

        /// <summary>
        /// Builds at most one statement of the form propRef.AddRangeName(new T[] { item0, item1,
        /// ... }), with T taken from the parameter's array type and the method name from
        /// addRangeMethod.
        /// </summary>
        object SerializeViaAddRange(IDesignerSerializationManager manager, CodePropertyReferenceExpression propRef, GroupInfoCollection collection, MethodInfo addRangeMethod, ParameterInfo parameter, object parent)
        {
            int count = collection.Count;
            CodeStatementCollection statements = new CodeStatementCollection();
            // An empty collection gives an empty statement collection, not null.
            if (count == 0)
            {
                return statements;
            }
            ArrayList itemExprs = new ArrayList(count);
            for (int i = 0; i < count; i++)
            {
                object item = collection[i];
                CodeExpression itemExpr = SerializeToExpression(manager, item);
                // Items whose expression comes back null are left out, so three items with one
                // failure give an array of two.
                if (itemExpr != null)
                {
                    itemExprs.Add(itemExpr);
                }
            }
            // If every item failed, no call is emitted and the empty collection is returned.
            if (itemExprs.Count > 0)
            {
                // The array is typed by the element type of the parameter, so a GroupInfo[]
                // parameter gives new GroupInfo[] { ... }.
                CodeTypeReference cr = new CodeTypeReference(parameter.ParameterType.GetElementType());


                CodeArrayCreateExpression arrayCreateExpression = new CodeArrayCreateExpression();
                arrayCreateExpression.CreateType = cr;
                foreach (CodeExpression expr in itemExprs)
                {
                    arrayCreateExpression.Initializers.Add(expr);
                }

                // The call targets the property reference, so the generated code adds to the
                // collection held by that property.
                CodeMethodReferenceExpression methRef = new CodeMethodReferenceExpression(propRef, addRangeMethod.Name);

                CodeMethodInvokeExpression method = new CodeMethodInvokeExpression();
                method.Method = methRef;
                method.Parameters.Add(arrayCreateExpression);
                statements.Add(new CodeExpressionStatement(method));
            }
            return statements;
        }
    }
}
