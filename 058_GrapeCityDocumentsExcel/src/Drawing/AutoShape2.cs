/*
 * AutoShape2 is a template-based shape whose geometry comes from AutoShapeType and whose state is
 * moved to and from an AnchoredShape model. The geometry constructors run Init, which checks the
 * size, sets the type, fixes arc anchors and applies default fill, line and text styling that
 * depend on whether the geometry is a bracket. Apply reads a model in a fixed order: base data,
 * formula, definition extras, then OnLoadComplete. Create and CreateModelExtras go the other way,
 * writing onto the stored ShapeDefinition or a clone of it. CreateOnSheet copies the shape by
 * building a model from it, applying that to a new shape and rebinding any formula to the target
 * sheet.
 */
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// A AutoShape is a template-based shape.
    /// <para> By <see cref="ShapeBase.AutoShapeType"/>, you can set or get a shape's auto shape type.</para> 
    /// </summary>
    internal class AutoShape2 : ShapeBase
    {
        #region Fields
        /// <summary>
        /// Holds the ShapeDefinition last read in ApplyModelExtras; CreateModelExtras writes onto
        /// it directly when geomSave is true and onto a clone otherwise.
        /// </summary>
        private ShapeDefinition extension;
        #endregion

        #region Properties
        /// <summary>
        /// Returns or sets the Microsoft Excel autoshape type for the AutoShape object.
        /// <para>
        /// The default <see cref="AutoShapeType"/> is <see cref="AutoShapeType.Rectangle"/>. 
        /// </para>
        /// </summary>
        public override AutoShapeType AutoShapeType
        {
            get
            {
                return ShapeGeometry;
            }
            set
            {
                // Assigning the current type keeps the existing adjustment values; only a real
                // change calls ReloadAdjustments for the new geometry.
                if (ShapeGeometry != value)
                {
                    ShapeGeometry = value;
                    ReloadAdjustments();
                }          
            }
        }

        public override ShapeType Type => ShapeType.AutoShape;

        public override bool IsFlippedHorizontal => FlipHorizontal;

        public override bool IsFlippedVertical => FlipVertical;

        #endregion
        public AutoShape2(DrawingContext parent)
            : base(parent)
        {
        }

        public AutoShape2(DrawingContext parent, string shapeName, AutoShapeType autoShapeType, double width, double height, double left, double top)
            : base(parent, shapeName, width, height, left, top)
        {
            Init(autoShapeType);
        }

        public AutoShape2(DrawingContext parent, ChartObject range, string name, AutoShapeType autoShapeType, double width, double height, double left, double top, bool isWorkbookDrawing)
            : base(parent, range, name, width, height, left, top, isWorkbookDrawing)
        {
            Init(autoShapeType);
        }

        private void Init(AutoShapeType autoShapeType)
        {
            // A negative width or height is rejected before any type or style is set.
            if (WidthValue < 0 || HeightValue < 0)
            {
                throw new InvalidOperationException(ResourceStrings.ExceptionShapeSize2);
            }
            // Goes through the property setter, so adjustments are reloaded whenever the type
            // differs from the current ShapeGeometry.
            AutoShapeType = autoShapeType;
            // For arc geometries the anchors are rebuilt with doubled height and width at the same
            // top and left, e.g. a 50 by 30 point shape is anchored as 100 by 60 points; the
            // argument order is top, left, height, width.
            if (IsArcGeometry())
            {
                SetAnchorsFromRect(TopPoints, LeftPoints, HeightPoints * 2, WidthPoints * 2);
            }
            // Must run after the type is set, because the fill, line and text defaults branch on
            // HasBracketGeometry.
            CustomInit();
            PlacementMode = Placement.MoveAndSize;
        }

        private void CustomInit()
        {
            InitFill();
            InitLine();
            InitText();
        }

        public override void Apply(AnchoredShape shapeEx, WorkbookContext3 context)
        {
            base.Apply(shapeEx, context);

            // The formula is applied before the extras, and OnLoadComplete runs only after every
            // part of the model has been read.
            ApplyModelFormula(shapeEx);

            ApplyModelExtras(shapeEx.Definition, context);

            OnLoadComplete();
        }

        public override AnchoredShape Create(WorkbookContext3 context, bool geomSave = true)
        {
            AnchoredShape returnValue = base.Create(context, geomSave);
            // The base result's Definition is replaced by the model built from this shape's
            // extras.
            returnValue.Definition = CreateModelExtras(context, geomSave) as ShapeDefinition;
            return returnValue;
        }

        public ShapeDefinition Extension
        {
            get => extension;
        }


        internal override void ApplyModelExtras(ShapeBase3 from, WorkbookContext3 context)
        {
            if (from == null)
            {
                return;
            }

            // The definition is kept so that a later Create can write back onto the same object.
            extension = from as ShapeDefinition;

            ShapeDefinition definition = extension;

            ApplyShapeTextBox(definition.TextBoxInfo);
            ApplyStyleReference(definition.Layout, context);
            ApplyShapeProperties(definition.LayoutInfo, context);

            ApplyTextBody(definition.ExtraData, definition.AltText, context);
        }

        internal override ShapeBase3 CreateModelExtras(WorkbookContext3 context, bool geomSave = true)
        {
            ShapeDefinition definition = null;
            if (extension != null)
            {
                // With geomSave true the stored definition itself is modified; false writes to a
                // clone, so the stored extension is left unchanged, which CreateOnSheet relies on.
                definition = geomSave ? extension : extension.Clone();
            }
            else
            {
                definition = new ShapeDefinition();
            }

            // A null or empty formula is stored as it is; otherwise one leading "=" is dropped,
            // e.g. "=Sheet1!A1" is stored as "Sheet1!A1".
            if (string.IsNullOrEmpty(Formula))
            {
                definition.AltText = Formula;
            }
            else
            {
                string formula = Formula;

                if (formula.StartsWith("=", StringComparison.Ordinal))
                {
                    formula = formula.Substring(1);
                }
                definition.AltText = formula;
            }
            definition.TextBoxInfo = BuildStyle(definition, geomSave);
            // The geometry is written from the mapped AutoShapeType, reusing existing LayoutInfo
            // when present; the flag passed is false only for FreeForm shapes.
            definition.LayoutInfo = WriteShapeProperties(AutoShapeGeometryMap.ToShapeGeometry(AutoShapeType), definition.LayoutInfo != null ? definition.LayoutInfo : new ChartOptions3(), context, AutoShapeType != AutoShapeType.FreeForm, geomSave);

            // The style reference and text body are written only when WriteShapeProperties left
            // PlotOptions set.
            if (definition.LayoutInfo.PlotOptions != null)
            {
                definition.Layout = CreateStyleModel(context, geomSave);
                definition.ExtraData = CreateTextBody(definition.ExtraData, context, geomSave);
            }

            return definition;
        }

        private void ApplyTextBody(ShapeContainer bodyPr, string formula, WorkbookContext3 context)
        {
            if (bodyPr == null)
            {
                return;
            }

            // The text body is carried in the Font slot of a GroupedExtension, the same slot
            // CreateTextBody reads it back from.
            GroupedExtension textExtension = new GroupedExtension() { Font = bodyPr };

            ((ShapeTextFrame)TextFrame).Apply(textExtension, context);

            // The formula, read from the definition's AltText, is evaluated only when the workbook
            // has calculation enabled; otherwise the text keeps what the model stored.
            if (!string.IsNullOrEmpty(formula)
                && Sheet.Workbook.EnableCalculation)
            {
                CellReference cv = EvaluateFormula(Sheet, formula);
                ((ShapeTextFrame)TextFrame).SetTextProperties(cv);
            }
        }

        private ShapeContainer CreateTextBody(ShapeContainer body, WorkbookContext3 context, bool geomSave = true)
        {
            // Returns null when there is no text frame format or when it produces no extension, so
            // the definition's text body is cleared in those cases.
            if (TextFrameFormat == null)
            {
                return null;
            }

            GroupedExtension textExtension = TextFrameFormat.Create(context, geomSave);
            if (textExtension != null)
            {
                return textExtension.Font;
            }

            return null;
        }

        private ShapeTextProperties CreateDefaultTextProperties()
        {
            ShapeTextProperties properties = new ShapeTextProperties()
            {
                VerticalOverflow = TextClipMode.clip,
                Rtl = false,
                Anchor = VerticalAnchor2.Top2
            };
            return properties;
        }

        public ShapeTextBox BuildStyle(ShapeDefinition ex, bool geomSave = true)
        {
            // hasFog is true only when writing in place onto a definition that already has
            // TextBoxInfo; with geomSave false every part is created new.
            bool hasFog = geomSave && ex != null && ex.TextBoxInfo != null;

            ShapeTextBox result = geomSave && hasFog ? ex.TextBoxInfo : new ShapeTextBox();

            ImageOptions imageOptions = geomSave && hasFog && ex.TextBoxInfo.TextBox != null ? ex.TextBoxInfo.TextBox : new ImageOptions();

            result.TextBox = WriteNonVisualProperties(imageOptions);

            result.TextBoxBody = geomSave && hasFog && ex.TextBoxInfo.TextBoxBody != null ? ex.TextBoxInfo.TextBoxBody : new ShapeAltText();
            // The decorative flag is written from DetachedFlag, which ApplyAltText reads back on
            // load.
            result.TextBoxBody.IsDecorative = DetachedFlag;

            return result;
        }

        private void ApplyShapeTextBox(ShapeTextBox textBox)
        {
            if (textBox != null)
            {
                ApplyNonVisualProperties(textBox.TextBox);
                ApplyAltText(textBox.TextBoxBody);
            }
        }

        void ApplyAltText(ShapeAltText altText)
        {

            if (altText != null)
            {
                DetachedFlag = altText.IsDecorative;
                if (CustomData == null && altText.Flags != null)
                {
                    // CustomData is set only if still null: AutoSize true stores a boxed integer
                    // 0, otherwise boolean true.
                    CustomData = altText.Flags.AutoSize ? (object)0 : true;
                }
            }
        }

        private void InitFill()
        {
            // Bracket geometries get no fill, a 0.5 point line and Dark1 text; all other
            // geometries get an Accent1 fill, a darkened line of weight 1 and Light1 text.
            if (HasBracketGeometry())
            {
                Fill.Color.ColorType = SolidColorType.None;
            }
            else
            {
                Fill.Color.ObjectThemeColor = ThemeColor.Accent1;

            }
            Fill.PatternColor.ColorType = SolidColorType.Theme;
            Fill.PatternColor.ObjectThemeColor = ThemeColor.Light1;
        }

        private void InitLine()
        {
            if (HasBracketGeometry())
            {
                Line.Color.ObjectThemeColor = ThemeColor.Accent1;
                Line.Weight = 0.5;
            }
            else
            {
                Line.Color.ObjectThemeColor = ThemeColor.Accent1;
                // A TintAndShade of -0.50 darkens the Accent1 line colour by half.
                Line.Color.TintAndShade = -0.50;
                Line.Weight = 1;
            }


            Line.PatternColor.RGB = (Color)Color2.b(16777215);
        }

        private void InitTextFont()
        {
            if (HasBracketGeometry())
            {
                Style.FontFormat.Color.ObjectThemeColor = ThemeColor.Dark1;
            }
            else
            {
                Style.FontFormat.Color.ObjectThemeColor = ThemeColor.Light1;
            }
            // The same minor theme font at 11 points is set both here on the style and on the text
            // frame in InitText.
            Style.FontFormat.ThemeFont = ThemeFont.Minor;
            Style.FontFormat.Size = 11;
        }

        private void InitText()
        {
            InitTextFont();

            if (HasBracketGeometry())
            {
                TextFrame.TextRange.Font.Color.ObjectThemeColor = ThemeColor.Dark1;
            }
            else
            {
                TextFrame.TextRange.Font.Color.ObjectThemeColor = ThemeColor.Light1;
            }
            TextFrame.TextRange.Font.ThemeFont = ThemeFont.Minor;
            TextFrame.TextRange.Font.Size = 11;
        }

        internal override ShapeBase CreateClone(DrawingContext parent, int row = 0, int column = 0)
        {
            // Only an empty shape on the given parent is built here; no state of this shape is
            // copied by this method.
            return new AutoShape2(parent);
        }

        protected override void ValidateUniqueName(string name)
        {
            if (!IsNameAvailable(name))
            {
                // The message is formatted with "shape", the rejected name and the sheet name.
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.ExceptionInvalidArgumentDuplicateName2, "shape", name, Sheet.Name));
            }
        }

        public override ShapeBase CreateOnSheet(DrawingContext parent)
        {
            AutoShape2 shape = new AutoShape2(parent);
            // Built with geomSave false, so the model is written on a clone and this shape's
            // stored definition stays unchanged.
            AnchoredShape shapeEx = Create(OwnerWorksheet.Workbook, false);
            ShapeDefinition ex = shapeEx.Definition;

            ex.TextBoxInfo = BuildStyle(ex, true);

            // Text box, geometry and style are rewritten onto the cloned definition, in place,
            // against the owner workbook.
            ex.LayoutInfo = WriteShapeProperties(AutoShapeGeometryMap.ToShapeGeometry(AutoShapeType), ex.LayoutInfo != null ? ex.LayoutInfo : new ChartOptions3(), OwnerWorksheet.Workbook, AutoShapeType != AutoShapeType.FreeForm, true);
            ex.Layout = CreateStyleModel(OwnerWorksheet.Workbook);

            // The new shape reads the model through the same Apply path used when loading, using
            // the parent's workbook context.
            shape.Apply(shapeEx, parent.Workbook);

            if (FormulaReference != null)
            {
                // The formula reference is cloned from the source sheet to the target shape's
                // sheet, so relative references follow the copy.
                shape.FormulaReference = FormulaReference.CloneFor(OwnerWorksheet.CalculationOptions.Sheet, shape.OwnerWorksheet.CalculationOptions.Sheet);

                if (!string.IsNullOrEmpty(shape.Formula))
                {
                    string formula = shape.Formula;
                    if (formula.StartsWith("=", StringComparison.Ordinal))
                    {
                        formula = formula.Substring(1);
                    }

                    // The formula, without its leading "=", is evaluated on the new shape and
                    // recorded with its result in the text body.
                    CellReference cv = shape.ApplyFormula(formula);

                    shape.TextFrameFormat.TextBody.AddFormula(formula, cv);
                }
            }

            return shape;
        }

        internal override void OnCloned()
        {
            ShapeCollection2 shapes = Sheet.Shapes;
            if (shapes == null)
            {
                return;
            }

            // A clone keeps its name unless another shape on the sheet already uses it; then it
            // gets the next automatic name for its AutoShapeType.
            if (shapes.FindShapeByName(ShapeName) == null)
            {
                return;
            }

            RenameShape(shapes.NextAutoShapeName(AutoShapeType));
        }
    }
}
