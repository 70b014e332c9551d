/*
 * Path is a sealed GdiObject whose only member, Clone, throws rather than returning a copy.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
	internal sealed class Path : GdiObject
	{
		#region ICloneable members
		public override object Clone()
		{
			throw new System.Exception("The method or operation is not implemented.");
		}
		#endregion
	}
}
