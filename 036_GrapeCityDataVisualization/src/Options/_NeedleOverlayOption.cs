/*
 * Describes a needle overlay: a line given by start and end strings, with an end offset and a
 * width, plus what _AnnotationOverlayOption supplies. The constructor writes "needle" into the
 * inherited protected __type field before reading the JSON. The type override returns that field
 * and ignores writes, so the type stays "needle" whatever is assigned.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Represents the options of needle.
    /// </summary>
    public class _NeedleOverlayOption : _AnnotationOverlayOption, INeedleOverlayOption
    {
        /// <summary>
        /// Initializes a new instance of the _NeedleOverlayOption class.
        /// </summary>
        public _NeedleOverlayOption(JsonElement? option = null, bool? strictMode = null)
            : base(null, strictMode)
        {
            // Set before reading, so the type is present even when option is null and the JSON
            // step is skipped.
            __type = "needle";
            if (option != null)
            {
                _OptionJsonReader._readJsonObject<_NeedleOverlayOption>(this, option, strictMode);
            }
        }

        #region #type:string("needle")
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public override string type
        {
            get
            {
                return base.__type;
            }
            // The setter discards its value, so assigning type through this property has no effect
            // on __type.
            set
            {
            }
        }
        #endregion

        #region #endOffset:number?(10)
        /// <summary>
        /// endOffset starts at 10 and width at 0, the same numbers the converter attributes carry;
        /// both are non-nullable, so they always hold a number, and neither setter checks its
        /// range.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_NumberConverter), true, 10d)]
        public double endOffset
        {
            get
            {
                return this.endOffsetField;
            }
            set
            {
                if (this.endOffsetField != value)
                {
                    this.endOffsetField = value;
                }
            }
        }

        private double endOffsetField =10;
        #endregion

        #region #width:number(0)
        [_JsonDeserializerConverter(typeof(_NumberConverter), true, 0)]
        public double width
        {
            get
            {
                return this.widthField;
            }
            set
            {
                if (this.widthField != value)
                {
                    this.widthField = value;
                }
            }
        }

        private double widthField =0;
        #endregion

        #region #start:string(null)
        /// <summary>
        /// start and end are strings left null until set; their content is not parsed or checked
        /// here.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string start
        {
            get
            {
                return this.startField;
            }
            set
            {
                if (this.startField != value)
                {
                    this.startField = value;
                }
            }
        }

        private string startField;
        #endregion

        #region #end:string(null)
        [_JsonDeserializerConverter(typeof(_StringConverter), true)]
        public string end
        {
            get
            {
                return this.endField;
            }
            set
            {
                if (this.endField != value)
                {
                    this.endField = value;
                }
            }
        }

        private string endField;
        #endregion
    }
}
