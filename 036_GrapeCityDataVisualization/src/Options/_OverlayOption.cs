/*
 * Base for overlay options: it holds the type string, a display layer, a list of rule options and
 * three animation settings that derived overlays such as the needle inherit. __type is protected
 * and type is virtual, so a subclass can fix its type before reading JSON. The constructor gives
 * the base null and reads the element once here. Object-valued setters compare references through
 * object casts, so a different instance replaces the stored one even if it holds equal data.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// The base class for different overlay options.
    /// </summary>
    public class _OverlayOption : _Option, IOverlayOption
    {
        /// <summary>
        /// Initializes a new instance of the _OverlayOption class.
        /// </summary>
        public _OverlayOption(JsonElement? option = null, bool? strictMode = null)
            : base(null, strictMode)
        {
            if (option != null)
            {
                _OptionJsonReader._readJsonObject<_OverlayOption>(this, option, strictMode);
            }
        }

        #region #type:string(null)
        /// <summary>
        /// Virtual so a subclass can replace the accessors; string != compares content.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public virtual string type
        {
            get
            {
                return this.__type;
            }
            set
            {
                if (this.__type == null || this.__type != value)
                {
                    this.__type = value;
                }
            }
        }

        protected string __type;
        #endregion

        #region #display:OverlayDisplay?(OverlayDisplay.Front)
        /// <summary>
        /// Nullable, so null means no display layer has been set on this instance.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(OverlayDisplay), OverlayDisplay.Front)]
        public OverlayDisplay? display
        {
            get
            {
                return this.displayField;
            }
            set
            {
                if (this.displayField != value)
                {
                    this.displayField = value;
                }
            }
        }

        private OverlayDisplay? displayField;
        #endregion

        #region #rules:Array<RuleOption>(null)
        [_JsonDeserializerConverter(typeof(_ArrayOptionConverter), false, "_RuleOption")]
        public System.Collections.Generic.List<IRuleOption> rules
        {
            get
            {
                return this.rulesField;
            }
            set
            {
                // Null is swapped for a fresh empty list. With the initializer below, rules is
                // never null, so callers can add to it without a check.
                if (value == null)
                {
                    this.rulesField = new System.Collections.Generic.List<IRuleOption>();
                    return;
                }
                // Reference comparison: reassigning the list already held does nothing. Any other
                // list, even with the same items, replaces it, and the caller's list becomes the
                // stored one, so later changes to it show here.
                if (this.rulesField == null || (object)this.rulesField != (object)value)
                {
                    this.rulesField = value;
                }
            }
        }

        private System.Collections.Generic.List<IRuleOption> rulesField = new System.Collections.Generic.List<IRuleOption>();
        #endregion

        #region #loadAnimation:Animation.AnimationOption(null)
        /// <summary>
        /// Load and update animations use different converters, _LoadingAnimationOptionConverter
        /// and _AnimationOptionConverter, though both are stored as IAnimationOption; null is
        /// accepted and kept.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_LoadingAnimationOptionConverter), true)]
        public IAnimationOption loadAnimation
        {
            get
            {
                return this.loadAnimationField;
            }
            set
            {
                if ((object)this.loadAnimationField != (object)value)
                {
                    this.loadAnimationField = value;
                }
            }
        }

        private IAnimationOption loadAnimationField;
        #endregion

        #region #updateAnimation:Animation.AnimationOption(null)
        [_JsonDeserializerConverter(typeof(_AnimationOptionConverter), true)]
        public IAnimationOption updateAnimation
        {
            get
            {
                return this.updateAnimationField;
            }
            set
            {
                if ((object)this.updateAnimationField != (object)value)
                {
                    this.updateAnimationField = value;
                }
            }
        }

        private IAnimationOption updateAnimationField;
        #endregion

        #region #hoverAnimation:Animation.HoverAnimationOption(null)
        [_JsonDeserializerConverter(typeof(_HoverAnimationOptionConverter), true)]
        [Validator(typeof(_HoverAnimationOptionValidator), true)]
        public IHoverAnimationOption hoverAnimation
        {
            get
            {
                return this.hoverAnimationField;
            }
            set
            {
                // Validation runs before the reference check, so its result, not the raw argument,
                // decides whether the field changes and is what gets stored.
                value = new _HoverAnimationOptionValidator(true).validate(value, "hoverAnimation", this);
                if ((object)this.hoverAnimationField != (object)value)
                {
                    this.hoverAnimationField = value;
                }
            }
        }

        private IHoverAnimationOption hoverAnimationField;
        #endregion
    }
}
