/*
 * Holds a drillthrough parameter as an immutable name, value and omit flag, and a null name given
 * to the constructor is stored as an empty string.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	public struct DrillthroughParameter
	{
		private readonly string name;
		private readonly object value;
		private readonly bool omit;

		public DrillthroughParameter(string name, object value, bool omit)
		{
			if (name == null)
				name = string.Empty;
			this.name = name;
			this.value = value;
			this.omit = omit;
		}

		public string Name
		{
			get { return name; }
		}

		public object Value
		{
			get { return value; }
		}

		public bool Omit
		{
			get { return omit; }
		}
	}
}
