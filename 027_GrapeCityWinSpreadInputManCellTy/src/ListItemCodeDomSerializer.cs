/*
 * Produces CodeDOM that lets the designer recreate a list item object. A Type becomes a typeof
 * expression, and any other value becomes either one creation expression or a block of statements.
 * Serialize asks SerializeCreationExpression2 for the creation expression and whether that
 * expression fully describes the object. Unless the expression is enough on its own, Serialize
 * declares or reuses a reference and then appends property, resource and event statements through
 * the base serializer. Both methods read the same ExpressionContext from the manager, so an object
 * whose expression the caller has already set up is reused rather than declared again.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    public class ListItemCodeDomSerializer : CodeDomSerializer
    {
        /// <summary>
        /// Properties marked design-only are written to resources and the others to code; these two
        /// filters make that split.
        /// </summary>
        private static readonly Attribute[] _designTimeFilter = new Attribute[] { DesignOnlyAttribute.Yes };
        private static readonly Attribute[] _runTimeFilter = new Attribute[] { DesignOnlyAttribute.No };
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            object retObject = null;
            if (manager == null || value == null)
            {
                throw new ArgumentNullException(manager == null ? "manager" : "value");
            }

            if (value is Type)
            {
                return new CodeTypeOfExpression((Type)value);
            }
            else
            {
                bool isComplete;
                bool simpleExpression = false;
                // Only a non-component value may collapse to a bare expression. A component always
                // gets statements, so its properties and events are written.
                CodeExpression valueExpression = SerializeCreationExpression2(manager, value, out isComplete);
                if (!(value is IComponent)) {
                    simpleExpression = isComplete;
                }
                ExpressionContext exp = manager.Context[typeof(ExpressionContext)] as ExpressionContext;
                bool useCurrent;
                // When the caller's context already holds an expression for this very object, that
                // expression is registered as preset instead of declaring a new local.
                if (exp != null && exp.PresetValue == value)
                { 
                    useCurrent = true;
                }
                else
                {
                    useCurrent = false;
                }
                // Null means no expression could be built, because there was no preset context and
                // no public parameterless constructor, so nothing is serialized.
                if (valueExpression == null)
                {
                    return retObject;
                }
                if (simpleExpression)
                {
                    return valueExpression;
                }
                CodeStatementCollection Statements = new CodeStatementCollection();
                if (useCurrent)
                {
                    base.SetExpression(manager, value, valueExpression, true);
                }
                else
                {
                    // Otherwise a local named by the manager is declared, such as "TypeName name =
                    // new TypeName();", and later statements reach the object through that
                    // variable.
                    string name = base.GetUniqueName(manager, value);
                    CodeVariableDeclarationStatement declarationStmt =
                        new CodeVariableDeclarationStatement(TypeDescriptor.GetClassName(value), name)
                        { InitExpression = valueExpression };
                    Statements.Add(declarationStmt);

                    CodeExpression assignedThing = new CodeVariableReferenceExpression(name);
                    base.SetExpression(manager, value, assignedThing);
                }

                // Resources come first, then runtime properties, then events, all appended to the
                // same collection that is returned.
                base.SerializePropertiesToResources(manager, Statements, value, ListItemCodeDomSerializer._designTimeFilter);
                base.SerializeProperties(manager, Statements, value, ListItemCodeDomSerializer._runTimeFilter);
                base.SerializeEvents(manager, Statements, value, ListItemCodeDomSerializer._runTimeFilter);

                return Statements;
            }
        }

        /// <summary>
        /// Sets isComplete from an InstanceDescriptor only when the expression comes from the
        /// context. A freshly built "new T()" is never complete, so Serialize then emits statements
        /// for it.
        /// </summary>
        protected CodeExpression SerializeCreationExpression2(IDesignerSerializationManager manager, object value, out bool isComplete)
        {
            isComplete = false;
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            TypeConverter cv = TypeDescriptor.GetConverter(value);
            ExpressionContext exp = manager.Context[typeof(ExpressionContext)] as ExpressionContext;
            if (exp != null && exp.PresetValue == value)
            {
                CodeExpression cExp = exp.Expression;
                if (cv.CanConvertTo(typeof(InstanceDescriptor)))
                {
                    InstanceDescriptor iDesc = cv.ConvertTo(value, typeof(InstanceDescriptor)) as InstanceDescriptor;
                    if (iDesc != null && iDesc.MemberInfo != null)
                    {
                        isComplete = iDesc.IsComplete;
                    }
                }
                return cExp;
            }

            // Falls back to a public parameterless constructor; a type without one yields null.
            if (TypeDescriptor.GetReflectionType(value).GetConstructor(new Type[0]) != null)
            {
                isComplete = false;
                return new CodeObjectCreateExpression(TypeDescriptor.GetClassName(value), new CodeExpression[] { });
            }
            return null;
        }
    }
}
