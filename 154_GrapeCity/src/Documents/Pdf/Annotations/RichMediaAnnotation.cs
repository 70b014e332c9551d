/*
 * Stores one audio or video asset in a PDF rich-media annotation dictionary, together with its
 * activation, deactivation and presentation settings. setContent builds the RichMediaContent entry
 * (an asset map plus a configurations array) and the RichMediaSettings → Activation →
 * Configuration chain in one pass. GetContent and ContentType walk that same chain back, so they
 * only find content stored in that shape. The condition and presentation accessors share
 * GetSettingsEntry and Presentation, which create missing dictionaries only when a setter asks
 * them to. ClearAppearance draws a placeholder box whose style depends on the configuration
 * subtype.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Annotations
{
    internal class RichMediaAnnotation : AnnotationBase
    {

        internal RichMediaAnnotation(IPdfDict d)
            : base(d)
        {

        }

        /// <summary>
        /// Assigning both conditions here creates the RichMediaSettings dictionary with its
        /// Activation and Deactivation entries as soon as the annotation is built. The internal
        /// constructor wraps an existing dictionary and sets no defaults.
        /// </summary>
        public RichMediaAnnotation()
            : base(PdfName.Std.RichMedia)
        {
            ActivationCondition = RichMediaAnnotationActivation.UserAction;
            DeactivationCondition = RichMediaAnnotationDeactivation.UserAction;
        }

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mc)
        {
            return new RichMediaAnnotation(null);
        }

        internal override void ClearAppearance()
        {
            // An existing normal appearance is reused with its content cleared; a new form sized
            // to the annotation rectangle is created only when none exists.
            var f = GetNormalAppearance();
            if (f == null)
            {
                f = CreateFormXObjectForRect();
                SetNormalAppearance(f);
            }
            else
                f.SetContent(null, false);

            // ContentType is null until setContent has run, so an annotation without content gets
            // the same box as audio.
            var isVideo = ContentType?.Name == PdfName.Std.Video;
            if (isVideo)
                GcGraphicsExt.DrawIconBox(f.Graphics, f.Bounds, Color.Transparent, 0, Color.Black);
            else
                GcGraphicsExt.DrawIconBox(f.Graphics, f.Bounds, Color.Black, 2, Color.White);
        }

        // source={0}&autoPlay=true&volume=1.00
        private const string AudioFlashVars = "source={0}&autoPlay=true&volume=1.00";

        // source={0}&skin=SkinOverAllNoFullNoCaption.swf&skinAutoHide=true&skinBackgroundColor=0x5F5F5F&skinBackgroundAlpha=0.75&volume=1.00
        private const string VideoFlashVars = "source={0}&skin=SkinOverAllNoFullNoCaption.swf&skinAutoHide=true&skinBackgroundColor=0x5F5F5F&skinBackgroundAlpha=0.75&volume=1.00";

        /// <summary>
        /// Returns the dictionary stored under activation inside RichMediaSettings. With create
        /// false, nothing is added to the document and null means the entry is missing. With create
        /// true, RichMediaSettings and the entry are added as needed, so the result is never null.
        /// </summary>
        private IPdfDict GetSettingsEntry(PdfName activation, bool create)
        {
            if (!m_PdfObject.TryGet(PdfName.Std.RichMediaSettings, out IPdfDict settings, true))
            {
                if (!create)
                    return null;
                settings = new PdfDict();
                m_PdfObject.Set(PdfName.Std.RichMediaSettings, settings);
            }

            if (settings.TryGet(activation, out IPdfDict ap, true))
                return ap;
            if (!create)
                return null;
            ap = new PdfDict();
            settings.Set(activation, ap);
            return ap;
        }

        /// <summary>
        /// Looks up the Presentation dictionary under Settings/Activation in the same lazy way.
        /// With create false, a missing level at any depth yields null.
        /// </summary>
        private IPdfDict Presentation(bool create)
        {
            var ap = GetSettingsEntry(PdfName.Std.Activation, create);
            if (ap == null)
                return null;
            if (ap.TryGet(PdfName.Std.Presentation, out IPdfDict pn, true))
                return pn;
            if (!create)
                return null;
            pn = new PdfDict();
            ap.Set(PdfName.Std.Presentation, pn);
            return pn;
        }

        private IPdfDict getDeactivation()
        {
            if (!m_PdfObject.TryGet(PdfName.Std.RichMediaSettings, out IPdfDict settings, true))
                return null;
            return settings.Get<IPdfDict>(PdfName.Std.Deactivation, true);
        }

        /// <summary>
        /// Replaces any earlier content: an existing RichMediaContent dictionary is cleared, and
        /// Instances and Subtype are overwritten, so only the last asset set is kept. A null
        /// content throws before the document is touched.
        /// </summary>
        private void setContent(FileSpecification content, IPdfName subtype, string flashVars)
        {
            if (content == null)
                throw new ArgumentNullException(nameof(content));

            if (!m_PdfObject.TryGet(PdfName.Std.RichMediaContent, out IPdfDict rmcontent, true))
            {
                rmcontent = new PdfDictObject();
                m_PdfObject.Set(PdfName.Std.RichMediaContent, rmcontent);
            }
            else
                rmcontent.Clear();

            // The resolved file name is both the asset-map key and the source value in FlashVars;
            // "content" stands in when it is null or empty, so the two always agree.
            var p = content.ResolveFileName();
            if (string.IsNullOrEmpty(p))
                p = "content";

            if (!m_PdfObject.TryGet(PdfName.Std.RichMediaSettings, out IPdfDict settings, true))
            {
                settings = new PdfDict();
                m_PdfObject.Set(PdfName.Std.RichMediaSettings, settings);
            }

            if (!settings.TryGet(PdfName.Std.Activation, out IPdfDict activation, true))
            {
                activation = new PdfDict();
                settings.Set(PdfName.Std.Activation, activation);
            }

            if (!activation.TryGet(PdfName.Std.Configuration, out IPdfDict configuration, true))
            {
                configuration = new PdfDictObject();
                activation.Set(PdfName.Std.Configuration, configuration);
            }

            // The {0} placeholder takes the asset name. For example, audio named clip.mp4 becomes
            // "source=clip.mp4&autoPlay=true&volume=1.00", which GetContent later parses back.
            flashVars = string.Format(flashVars, p);
            var instance = new PdfDictObject();
            instance.Set(PdfName.Std.FlashVars, new PdfString(flashVars));
            instance.Set(PdfName.Std.Binding, PdfName.Std.Background);

            var asset = new PdfDictObject();
            asset.Set(PdfName.Std.Asset, content);
            asset.Set(PdfName.Std.Params, instance);

            var instances = new PdfArray();
            instances.Add(asset);

            configuration.Set(PdfName.Std.Subtype, subtype);
            configuration.Set(PdfName.Std.Instances, instances);

            // The asset map registers content under the name p, the key GetContent compares
            // against the parsed source value.
            var assetsTable = new AssetMap();
            assetsTable.k.Add(new PdfString(p), content);
            rmcontent.Set(PdfName.Std.Assets, assetsTable);

            var config = new PdfArray();
            config.Add(configuration);
            rmcontent.Set(PdfName.Std.Configurations, config);

            // refresh appearence stream.
            InvalidateAppearance();
        }

        /// <summary>
        /// Returns the Configuration subtype (Video or Sound as written by setContent). It returns
        /// null if RichMediaContent is missing, even though nothing is read from that entry.
        /// </summary>
        private IPdfName ContentType
        {
            get
            {
                if (!m_PdfObject.TryGet(PdfName.Std.RichMediaContent, out IPdfDict rmcontent, true))
                    return null;
                if (!m_PdfObject.TryGet(PdfName.Std.RichMediaSettings, out IPdfDict settings, true))
                    return null;
                if (!settings.TryGet(PdfName.Std.Activation, out IPdfDict activation, true))
                    return null;

                if (!activation.TryGet(PdfName.Std.Configuration, out IPdfDict configuration, true))
                    return null;
                return configuration.Get<IPdfName>(PdfName.Std.Subtype, true);
            }
        }

        public void SetVideo(FileSpecification content)
        {
            setContent(content, PdfName.Std.Video, VideoFlashVars);
        }

        public void SetAudio(FileSpecification content)
        {
            setContent(content, PdfName.Std.Sound, AudioFlashVars);
        }

        /// <summary>
        /// Only the Video and Sound values store anything; any other value leaves the annotation
        /// unchanged.
        /// </summary>
        public void SetContent(FileSpecification content, RichMediaAnnotationContentType contentType)
        {
            switch (contentType)
            {
                case RichMediaAnnotationContentType.Video:
                    SetVideo(content);
                    break;
                case RichMediaAnnotationContentType.Sound:
                    SetAudio(content);
                    break;
            }
        }

        /// <summary>
        /// Reverses setContent: reads the subtype into contentType, then takes the source value
        /// from the single instance's FlashVars and finds the matching asset. contentType may
        /// already be set when the method goes on to return null, for example when Instances holds
        /// more than one entry.
        /// </summary>
        public FileSpecification GetContent(out RichMediaAnnotationContentType? contentType)
        {
            contentType = null;

            if (!m_PdfObject.TryGet(PdfName.Std.RichMediaContent, out IPdfDict rmcontent, true))
                return null;
            if (!m_PdfObject.TryGet(PdfName.Std.RichMediaSettings, out IPdfDict settings, true))
                return null;
            if (!settings.TryGet(PdfName.Std.Activation, out IPdfDict activation, true))
                return null;

            if (!activation.TryGet(PdfName.Std.Configuration, out IPdfDict configuration, true))
                return null;

            if (configuration.TryGet(PdfName.Std.Subtype, out PdfName subtype, true))
            {
                if (subtype == PdfName.Std.Video)
                    contentType = RichMediaAnnotationContentType.Video;
                else if (subtype == PdfName.Std.Sound)
                    contentType = RichMediaAnnotationContentType.Sound;
            }

            if (!configuration.TryGet(PdfName.Std.Instances, out IPdfArray instances, true))
                return null;
            if (instances.Count() != 1)
                return null;

            if (!instances.TryGet(0, out IPdfDict instance, true))
                return null;

            if (!instance.TryGet(PdfName.Std.Params, out IPdfDict par, true))
                return null;

            if (!par.TryGet(PdfName.Std.FlashVars, out IPdfString flashVars, true))
                return null;
            var fv = flashVars.AsString();
            var parts = fv.Split('&');
            if (parts.Length == 0) return null;

            string p = null;
            // Pairs are split on '&' and then on '='. For "source=clip.mp4&autoPlay=true", the
            // first pair gives ["source", "clip.mp4"], so p is "clip.mp4". A value that itself
            // contains '=' splits into more than two parts and is not matched. The name comparison
            // ignores case.
            foreach (var s in parts)
            {
                var nameValue = s.Split('=');
                if (nameValue.Length == 2 && string.Compare(nameValue[0], "source", true) == 0)
                {
                    p = nameValue[1];
                    break;
                }
            }

            if (string.IsNullOrEmpty(p))
                return null;

            // resolve asset
            var assets = AssetMap.FromNamedEntry(Doc, rmcontent, PdfName.Std.Assets);
            if (assets == null)
                return null;
            // Each asset key is compared, ignoring case, with both the raw source value and its
            // UnescapePercentHex form. The first key that matches either one wins.
            var key = DocumentUtilities.UnescapePercentHex(p);
            foreach (KeyValuePair<PdfString, FileSpecification> entry in assets.k)
            {
                if (string.Compare(entry.Key.AsString(), p, true) == 0)
                    return entry.Value;
                if (string.Compare(entry.Key.AsString(), key, true) == 0)
                    return entry.Value;
            }

            return null;
        }

        public IPdfName ActivationCondition
        {
            get
            {
                var ap = GetSettingsEntry(PdfName.Std.Activation, false);
                if (ap == null)
                    return null;
                return ap.Get<IPdfName>(PdfName.Std.Condition, true);
            }

            // The setter always creates the Settings/Activation path, even when value is null.
            set
            {
                var ap = GetSettingsEntry(PdfName.Std.Activation, true);
                ap.Set(PdfName.Std.Condition, value);
            }
        }
        public IPdfName DeactivationCondition
        {
            get
            {
                var ap = GetSettingsEntry(PdfName.Std.Deactivation, false);
                if (ap == null)
                    return null;
                return ap.Get<IPdfName>(PdfName.Std.Condition, true);
            }
            set
            {
                var ap = GetSettingsEntry(PdfName.Std.Deactivation, true);
                ap.Set(PdfName.Std.Condition, value);
            }
        }

        public IPdfName PresentationStyle
        {
            get
            {
                var pn = Presentation(false);
                if (pn == null)
                    return null;
                return pn.Get<IPdfName>(PdfName.Std.Style, true);
            }
            set
            {
                var pn = Presentation(true);
                pn.Set(PdfName.Std.Style, value);
            }
        }

        public bool ShowNavigationPane
        {
            get
            {
                var pn = Presentation(false);
                if (pn == null)
                    return false;
                return pn.GetBool(PdfName.Std.NavigationPane, false);
            }
            set
            {
                // Returning early on an unchanged value keeps a getter-equal assignment, such as
                // false when no Presentation exists, from adding empty Settings and Presentation
                // dictionaries.
                if (value == ShowNavigationPane)
                    return;

                var pn = Presentation(true);
                pn.SetBool(PdfName.Std.NavigationPane, value, false);
            }
        }
        public bool ShowToolbar
        {
            get
            {
                var pn = Presentation(false);
                if (pn == null)
                    return false;
                return pn.GetBool(PdfName.Std.Toolbar, false);
            }
            set
            {
                // As with ShowNavigationPane, an unchanged value returns before Presentation(true)
                // can create dictionaries.
                if (value == ShowToolbar)
                    return;

                var pn = Presentation(true);
                pn.SetBool(PdfName.Std.Toolbar, value, false);
            }
        }
    }
}
