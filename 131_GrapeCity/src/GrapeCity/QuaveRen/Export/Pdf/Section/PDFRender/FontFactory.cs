namespace GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using DataDynamics.QuaveRen;
	using DataDynamics.JaldaFen.Ttf;
	using GrapeCity.QuaveRen.Document.Drawing;
	using FontStyle = System.Drawing.FontStyle;

	/// <summary>
	/// <para>Serves as a service locator and metadata information provider for subsequent PDF rendering</para>
	/// </summary>
	abstract class FontFactory : IDisposable
	{
		public static TraceHelper Tr = TraceHelper.PdfFonts;

		protected readonly IDictionary<string, IList<string>> _fontLinks = new Dictionary<string, IList<string>>();
		protected readonly IList<string> _fallBackFamilies = new List<string>();
		
		protected FontFactory()
		{
			FallbackFonts = new List<string>();
		}

		/// <summary>
		/// Gets the font data adapter for the regular style of a font family
		/// </summary>
		/// <param name="faceName"> Font family name</param>
		/// <param name="eudc">A value that indicates whether a eudc font is necessary or not.</param>
		/// <returns>Font Data Adapter</returns>
		public FontDataAdapter GetFontData(string faceName, bool eudc)
		{
			return this.GetFontDataImpl( LocateFont(faceName, FontStyle.Regular, eudc ) );
		}

		/// <summary>
		/// Gets the font data adapter for a font family and style
		/// </summary>
		/// <param name="faceName">Font family name</param>
		/// <param name="style">Font Style</param>
		/// <param name="eudc">A value that indicates whether a eudc font is necessary or not.</param>
		/// <returns>Font Data Adapter</returns>
		public FontDataAdapter GetFontData(string faceName, FontStyle style, bool eudc)
		{
			return this.GetFontDataImpl( LocateFont( faceName, style, eudc ) );
		}


		public FontDataAdapter GetFontData(FontDesc descriptor, bool eudc)
		{
			if (eudc)
			{
				// For EUDC, the EUDC variant is tried first, then the plain descriptor. The result
				// is null only if both give null.
				return GetFontDataImpl(new FontDesc(descriptor.FaceName, descriptor.Style, true)) ??
				       GetFontDataImpl(new FontDesc(descriptor.FaceName, descriptor.Style, false));
			}
			else
			{
				return GetFontDataImpl(new FontDesc(descriptor.FaceName, descriptor.Style, false));
			}
		}

		/// <summary>
		/// Locates a font by its face name and style.
		/// </summary>
		/// <param name="faceName">face name</param>
		/// <param name="style">font style</param>
		/// <param name="eudc">A value that indicates whether a eudc font is necessary or not.</param>
		/// <returns>The font descriptor; empty if the font is unknown.</returns>
		public abstract FontDesc LocateFont(string faceName, FontStyle style, bool eudc = false );

		public string FallbackLinkFont
		{
			internal get;
			set;
		}

		public IList<string> FallbackFonts
		{
			get;
			private set;
		}

		/// <summary>
		/// Resolves a font name to a list of links for this family, used for embedding fonts in the PDF. Method resolves to the following order:
		///  <list type="bullet">
		///  <item><description>
		///  <para>If a font family specific key has been defined in the config, its used as fallback links for the desired font family</para>
		///  </description></item>
		///  <item><description>
		///  <para>If a FallbackLinkFont is defined, its links are added as well</para>
		///  </description></item>
		///  <item><description>
		///  <para>Finally, any user defined fallback fonts will be added as links, followed by the collection of GDI-resolved fallback fonts</para>
		///  </description></item>
		///  </list>
		/// </summary>
		public virtual IList<string> GetFontLinks( string fontName, FontStyle style )
		{
			// When the font does not resolve, an empty read-only list is returned.
			var result = new List<string>();

			Tr.Info( "GetFontLinks for '{0}'", fontName );
			var desc = LocateFont( fontName, style, false );
			if ( desc.IsEmpty )
			{
				Tr.Warning( "GetFontLinks: Unknown/unregistered font, exiting" );
				return result.AsReadOnly();
			}

			// The lowercased resolved face name is the key used for _fontLinks lookups.
			fontName = desc.FaceName.ToLowerInvariant();
			
			// add the actual font
			result.Add( desc.FaceName );

			IList<string> links;
			// Links configured for this exact family come first, right after the font itself.
			if ( _fontLinks.TryGetValue( fontName, out links ) )
			{
				if ( Tr.TraceInfo )
					Tr.Info( "GetFontLinks: explicitly specified links for '{1}': {{{0}}}", 
						string.Join( ", ",  new List<string>(links).ToArray( ) ), 
						fontName );

				AddLinks( result, links, style );
			}

			Tr.Verbose( "Probing _fallbackLinkKey: '{0}'", FallbackLinkFont );
			// The fallback key's links are added after the family links. Duplicates are dropped in
			// AddLinks.
			if ( !string.IsNullOrEmpty( FallbackLinkFont ) && 
				_fontLinks.TryGetValue( FallbackLinkFont.ToLowerInvariant(), out links ) )
			{
				if ( Tr.TraceInfo )
					Tr.Info( "GetFontLinks: adding links per fallback key '{0}': {{{1}}}",
						FallbackLinkFont,
						string.Join( ", ", new List<string>( links ).ToArray( ) ) );

				AddLinks( result, links, style );
			}

			// This block only traces. The links below are added whether tracing is on or not.
			if ( Tr.TraceInfo )
			{
				if ( FallbackFonts.Count > 0 && Tr.TraceInfo )
					Tr.Info( "GetFontLinks: adding custom fallback fonts: {{{0}}}",
						string.Join( ", ", new List<string>( FallbackFonts ).ToArray( ) ) );

				if ( _fallBackFamilies.Count > 0 && Tr.TraceInfo )
					Tr.Info( "GetFontLinks: adding system fallback fonts: {{{0}}}",
						string.Join( ", ", new List<string>( _fallBackFamilies ).ToArray( ) ) );
			}

			/*
			 * First handle user defined font fallback links..
			 */

			AddLinks( result, FallbackFonts, style );

			/*
			 * Now for GDI- determined fonts..
			 */

			AddLinks( result, _fallBackFamilies, style );
		
			Tr.Info( "/GetFontLinks for '{0}'", fontName );
			return result.AsReadOnly();
		}

		/// <summary>
		/// Tries to resolver a font family, and IFF it's determined, adds it to the collection of link font names
		/// </summary>
		private void AddLinks( ICollection<string> linkFontNames, IEnumerable<string> fallBackFamilies, FontStyle style )
		{
			// Families that don't resolve are skipped. A face already in the list is not added
			// again, so its first position is kept.
			foreach ( var family in fallBackFamilies )
			{
				var fallBackFontDesc = LocateFont( family, style );
				if ( !fallBackFontDesc.IsEmpty && !linkFontNames.Contains( fallBackFontDesc.FaceName ) )
					linkFontNames.Add( fallBackFontDesc.FaceName );
			}
		}

		public virtual bool CheckBoldSupport(FontDesc font)
		{
			// Reading the font's name table needs glyph extraction support, so without it this
			// throws.
			if (!CanExtractGlyphs)
				throw new InvalidOperationException();
			using (var reader = this.GetFontData(font, false).CreateReader())
			{
				// The font counts as bold if any subfamily string, on any platform or language,
				// contains "bold", ignoring case.
				var stylePieces = TtfDataImpl.GetFontInfo(reader, TtfDataImpl.FontStringId.SubfamilyName);
				return stylePieces.Any(piece => piece.Value.IndexOf("bold", StringComparison.InvariantCultureIgnoreCase) >= 0);
			}
		}

		public abstract bool CanExtractGlyphs { get; }

		public abstract void Dispose( );

		protected abstract FontDataAdapter GetFontDataImpl( FontDesc font );

	}
}
