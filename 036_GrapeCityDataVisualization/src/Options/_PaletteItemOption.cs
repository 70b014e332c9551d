/*
 * Describes one palette entry: a data value, the color used for it and a type that starts as
 * Index. The color is never null: both the initializer and a null assignment build a CSS color
 * from "white" through _ColorOptionFactory. As in the sibling options, the base receives null and
 * the element is read here with this class as the type argument.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// The palette color configuration item.
    /// </summary>
    public class _PaletteItemOption : _Option, IPaletteItemOption
    {
        /// <summary>
        /// Initializes a new instance of the _PaletteItemOption class.
        /// </summary>
        public _PaletteItemOption(JsonElement? option = null, bool? strictMode = null)
            : base(null, strictMode)
        {
            if (option != null)
            {
                _OptionJsonReader._readJsonObject<_PaletteItemOption>(this, option, strictMode);
            }
        }

        #region #data:@DataValueType?(null)
        /// <summary>
        /// data takes any DataValueType without validation and starts at that type's default.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_DataValueTypeConverter), false)]
        public DataValueType data
        {
            get
            {
                return this.dataField;
            }
            set
            {
                if (this.dataField != value)
                {
                    this.dataField = value;
                }
            }
        }

        private DataValueType dataField = default;
        #endregion

        #region #color:ColorOption.ColorOption("white")
        [_JsonDeserializerConverter(typeof(_ColorOptionConverter), true)]
        public IColorOption color
        {
            get
            {
                return this.colorField;
            }
            set
            {
                // The null check sits inside the reference check. Because the field is never null,
                // a null argument always differs from it and always reaches the fallback.
                if ((object)this.colorField != (object)value)
                {
                    if (value == null)
                    {
                        // Builds a new white color object on each null assignment rather than
                        // reusing an existing instance.
                        this.colorField = _ColorOptionFactory._buildCssColorOptionFromCss("white");
                        return;
                    }
                    this.colorField = value;
                }
            }
        }

        private IColorOption colorField = _ColorOptionFactory._buildCssColorOptionFromCss("white");
        #endregion

        #region #type:PaletteItemType(PaletteItemType.Index)
        /// <summary>
        /// type starts at Index through the field initializer, the same value the attribute
        /// carries; any PaletteItemType is stored without a check.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(PaletteItemType), PaletteItemType.Index)]
        public PaletteItemType type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                if (this.typeField != value)
                {
                    this.typeField = value;
                }
            }
        }

        private PaletteItemType typeField =PaletteItemType.Index;
        #endregion
    }
}
