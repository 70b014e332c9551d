using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// Represents the type converter for the <see cref="Control"/> property to exclude itself and to list the match items.
	/// </summary>
	internal class ExcludeMeReferenceConverter : ReferenceConverter
	{
		public ExcludeMeReferenceConverter()
			: base(typeof(Control))
		{
		}

		/// <summary>
		/// A control cannot pick itself as the referenced control. Other candidates are filtered by
		/// the base ReferenceConverter.
		/// </summary>
		protected override bool IsValueAllowed(ITypeDescriptorContext context, object value)
		{
			if (context != null)
			{
				if (context.Instance == value)
				{
					return false;
				}
			}
			return base.IsValueAllowed(context, value);
		}
	}
}
