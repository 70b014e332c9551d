/*
 * Holds one glyph collection; SmartPanelBehaviorService paints its adorners' glyphs and routes hit
 * tests and mouse input to them.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class SmartPanelAdorner
	{
		private readonly SmartPanelBehaviorService _behaviorService;
		private readonly GlyphCollection _glyphs;

		public SmartPanelAdorner(SmartPanelBehaviorService behaviorService)
		{
			_behaviorService = behaviorService;
			_glyphs = new GlyphCollection();
		}

		public GlyphCollection Glyphs
		{
			get { return _glyphs; }
		}
	}
}
