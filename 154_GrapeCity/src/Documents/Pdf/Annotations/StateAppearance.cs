/*
 * Exposes one state of a button's appearance, made up of a caption string and an image. The PDF
 * keys for the caption and the image are chosen when the object is built, so one class serves
 * every state, and all reads and writes go to the owning ButtonAppearance.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Annotations
{
    public class StateAppearance : NotifyObject
    {
        private readonly ButtonAppearance _buttonAppearance;
        private readonly PdfName _captionName;
        private readonly PdfName _imageName;

        internal StateAppearance(ButtonAppearance buttonAppearance, PdfName captionName, PdfName imageName)
        {
            _buttonAppearance = buttonAppearance;
            _captionName = captionName;
            _imageName = imageName;
        }

        public string Caption
        {
            // Returns null when the caption key is absent.
            get => _buttonAppearance.GetString(_captionName, null);
            set
            {
                if (Caption == value)
                    return;
                _buttonAppearance.SetStringNotEmpty(_captionName, value);
                OnPropertyChanged(nameof(Caption));
            }
        }

        public IXObject Image
        {
            get => ButtonAppearance.GetXObject(_buttonAppearance, _imageName);
            set
            {
                // The change event fires only when SetXObject reports that it changed the stored
                // entry.
                if (ButtonAppearance.SetXObject(_buttonAppearance, _imageName, value))
                {
                    OnPropertyChanged(nameof(Image));
                }
            }
        }

    }
}
