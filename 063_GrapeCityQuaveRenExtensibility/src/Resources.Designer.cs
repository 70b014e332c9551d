namespace GrapeCity.QuaveRen.Extensibility
{
	using System.CodeDom.Compiler;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Globalization;
	using System.Resources;

	/// <summary>
	/// A strongly-typed resource class for looking up localized strings.
	/// </summary>
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal Resources()
		{
		}

		/// <summary>
		/// Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (ReferenceEquals(resourceMan, null))
				{
					// The table (.resx) is not in the sources: a name reads as its key (e.g. the virtual printer's paper "Letter").
					var manager = new GrapeCity.QuaveRen.Rdl.AssemblyResources.KeyResourceManager("GrapeCity.QuaveRen.Extensibility.Resources", typeof(Resources).Assembly);
					resourceMan = manager;
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// Overrides the current thread's UI culture for all resource lookups using this class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get => resourceCulture;
			set => resourceCulture = value;
		}

		internal static string A2 => ResourceManager.GetString("A2", resourceCulture);

		internal static string A3 => ResourceManager.GetString("A3", resourceCulture);

		internal static string A3Extra => ResourceManager.GetString("A3Extra", resourceCulture);

		internal static string A3ExtraTransverse => ResourceManager.GetString("A3ExtraTransverse", resourceCulture);

		internal static string A3Rotated => ResourceManager.GetString("A3Rotated", resourceCulture);

		internal static string A3Transverse => ResourceManager.GetString("A3Transverse", resourceCulture);

		internal static string A4 => ResourceManager.GetString("A4", resourceCulture);

		internal static string A4Extra => ResourceManager.GetString("A4Extra", resourceCulture);

		internal static string A4Plus => ResourceManager.GetString("A4Plus", resourceCulture);

		internal static string A4Small => ResourceManager.GetString("A4Small", resourceCulture);

		internal static string A4Transverse => ResourceManager.GetString("A4Transverse", resourceCulture);

		internal static string A5 => ResourceManager.GetString("A5", resourceCulture);

		internal static string A5Extra => ResourceManager.GetString("A5Extra", resourceCulture);

		internal static string A5Rotated => ResourceManager.GetString("A5Rotated", resourceCulture);

		internal static string A5Transverse => ResourceManager.GetString("A5Transverse", resourceCulture);

		internal static string A6 => ResourceManager.GetString("A6", resourceCulture);

		internal static string A6Rotated => ResourceManager.GetString("A6Rotated", resourceCulture);

		internal static string APlus => ResourceManager.GetString("APlus", resourceCulture);

		internal static string B4 => ResourceManager.GetString("B4", resourceCulture);

		internal static string B4Envelope => ResourceManager.GetString("B4Envelope", resourceCulture);

		internal static string B4JisRotated => ResourceManager.GetString("B4JisRotated", resourceCulture);

		internal static string B5 => ResourceManager.GetString("B5", resourceCulture);

		internal static string B5Envelope => ResourceManager.GetString("B5Envelope", resourceCulture);

		internal static string B5Extra => ResourceManager.GetString("B5Extra", resourceCulture);

		internal static string B5JisRotated => ResourceManager.GetString("B5JisRotated", resourceCulture);

		internal static string B5Transverse => ResourceManager.GetString("B5Transverse", resourceCulture);

		internal static string B6Envelope => ResourceManager.GetString("B6Envelope", resourceCulture);

		internal static string B6Jis => ResourceManager.GetString("B6Jis", resourceCulture);

		internal static string B6JisRotated => ResourceManager.GetString("B6JisRotated", resourceCulture);

		internal static string BPlus => ResourceManager.GetString("BPlus", resourceCulture);

		internal static string C3Envelope => ResourceManager.GetString("C3Envelope", resourceCulture);

		internal static string C4Envelope => ResourceManager.GetString("C4Envelope", resourceCulture);

		internal static string C5Envelope => ResourceManager.GetString("C5Envelope", resourceCulture);

		internal static string C65Envelope => ResourceManager.GetString("C65Envelope", resourceCulture);

		internal static string C6Envelope => ResourceManager.GetString("C6Envelope", resourceCulture);

		internal static string CSheet => ResourceManager.GetString("CSheet", resourceCulture);

		internal static string DLEnvelope => ResourceManager.GetString("DLEnvelope", resourceCulture);

		internal static string DSheet => ResourceManager.GetString("DSheet", resourceCulture);

		internal static string Envelope6 => ResourceManager.GetString("Envelope6", resourceCulture);

		internal static string Envelope65 => ResourceManager.GetString("Envelope65", resourceCulture);

		internal static string ESheet => ResourceManager.GetString("ESheet", resourceCulture);

		internal static string Executive => ResourceManager.GetString("Executive", resourceCulture);

		internal static string Folio => ResourceManager.GetString("Folio", resourceCulture);

		internal static string GermanLegalFanfold => ResourceManager.GetString("GermanLegalFanfold", resourceCulture);

		internal static string GermanStandardFanfold => ResourceManager.GetString("GermanStandardFanfold", resourceCulture);

		internal static string InviteEnvelope => ResourceManager.GetString("InviteEnvelope", resourceCulture);

		internal static string IsoB4 => ResourceManager.GetString("IsoB4", resourceCulture);

		internal static string ItalyEnvelope => ResourceManager.GetString("ItalyEnvelope", resourceCulture);

		internal static string JapanesePostcard => ResourceManager.GetString("JapanesePostcard", resourceCulture);

		internal static string JapanesePostcardRotated => ResourceManager.GetString("JapanesePostcardRotated", resourceCulture);

		internal static string Ledger => ResourceManager.GetString("Ledger", resourceCulture);

		internal static string Legal => ResourceManager.GetString("Legal", resourceCulture);

		internal static string LegalExtra => ResourceManager.GetString("LegalExtra", resourceCulture);

		internal static string Letter => ResourceManager.GetString("Letter", resourceCulture);

		internal static string LetterExtra => ResourceManager.GetString("LetterExtra", resourceCulture);

		internal static string LetterExtraTransverse => ResourceManager.GetString("LetterExtraTransverse", resourceCulture);

		internal static string LetterPlus => ResourceManager.GetString("LetterPlus", resourceCulture);

		internal static string LetterSmall => ResourceManager.GetString("LetterSmall", resourceCulture);

		internal static string LetterTransverse => ResourceManager.GetString("LetterTransverse", resourceCulture);

		internal static string MonarchEnvelope => ResourceManager.GetString("MonarchEnvelope", resourceCulture);

		internal static string Note => ResourceManager.GetString("Note", resourceCulture);

		internal static string Number10Envelope => ResourceManager.GetString("Number10Envelope", resourceCulture);

		internal static string Number11Envelope => ResourceManager.GetString("Number11Envelope", resourceCulture);

		internal static string Number12Envelope => ResourceManager.GetString("Number12Envelope", resourceCulture);

		internal static string Number14Envelope => ResourceManager.GetString("Number14Envelope", resourceCulture);

		internal static string Number9Envelope => ResourceManager.GetString("Number9Envelope", resourceCulture);

		internal static string PersonalEnvelope => ResourceManager.GetString("PersonalEnvelope", resourceCulture);

		internal static string Quarto => ResourceManager.GetString("Quarto", resourceCulture);

		internal static string Standard10x11 => ResourceManager.GetString("Standard10x11", resourceCulture);

		internal static string Standard10x14 => ResourceManager.GetString("Standard10x14", resourceCulture);

		internal static string Standard11x17 => ResourceManager.GetString("Standard11x17", resourceCulture);

		internal static string Standard12x11 => ResourceManager.GetString("Standard12x11", resourceCulture);

		internal static string Standard15x11 => ResourceManager.GetString("Standard15x11", resourceCulture);

		internal static string Standard9x11 => ResourceManager.GetString("Standard9x11", resourceCulture);

		internal static string Statement => ResourceManager.GetString("Statement", resourceCulture);

		internal static string Tabloid => ResourceManager.GetString("Tabloid", resourceCulture);

		internal static string TabloidExtra => ResourceManager.GetString("TabloidExtra", resourceCulture);

		internal static string USStandardFanfold => ResourceManager.GetString("USStandardFanfold", resourceCulture);
	}
}
