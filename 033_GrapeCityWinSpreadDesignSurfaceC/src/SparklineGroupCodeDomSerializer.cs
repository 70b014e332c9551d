/*
 * Writes CodeDOM statements that configure one sparkline group held in a local variable named
 * after the group. It assigns a new renderer of the current renderer's type, writes the setting's
 * statements and assigns the setting variable. Then, for every sparkline, it appends that
 * sparkline's statements and an Add call on the group. Nested objects are handled by the
 * serializers the manager returns for ISparklineSetting and ISparkline.
 */
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using FarPoint.Win.Spread;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    [System.Reflection.Obfuscation(Exclude = true)]
    internal class SparklineGroupCodeDomSerializer : Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeStatementCollection statementCollection = new CodeStatementCollection();
            ISparklineGroup sparklineGroup = value as ISparklineGroup;
            string uniqueName = GetUniqueName(manager, sparklineGroup);
            CodeExpression expression = new CodeVariableReferenceExpression(uniqueName);

            CodeExpression left = new CodePropertyReferenceExpression(expression, nameof(ISparklineGroup.Renderer));
            CodeExpression right = null;
            // Only the renderer's type is written, as a parameterless construction; the renderer's
            // property values are not serialized here.
            right = new CodeObjectCreateExpression(new CodeTypeReference(sparklineGroup.Renderer.GetType()));
            CodeAssignStatement s1 = new CodeAssignStatement(left, right);
            statementCollection.Add(s1);

            Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer serializer;
            object result = new CodeStatementCollection();
            serializer = (Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer)manager.GetSerializer(typeof(ISparklineSetting), typeof(Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer));
            // The setting's own statements, which may declare its variable, are written before the
            // Setting assignment that reads that variable.
            if (serializer != null)
                result = serializer.Serialize(manager, sparklineGroup.Setting);
            statementCollection.AddRange((CodeStatementCollection)result);

            // The Setting is referenced by the name the manager gives the setting object.
            string name = manager.GetName(sparklineGroup.Setting);
            left = new CodePropertyReferenceExpression(expression, nameof(ISparklineGroup.Setting));
            right = new CodeVariableReferenceExpression(name);
            CodeAssignStatement s2 = new CodeAssignStatement(left, right);
            statementCollection.Add(s2);
            for (int index = 0; index < ((ICollection<ISparkline>)sparklineGroup).Count; ++index)
            {
                // The serializer is looked up again for each sparkline.
                serializer = (Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer)manager.GetSerializer(typeof(ISparkline), typeof(Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer));
                if (serializer != null)
                    result = serializer.Serialize(manager, (object)sparklineGroup[index]);
                // Each sparkline's own statements come before the Add call that references its
                // variable.
                statementCollection.AddRange((CodeStatementCollection)result);
                right = new CodeVariableReferenceExpression(manager.GetName((object)sparklineGroup[index]));
                // For example, with sparklines named s1 and s2 the output places group.Add(s1)
                // after s1's statements and group.Add(s2) after s2's.
                CodeMethodInvokeExpression e1 = new CodeMethodInvokeExpression(expression, "Add", right);
                statementCollection.Add((CodeExpression)e1);
            }
            return (object)statementCollection;
        }
    }
}
