/*
 * Turns a path annotation option into a _PathsAnnotation. The constructor copies width, height and
 * angle from the option, parses the option's path strings into IPath objects and a join point,
 * then copies the paths, join, fill type, line cap and line join onto the annotation. A string
 * that matches one of three preset names is replaced by that preset's expression and can supply a
 * default join; any other string is parsed as an expression itself. _customizeAnnotation later
 * pushes the stored angle, width and height onto the annotation.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _CartesianCoordinatePointPathAnnotationOverlayItemView :
        _XyCoordinateValueCartesianAnnotationOverlayItemView, IRectangleOverlayItemModel, IOverlayItemModel
    {
        /// <summary>
        /// Join point for the paths; it stays null unless the option's join string parses or a
        /// preset path supplies its default point.
        /// </summary>
        private IPoint _join_r_1;

        /// <summary>
        /// Paths built from the option, in the order of the option's path list; this same list
        /// instance is handed to the annotation.
        /// </summary>
        private readonly List<IPath> _paths_r_2;

        private double _width_r_3;

        private double _height_r_4;

        /// <summary>
        /// Preset path names mapped to their expression and default join point; lookups use the
        /// default case-sensitive string comparison, so only exact names match.
        /// </summary>
        private readonly Dictionary<string, _ExpressionPath> _expressionPaths;

        public _CartesianCoordinatePointPathAnnotationOverlayItemView(

            ICartesianAnnotationOverlayView overlayView,

            ICartesianOverlayGroupView overlayGroupView) : base(overlayView, overlayGroupView)
        {
            this._paths_r_2 = new List<IPath>();
            // The option must be an IPathAnnotationOption; otherwise the cast yields null and
            // reading width throws.
            var option = (_ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as IPathAnnotationOption);
            this._expressionPaths = new Dictionary<string, _ExpressionPath>
            {
                ["ANNOTATION_CENTER"] = new _ExpressionPath("ANNOTATION_CENTER", "10% - 5, 10% - 5", new _Point(0.5, 0.5)),
                ["ANNOTATION_TOP_CENTER"] = new _ExpressionPath("ANNOTATION_TOP_CENTER", "10%, 0", new _Point(0.5, 0.5)),
                ["ANNOTATION_BOTTOM_CENTER"] = new _ExpressionPath("ANNOTATION_BOTTOM_CENTER", "10% - 2, 10% - 2", new _Point(0.5, 1))
            };
            this.width = option.width;
            this.height = option.height;
            this.angle = option.angle;
            // Paths and join must be built before they are applied: the annotation receives the
            // current _join value, so reversing these calls would leave its join null.
            this._buildPathFromOption_r_10();
            this._applyOptionToAnnotation_r_6();
        }

        public double height
        {
            get => this._height_r_4;
            // Assigns only when the value differs; nothing else happens on a change, and the value
            // reaches the annotation only through _customizeAnnotation.
            set
            {
                if (this._height_r_4 != value)
                {
                    this._height_r_4 = value;
                }
            }
        }

        public double width
        {
            get => this._width_r_3;
            set
            {
                if (this._width_r_3 != value)
                {
                    this._width_r_3 = value;
                }
            }
        }

        private double? _angle_r_5;

        public double? angle
        {
            get => this._angle_r_5;
            set
            {
                var changed = this._angle_r_5 != value;
                if (changed)
                {
                    this._angle_r_5 = value;
                }
            }
        }

        /// <summary>
        /// Returns the internal list itself, so a caller that modifies it changes this view's
        /// paths.
        /// </summary>
        public List<IPath> _path()
        {
            return _paths_r_2;
        }

        public IPoint _join()
        {
            return _join_r_1;
        }

        public _PathsAnnotation _pathsAnnotation() => _annotation as _PathsAnnotation;

        /// <summary>
        /// Position and placement come straight from the overlay option; the path-specific settings
        /// are set by _applyOptionToAnnotation_r_6 and _customizeAnnotation.
        /// </summary>
        protected override IAnnotation _createAnnotation()
        {
            var annotation = new _PathsAnnotation()
            {
                position = _ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption().position,
                placement = _ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption().placement,
            };
            return annotation;
        }

        private void _applyOptionToAnnotation_r_6()
        {
            var option = (_ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as IPathAnnotationOption);
            var annotation = _pathsAnnotation();
            annotation.join = this._join();
            // Assigns the list by reference, so the annotation and this view share one path list.
            annotation.paths = this._path();
            annotation.fillType = option.fillType;
            annotation.lineCap = option.lineCap;
            annotation.lineJoin = option.lineJoin;
        }

        /// <summary>
        /// One preset: its name, the path expression it expands to, and the join point used when
        /// the option gives none. The name is stored but has no getter.
        /// </summary>
        class _ExpressionPath
        {
            private string _value_r_7;

            private string _expression_r_8;

            private IPoint _point_r_9;

            public _ExpressionPath(string value, string expression, IPoint point)
            {
                this._value = value;
                this._expression = expression;
                this._point = point;
            }

            public string _value
            {
                set => this._value_r_7 = value;
            }

            public string _expression
            {
                get => this._expression_r_8;
                set => this._expression_r_8 = value;
            }

            public IPoint _point
            {
                get => this._point_r_9;
                set => this._point_r_9 = value;
            }
        }

        /// <summary>
        /// Example: path ["ANNOTATION_TOP_CENTER", "ANNOTATION_BOTTOM_CENTER"] with no join yields
        /// two paths, from "10%, 0" and "10% - 2, 10% - 2", and join (0.5, 0.5) taken from the
        /// first preset.
        /// </summary>
        private void _buildPathFromOption_r_10()
        {
            var option = (_ownerView._getAnnotationOverlayDefinition()._getAnnotationOverlayOption() as IPathAnnotationOption);
            var sourcePaths = option.path;
            // A null path list leaves no paths and, since join parsing sits inside this branch, a
            // null join too.
            if (sourcePaths != null)
            {
                var exPathDict = this._expressionPaths;
                var join = option.join;
                if (!string.IsNullOrEmpty(join))
                {
                    var joinCoordinateValue = AnnotationLib._parseCoordinateValue(join);
                    // A join string that does not parse is ignored, which lets a preset's default
                    // join apply.
                    if (joinCoordinateValue != null)
                    {
                        this._join_r_1 = new _Point(joinCoordinateValue.x, joinCoordinateValue.y);
                    }
                }
                foreach (var text in sourcePaths)
                {
                    if (exPathDict.ContainsKey(text))
                    {
                        var exPath = exPathDict[text];
                        var expressionPath = _PathBuilder._defaultPathBuilder._buildPathFromExpression(exPath._expression);
                        ArrayExtension.push(this._paths_r_2, expressionPath);
                        // An explicit join, or the first preset seen, wins; later presets do not
                        // overwrite it. A clone of the preset's point is stored, not the point
                        // itself.
                        if (this._join_r_1 == null)
                        {
                            this._join_r_1 = exPath._point.clone();
                        }
                    }
                    else
                    {
                        // Each entry, repeats included, adds one path, so a duplicated string
                        // produces two identical paths.
                        var path = _PathBuilder._defaultPathBuilder._buildPathFromExpression(text);
                        ArrayExtension.push(this._paths_r_2, path);
                    }
                }
            }
        }

        /// <summary>
        /// The annotation must be a _PathsAnnotation, or the cast yields null and the assignments
        /// throw; a null angle passes through as a null rotate.
        /// </summary>
        protected override void _customizeAnnotation(IAnnotation annotation)
        {
            (annotation as _PathsAnnotation).rotate = angle;
            (annotation as _PathsAnnotation).width = width;
            (annotation as _PathsAnnotation).height = height;
        }
    }
}
