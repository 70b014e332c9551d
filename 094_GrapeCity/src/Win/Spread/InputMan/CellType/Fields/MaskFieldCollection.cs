namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using GrapeCity.Win.Views;
	using GrapeCity.Win.Text;
	using System.ComponentModel;
	using System.Collections.Generic;
	/// <summary>
	/// Presents a collection of <see cref="MaskField"/> objects.
	/// </summary>
	public sealed class MaskFieldCollection : FieldCollection<MaskField>
	{
		internal MaskFieldCollection(GrapeCity.Win.Views.MaskFieldCollection fieldImps) : base(fieldImps) { }

		/// <summary>
		/// Creates the <see cref="MaskField"/> based on a given pattern, and adds them to the collection.
		/// </summary>
		public void AddRange(string format)
		{
			base.AddRange(MaskFieldsBuilder.BuildFields(format));
		}
	}
}
