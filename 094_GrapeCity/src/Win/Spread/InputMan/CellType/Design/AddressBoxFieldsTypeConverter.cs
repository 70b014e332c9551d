using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// Represents the type converter for the <see cref="GcAddressBoxFields"/> class to display the settings in the property grid of Visual Studio Designer.
	/// </summary>
	internal class AddressBoxFieldsTypeConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Fixes the property grid order to the address hierarchy, with each separator listed just
		/// before the field it precedes. Names not in the list follow in the default sort.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
		{
			return base.GetProperties(context, value, attributes)
				.Sort(new string[] {
					"Prefecture",
					"CitySeparator",
					"City",
					"TownSeparator",
					"Town",
					"AreaSeparator",
					"Area",
					"BlockCodeSeparator",
					"BlockCode"});
		}
	}
}
