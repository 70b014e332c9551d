namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// The style translator a device uses when none is set: the styles are drawn as they are
	/// (written from its caller, ProjectedDeviceBase.StyleTranslator).
	/// </summary>
	internal sealed class DefaultStyleTranslator : StyleTranslator
	{
		public static readonly DefaultStyleTranslator Instance = new DefaultStyleTranslator();

		private DefaultStyleTranslator()
		{
		}

		public Backdrop2 Translate(Backdrop2 bk, bool preserveColor) => bk;

		public StrokeStyle Translate(StrokeStyle li, bool preserveColor) => li;

		public TextStyle2 Translate(TextStyle2 ts, bool preserveColor) => ts;

		public void ResetMap()
		{
		}
	}
}
