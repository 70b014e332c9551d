/*
 * Pairs a smart panel behavior service with a glyph collection created once in the constructor.
 * The Glyphs property returns that same instance every time, so changes made through it persist.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class SmartPanelAdorner
	{
		private readonly SmartPanelBehaviorService _behaviorService;
		private readonly GlyphCollection _glyphs;

		/// <summary>
		/// Instantiates an instance of the class.
		/// </summary>
		public SmartPanelAdorner(SmartPanelBehaviorService behaviorService)
		{
			this._behaviorService = behaviorService;
			this._glyphs = new GlyphCollection();
		}

		public GlyphCollection Glyphs
		{
			get
			{
				return this._glyphs;
			}
		}
	}
}
