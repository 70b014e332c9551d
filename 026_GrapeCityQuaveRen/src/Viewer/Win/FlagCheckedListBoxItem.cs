/*
 * List item pairing an integer flag value with its caption.
 */
namespace GrapeCity.QuaveRen.Viewer.Win
{
	internal class FlagCheckedListBoxItem
	{
		public FlagCheckedListBoxItem(int v, string c)
		{
			Value = v;
			Caption = c;
		}

		public override string ToString()
		{
			return Caption;
		}
		/// <summary>
		/// True when at most one bit is set: 4 gives true, 6 gives false, and 0 gives true.
		/// </summary>
		public bool IsFlag => (Value & (Value - 1)) == 0;
		public bool IsMemberFlag(FlagCheckedListBoxItem composite)
		{
			return IsFlag && (Value & composite.Value) == Value;
		}
		public int Value { get; private set; }
		public string Caption { get; private set; }
	}
}
