namespace GrapeCity.SharpCells.Implementation.ExternalData
{
	/// <summary>
	/// A reference to an external object.
	/// </summary>
	class ExternalName
	{
		/// <summary>
		/// Passed in at construction and never reassigned, so a name stays tied to the
		/// ExternalSheet that created it.
		/// </summary>
		ExternalSheet sheet;

		public ExternalName(ExternalSheet sheet)
		{
			this.sheet = sheet;
		}

		/// <summary>
		/// The Name itself.
		/// </summary>
		public string Name;

		/// <summary>
		/// The ExternalSheet that contains this Extarnal Name.
		/// </summary>
		public ExternalSheet Sheet
		{
			get
			{
				return sheet;
			}
		}

		/// <summary>
		/// An index in the Biff code. Set by BiffExternalData functions.
		/// </summary>
		public int BiffIndex = -1;

		/// <summary>
		/// Formula that defines the Name.
		/// </summary>
		public Biff.FormulaData Formula;
	}
}
