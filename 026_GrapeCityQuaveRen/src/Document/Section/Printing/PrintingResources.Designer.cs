namespace GrapeCity.QuaveRen.Document.Section.Printing
{
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class PrintingResources
    {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PrintingResources()
        {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("GrapeCity.QuaveRen.Document.Section.Printing.PrintingResources", typeof(PrintingResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
        
        internal static string A2
        {
            get
            {
                return ResourceManager.GetString("A2", resourceCulture);
            }
        }
        
        internal static string A3
        {
            get
            {
                return ResourceManager.GetString("A3", resourceCulture);
            }
        }
        
        internal static string A3Extra
        {
            get
            {
                return ResourceManager.GetString("A3Extra", resourceCulture);
            }
        }
        
        internal static string A3ExtraTransverse
        {
            get
            {
                return ResourceManager.GetString("A3ExtraTransverse", resourceCulture);
            }
        }
        
        internal static string A3Rotated
        {
            get
            {
                return ResourceManager.GetString("A3Rotated", resourceCulture);
            }
        }
        
        internal static string A3Transverse
        {
            get
            {
                return ResourceManager.GetString("A3Transverse", resourceCulture);
            }
        }
        
        internal static string A4
        {
            get
            {
                return ResourceManager.GetString("A4", resourceCulture);
            }
        }
        
        internal static string A4Extra
        {
            get
            {
                return ResourceManager.GetString("A4Extra", resourceCulture);
            }
        }
        
        internal static string A4Plus
        {
            get
            {
                return ResourceManager.GetString("A4Plus", resourceCulture);
            }
        }
        
        internal static string A4Rotated
        {
            get
            {
                return ResourceManager.GetString("A4Rotated", resourceCulture);
            }
        }
        
        internal static string A4Small
        {
            get
            {
                return ResourceManager.GetString("A4Small", resourceCulture);
            }
        }
        
        internal static string A4Transverse
        {
            get
            {
                return ResourceManager.GetString("A4Transverse", resourceCulture);
            }
        }
        
        internal static string A5
        {
            get
            {
                return ResourceManager.GetString("A5", resourceCulture);
            }
        }
        
        internal static string A5Extra
        {
            get
            {
                return ResourceManager.GetString("A5Extra", resourceCulture);
            }
        }
        
        internal static string A5Rotated
        {
            get
            {
                return ResourceManager.GetString("A5Rotated", resourceCulture);
            }
        }
        
        internal static string A5Transverse
        {
            get
            {
                return ResourceManager.GetString("A5Transverse", resourceCulture);
            }
        }
        
        internal static string A6
        {
            get
            {
                return ResourceManager.GetString("A6", resourceCulture);
            }
        }
        
        internal static string A6Rotated
        {
            get
            {
                return ResourceManager.GetString("A6Rotated", resourceCulture);
            }
        }
        
        internal static string APlus
        {
            get
            {
                return ResourceManager.GetString("APlus", resourceCulture);
            }
        }

        internal static string B4
        {
            get
            {
                return ResourceManager.GetString("B4", resourceCulture);
            }
        }
        
        internal static string B4Envelope
        {
            get
            {
                return ResourceManager.GetString("B4Envelope", resourceCulture);
            }
        }
        
        internal static string B4JisRotated
        {
            get
            {
                return ResourceManager.GetString("B4JisRotated", resourceCulture);
            }
        }
        
        internal static string B5
        {
            get
            {
                return ResourceManager.GetString("B5", resourceCulture);
            }
        }
        
        internal static string B5Envelope
        {
            get
            {
                return ResourceManager.GetString("B5Envelope", resourceCulture);
            }
        }
        
        internal static string B5Extra
        {
            get
            {
                return ResourceManager.GetString("B5Extra", resourceCulture);
            }
        }
        
        internal static string B5JisRotated
        {
            get
            {
                return ResourceManager.GetString("B5JisRotated", resourceCulture);
            }
        }
        
        internal static string B5Transverse
        {
            get
            {
                return ResourceManager.GetString("B5Transverse", resourceCulture);
            }
        }
        internal static string B6Envelope {
            get {
                return ResourceManager.GetString("B6Envelope", resourceCulture);
            }
        }
        
        internal static string B6Jis
        {
            get
            {
                return ResourceManager.GetString("B6Jis", resourceCulture);
            }
        }
        
        internal static string B6JisRotated
        {
            get
            {
                return ResourceManager.GetString("B6JisRotated", resourceCulture);
            }
        }
        
        internal static string BPlus
        {
            get
            {
                return ResourceManager.GetString("BPlus", resourceCulture);
            }
        }
        
        internal static string C3Envelope
        {
            get
            {
                return ResourceManager.GetString("C3Envelope", resourceCulture);
            }
        }
        
        internal static string C4Envelope
        {
            get
            {
                return ResourceManager.GetString("C4Envelope", resourceCulture);
            }
        }
        
        internal static string C5Envelope
        {
            get
            {
                return ResourceManager.GetString("C5Envelope", resourceCulture);
            }
        }
        
        internal static string C65Envelope
        {
            get
            {
                return ResourceManager.GetString("C65Envelope", resourceCulture);
            }
        }
        
        internal static string C6Envelope
        {
            get
            {
                return ResourceManager.GetString("C6Envelope", resourceCulture);
            }
        }
        
        internal static string CSheet
        {
            get
            {
                return ResourceManager.GetString("CSheet", resourceCulture);
            }
        }
        
        internal static string Default
        {
            get
            {
                return ResourceManager.GetString("Default", resourceCulture);
            }
        }
        
        internal static string DLEnvelope
        {
            get
            {
                return ResourceManager.GetString("DLEnvelope", resourceCulture);
            }
        }
        
        internal static string DSheet
        {
            get
            {
                return ResourceManager.GetString("DSheet", resourceCulture);
            }
        }
        
        internal static string Envelope6
        {
            get
            {
                return ResourceManager.GetString("Envelope6", resourceCulture);
            }
        }
        
        internal static string Envelope65
        {
            get
            {
                return ResourceManager.GetString("Envelope65", resourceCulture);
            }
        }
        
        internal static string ESheet
        {
            get
            {
                return ResourceManager.GetString("ESheet", resourceCulture);
            }
        }
        
        internal static string Executive
        {
            get
            {
                return ResourceManager.GetString("Executive", resourceCulture);
            }
        }
        
        internal static string Folio
        {
            get
            {
                return ResourceManager.GetString("Folio", resourceCulture);
            }
        }
        
        internal static string GermanLegalFanfold
        {
            get
            {
                return ResourceManager.GetString("GermanLegalFanfold", resourceCulture);
            }
        }
        
        internal static string GermanStandardFanfold
        {
            get
            {
                return ResourceManager.GetString("GermanStandardFanfold", resourceCulture);
            }
        }
        
        internal static string InviteEnvelope
        {
            get
            {
                return ResourceManager.GetString("InviteEnvelope", resourceCulture);
            }
        }
        
        internal static string IsoB4
        {
            get
            {
                return ResourceManager.GetString("IsoB4", resourceCulture);
            }
        }
        
        internal static string ItalyEnvelope
        {
            get
            {
                return ResourceManager.GetString("ItalyEnvelope", resourceCulture);
            }
        }
        
        internal static string JapaneseDoublePostcard
        {
            get
            {
                return ResourceManager.GetString("JapaneseDoublePostcard", resourceCulture);
            }
        }
        
        internal static string JapaneseDoublePostcardRotated
        {
            get
            {
                return ResourceManager.GetString("JapaneseDoublePostcardRotated", resourceCulture);
            }
        }
        
        internal static string JapaneseEnvelopeChouNumber3
        {
            get
            {
                return ResourceManager.GetString("JapaneseEnvelopeChouNumber3", resourceCulture);
            }
        }
        
        internal static string JapaneseEnvelopeChouNumber3Rotated
        {
            get
            {
                return ResourceManager.GetString("JapaneseEnvelopeChouNumber3Rotated", resourceCulture);
            }
        }
        
        internal static string JapaneseEnvelopeChouNumber4
        {
            get
            {
                return ResourceManager.GetString("JapaneseEnvelopeChouNumber4", resourceCulture);
            }
        }
        
        internal static string JapaneseEnvelopeChouNumber4Rotated
        {
            get
            {
                return ResourceManager.GetString("JapaneseEnvelopeChouNumber4Rotated", resourceCulture);
            }
        }
        
        internal static string JapaneseEnvelopeKakuNumber2
        {
            get
            {
                return ResourceManager.GetString("JapaneseEnvelopeKakuNumber2", resourceCulture);
            }
        }
        
        internal static string JapaneseEnvelopeKakuNumber2Rotated
        {
            get
            {
                return ResourceManager.GetString("JapaneseEnvelopeKakuNumber2Rotated", resourceCulture);
            }
        }
        
        internal static string JapaneseEnvelopeKakuNumber3
        {
            get
            {
                return ResourceManager.GetString("JapaneseEnvelopeKakuNumber3", resourceCulture);
            }
        }
        
        internal static string JapaneseEnvelopeKakuNumber3Rotated
        {
            get
            {
                return ResourceManager.GetString("JapaneseEnvelopeKakuNumber3Rotated", resourceCulture);
            }
        }
        
        internal static string JapaneseEnvelopeYouNumber4
        {
            get
            {
                return ResourceManager.GetString("JapaneseEnvelopeYouNumber4", resourceCulture);
            }
        }
        
        internal static string JapaneseEnvelopeYouNumber4Rotated
        {
            get
            {
                return ResourceManager.GetString("JapaneseEnvelopeYouNumber4Rotated", resourceCulture);
            }
        }
        
        internal static string JapanesePostcard
        {
            get
            {
                return ResourceManager.GetString("JapanesePostcard", resourceCulture);
            }
        }
        
        internal static string JapanesePostcardRotated
        {
            get
            {
                return ResourceManager.GetString("JapanesePostcardRotated", resourceCulture);
            }
        }
        
        internal static string Ledger
        {
            get
            {
                return ResourceManager.GetString("Ledger", resourceCulture);
            }
        }
        
        internal static string Legal
        {
            get
            {
                return ResourceManager.GetString("Legal", resourceCulture);
            }
        }
        
        internal static string LegalExtra
        {
            get
            {
                return ResourceManager.GetString("LegalExtra", resourceCulture);
            }
        }
        
        internal static string Letter
        {
            get
            {
                return ResourceManager.GetString("Letter", resourceCulture);
            }
        }
        
        internal static string LetterExtra
        {
            get
            {
                return ResourceManager.GetString("LetterExtra", resourceCulture);
            }
        }
        
        internal static string LetterExtraTransverse
        {
            get
            {
                return ResourceManager.GetString("LetterExtraTransverse", resourceCulture);
            }
        }
        
        internal static string LetterPlus
        {
            get
            {
                return ResourceManager.GetString("LetterPlus", resourceCulture);
            }
        }
        
        internal static string LetterRotated
        {
            get
            {
                return ResourceManager.GetString("LetterRotated", resourceCulture);
            }
        }
        
        internal static string LetterSmall
        {
            get
            {
                return ResourceManager.GetString("LetterSmall", resourceCulture);
            }
        }
        
        internal static string LetterTransverse
        {
            get
            {
                return ResourceManager.GetString("LetterTransverse", resourceCulture);
            }
        }
        
        internal static string MonarchEnvelope
        {
            get
            {
                return ResourceManager.GetString("MonarchEnvelope", resourceCulture);
            }
        }
        
        internal static string Note
        {
            get
            {
                return ResourceManager.GetString("Note", resourceCulture);
            }
        }
        
        internal static string Number10Envelope
        {
            get
            {
                return ResourceManager.GetString("Number10Envelope", resourceCulture);
            }
        }
        
        internal static string Number11Envelope
        {
            get
            {
                return ResourceManager.GetString("Number11Envelope", resourceCulture);
            }
        }
        
        internal static string Number12Envelope
        {
            get
            {
                return ResourceManager.GetString("Number12Envelope", resourceCulture);
            }
        }
        
        internal static string Number14Envelope
        {
            get
            {
                return ResourceManager.GetString("Number14Envelope", resourceCulture);
            }
        }
        
        internal static string Number9Envelope
        {
            get
            {
                return ResourceManager.GetString("Number9Envelope", resourceCulture);
            }
        }
        
        internal static string PersonalEnvelope
        {
            get
            {
                return ResourceManager.GetString("PersonalEnvelope", resourceCulture);
            }
        }
        
        internal static string Prc16K
        {
            get
            {
                return ResourceManager.GetString("Prc16K", resourceCulture);
            }
        }
        
        internal static string Prc16KRotated
        {
            get
            {
                return ResourceManager.GetString("Prc16KRotated", resourceCulture);
            }
        }
        
        internal static string Prc32K
        {
            get
            {
                return ResourceManager.GetString("Prc32K", resourceCulture);
            }
        }
        
        internal static string Prc32KBig
        {
            get
            {
                return ResourceManager.GetString("Prc32KBig", resourceCulture);
            }
        }
        
        internal static string Prc32KBigRotated
        {
            get
            {
                return ResourceManager.GetString("Prc32KBigRotated", resourceCulture);
            }
        }
        
        internal static string Prc32KRotated
        {
            get
            {
                return ResourceManager.GetString("Prc32KRotated", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber1
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber1", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber10
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber10", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber10Rotated
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber10Rotated", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber1Rotated
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber1Rotated", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber2
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber2", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber2Rotated
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber2Rotated", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber3
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber3", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber3Rotated
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber3Rotated", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber4
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber4", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber4Rotated
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber4Rotated", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber5
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber5", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber5Rotated
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber5Rotated", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber6
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber6", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber6Rotated
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber6Rotated", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber7
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber7", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber7Rotated
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber7Rotated", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber8
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber8", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber8Rotated
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber8Rotated", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber9
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber9", resourceCulture);
            }
        }
        
        internal static string PrcEnvelopeNumber9Rotated
        {
            get
            {
                return ResourceManager.GetString("PrcEnvelopeNumber9Rotated", resourceCulture);
            }
        }
        
        internal static string Quarto
        {
            get
            {
                return ResourceManager.GetString("Quarto", resourceCulture);
            }
        }
        
        internal static string Standard10x11
        {
            get
            {
                return ResourceManager.GetString("Standard10x11", resourceCulture);
            }
        }
        
        internal static string Standard10x14
        {
            get
            {
                return ResourceManager.GetString("Standard10x14", resourceCulture);
            }
        }
        
        internal static string Standard11x17
        {
            get
            {
                return ResourceManager.GetString("Standard11x17", resourceCulture);
            }
        }
        
        internal static string Standard12x11
        {
            get
            {
                return ResourceManager.GetString("Standard12x11", resourceCulture);
            }
        }
        
        internal static string Standard15x11
        {
            get
            {
                return ResourceManager.GetString("Standard15x11", resourceCulture);
            }
        }
        
        internal static string Standard9x11
        {
            get
            {
                return ResourceManager.GetString("Standard9x11", resourceCulture);
            }
        }
        
        internal static string Statement
        {
            get
            {
                return ResourceManager.GetString("Statement", resourceCulture);
            }
        }
        
        internal static string Tabloid
        {
            get
            {
                return ResourceManager.GetString("Tabloid", resourceCulture);
            }
        }
        
        internal static string TabloidExtra
        {
            get
            {
                return ResourceManager.GetString("TabloidExtra", resourceCulture);
            }
        }
        
        internal static string USStandardFanfold
        {
            get
            {
                return ResourceManager.GetString("USStandardFanfold", resourceCulture);
            }
        }
    }
}
