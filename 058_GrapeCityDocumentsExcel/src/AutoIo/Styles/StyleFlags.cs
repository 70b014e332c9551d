/*
 * Holds two colour strings and two nullable switches, with null meaning unset. CombinedStyle and
 * ExtendedStyle both keep their flag values in one of these. Equality and hashing cover all four
 * values, so separately built instances with matching values behave as the same key.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
	internal class StyleFlags : IFillData
	{
		private string _fillColor;
		public string FillColor
		{
			get { return _fillColor; }
			set { _fillColor = value; }
		}

		private string _patternColor;
		public string PatternColor
		{
			get { return _patternColor; }
			set { _patternColor = value; }
		}

		private bool? _isEnabled;
		public bool? IsEnabled
		{
			get { return _isEnabled; }
			set { _isEnabled = value; }
		}

		/// <summary>
		/// Nullable, so an explicit false is a different value from unset in Equals.
		/// </summary>
		private bool? _isHidden;
		public bool? IsHidden
		{
			get { return _isHidden; }
			set { _isHidden = value; }
		}

		public override bool Equals(object obj)
		{
			return obj is StyleFlags other &&
				   FillColor == other.FillColor &&
				   PatternColor == other.PatternColor &&
				   IsEnabled == other.IsEnabled &&
				   IsHidden == other.IsHidden;
		}

		public override int GetHashCode()
		{
			int hashCode = 367631889;
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(FillColor);
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(PatternColor);
			hashCode = hashCode * -1521134295 + IsEnabled.GetHashCode();
			hashCode = hashCode * -1521134295 + IsHidden.GetHashCode();
			return hashCode;
		}
	}
}
