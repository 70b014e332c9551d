/*
 * Holds a data transform setting, a list of field names and a nullable transform type, and fills
 * it from JSON through FromJson when the constructor receives an element. The names property is
 * virtual and its backing field is protected, so derived classes can change how names are read or
 * stored.
 */
#nullable enable
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;


namespace GrapeCity.DataVisualization.Options
{
    #region ITransformOption
    /// <summary>
    /// Represents the transform option.
    /// </summary>
    public class _TransformOption : _Option, ITransformOption
    {
        #region fields

        protected List<string>? ___names;
        private TransformType? _type;

        #endregion

        #region properties

        /// <summary>
        /// Field names option.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_StringArrayConverter), true)]
        [Validator(typeof(_StringArrayValidator), true, true)]
        public virtual List<string>? names
        {
            get { return this.___names; }
            set
            {
                // The list returned by _StringArrayValidator is what gets stored, and the != test
                // below compares list references, so a different list with the same entries still
                // replaces the field.
                value = new _StringArrayValidator(true).validate(value, nameof(names), this);

                if (this.___names != value)
                    this.___names = value;
            }
        }

        /// <summary>
        /// Transform Type option.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(TransformType))]
        public TransformType? type
        {
            get { return this._type; }
            set
            {
                if (this._type != value)
                    this._type = value;
            }
        }
        #endregion

        public _TransformOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
        {
            // The names field is cleared directly, so no validator runs for this default, while
            // type is reset through its setter.
            this.___names = null;
            this.type = null;

            if (option != null)
                this.FromJson(option.Value, strictMode);
        }
    }
    #endregion ITransformOption
}
