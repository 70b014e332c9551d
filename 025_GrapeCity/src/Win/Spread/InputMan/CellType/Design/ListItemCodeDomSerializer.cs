using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.CodeDom;
using Microsoft.DotNet.DesignTools.Serialization;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// This class is used by the design-time serialization process to read and write object data.
    /// For more information about design-time serializers see <see cref="System.ComponentModel.Design.Serialization.DesignerSerializerAttribute"/>.
    /// </summary>
    /// <include file='Help/ListItemCodeDomSerializer.xml' path='ListItemCodeDomSerializer/Class/*' />
    public class ListItemCodeDomSerializer : CodeDomSerializer
    {
        static readonly Attribute[] _designTimeFilter = new Attribute[] { DesignOnlyAttribute.Yes };
        static readonly Attribute[] _runTimeFilter = new Attribute[] { DesignOnlyAttribute.No };

        /// <summary>
        /// Serializes only those properties that have changed, comparing their current value to their default value if possible.
        /// This method attempts to use the TypeConverter associated with the type of the object being serialized to create an expression.
        /// If the type converter class can express the object in the ConvertTo method call with an InstanceDescriptor object as
        /// explained in the class overview, an expression is created that refers to that constructor.
        /// </summary>
        /// <param name="manager">An IDesignerSerializationManager that can be used to manage properties of the serialization process. Each stage of serialization, serialize and deserialize, can have a set of properties that is specific to that stage.</param>
        /// <param name="value">The value to serialize.</param>
        /// <returns>
        /// An instance of a class used to describe the object.  This may be an expression that refers to the <paramref name="value"/>'s
        /// constructor, or it may be a variable declaration statement that is built from all the <paramref name="value"/>'s properties.
        /// </returns> 
        /// <include file='Help/ListItemCodeDomSerializer.xml' path='ListItemCodeDomSerializer/Serialize/*' />
        public override object Serialize(IDesignerSerializationManager manager, object value) {
            object result = null;

            if (manager == null || value == null) {
                throw new ArgumentNullException(manager == null ? "manager" : "value");
            }

            if (value is Type) {
                return new CodeTypeOfExpression((Type)value);
            }

            bool isComplete;
            bool useNew = false;
            // isComplete only matters for non-component values. A component is never emitted as a
            // bare creation expression, even when its instance descriptor is complete.
            CodeExpression expression = SerializeCreationExpression2(manager, value, out isComplete);
            if (!(value is IComponent)) {
                useNew = isComplete;
            }

            ExpressionContext presetContext = manager.Context[typeof(ExpressionContext)] as ExpressionContext;
            // A preset value already has an expression supplied by the caller, so only its
            // properties are written and no variable is declared.
            bool isPresetExpression = (presetContext != null && presetContext.PresetValue == value);

            // A null expression here means the type has no public parameterless constructor and no
            // preset expression. The value is then not serialized at all, and null is returned.
            if (expression == null) {
                return result;
            }

            // A complete creation expression is returned on its own, without any statement
            // collection or property assignments.
            if (useNew) {
                return expression;
            }
            CodeStatementCollection statements = new CodeStatementCollection();

            if (isPresetExpression) {
                // If an object already exists and we have a preset context set the expression into the manager
                // so that properties of the object can be serialized without serializing the creation.
                SetExpression(manager, value, expression, true);
            }
            else {
                // Otherwise we will be serializing a variable declaration and creation expression and setting properties on the variable.
                string name = GetUniqueName(manager, value);

                // Create variable declaration and creation for instance. We do this before serializing
                // properties and events so these expressions occur before those in the resulting code.
                CodeStatement statement = new CodeVariableDeclarationStatement(TypeDescriptor.GetClassName(value), name) {
                    InitExpression = expression
                };
                // The declaration is added before properties and events are serialized so that the
                // assignments that follow can refer to the variable.
                statements.Add(statement);

                //Register name for future lookup and set expression in case property set requires it.
                CodeExpression left = new CodeVariableReferenceExpression(name);
                // The value is registered under its variable name so that later property and event
                // statements resolve to this variable rather than creating the object again.
                SetExpression(manager, value, left);
            }

            // Design-only properties go to resources, while run-time properties and events become
            // code statements. The two filters keep the sets apart.
            SerializePropertiesToResources(manager, statements, value, _designTimeFilter);
            SerializeProperties(manager, statements, value, _runTimeFilter);
            SerializeEvents(manager, statements, value, _runTimeFilter);
            return statements;

        }

        /// <summary>
        /// This method attempts to use the TypeConverter associated with the type of the object being serialized to create an expression.
        /// If the type converter class can express the object in the ConvertTo method call with an InstanceDescriptor object as explained in the class overview,
        /// an expression is created that refers to that constructor.
        /// </summary>
        /// <param name="manager">An IDesignerSerializationManager that can be used to manage properties of the serialization process. Each stage of serialization, serialize and deserialize, can have a set of properties that is specific to that stage.</param>
        /// <param name="value">The value to serialize.</param>
        /// <param name="isComplete">true when the creation expression can reconstruct fully the state of the serialized object; false if the creation expression must be followed by property settings in order to fully reconstruct the state of the serialized object. If the returned expression is null, this value must be set to false.</param>
        /// <returns>
        /// An expression resulting from the serialization of object <paramref name="value"/>, or null if value's type has
        /// no default constructor. If null is returned <paramref name="isComplete"/> will also be set to false.
        /// </returns>
        protected CodeExpression SerializeCreationExpression2(IDesignerSerializationManager manager, object value, out bool isComplete) {
            isComplete = false;

            if (manager == null) {
                throw new ArgumentNullException("manager");
            }

            if (value == null) {
                throw new ArgumentNullException("value");
            }

            TypeConverter converter = TypeDescriptor.GetConverter(value);
            ExpressionContext presetContext = manager.Context[typeof(ExpressionContext)] as ExpressionContext;
            // With a preset context, the caller's expression is reused unchanged. The converter is
            // consulted only to learn whether that expression fully rebuilds the value.
            if (presetContext != null && presetContext.PresetValue == value) {
                // build the pre-set expression
                CodeExpression exp = presetContext.Expression;
                if (converter.CanConvertTo(typeof(InstanceDescriptor))) {
                    InstanceDescriptor id = converter.ConvertTo(value, typeof(InstanceDescriptor)) as InstanceDescriptor;
                    // An instance descriptor without member info cannot describe construction, so
                    // isComplete stays false.
                    if (id != null && id.MemberInfo != null) {
                        isComplete = id.IsComplete;
                    }
                }
                return exp;
            }

            // Reflection needs a public parameterless constructor. Without one, null is returned.
            ConstructorInfo ci = TypeDescriptor.GetReflectionType(value).GetConstructor(new Type[] { });
            if (ci != null) {
                // A plain "new T()" never carries state, so properties must always follow it.
                isComplete = false;
                return new CodeObjectCreateExpression(TypeDescriptor.GetClassName(value));
            }
            return null;
        }
    }
}
