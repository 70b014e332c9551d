/*
 * Fill is an empty base type. PatternFill holds a background color, a foreground color and a
 * pattern type, and compares by all three.
 */
namespace GrapeCity.SpreadBuilder.Style
{
	internal abstract class Fill
	{

	}

	internal sealed class PatternFill : Fill
	{
		public ushort BackColor
		{
			get
			{
				return _backColor;
			}
			set
			{
				_backColor = value;
			}
		}

		public ushort ForeColor
		{
			get
			{
				return _foreColor;
			}
			set
			{
				_foreColor = value;
			}
		}

		public PatternType PatternType
		{
			get
			{
				return _patternType;
			}
			set
			{
				_patternType = value;
			}
		}

		public override bool Equals(object obj)
		{
			PatternFill p = obj as PatternFill;
			bool result;
			if (p == null)
			{
				result = false;
			}
			else
			{
                // Any object that is not a PatternFill, including null, is unequal.
                result = (this._backColor == p.BackColor &&
                    this._foreColor == p.ForeColor &&
                    this._patternType == p.PatternType);
			}
			return result;
		}

        public override int GetHashCode()
        {
            // Hashes the same three fields that Equals compares, so equal fills hash alike.
            return _backColor.GetHashCode() ^
                _foreColor.GetHashCode() ^
                _patternType.GetHashCode();
        }

		private ushort _backColor;
		private ushort _foreColor;
		private PatternType _patternType;
	}

}
