/*
 * Holds column layout settings as keyed entries in a formatting store under the parent key; each
 * getter supplies a default when nothing is stored.
 */
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
	internal class ColumnFormat : FormattingBag
	{
		internal ColumnFormat(IFormattingSource2 store, string parentKey) : base(store, parentKey)
		{
		}

		public int Number
		{
			get
			{
				return GetPropertyFormatting<int>(1, "Number");
			}
			set
			{
				// Number accepts 1 to 16 inclusive, so 0 or 17 throws before anything is stored;
				// unset it reads as 1.
				if (value < 1 || value > 16)
				{
					throw new System.ArgumentOutOfRangeException(
						LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 1, 16, "Number"));
				}
				SetPropertyFormatting(value, "Number");
			}
		}

		/// <summary>
		/// 	列式段落栏目间距。
		/// </summary>
		public float Spacing
		{
			get
			{
				return GetPropertyFormatting<float>(0f, "Spacing");
			}
			set
			{
				// Zero spacing is allowed; only negative values throw.
				if (value < 0f)
				{
					throw new System.ArgumentOutOfRangeException(
						LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, "Spacing"));
				}
				SetPropertyFormatting(value, "Spacing");
			}
		}

		/// <summary>
		/// 	段落栏标是否为从右到左栏目顺序。
		/// </summary>
		public bool RightToLeft
		{
			get
			{
				return GetPropertyFormatting<bool>(false, "RightToLeft");
			}
			set
			{
				SetPropertyFormatting(value, "RightToLeft");
			}
		}
	}
}
