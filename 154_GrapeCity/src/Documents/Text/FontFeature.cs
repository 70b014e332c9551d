/*
 * Holds one font feature setting: a tag, a parameter and an enabled flag kept in step, plus a flag
 * folded into EncodedValue. Constructors and setters keep the rule that a parameter of zero or
 * less means disabled. FeaturesEqual compares arrays item by item through tag and EncodedValue
 * rather than the raw fields.
 */
namespace GrapeCity.Documents.Text
{
	public class FontFeature
	{
		private FeatureTag featureTag;

		/// <summary>
		/// Defaults to 1, so a feature built from a tag alone is on with parameter 1.
		/// </summary>
		private int parameter = 1;

		private bool applyLastAlternative = true;

		private bool enabled = true;

		public FontFeature(FeatureTag featureTag)
		{
			this.featureTag = featureTag;
		}

		public FontFeature(FeatureTag featureTag, bool enabled)
		{
			this.featureTag = featureTag;
			if (!enabled)
			{
				parameter = 0;
				this.enabled = false;
			}
		}

		public FontFeature(FeatureTag featureTag, int parameter, bool applyLastAlternativeIfNotAvailable = true)
		{
			this.featureTag = featureTag;
			applyLastAlternative = applyLastAlternativeIfNotAvailable;
			if (parameter > 0)
			{
				this.parameter = parameter;
				return;
			}
			this.parameter = 0;
			enabled = false;
		}

		public FeatureTag FeatureTag
		{
			get
			{
				return featureTag;
			}
			set
			{
				featureTag = value;
			}
		}

		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				// Turning off keeps the stored parameter, so re-enabling restores it: after
				// Parameter=5 and Enabled=false, Parameter reads 0, and after Enabled=true it
				// reads 5 again. A stored 0 becomes 1 on re-enable.
				if (!value)
				{
					enabled = false;
					return;
				}
				if (parameter == 0)
				{
					parameter = 1;
				}
				enabled = true;
			}
		}

		public int Parameter
		{
			get
			{
				if (enabled)
				{
					return parameter;
				}
				return 0;
			}
			set
			{
				if (value > 0)
				{
					parameter = value;
					enabled = true;
				}
				else
				{
					parameter = 0;
					enabled = false;
				}
			}
		}

		public bool ApplyLastAlternativeIfNotAvailable
		{
			get
			{
				return applyLastAlternative;
			}
			set
			{
				applyLastAlternative = value;
			}
		}

		internal int EncodedValue
		{
			get
			{
				// Packs the state into one int, with 0 for disabled and the sign for the flag:
				// parameter 3 gives -3 when ApplyLastAlternativeIfNotAvailable is true and 3 when
				// it is false.
				if (enabled)
				{
					if (!applyLastAlternative)
					{
						return parameter;
					}
					return -parameter;
				}
				return 0;
			}
		}

		internal static bool FeaturesEqual(FontFeature[] left, FontFeature[] right)
		{
			if (left == right)
			{
				return true;
			}
			if (left == null || right == null || left.Length != right.Length)
			{
				return false;
			}
			for (int i = 0; i < left.Length; i++)
			{
				if (!FeatureEquals(left[i], right[i]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Two disabled features with the same tag are equal whatever parameter or flag they hold,
		/// since both encode to 0.
		/// </summary>
		private static bool FeatureEquals(FontFeature left, FontFeature right)
		{
			if (left == right)
			{
				return true;
			}
			if (left != null && right != null)
			{
				if (left.featureTag == right.featureTag)
				{
					return left.EncodedValue == right.EncodedValue;
				}
				return false;
			}
			return false;
		}
	}
}
