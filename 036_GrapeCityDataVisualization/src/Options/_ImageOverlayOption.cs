/*
 * An image annotation overlay with optional width, height and rotation angle, plus an image source
 * string. The constructor fixes the inherited type field to "image". The overridden type setter
 * discards any assigned value, so deserialization cannot change the type. Width, height and source
 * pass through validators, and their results are what get stored; angle is stored without a check.
 * All nullable fields start as null before any JSON element is deserialized onto them.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _ImageOverlayOption : _AnnotationOverlayOption, IImageOverlayOption
    {
        private double? __width;
        private double? __height;
        private double? __angle;
        private string __source;
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public override string type
        {
            // The setter is empty, so assigning type, including from JSON, leaves __type as the
            // constructor set it.
            set
            {
            }
            get { return __type; }
        }
        [_JsonDeserializerConverter(typeof(_NumberOrNullOrAutoNumberConverter), true)]
		[Validator(typeof(_NumberOrNullValidator), false, 0d, null, true)]
        public double? height
        {
            set
            {
                // Width and height share identical validator settings. The comparison uses lifted
                // double? equality, so a change from null to 5 counts as a change and null to null
                // does not.
                value = new _NumberOrNullValidator(false, 0, null, false, true, true, true).validate(value, "height", this);
                if (__height != value) {
                    __height = value;
                }
            }
            get { return __height; }
        }
        [_JsonDeserializerConverter(typeof(_NumberOrNullOrAutoNumberConverter), true)]
		[Validator(typeof(_NumberOrNullValidator), false, 0d, null, true)]
        public double? width
        {
            set
            {
                value = new _NumberOrNullValidator(false, 0, null, false, true, true, true).validate(value, "width", this);
                if (__width != value) {
                    __width = value;
                }
            }
            get { return __width; }
        }
        [_JsonDeserializerConverter(typeof(_NumberConverter), true)]
        public double? angle
        {
            set
            {
                if (__angle != value) {
                    __angle = value;
                }
            }
            get { return __angle; }
        }
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
		[Validator(typeof(_StringValidator), false, true, false)]
        public string source
        {
            set
            {
                value = new _StringValidator(false, true, false).validate(value, "source", this);
                if (__source != value) {
                    __source = value;
                }
            }
            get { return __source; }
        }
        public _ImageOverlayOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            // Written straight to the field because the type setter ignores writes.
            __type = "image";
            __height = null;
            __width = null;
            __angle = null;
            __source = null;
            if(option != null) {
                _OptionDeserializer.deserialize(this, option, strictMode);
            }
        }
    }
}
