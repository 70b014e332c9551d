/*
 * Exposes one worksheet's drawing objects through one-based indexing by wrapping a single
 * WorksheetDrawing that serves as the shapes, pictures and every form-control collection at once.
 * Each member casts the wrapped object to the interface it serves, which reaches
 * WorksheetDrawing's explicit implementations. Integer positions and cell rows and columns are
 * lowered by one on the way in, while names, counts, lengths and point coordinates pass unchanged.
 * Results come back in new wrappers chosen by type, such as ShapeBase1, ShapeRangeBase1,
 * PictureBase1, ButtonBase1 or ListBoxBase1. Because so many collection interfaces share one
 * class, most members are explicit, and a caller picks a collection by casting to it.
 */
using System;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    internal sealed class WorksheetDrawingBase1 : GrapeCity.Spreadsheet.Drawing.IShapes, GrapeCity.Spreadsheet.Drawing.IPictures, GrapeCity.Spreadsheet.FormControls.IButtons, IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IButton>, GrapeCity.Spreadsheet.FormControls.IDropDowns, IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IDropDown>, GrapeCity.Spreadsheet.FormControls.ICheckBoxes, IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ICheckBox>, GrapeCity.Spreadsheet.FormControls.ISpinners, IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ISpinner>, GrapeCity.Spreadsheet.FormControls.IListBoxes, IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IListBox>, GrapeCity.Spreadsheet.FormControls.IOptionButtons, IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IOptionButton>, GrapeCity.Spreadsheet.FormControls.IGroupBoxes, IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IGroupBox>, GrapeCity.Spreadsheet.FormControls.ILabels, IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ILabel>, GrapeCity.Spreadsheet.FormControls.IScrollBars, IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IScrollBar>
    {
        /// <summary>
        /// The one object behind every interface this class implements; it is assigned only in the
        /// constructor.
        /// </summary>
        private GrapeCity.Spreadsheet.Drawing.WorksheetDrawing _worksheetDrawing;

        public WorksheetDrawingBase1(GrapeCity.Spreadsheet.Drawing.WorksheetDrawing worksheetDrawing)
        {
            _worksheetDrawing = worksheetDrawing;
        }

        /// <summary>
        /// Deletes through the IShapes view, so the scope is whatever the wrapped drawing's
        /// IShapes.Delete covers.
        /// </summary>
        void GrapeCity.Spreadsheet.Drawing.IShapes.Delete()
        {
            ((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).Delete();
        }

        /// <summary>
        /// The public indexers belong to IShapes. The IPictures indexers below are explicit, so a
        /// caller holding this object as IPictures gets PictureBase1 results instead of ShapeBase1.
        /// </summary>
        public GrapeCity.Spreadsheet.Drawing.IShape this[int index]
        {
            get
            {
                // Shape index 1 maps to the wrapped shape 0.
                return new ShapeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing)[index - 1]);
            }
        }

        public GrapeCity.Spreadsheet.Drawing.IShape this[string name]
        {
            get
            {
                return new ShapeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing)[name]);
            }
        }

        GrapeCity.Spreadsheet.Drawing.IPicture GrapeCity.Spreadsheet.Drawing.IPictures.this[int index]
        {
            get
            {
                // Same one-based shift as the shape indexer, applied to the IPictures view of the
                // drawing, with the result wrapped as a picture.
                return new PictureBase1(((GrapeCity.Spreadsheet.Drawing.IPictures)_worksheetDrawing)[index - 1]);
            }
        }

        GrapeCity.Spreadsheet.Drawing.IPicture GrapeCity.Spreadsheet.Drawing.IPictures.this[string name]
        {
            get
            {
                return new PictureBase1(((GrapeCity.Spreadsheet.Drawing.IPictures)_worksheetDrawing)[name]);
            }
        }

        /// <summary>
        /// The shape count and the picture count are read through separate interfaces, and neither
        /// is derived from the other here.
        /// </summary>
        int GrapeCity.Spreadsheet.Drawing.IShapes.Count
        {
            get
            {
                return ((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).Count;
            }
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddCallout(GrapeCity.Spreadsheet.Drawing.CalloutType type, double x, double y, double width, double height)
        {
            return new ShapeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).AddCallout(type, x, y, width, height));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddConnector(GrapeCity.Spreadsheet.Drawing.ConnectorType type, double beginX, double beginY, double endX, double endY)
        {
            return new ShapeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).AddConnector(type, beginX, beginY, endX, endY));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddPicture(string fileName, bool linkToFile, bool saveWithDocument, double x, double y, double width, double height)
        {
            return new ShapeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).AddPicture(fileName, linkToFile, saveWithDocument, x, y, width, height));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddShape(GrapeCity.Spreadsheet.Drawing.AutoShapeType type, double x, double y, double width, double height)
        {
            return new ShapeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).AddShape(type, x, y, width, height));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddTextEffect(GrapeCity.Spreadsheet.Drawing.PresetTextEffect textEffect, string text, string fontName, double fontSize, bool bold, bool italic, double left = double.NaN, double top = double.NaN)
        {
            return new ShapeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).AddTextEffect(textEffect, text, fontName, fontSize, bold, italic, left, top));
        }

        public GrapeCity.Spreadsheet.Drawing.IShapeRange SelectedShapes
        {
            get
            {
                return new ShapeRangeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).SelectedShapes);
            }
        }

        /// <summary>
        /// The picture count comes from the IPictures view, apart from the shape count above.
        /// </summary>
        int GrapeCity.Spreadsheet.Drawing.IPictures.Count
        {
            get
            {
                return ((GrapeCity.Spreadsheet.Drawing.IPictures)_worksheetDrawing).Count;
            }
        }

        /// <summary>
        /// Scroll bars follow the pattern used for every form-control type below: the indexer
        /// lowers the position by one and wraps the result, Length is returned as is, and Add
        /// forwards the point coordinates unchanged.
        /// </summary>
        GrapeCity.Spreadsheet.FormControls.IScrollBar IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IScrollBar>.this[int index]
        {
            get
            {
                // Scroll bar 1 is the wrapped drawing's scroll bar 0, and index 0 reaches the
                // wrapped indexer as -1.
                return new ScrollBarBase1(((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IScrollBar>)_worksheetDrawing)[index - 1]);
            }
        }

        int IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IScrollBar>.Length
        {
            get
            {
                // Length equals the highest valid one-based index, so it needs no shift.
                return ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IScrollBar>)_worksheetDrawing).Length;
            }
        }

        GrapeCity.Spreadsheet.FormControls.IScrollBar GrapeCity.Spreadsheet.FormControls.IScrollBars.Add(double x, double y, double width, double height)
        {
            // Add takes sheet coordinates, not indexes, so nothing is shifted, and the new control
            // comes back wrapped.
            return new ScrollBarBase1(((GrapeCity.Spreadsheet.FormControls.IScrollBars)_worksheetDrawing).Add(x, y, width, height));
        }

        GrapeCity.Spreadsheet.FormControls.ILabel IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ILabel>.this[int index]
        {
            get
            {
                // Label 1 reads the wrapped label 0.
                return new LabelBase1(((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ILabel>)_worksheetDrawing)[index - 1]);
            }
        }

        int IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ILabel>.Length
        {
            get
            {
                return ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ILabel>)_worksheetDrawing).Length;
            }
        }

        GrapeCity.Spreadsheet.FormControls.ILabel GrapeCity.Spreadsheet.FormControls.ILabels.Add(double x, double y, double width, double height)
        {
            // Labels are added like every other control type here, with coordinates forwarded as
            // given.
            return new LabelBase1(((GrapeCity.Spreadsheet.FormControls.ILabels)_worksheetDrawing).Add(x, y, width, height));
        }

        GrapeCity.Spreadsheet.FormControls.IGroupBox IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IGroupBox>.this[int index]
        {
            get
            {
                // Group box positions are lowered by one before the wrapped lookup.
                return new GroupBoxBase1(((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IGroupBox>)_worksheetDrawing)[index - 1]);
            }
        }

        int IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IGroupBox>.Length
        {
            get
            {
                return ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IGroupBox>)_worksheetDrawing).Length;
            }
        }

        GrapeCity.Spreadsheet.FormControls.IGroupBox GrapeCity.Spreadsheet.FormControls.IGroupBoxes.Add(double x, double y, double width, double height)
        {
            return new GroupBoxBase1(((GrapeCity.Spreadsheet.FormControls.IGroupBoxes)_worksheetDrawing).Add(x, y, width, height));
        }

        GrapeCity.Spreadsheet.FormControls.IOptionButton IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IOptionButton>.this[int index]
        {
            get
            {
                // Option button 1 maps to the wrapped option button 0, and the result is wrapped
                // in OptionButtonBase1.
                return new OptionButtonBase1(((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IOptionButton>)_worksheetDrawing)[index - 1]);
            }
        }

        int IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IOptionButton>.Length
        {
            get
            {
                return ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IOptionButton>)_worksheetDrawing).Length;
            }
        }

        GrapeCity.Spreadsheet.FormControls.IOptionButton GrapeCity.Spreadsheet.FormControls.IOptionButtons.Add(double x, double y, double width, double height)
        {
            return new OptionButtonBase1(((GrapeCity.Spreadsheet.FormControls.IOptionButtons)_worksheetDrawing).Add(x, y, width, height));
        }

        GrapeCity.Spreadsheet.FormControls.IListBox IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IListBox>.this[int index]
        {
            get
            {
                // Returns a ListBoxBase1, whose own members also shift item positions, so both the
                // list box number and its item numbers are one-based.
                return new ListBoxBase1(((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IListBox>)_worksheetDrawing)[index - 1]);
            }
        }

        int IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IListBox>.Length
        {
            get
            {
                return ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IListBox>)_worksheetDrawing).Length;
            }
        }

        GrapeCity.Spreadsheet.FormControls.IListBox GrapeCity.Spreadsheet.FormControls.IListBoxes.Add(double x, double y, double width, double height)
        {
            // New list boxes are wrapped too, so items added or selected through the result use
            // one-based positions.
            return new ListBoxBase1(((GrapeCity.Spreadsheet.FormControls.IListBoxes)_worksheetDrawing).Add(x, y, width, height));
        }

        GrapeCity.Spreadsheet.FormControls.ISpinner IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ISpinner>.this[int index]
        {
            get
            {
                // Spinner positions are lowered by one, following the same pattern as the other
                // control indexers.
                return new SpinnerBase1(((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ISpinner>)_worksheetDrawing)[index - 1]);
            }
        }

        int IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ISpinner>.Length
        {
            get
            {
                return ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ISpinner>)_worksheetDrawing).Length;
            }
        }

        GrapeCity.Spreadsheet.FormControls.ISpinner GrapeCity.Spreadsheet.FormControls.ISpinners.Add(double x, double y, double width, double height)
        {
            return new SpinnerBase1(((GrapeCity.Spreadsheet.FormControls.ISpinners)_worksheetDrawing).Add(x, y, width, height));
        }

        GrapeCity.Spreadsheet.FormControls.ICheckBox IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ICheckBox>.this[int index]
        {
            get
            {
                // Check box 1 maps to the wrapped check box 0.
                return new CheckBoxBase1(((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ICheckBox>)_worksheetDrawing)[index - 1]);
            }
        }

        int IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ICheckBox>.Length
        {
            get
            {
                return ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ICheckBox>)_worksheetDrawing).Length;
            }
        }

        GrapeCity.Spreadsheet.FormControls.ICheckBox GrapeCity.Spreadsheet.FormControls.ICheckBoxes.Add(double x, double y, double width, double height)
        {
            return new CheckBoxBase1(((GrapeCity.Spreadsheet.FormControls.ICheckBoxes)_worksheetDrawing).Add(x, y, width, height));
        }

        GrapeCity.Spreadsheet.FormControls.IDropDown IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IDropDown>.this[int index]
        {
            get
            {
                // Drop-down positions are lowered by one before the lookup, and the result is
                // wrapped in DropDownBase1.
                return new DropDownBase1(((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IDropDown>)_worksheetDrawing)[index - 1]);
            }
        }

        int IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IDropDown>.Length
        {
            get
            {
                return ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IDropDown>)_worksheetDrawing).Length;
            }
        }

        GrapeCity.Spreadsheet.FormControls.IDropDown GrapeCity.Spreadsheet.FormControls.IDropDowns.Add(double x, double y, double width, double height)
        {
            return new DropDownBase1(((GrapeCity.Spreadsheet.FormControls.IDropDowns)_worksheetDrawing).Add(x, y, width, height));
        }

        GrapeCity.Spreadsheet.FormControls.IButton IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IButton>.this[int index]
        {
            get
            {
                // Button 1 maps to the wrapped button 0.
                return new ButtonBase1(((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IButton>)_worksheetDrawing)[index - 1]);
            }
        }

        int IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IButton>.Length
        {
            get
            {
                return ((IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IButton>)_worksheetDrawing).Length;
            }
        }

        GrapeCity.Spreadsheet.FormControls.IButton GrapeCity.Spreadsheet.FormControls.IButtons.Add(double x, double y, double width, double height)
        {
            return new ButtonBase1(((GrapeCity.Spreadsheet.FormControls.IButtons)_worksheetDrawing).Add(x, y, width, height));
        }

        /// <summary>
        /// The Range overloads apply the same conversion rules as ShapesBase1.Range against the
        /// IShapes view of the wrapped drawing.
        /// </summary>
        public GrapeCity.Spreadsheet.Drawing.IShapeRange Range()
        {
            return new ShapeRangeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).Range());
        }

        public GrapeCity.Spreadsheet.Drawing.IShapeRange Range(params int[] indexes)
        {
            // Null or empty indexes are forwarded as received. Otherwise each index is lowered by
            // one in a new array, so {2, 5} becomes {1, 4}.
            int count = indexes != null ? indexes.Length : 0;
            if (count > 0)
            {
                int[] zeroBasedIndexes = new int[count];
                for (int i = 0; i < count; i++)
                {
                    zeroBasedIndexes[i] = indexes[i] - 1;
                }
                return new ShapeRangeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).Range(zeroBasedIndexes));
            }
            return new ShapeRangeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).Range(indexes));
        }

        public GrapeCity.Spreadsheet.Drawing.IShapeRange Range(params string[] names)
        {
            return new ShapeRangeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).Range(names));
        }

        public GrapeCity.Spreadsheet.Drawing.IShapeRange Range(params object[] ids)
        {
            // Only boxed int entries are lowered; names and other objects keep their values, and a
            // null array is forwarded as null.
            if (ids != null)
            {
                bool cloned = false;
                for (int i = 0; i < ids.Length; i++)
                {
                    if (ids[i] is int)
                    {
                        // The first int entry triggers a shallow copy, so the caller's params
                        // array is never written, and later int entries reuse that copy.
                        if (!cloned)
                        {
                            ids = (object[])ids.Clone();
                            cloned = true;
                        }
                        ids[i] = (int)ids[i] - 1;
                    }
                }
            }

            return new ShapeRangeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).Range(ids));
        }

        public void SelectAll()
        {
            ((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).SelectAll();
        }

        /// <summary>
        /// Cell-anchored adds take a one-based row and column, so row 2, column 3 reaches the
        /// wrapped call as 1, 2, while width and height pass unchanged.
        /// </summary>
        public GrapeCity.Spreadsheet.Drawing.IShape AddCalloutToCell(GrapeCity.Spreadsheet.Drawing.CalloutType type, int row, int column, double width, double height)
        {
            return new ShapeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).AddCalloutToCell(type, row - 1, column - 1, width, height));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddConnectorToCell(GrapeCity.Spreadsheet.Drawing.ConnectorType type, int row, int column, int row2, int column2)
        {
            // All four cell coordinates are lowered, the start cell and the end cell alike.
            return new ShapeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).AddConnectorToCell(type, row - 1, column - 1, row2 - 1, column2 - 1));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddPictureToCell(string fileName, bool linkToFile, bool saveWithDocument, int row, int column, double width = double.NaN, double height = double.NaN)
        {
            return new ShapeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).AddPictureToCell(fileName, linkToFile, saveWithDocument, row - 1, column - 1, width, height));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddShapeToCell(GrapeCity.Spreadsheet.Drawing.AutoShapeType type, int row, int column, double width, double height)
        {
            return new ShapeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).AddShapeToCell(type, row - 1, column - 1, width, height));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddTextEffectToCell(GrapeCity.Spreadsheet.Drawing.PresetTextEffect textEffect, string text, string fontName, double fontSize, bool bold, bool italic, int row, int column)
        {
            return new ShapeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).AddTextEffectToCell(textEffect, text, fontName, fontSize, bold, italic, row - 1, column - 1));
        }

        /// <summary>
        /// The freeform builder is returned without a one-based wrapper.
        /// </summary>
        public GrapeCity.Spreadsheet.Drawing.IFreeFormBuilder BuildFreeform(GrapeCity.Spreadsheet.Drawing.EditingType editingType, double x, double y)
        {
            return ((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).BuildFreeform(editingType, x, y);
        }

        /// <summary>
        /// This is the only member that calls a method of WorksheetDrawing itself rather than going
        /// through an interface. Only destination's Row and Column are read, and both are lowered
        /// by one, so a range whose Row is 4 and Column is 2 pastes at wrapped cell 3, 1. A null
        /// destination throws NullReferenceException here.
        /// </summary>
        public GrapeCity.Spreadsheet.Drawing.IPicture Paste(IRange destination, bool link)
        {
            return new PictureBase1(_worksheetDrawing.PastePicture(destination.Row - 1, destination.Column - 1, link));
        }

        public GrapeCity.Spreadsheet.Drawing.IPicture Paste(string destination, bool link)
        {
            // The address text is passed unchanged, so the wrapped IPictures.Paste interprets it
            // rather than this class converting it.
            return new PictureBase1(((GrapeCity.Spreadsheet.Drawing.IPictures)_worksheetDrawing).Paste(destination, link));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddFormControl(GrapeCity.Spreadsheet.Drawing.FormControl type, double x, double y, double width, double height)
        {
            // Point-based form controls are forwarded with unchanged coordinates and returned as
            // ShapeBase1, not as a control-specific wrapper.
            return new ShapeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).AddFormControl(type, x, y, width, height));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddFormControlToCell(GrapeCity.Spreadsheet.Drawing.FormControl type, int row, int column, double width, double height)
        {
            // Row and column are lowered by one, as in the other cell-anchored adds.
            return new ShapeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).AddFormControlToCell(type, row - 1, column - 1, width, height));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddChart(GrapeCity.Spreadsheet.Charts.ChartType chartType = GrapeCity.Spreadsheet.Charts.ChartType.ColumnClustered, double left = double.NaN, double top = double.NaN, double width = double.NaN, double height = double.NaN, bool newLayout = false)
        {
            // NaN defaults and newLayout are forwarded untouched; this overload takes no style,
            // while the one below passes style through.
            return new ShapeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).AddChart(chartType, left, top, width, height, newLayout));
        }

        public GrapeCity.Spreadsheet.Drawing.IShape AddChart(GrapeCity.Spreadsheet.Charts.BuiltInChartStyles style, GrapeCity.Spreadsheet.Charts.ChartType chartType, double left = double.NaN, double top = double.NaN, double width = double.NaN, double height = double.NaN, bool newLayout = false)
        {
            return new ShapeBase1(((GrapeCity.Spreadsheet.Drawing.IShapes)_worksheetDrawing).AddChart(style, chartType, left, top, width, height, newLayout));
        }
    }
}
