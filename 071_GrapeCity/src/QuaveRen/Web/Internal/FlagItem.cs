/*
 * Holds one enum value and its caption for the checked list, and tests whether the value is a
 * single bit contained in another value.
 */
namespace GrapeCity.QuaveRen.Web.Internal
{
	internal class FlagItem
	{
		public FlagItem(int v, string c)
		{
			this.Value = v;
			this.Caption = c;
		}

		public override string ToString() => this.Caption;

		/// <summary>
		/// True for 0 and powers of two: 4 &amp; 3 is 0, but 6 &amp; 5 is 4.
		/// </summary>
		public bool IsFlag => (this.Value & (this.Value - 1)) == 0;

		public bool IsMemberFlag(FlagItem composite) => this.IsFlag && ((this.Value & composite.Value) == this.Value);


		public int Value { get; private set; }

		public string Caption { get; private set; }
	}
}
