/*
 * Writes CodeDOM statements that rebuild a sparkline container. For each group it declares and
 * creates a local variable of the group's runtime type and adds that variable to the container's
 * expression. It then appends the statements that the registered ISparklineGroup serializer
 * produces. A value that is not an ISparklineContainer yields an empty collection.
 */
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using FarPoint.Win.Spread;
using Microsoft.DotNet.DesignTools.Serialization;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    [System.Reflection.Obfuscation(Exclude = true)]
    internal class SparklineContainerSerializer : CollectionCodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeStatementCollection statementCollection = new CodeStatementCollection();
            ISparklineContainer sparklineContainer = value as ISparklineContainer;
            if (sparklineContainer != null)
            {
                // The container's own expression, as known to the manager, is the target of each
                // Add call.
                CodeExpression expression = GetExpression(manager, sparklineContainer);
                string uniqueName = GetUniqueName(manager, sparklineContainer);
                CodeExpression expr = new CodeVariableReferenceExpression(uniqueName);
                for (int index = 0; index < ((ICollection<ISparklineGroup>)sparklineContainer).Count; ++index)
                {
                    object v;
                    Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer serializer;
                    ISparklineGroup group = sparklineContainer[index];
                    v = new CodeStatementCollection();
                    // If no serializer is registered for ISparklineGroup, the empty collection
                    // created just above is appended instead.
                    serializer = (Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer)manager.GetSerializer(typeof(ISparklineGroup), typeof(Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer));
                    if (serializer != null)
                        v = serializer.Serialize(manager, group);
                    CodeExpression right1 = new CodeVariableReferenceExpression(manager.GetName(group));
                    // The variable takes the name the manager gives the group; for a group named
                    // g1 this gives a declaration of g1 with a new instance, followed by
                    // container.Add(g1).
                    CodeVariableDeclarationStatement s = new CodeVariableDeclarationStatement(new CodeTypeReference(group.GetType()), manager.GetName(group), new CodeObjectCreateExpression(new CodeTypeReference(group.GetType())));
                    statementCollection.Add(s);
                    CodeExpression right2 = new CodeVariableReferenceExpression(manager.GetName(group));
                    CodeMethodInvokeExpression e = new CodeMethodInvokeExpression(expression, "Add", right2);
                    // The Add call is added as a bare expression, which CodeStatementCollection
                    // wraps as an expression statement. The group's own statements follow it, so
                    // they act on a group that has already been added.
                    statementCollection.Add(e);
                    statementCollection.AddRange((CodeStatementCollection)v);
                }
            }
            return (object)statementCollection;
        }
    }
}
