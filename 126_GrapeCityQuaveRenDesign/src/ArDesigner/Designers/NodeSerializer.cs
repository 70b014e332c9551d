/*
 * A CodeDOM serializer for nodes. A node the serialization manager already knows by name is
 * written as a reference to that variable; otherwise the work goes to the serializer the manager
 * supplies for a placeholder type. The placeholder type carries a converter that only claims
 * conversion to InstanceDescriptor.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.CodeDom;
using System.ComponentModel.Design.Serialization;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	internal sealed class NodeSerializer : CodeDomSerializer
	{
		public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
		{
			// InstanceDescriptorSerialized is used only as the lookup key. The manager returns
			// whatever CodeDomSerializer it resolves for that type, and both Deserialize and
			// Serialize delegate to it.
			System.ComponentModel.Design.Serialization.CodeDomSerializer codeDomSerializer = (System.ComponentModel.Design.Serialization.CodeDomSerializer)manager.GetSerializer(typeof(InstanceDescriptorSerialized), typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer));
			return codeDomSerializer.Deserialize(manager, codeObject);
		}
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			System.ComponentModel.Design.Serialization.CodeDomSerializer codeDomSerializer = (System.ComponentModel.Design.Serialization.CodeDomSerializer)manager.GetSerializer(typeof(InstanceDescriptorSerialized), typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer));
			// A non-null name means the object already has a declared variable, so the code emits
			// a reference to it instead of building a new instance.
			string name = manager.GetName(value);
			if(name == null)
				return codeDomSerializer.Serialize(manager, value);
			return new CodeVariableReferenceExpression(name);
		}
	}
	[TypeConverterAttribute(typeof(DummyInstanceDescConverter))]
	internal sealed class InstanceDescriptorSerialized {}
	/// <summary>
	/// This converter reports conversion to InstanceDescriptor as possible and inherits everything
	/// else from TypeConverter.
	/// </summary>
	internal sealed class DummyInstanceDescConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		{
			return destType == typeof(InstanceDescriptor);
		}
	}
}
