/*
 * CodeDom serializer that writes a value the designer already knows by name as a reference to that
 * variable. Otherwise it defers to the serializer the manager returns for the marker type
 * InstanceDescriptorSerialized. That marker carries a type converter that only claims it can
 * convert to InstanceDescriptor. Deserialization always goes through the same serializer.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.CodeDom;
using System.CodeDom.Compiler;

namespace GrapeCity.QuaveRen.Chart.Win.Serialization
{
	public sealed class NodeSerializer : CodeDomSerializer
	{
    public override object Deserialize( IDesignerSerializationManager manager, object codeObject )
    {
      return ((CodeDomSerializer) manager.GetSerializer( typeof( InstanceDescriptorSerialized ), typeof( CodeDomSerializer ) )).Deserialize( manager, codeObject );
    }

    public override object Serialize( IDesignerSerializationManager manager, object value )
    {
      CodeDomSerializer serializer;

      serializer = (CodeDomSerializer)manager.GetSerializer(typeof( InstanceDescriptorSerialized ), typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer) );
      
      // A non-null name such as "chart1" yields just the expression chart1 instead of new
      // construction code.
      string name = manager.GetName(value);
      if (name == null)
      {
        return serializer.Serialize( manager, value );
      }
      else
      {
        return new CodeVariableReferenceExpression(name);
      }
    }
	}

  [TypeConverter(typeof(DummyInstanceDescConverter))]
  sealed class InstanceDescriptorSerialized { }

	sealed class DummyInstanceDescConverter : TypeConverter
  {
    public override bool CanConvertTo( ITypeDescriptorContext context, Type destType )
    {
      return destType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor);
    }
  }
}
