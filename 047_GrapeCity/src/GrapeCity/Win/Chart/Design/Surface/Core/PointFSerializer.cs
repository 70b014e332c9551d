/*
 * Wraps the serializer registered for a plot-area type's base class. It first makes sure a PointF
 * type converter is attached, and for YPlotArea instances it brackets the generated statements
 * with ISupportInitialize BeginInit and EndInit calls. Serialize and Deserialize both look up the
 * serializer for typeof(T).BaseType and delegate to it, so the generic argument decides which base
 * serializer does the real work. The converter registration applies to the whole process and is
 * added only when no matching converter is found.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using Microsoft.DotNet.DesignTools.Serialization;
using FarPoint.Win.Chart;
using InheritanceLevel = System.ComponentModel.InheritanceLevel;

namespace GrapeCity.Win.Chart.Design.Surface.Core
{
    public class PointFSerializer<T> : CodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            // The converter is attached before delegating, so it is already registered when the
            // base serializer runs.
            AttachPointFConverter();

            // The serializer comes from T's base class, not from the type of value, so the result
            // depends on the generic argument.
            CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(typeof(T).BaseType, typeof(CodeDomSerializer));
            object codeDomSerializerString = serializer.Serialize(manager, value);

            string variableName = manager.GetName(value);

            // Only a YPlotArea that the manager knows by name is wrapped; any other value returns
            // the base output unchanged.
            if (value is YPlotArea && variableName != null)
            {
                // get the inheritance
                InheritanceLevel inheritanceLevel = InheritanceLevel.NotInherited;
                InheritanceAttribute inheritanceAttribute =
                    (InheritanceAttribute)TypeDescriptor.GetAttributes(value)[typeof(InheritanceAttribute)];
                if (inheritanceAttribute != null)
                {
                    inheritanceLevel = inheritanceAttribute.InheritanceLevel;
                }

                // if inherited read-only, don't do anything
                if (inheritanceLevel != InheritanceLevel.InheritedReadOnly)
                {
                    CodeStatementCollection statements = null;

                    CodeExpression slicerCodeRef = new CodeVariableReferenceExpression(variableName);
                    // The named object is referenced as a local variable and cast to
                    // ISupportInitialize for the two calls.
                    CodeCastExpression isupportCastExpr = new CodeCastExpression(
                        new CodeTypeReference(typeof(ISupportInitialize)), slicerCodeRef);

                    if (codeDomSerializerString is CodeStatementCollection && ((CodeStatementCollection)codeDomSerializerString).Count > 0)
                    {
                        // if there are statements, insert them into the CodeStatementCollection at appropriate locations
                        statements = ((CodeStatementCollection)codeDomSerializerString);
                        // insert begin init
                        if (inheritanceLevel == InheritanceLevel.NotInherited)
                        {
                            // BeginInit goes at index 1, right after the first statement of the
                            // base output, and EndInit goes at the end, so every other statement
                            // runs between them. This happens only for NotInherited objects:
                            // InheritedReadWrite ones get no bracketing, and an empty or
                            // non-statement result is returned as is.
                            statements.Insert(1, new CodeExpressionStatement(new CodeMethodInvokeExpression(isupportCastExpr, "BeginInit")));
                            statements.Add(new CodeExpressionStatement(new CodeMethodInvokeExpression(isupportCastExpr, "EndInit")));
                        }
                    }
                }
            }
            return codeDomSerializerString;
        }

        /// <summary>
        /// No converter is attached here; deserialization is delegated entirely to the base-class
        /// serializer.
        /// </summary>
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            CodeDomSerializer baseClassSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(T).BaseType, typeof(CodeDomSerializer));
            return baseClassSerializer.Deserialize(manager, codeObject);
        }

        private void AttachPointFConverter()
        {
            bool attached = false;
            AttributeCollection pointFAttributes = TypeDescriptor.GetAttributes(typeof(PointF));
            foreach (Attribute attribute in pointFAttributes)
            {
                TypeConverterAttribute tca = attribute as TypeConverterAttribute;
                if (tca != null)
                {
                    // Presence is detected by a substring match on the converter's type name, so
                    // any registered converter whose name contains PointFConverter counts and
                    // prevents the add.
                    if (tca.ConverterTypeName.IndexOf("PointFConverter") != -1)
                    {
                        attached = true;
                    }
                }
            }
            if (!attached)
            {
                // TypeDescriptor.AddAttributes affects PointF for the whole process, which is why
                // the check above avoids adding the attribute on every Serialize call.
                TypeDescriptor.AddAttributes(typeof(PointF), new Attribute[] { new TypeConverterAttribute(typeof(FarPoint.Win.Chart.Design.PointFConverter)) });
            }
        }
    }

    /// <summary>
    /// Each of these classes closes PointFSerializer over one plot-area type and adds no members.
    /// </summary>
    internal class YPlotAreaPointFSerializer : PointFSerializer<YPlotArea> { }

    internal class LabelAreaPointFSerializer : PointFSerializer<LabelArea> { }

    internal class PiePlotAreaPointFSerializer : PointFSerializer<PiePlotArea> { }

    internal class PolarPlotAreaPointFSerializer : PointFSerializer<PolarPlotArea> { }

    internal class RadarPlotAreaPointFSerializer : PointFSerializer<RadarPlotArea> { }

    internal class SunburstPlotAreaPointFSerializer : PointFSerializer<SunburstPlotArea> { }

    internal class TreemapPlotAreaPointFSerializer : PointFSerializer<TreemapPlotArea> { }

    internal class XYPlotAreaPointFSerializer : PointFSerializer<XYPlotArea> { }

    internal class XYZPlotAreaPointFSerializer : PointFSerializer<XYZPlotArea> { }
}
