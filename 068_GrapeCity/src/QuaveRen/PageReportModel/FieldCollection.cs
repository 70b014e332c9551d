namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections.ObjectModel;

	/// <summary>
	/// Collection synonym for generic.
	/// </summary>
	[Serializable]
	public sealed class FieldCollection : Collection<Field>
	{
		/// <summary>
		/// Constructs new <see cref="FieldCollection"/> instance.
		/// </summary>
		internal FieldCollection() { }
	}
}
