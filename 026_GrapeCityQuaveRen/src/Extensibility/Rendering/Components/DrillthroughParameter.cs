namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Contains information about a drillthrough action.
	/// </summary>
	public struct DrillthroughParameter
	{
		private readonly string name;
		private readonly object value;
		private readonly bool omit;

		/// <summary>
		/// Constructs a drillthrough action, normalizes the <paramref name="name"/> to string.Empty if null.
		/// </summary>
		/// <param name="name">Name of the drillthrough target.</param>
		/// <param name="value">Value of the target report.</param>
		/// <param name="omit">Whether the value of the parameter should be omitted in the target report.</param>
		public DrillthroughParameter(string name, object value, bool omit)
		{
			// A null name becomes string.Empty, so Name is never null; value is stored as given,
			// even null.
			if (name != null)
			{
				this.name = name;
			}
			else
			{
				this.name = string.Empty;
			}
			this.value = value;
			this.omit = omit;
		}

		/// <summary>
		/// Gets the name of the drillthrough target.
		/// </summary>
		public string Name => name;

		/// <summary>
		/// Gets the value of the parameter.
		/// </summary>
		public object Value => value;

		/// <summary>
		/// Gets whether the value of the parameter should be omitted in the target report.
		/// </summary>
		public bool Omit => omit;
	}
}
