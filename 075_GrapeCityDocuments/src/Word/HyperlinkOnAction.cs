using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represetnts on-action behavior of the hyperlink.
    /// </summary>
    public class HyperlinkOnAction : FormattingBag
    {
        string baseKey;

        private string cachedText;

        /// <summary>
        /// The action string becomes the key prefix for every property, so two actions on one
        /// source keep separate values.
        /// </summary>
        internal HyperlinkOnAction(IFormattingSource2 FormappingBag, string key, string action) : base(FormappingBag, key)
        {
            this.baseKey = action;
        }

        /// <summary>
        /// Gets or sets the target URL of the action event. 
        /// This element shall specify the target URL (e.g. file, web page, email) of the action event triggered by this out of line hyperlink.
        /// </summary>
        public Uri Address
        {
            get => GetPropertyFormatting<Uri>(null, nameof(Address));
            set {
                SetPropertyFormatting(value, nameof(Address));
                // The cached text depends on the address and is dropped when it changes.
                CachedText = null;
            }
        }

        /// <summary>
        /// Gets or sets the name of the macro to be executed when this action is triggered. 
        /// </summary>
        public string Action
        {
            get => GetPropertyFormatting<string>(null, nameof(Action));
            set => SetPropertyFormatting(value, nameof(Action));
        }

        /// <summary>
        /// Gets or sets a value indicating whether to highlight the associated hyperlink.
        /// This element shall specify whether or not to highlight the associated field (hyperlink that triggers the action event), 
        /// after it has been clicked.
        ///  
        /// If this attribute is omitted, then the consuming application shall indicate that the field has been clicked by highlighting the field in the manner 
        /// defined by the consuming application. 
        /// </summary>
        public bool HighlightClick
        {
            get => GetPropertyFormatting<bool>(false, nameof(HighlightClick));
            set => SetPropertyFormatting(value, nameof(HighlightClick));
        }

        /// <summary>
        /// Gets or sets a value indicating whether this hyperlink has been viewed.
        /// This element shall specify whether or not the target URL of the screen action has been visited (viewed), with the exception of the NoStyle field value 
        /// and the StyleRef field value for a character style. 
        /// 
        /// If the styles in this document was stored using the flat OPC package, then it shall be ignored.
        /// </summary>
        public bool Viewed
        {
            // Unlike Hyperlink.Viewed, this defaults to true when no value is set.
            get => GetPropertyFormatting<bool>(true, nameof(Viewed));
            set => SetPropertyFormatting(value, nameof(Viewed));
        }

        /// <summary>
        /// Gets or sets the frame to show destination content. 
        /// This may be either an HTML frame reference, or one of the following reserved HTML frame names: _blank, _self, _top or _parent.
        /// </summary>
        public string Target
        {
            get => GetPropertyFormatting<string>(null, nameof(Target));
            set => SetPropertyFormatting(value, nameof(Target));
        }

        /// <summary>
        /// Gets or sets the text to display to indicate that the destination URL is invalid. 
        /// </summary>
        public string InvalidUrl
        {
            get => GetPropertyFormatting<string>(null, nameof(InvalidUrl));
            set => SetPropertyFormatting(value, nameof(InvalidUrl));
        }

        /// <summary>
        /// Gets or sets the text displayed when the mouse pointer is over the shape. 
        /// This element shall specify the text that is to be displayed when the mouse pointer is positioned over the action sensitive information.
        /// </summary>
        public string ScreenTip
        {
            get => GetPropertyFormatting<string>(null, nameof(ScreenTip));
            set => SetPropertyFormatting(value, nameof(ScreenTip));
        }

        protected internal override string BaseKey => baseKey;

        internal string CachedText
        {
            get => cachedText;
            set => cachedText = value;
        }

        /// <summary>
        /// Gets or  sets whether to stop ALL previous sounds before starting a new sound.
        /// </summary>
        internal bool StopSound
        {
            get => GetPropertyFormatting<bool>(false, nameof(StopSound));
            set => SetPropertyFormatting(value, nameof(StopSound));
        }

        /// <summary>
        /// Gets or sets If specified, this element shall specify the relationship identifier of the sound or media file to play when this action occurs. 
        /// If this attribute is not specified, then no sound is played when this action is triggered.
        /// </summary>
        internal AdjustValueCollection Sound
        {
            // The storage key is "Sound", not the property name, so HasOwn checks by property name
            // do not cover it.
            get => GetPropertyFormatting<AdjustValueCollection>(null, "Sound");
            set => SetPropertyFormatting(value, "Sound");
        }

        internal AdjustValueCollection ExtensionList
        {
            get => GetPropertyFormatting<AdjustValueCollection>(null, "HyperlinkOnExtensionList");
            set => SetPropertyFormatting(value, "HyperlinkOnExtensionList");
        }

        #region properties

        internal bool HasOwnAction => HasDirectPropertyFormatting("HasDirectAction");

        internal bool HasOwnAddress => HasDirectPropertyFormatting("HasDirectAddress");

        internal bool HasOwnViewed => HasDirectPropertyFormatting("HasDirectViewed");

        internal bool HasOwnStopSound => HasDirectPropertyFormatting("HasDirectStopSound");

        internal bool HasOwnHighlightClick => HasDirectPropertyFormatting("HasDirectHighlightClick");

        internal bool HasOwnTarget => HasDirectPropertyFormatting("HasDirectTarget");

        internal bool HasOwnInvalidUrl => HasDirectPropertyFormatting("HasDirectInvalidUrl");

        internal bool HasOwnScreenTip => HasDirectPropertyFormatting("HasDirectScreenTip");
        #endregion
    }
}
