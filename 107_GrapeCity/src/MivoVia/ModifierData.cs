/*
 * Keeps one property's stored value; which field is meaningful depends on that property's kind.
 */
using System.Drawing;

namespace MivoVia {
	internal sealed class ModifierData 
	{
		public Color m_color;
		public int m_int;
		public float m_float;
		public string m_string;
		public eCSSUnit m_unit;
		public ModifierData() {}
		public ModifierData( string value )
		{
			this.m_string = value;
		}
	}
}
