/*
 * A custom tag with an empty name whose Value is the object given at construction, such as a
 * template parameter's value.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	internal class ValueTag : CustomTag
	{
		private object value;
		public ValueTag(TemplateProcessingContext context, object value) : base(context, string.Empty)
		{
			this.value = value;
		}

		public override object Value
		{
			get
			{
				return this.value;
			}
		}

	}
}
