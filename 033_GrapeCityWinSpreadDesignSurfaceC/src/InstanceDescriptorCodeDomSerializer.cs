/*
 * A CodeDom serializer that hands both directions to whatever serializer the serialization manager
 * supplies for InstanceDescriptor. Deserialize requires a non-null manager and a
 * CodeStatementCollection. Serialize first checks whether the manager already has a name for the
 * value and, if so, emits a plain variable reference to that name. Otherwise it passes the value
 * to the same delegated serializer. Either method returns null when the manager provides no such
 * serializer.
 */
using System;
using System.CodeDom;
using System.Reflection;
using System.Resources;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Serialization;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
	/// <summary>
	/// This serializes an instance of a InstanceDescriptor object
	/// </summary>
	[Obfuscation(Exclude=true)]
	public class InstanceDescriptorCodeDomSerializer : CodeDomSerializer
	{
		/// <summary>
		///     Deserializes the provided serialized code object into an object.
		/// </summary>
		public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
		{
			object instance = null;

			if (manager == null)
			{
				throw new ArgumentNullException("manager");
			}

			// Any other code object, including null, is rejected before a serializer is looked up.
			if (!(codeObject is CodeStatementCollection))
			{
				throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_CodeStatementCollectionExpected, "codeObject");
			}

            Assembly asm = typeof(CodeDomSerializer).Assembly;

            // The lookup uses InstanceDescriptor as the key, not the runtime type of the code
            // object. A null result leaves instance null, and null is returned.
            var serializer = (CodeDomSerializer)manager.GetSerializer(typeof(InstanceDescriptor), typeof(CodeDomSerializer));
            if (serializer != null)
            {
                instance = serializer.Deserialize(manager, codeObject);
            }

			return instance;
		}

		/// <summary>
		///     Serializes the given object into a CodeDom object.
		/// </summary>
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			object expValue = null;

			if (manager == null)
			{
				throw new ArgumentNullException("manager");
			}

			// Always use the associated expression if it exists.

			string name = manager.GetName(value);

			// Example: a value the manager knows as "sheet1" serializes to the bare expression
			// sheet1, and the delegated serializer is never called.
			if (name != null)
			{
				return new CodeVariableReferenceExpression(name);
			}

            Assembly asm = typeof(CodeDomSerializer).Assembly;

            var serializer = (CodeDomSerializer)manager.GetSerializer(typeof(InstanceDescriptor), typeof(CodeDomSerializer));
            if (serializer != null)
            {
                expValue = serializer.Serialize(manager, value);
            }


			// Null here means either no delegated serializer was found or that serializer produced
			// no expression.
			return expValue;
		}
	}
}
