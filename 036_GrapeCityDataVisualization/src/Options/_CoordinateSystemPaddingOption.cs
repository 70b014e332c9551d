/*
 * Holds four padding sides, each an IValueOption, that start as the value
 * _ValueOptionExtension._pixelValueOption builds from cy.d(0). Each side's setter runs the
 * incoming value through a new _ValueOptionWithPixelPercentageValidator, passing the side's name
 * and this. If the result is null, the setter puts back a newly built default; otherwise it stores
 * the result. The constructor fills all four defaults before handing a supplied JSON element to
 * b.a. The attributes on each property name the converter and validator types tied to that side.
 */
using System;
using System.Text.Json;
namespace GrapeCity.DataVisualization.Options
{
    public class _CoordinateSystemPaddingOption : _Option, global::GrapeCity.DataVisualization.Options.IPaddingOption, global::GrapeCity.DataVisualization.Options.IOption
    {
        /// <summary>
        /// Backing field for left. It is never null after construction, because both the
        /// constructor and the setter's null branch put a built option here and no other code in
        /// this class writes it.
        /// </summary>
        private global::GrapeCity.DataVisualization.Options.IValueOption _left;
        [global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter(typeof(global::GrapeCity.DataVisualization.Options._ValueOptionWithPixelPercentageConverter), false, 0, 1, true, false)]
        [global::GrapeCity.DataVisualization.Chart.Validator(typeof(global::GrapeCity.DataVisualization.Chart._ValueOptionWithPixelPercentageValidator), false, 0, 1)]
        public global::GrapeCity.DataVisualization.Options.IValueOption left
        {
            get
            {
                return _left;
            }
            set
            {
                // The validator's return value replaces the caller's value, so what gets stored is
                // whatever validate returns, not necessarily the object passed in.
                value = new global::GrapeCity.DataVisualization.Chart._ValueOptionWithPixelPercentageValidator(cy.a(0) != 0, new Nullable<double>(cy.d(0)), new Nullable<double>(cy.a(1)), cy.a(0) != 0, cy.a(0) != 0).validate(value, "left", this);
                // A null result does not clear the side: it is replaced by a newly built default,
                // so reading left never yields null. The != comparison below is by reference,
                // since both operands are interface-typed.
                if (value == null)
                {
                    _left = global::GrapeCity.DataVisualization.Chart._ValueOptionExtension._pixelValueOption(cy.d(0));
                }
                else if (_left != value) _left = value;
            }
        }
        /// <summary>
        /// Works the same way as left, with "top" passed to the validator.
        /// </summary>
        private global::GrapeCity.DataVisualization.Options.IValueOption _top;
        [global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter(typeof(global::GrapeCity.DataVisualization.Options._ValueOptionWithPixelPercentageConverter), false, 0, 1, true, false)]
        [global::GrapeCity.DataVisualization.Chart.Validator(typeof(global::GrapeCity.DataVisualization.Chart._ValueOptionWithPixelPercentageValidator), false, 0, 1)]
        public global::GrapeCity.DataVisualization.Options.IValueOption top
        {
            get
            {
                return _top;
            }
            set
            {
                value = new global::GrapeCity.DataVisualization.Chart._ValueOptionWithPixelPercentageValidator(cy.a(0) != 0, new Nullable<double>(cy.d(0)), new Nullable<double>(cy.a(1)), cy.a(0) != 0, cy.a(0) != 0).validate(value, "top", this);
                // Each null result builds a fresh option object rather than sharing one instance
                // among the sides, so changing one side's object never affects another side.
                if (value == null)
                {
                    _top = global::GrapeCity.DataVisualization.Chart._ValueOptionExtension._pixelValueOption(cy.d(0));
                }
                else if (_top != value) _top = value;
            }
        }
        /// <summary>
        /// Works the same way as left, with "right" passed to the validator.
        /// </summary>
        private global::GrapeCity.DataVisualization.Options.IValueOption _right;
        [global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter(typeof(global::GrapeCity.DataVisualization.Options._ValueOptionWithPixelPercentageConverter), false, 0, 1, true, false)]
        [global::GrapeCity.DataVisualization.Chart.Validator(typeof(global::GrapeCity.DataVisualization.Chart._ValueOptionWithPixelPercentageValidator), false, 0, 1)]
        public global::GrapeCity.DataVisualization.Options.IValueOption right
        {
            get
            {
                return _right;
            }
            set
            {
                value = new global::GrapeCity.DataVisualization.Chart._ValueOptionWithPixelPercentageValidator(cy.a(0) != 0, new Nullable<double>(cy.d(0)), new Nullable<double>(cy.a(1)), cy.a(0) != 0, cy.a(0) != 0).validate(value, "right", this);
                if (value == null)
                {
                    _right = global::GrapeCity.DataVisualization.Chart._ValueOptionExtension._pixelValueOption(cy.d(0));
                }
                else if (_right != value) _right = value;
            }
        }
        /// <summary>
        /// Works the same way as left, with "bottom" passed to the validator.
        /// </summary>
        private global::GrapeCity.DataVisualization.Options.IValueOption _bottom;
        [global::GrapeCity.DataVisualization.Chart._JsonDeserializerConverter(typeof(global::GrapeCity.DataVisualization.Options._ValueOptionWithPixelPercentageConverter), false, 0, 1, true, false)]
        [global::GrapeCity.DataVisualization.Chart.Validator(typeof(global::GrapeCity.DataVisualization.Chart._ValueOptionWithPixelPercentageValidator), false, 0, 1)]
        public global::GrapeCity.DataVisualization.Options.IValueOption bottom
        {
            get
            {
                return _bottom;
            }
            set
            {
                value = new global::GrapeCity.DataVisualization.Chart._ValueOptionWithPixelPercentageValidator(cy.a(0) != 0, new Nullable<double>(cy.d(0)), new Nullable<double>(cy.a(1)), cy.a(0) != 0, cy.a(0) != 0).validate(value, "bottom", this);
                if (value == null)
                {
                    _bottom = global::GrapeCity.DataVisualization.Chart._ValueOptionExtension._pixelValueOption(cy.d(0));
                }
                else if (_bottom != value) _bottom = value;
            }
        }
        /// <summary>
        /// The base constructor receives no element. The option element goes only to b.a, after the
        /// four sides hold defaults.
        /// </summary>
        public _CoordinateSystemPaddingOption(Nullable<JsonElement> option = null, Nullable<bool> strictMode = null) : base(default(Nullable<JsonElement>), strictMode)
        {
            // The fields are written directly, skipping the setters, so these defaults are not
            // passed through the validator.
            _left = global::GrapeCity.DataVisualization.Chart._ValueOptionExtension._pixelValueOption(cy.d(0));
            _top = global::GrapeCity.DataVisualization.Chart._ValueOptionExtension._pixelValueOption(cy.d(0));
            _right = global::GrapeCity.DataVisualization.Chart._ValueOptionExtension._pixelValueOption(cy.d(0));
            _bottom = global::GrapeCity.DataVisualization.Chart._ValueOptionExtension._pixelValueOption(cy.d(0));
            // Runs last so that anything b.a assigns is not overwritten by the defaults above.
            // With no element, the defaults stand.
            if (option.HasValue) b.a<_CoordinateSystemPaddingOption>(this, option, strictMode);
        }
    }
}
