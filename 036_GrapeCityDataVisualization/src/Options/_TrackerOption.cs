/*
 * Holds a chart tracker's settings, which are a tracker type and an optional style, and fills them
 * from JSON through FromJson when the constructor receives an element. Defaults are assigned first
 * through the property setters, so any values parsed afterwards replace them.
 */
#nullable enable
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;


namespace GrapeCity.DataVisualization.Options
{
    #region ITrackerOption
    /// <summary>
    /// Represents the tracker option option.
    /// </summary>
    public class _TrackerOption : _Option, ITrackerOption
    {
        #region fields
        private TrackerType _type;
        private IStyleOption? _style;

        #endregion

        #region properties

        /// <summary>
        /// Tracker Type option
        /// </summary>
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(TrackerType), TrackerType.CrossY)]
        public TrackerType type
        {
            get { return this._type; }
            set
            {
                // type is not nullable, so it always holds a TrackerType; CrossY is both the
                // constructor default and the default argument given to its converter attribute.
                if (this._type != value)
                    this._type = value;
            }
        }

        /// <summary>
        /// Represents the tracker style option.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_OptionConverter), true, nameof(_StyleOption), false, false, ErrorCode.StyleRequired)]
        public IStyleOption? style
        {
            get { return this._style; }
            set
            {
                if (this._style != value)
                    this._style = value;
            }
        }
        #endregion

        public _TrackerOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            this.type = TrackerType.CrossY;
            // Style starts as null, even though the style converter attribute carries
            // ErrorCode.StyleRequired.
            this.style = null;

            if (option != null)
                this.FromJson(option.Value, strictMode);
        }
    }
    #endregion ITrackerOption
}
