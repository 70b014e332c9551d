/*
 * An attribute with no members or data, so only its presence on a target can be observed.
 */
using System;
namespace GrapeCity.Win.Spread.InputMan.CellType
{
	using System.Windows.Forms.Design;
	internal class BroswerInValidatorAttribute : System.Attribute
	{
		public BroswerInValidatorAttribute()
		{
		}
	}
}
