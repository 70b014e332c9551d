namespace GrapeCity.QuaveRen.ArsClient
{
	/// <summary>
	/// How a parameter's values are given to the server; ArsParameter.Domain carries its name.
	/// </summary>
	public enum ParameterDomain
	{
		/// <summary>The values listed.</summary>
		SpecifiedValues,
		/// <summary>All the parameter's valid values (the list is empty).</summary>
		SelectAll,
		/// <summary>A value the client evaluated, such as a relative date.</summary>
		AcceptingDynamicValues
	}
}
