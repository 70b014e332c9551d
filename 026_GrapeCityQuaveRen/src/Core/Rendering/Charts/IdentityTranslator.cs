/*
 * Provides a StyleTranslator that changes nothing: each Translate overload returns its argument
 * unchanged and ignores preserveColor, and ResetMap does no work.
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class IdentityTranslator : StyleTranslator
	{
        private IdentityTranslator()
        { 
        }

        public Backdrop2 Translate(Backdrop2 bk, bool preserveColor)
        {
            return bk;
        }

        public StrokeStyle Translate(StrokeStyle li, bool preserveColor)
        {
            return li;
        }

        public TextStyle2 Translate(TextStyle2 ts, bool preserveColor)
        {
            return ts;
        }

        public void ResetMap()
        {
        }

		/// <summary>
		/// The private constructor makes this the only instance.
		/// </summary>
		public static readonly StyleTranslator Instance = new IdentityTranslator();
	}
}
