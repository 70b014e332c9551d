/*
 * Adds Style image data, Description and Alias to the base model. Its own Clone copies Style
 * separately.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class OoStyledModel : OoModelBase
	{
		private string description;
		private string alias;
		private ImageData style;
		public ImageData Style
		{
			get => style;
			set => style = value;
		}

		public string Description
		{
			get => description;
			set => description = value;
		}

		public string Alias
		{
			get => alias;
			set => alias = value;
		}

		public new OoStyledModel Clone()
		{
			OoStyledModel clone = (OoStyledModel)MemberwiseClone();
			// Style must be non-null here, because Clone is called on it directly. The method uses
			// new, so a call made through an OoModelBase reference gets only the shallow base
			// copy.
			clone.Style = Style.Clone();
			return clone;
		}
	}
}
