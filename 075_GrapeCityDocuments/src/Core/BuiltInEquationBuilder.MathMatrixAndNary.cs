/*
 * Converts OMML math structures between the Open XML SDK element tree and the document's own math
 * objects: matrices, matrix rows and their cells or items, plus the property blocks of n-ary
 * operators, phantoms, border boxes and boxes. Read methods create a model object, insert it under
 * its parent first, and then fill it from the source children. Write methods append a new SDK
 * element to the parent first and then add its content. Each Apply method walks a property
 * element's children by local name and copies recognised flags onto the model object, ignoring
 * anything else. Each Build method goes the other way, creating the property element lazily and
 * returning null when the model has nothing explicitly set.
 */
using System;
using DocumentFormat.OpenXml;
using GrapeCity.Documents.Word;
using M = DocumentFormat.OpenXml.Math;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        #region OMathMatrix
        /// <summary>
        /// The matrix object is inserted into its parent and given its children before any source
        /// element is read. That way, properties and rows converted below already have a placed
        /// container to attach to.
        /// </summary>
        private OMathMatrix ReadMatrix(M.Matrix matrix, ContentObject parent, Body body, InsertLocation? loc)
        {
            var ocMatrix = new OMathMatrix(body);
            ocMatrix.Insert(parent, loc);
            ocMatrix.CreateChildren();
            // The mPr child goes to the properties reader. Every other child, normally the rows,
            // is handed to the general ConvertElement dispatcher with this matrix as the parent
            // and no explicit location.
            foreach(var el in matrix.Elements())
            {
                if(el.LocalName == "mPr")
                {
                    ReadMatrixProperties(el as M.MatrixProperties, ocMatrix, body);
                }
                else
                {
                    this.ConvertElement(el, ocMatrix, body, null);
                }
            }
            // This runs only after all properties and rows have been read, so it sees the finished
            // matrix.
            ocMatrix.FindAncestor();
            return ocMatrix;
        }
        /// <summary>
        /// The new matrix is attached to the parent before its properties and rows are filled in.
        /// Rows are emitted in the order of the model's Rows collection, each through the general
        /// ConvertContent dispatcher.
        /// </summary>
        private M.Matrix WriteMatrix(OpenXmlElement parent, OMathMatrix ocMatrix)
        {
            var matrix = new M.Matrix();
            parent.AppendChild(matrix);
            matrix.MatrixProperties = BuildMatrixProperties(ocMatrix);
            foreach(var row in ocMatrix.Rows)
            {
                this.ConvertContent(matrix, row);
            }
            return matrix;
        }
        /// <summary>
        /// Only "e" children of the source row become cells. Any other child element of the row is
        /// skipped without error.
        /// </summary>
        private OMathMatrixRow ReadMatrixRow(M.MatrixRow row, ContentObject parent, Body body, InsertLocation? loc = null)
        {
            var ocRow = new OMathMatrixRow(body);
            ocRow.Insert(parent, loc);
            foreach(var el in row.Elements())
            {
                if(el.LocalName == "e")
                {
                    // Each cell is typed Cell, which distinguishes it from the Item elements
                    // created by ReadElement. It is appended at the end of the row, so cells keep
                    // their source order.
                    var cell = new OMathElement(body, OMathElementType.Cell);
                    cell.Insert(ocRow, InsertLocation.End, false, false);
                    // The cell is inserted before its content is read, so the argument content
                    // lands inside the already placed cell.
                    ReadArgumentProperties(el as M.Base, cell, body);
                }
            }
            return ocRow;
        }
        /// <summary>
        /// Cells are written in the order of the model's Cells collection, each through
        /// ConvertContent with the new row as parent.
        /// </summary>
        private M.MatrixRow WriteMatrixRow(OpenXmlElement parent, OMathMatrixRow ocRow)
        {
            var row = new M.MatrixRow();
            parent.AppendChild(row);

            foreach(var element in ocRow.Cells)
            {
                this.ConvertContent(row, element);
            }
            return row;
        }
        /// <summary>
        /// This builds a general Item element rather than a matrix Cell. Its content is read the
        /// same way as a cell, after it has been inserted under the parent.
        /// </summary>
        private OMathElement ReadElement(M.Base el, ContentObject parent, Body body, InsertLocation? loc = null)
        {
            var ocElement = new OMathElement(body, OMathElementType.Item);
            ocElement.Insert(parent, loc);
            ReadArgumentProperties(el, ocElement, body);
            return ocElement;
        }
        #endregion OMathMatrix
        
        #region OMathNary
        /// <summary>
        /// Properties are applied in document order. If the same property appears twice, the later
        /// one wins, and unrecognised children are ignored.
        /// </summary>
        private void ApplyNaryProperties(M.NaryProperties naryProperties, OMathNary ocNary, Body body)
        {
            foreach (var el in naryProperties.Elements())
            {
                switch (el.LocalName)
                {
                    // The operator character comes from the chr value. A chr element without a
                    // value sets an empty operator string rather than leaving the previous one.
                    case "chr":
                        var chr = el as M.AccentChar;
                        ocNary.Operator = chr.Val != null ? chr.Val.Value : string.Empty;
                        break;
                    case "grow":
                        ocNary.Grow = IsOnOffEnabled((el as M.GrowOperators).Val, true);
                        break;
                    case "subHide":
                        ocNary.HideSubscript = IsOnOffEnabled((el as M.HideSubArgument).Val, true);
                        break;
                    case "supHide":
                        ocNary.HideSuperscript = IsOnOffEnabled((el as M.HideSuperArgument).Val, true);
                        break;
                    // A limLoc element without a value maps to 0 in the model's limit location
                    // enum.
                    case "limLoc":
                        var lim = el as M.LimitLocation;
                        ocNary.LimitLocation = lim.Val != null ?
                            (OMathLimitLocation)lim.Val.Value : 0;
                        break;
                    case "ctrlPr":
                        // The control properties are deep-cloned, so the model keeps its own copy
                        // detached from the source tree.
                        ocNary.RunFormat = new AdjustValueCollection(((M.ControlProperties)el).CloneNode(true));
                        break;
                }
            }
        }
        /// <summary>
        /// Each property is emitted only when the model's matching Has flag is set or a run format
        /// exists. If none of them apply, the method returns null and the caller gets no nPr
        /// element.
        /// </summary>
        private M.NaryProperties BuildNaryProperties(OMathNary ocNary)
        {
            M.NaryProperties np = null;
            if(ocNary.HasOperator)
            {
                np = np ?? new M.NaryProperties();
                // The operator is written whenever HasOperator is true, including when the stored
                // string is empty.
                np.AccentChar = new M.AccentChar()
                {
                    Val = ocNary.Operator,
                };
            }
            if(ocNary.HasGrow)
            {
                np = np ?? new M.NaryProperties();
                // A true grow flag is written as a bare element with no val. Under OMML on/off
                // rules an absent val means on, so only false needs an explicit Zero. The same
                // pattern is used for every flag below.
                var grow = np.GrowOperators = new M.GrowOperators();
                if(!ocNary.Grow)
                {
                    grow.Val = M.BooleanValues.Zero;
                }
            }
            if(ocNary.HasHideSubscript)
            {
                np = np ?? new M.NaryProperties();
                var hide = np.HideSubArgument = new M.HideSubArgument();
                if(!ocNary.HideSubscript)
                {
                    hide.Val = M.BooleanValues.Zero;
                }
            }
            if(ocNary.HasHideSuperscript)
            {
                np = np ?? new M.NaryProperties();
                var hide = np.HideSuperArgument = new M.HideSuperArgument();
                if(!ocNary.HideSuperscript)
                {
                    hide.Val = M.BooleanValues.Zero;
                }
            }
            if(ocNary.HasLimitLocation)
            {
                np = np ?? new M.NaryProperties();
                np.LimitLocation = new M.LimitLocation()
                {
                    Val = (M.LimitLocationValues)ocNary.LimitLocation,
                };
            }
            if (ocNary.RunFormat != null)
            {
                np = np ?? new M.NaryProperties();
                // A clone of the stored run format is used, so the stored run format is not
                // inserted into the output tree and can be written again.
                np.ControlProperties = (M.ControlProperties)ocNary.RunFormat.Clone().Element;
            }
            return np;
        }
        #endregion OMathNary

        #region OMathPhantom
        /// <summary>
        /// Each recognised flag is read through IsOnOffEnabled with true as its second argument,
        /// and the run format is deep-cloned from ctrlPr. A property that is repeated is taken from
        /// its last occurrence.
        /// </summary>
        void ApplyPhantomProperties(M.PhantomProperties phantomProperties, OMathPhantom ocPhantom, Body body)
        {
            foreach(var el in phantomProperties.Elements())
            {
                switch(el.LocalName)
                {
                    case "show":
                        ocPhantom.Show = IsOnOffEnabled((el as M.ShowPhantom).Val, true);
                        break;
                    case "transp":
                        ocPhantom.Transparent = IsOnOffEnabled((el as M.Transparent).Val, true);
                        break;
                    case "zeroAsc":
                        ocPhantom.ZeroAscent = IsOnOffEnabled((el as M.ZeroAscent).Val, true);
                        break;
                    case "zeroDesc":
                        ocPhantom.ZeroDescent = IsOnOffEnabled((el as M.ZeroDescent).Val, true);
                        break;
                    case "zeroWid":
                        ocPhantom.ZeroWidth = IsOnOffEnabled((el as M.ZeroWidth).Val, true);
                        break;
                    case "ctrlPr":
                        ocPhantom.RunFormat = new AdjustValueCollection(((M.ControlProperties)el).CloneNode(true));
                        break;
                }
            }
        }
        /// <summary>
        /// Each phantom flag is emitted only when its Has flag is set. A true value becomes an
        /// element without val and a false value gets an explicit Zero. If nothing is set, null is
        /// returned.
        /// </summary>
        M.PhantomProperties BuildPhantomProperties(OMathPhantom ocPhantom)
        {
            M.PhantomProperties pp = null;
            if(ocPhantom.HasShow)
            {
                pp = pp ?? new M.PhantomProperties();
                // For example, HasShow set with Show false produces a show element with val Zero.
                // HasShow set with Show true produces a bare show element.
                var show = pp.ShowPhantom = new M.ShowPhantom();
                if(!ocPhantom.Show)
                {
                    show.Val = M.BooleanValues.Zero;
                }
            }
            if(ocPhantom.HasTransparent)
            {
                pp = pp ?? new M.PhantomProperties();
                var transparent = pp.Transparent = new M.Transparent();
                if(!ocPhantom.Transparent)
                {
                    transparent.Val = M.BooleanValues.Zero;
                }
            }
            if (ocPhantom.HasZeroAscent)
            {
                pp = pp ?? new M.PhantomProperties();
                var zeroAscent = pp.ZeroAscent = new M.ZeroAscent();
                if (!ocPhantom.ZeroAscent)
                {
                    zeroAscent.Val = M.BooleanValues.Zero;
                }
            }
            if (ocPhantom.HasZeroDescent)
            {
                pp = pp ?? new M.PhantomProperties();
                var zeroDecscent = pp.ZeroDescent = new M.ZeroDescent();
                if (!ocPhantom.ZeroDescent)
                {
                    zeroDecscent.Val = M.BooleanValues.Zero;
                }
            }
            if (ocPhantom.HasZeroWidth)
            {
                pp = pp ?? new M.PhantomProperties();
                var zeroWidth = pp.ZeroWidth = new M.ZeroWidth();
                if (!ocPhantom.ZeroWidth)
                {
                    zeroWidth.Val = M.BooleanValues.Zero;
                }
            }
            // The run format is checked independently of the flags. A phantom with only a run
            // format still gets a property element holding just ctrlPr.
            if (ocPhantom.RunFormat != null)
            {
                pp = pp ?? new M.PhantomProperties();
                pp.ControlProperties = (M.ControlProperties)ocPhantom.RunFormat.Clone().Element;
            }
            return pp;
        }
        #endregion OMathPhantom.

        #region OMathBorderBox.
        /// <summary>
        /// This maps the four hide-side flags and the four strike flags, plus ctrlPr. Each case
        /// casts to the SDK type matching its local name.
        /// </summary>
        private void ApplyBorderBoxProperties(M.BorderBoxProperties borderBoxPropeties, OMathBorderBox ocBorderBox, Body body)
        {
            foreach(var el in borderBoxPropeties.Elements())
            {
                switch(el.LocalName)
                {
                    case "hideBot":
                        ocBorderBox.HideBottom = IsOnOffEnabled((el as M.HideBottom).Val, true);
                        break;
                    case "hideLeft":
                        ocBorderBox.HideLeft = IsOnOffEnabled((el as M.HideLeft).Val, true);
                        break;
                    case "hideRight":
                        ocBorderBox.HideRight = IsOnOffEnabled((el as M.HideRight).Val, true);
                        break;
                    case "hideTop":
                        ocBorderBox.HideTop = IsOnOffEnabled((el as M.HideTop).Val, true);
                        break;
                    case "strikeH":
                        ocBorderBox.StrikeHorizontal = IsOnOffEnabled((el as M.StrikeHorizontal).Val, true);
                        break;
                    case "strikeV":
                        ocBorderBox.StrikeVertical = IsOnOffEnabled((el as M.StrikeVertical).Val, true);
                        break;
                    case "strikeBLTR":
                        ocBorderBox.StrikeBottomLeftToTopRight = IsOnOffEnabled((el as M.StrikeBottomLeftToTopRight).Val, true);
                        break;
                    case "strikeTLBR":
                        ocBorderBox.StrikeTopLeftToBottomRight = IsOnOffEnabled((el as M.StrikeTopLeftToBottomRight).Val, true);
                        break;
                    case "ctrlPr":
                        ocBorderBox.RunFormat = new AdjustValueCollection(((M.ControlProperties)el).CloneNode(true));
                        break;
                }
            }
        }
        /// <summary>
        /// Border box properties follow the same lazy pattern as the other builders. The element is
        /// created on the first explicitly set flag, true flags are written bare, false flags get
        /// val Zero, and null is returned when nothing is set.
        /// </summary>
        private M.BorderBoxProperties BuildBorderBoxProperties(OMathBorderBox ocBorderBox)
        {
            M.BorderBoxProperties bbp = null;
            if(ocBorderBox.HasHideBottom)
            {
                bbp = bbp ?? new M.BorderBoxProperties();
                var hideBottom = bbp.HideBottom = new M.HideBottom();
                if(!ocBorderBox.HideBottom)
                {
                    hideBottom.Val = M.BooleanValues.Zero;
                }
            }
            if(ocBorderBox.HasHideLeft)
            {
                bbp = bbp ?? new M.BorderBoxProperties();
                var hideLeft = bbp.HideLeft = new M.HideLeft();
                if(!ocBorderBox.HideLeft)
                {
                    hideLeft.Val = M.BooleanValues.Zero;
                }
            }
            if(ocBorderBox.HasHideRight)
            {
                bbp = bbp ?? new M.BorderBoxProperties();
                var hideRight = bbp.HideRight = new M.HideRight();
                if(!ocBorderBox.HideRight)
                {
                    hideRight.Val = M.BooleanValues.Zero;
                }
            }
            if(ocBorderBox.HasHideTop)
            {
                bbp = bbp ?? new M.BorderBoxProperties();
                var hideTop = bbp.HideTop = new M.HideTop();
                if(!ocBorderBox.HideTop)
                {
                    hideTop.Val = M.BooleanValues.Zero;
                }
            }
            if(ocBorderBox.HasStrikeHorizontal)
            {
                bbp = bbp ?? new M.BorderBoxProperties();
                var strikeH = bbp.StrikeHorizontal = new M.StrikeHorizontal();
                if(!ocBorderBox.StrikeHorizontal)
                {
                    strikeH.Val = M.BooleanValues.Zero;
                }
            }
            if(ocBorderBox.HasStrikeVertical)
            {
                bbp = bbp ?? new M.BorderBoxProperties();
                var strikeV = bbp.StrikeVertical = new M.StrikeVertical();
                if(!ocBorderBox.StrikeVertical)
                {
                    strikeV.Val = M.BooleanValues.Zero;
                }
            }
            // The diagonal strikes are kept as two separate flags. Setting one does not imply
            // anything about the other.
            if(ocBorderBox.HasStrikeBottomLeftToTopRight)
            {
                bbp = bbp ?? new M.BorderBoxProperties();
                var strikeBLTR = bbp.StrikeBottomLeftToTopRight = new M.StrikeBottomLeftToTopRight();
                if(!ocBorderBox.StrikeBottomLeftToTopRight)
                {
                    strikeBLTR.Val = M.BooleanValues.Zero;
                }
            }
            if(ocBorderBox.HasStrikeTopLeftToBottomRight)
            {
                bbp = bbp ?? new M.BorderBoxProperties();
                var strikeTLBR = bbp.StrikeTopLeftToBottomRight = new M.StrikeTopLeftToBottomRight();
                if(!ocBorderBox.StrikeTopLeftToBottomRight)
                {
                    strikeTLBR.Val = M.BooleanValues.Zero;
                }
            }
            // Control properties are attached last, from a clone of the stored run format.
            if (ocBorderBox.RunFormat != null)
            {
                bbp = bbp ?? new M.BorderBoxProperties();
                bbp.ControlProperties = (M.ControlProperties)ocBorderBox.RunFormat.Clone().Element;
            }
            return bbp;
        }
        #endregion OMathBorderBox.
        
        #region OMathBox.
        /// <summary>
        /// Box properties map four on/off flags plus a break. For brk, a missing alnAt attribute
        /// yields BreakAt 0, meaning a plain break with no alignment target.
        /// </summary>
        void ApplyBoxProperties(M.BoxProperties boxProperties, OMathBox ocBox, Body body)
        {
            foreach(var el in boxProperties.Elements())
            {
                switch (el.LocalName)
                {
                    case "aln":
                        ocBox.IsAlignmentPoint = IsOnOffEnabled((el as M.Alignment).Val, true);
                        break;
                    case "opEmu":
                        ocBox.IsOperatorEmulator = IsOnOffEnabled((el as M.OperatorEmulator).Val, true);
                        break;
                    case "diff":
                        ocBox.IsDifferential = IsOnOffEnabled((el as M.Differential).Val, true);
                        break;
                    case "noBreak":
                        ocBox.NoBreak = IsOnOffEnabled((el as M.NoBreak).Val, true);
                        break;
                    case "brk":
                        var brk = el as M.Break;
                        // The alnAt value is converted to int. For example, a brk element with
                        // alnAt 2 sets BreakAt to 2.
                        ocBox.BreakAt = brk.AlignAt != null ? (int)brk.AlignAt.Value : 0;
                        break;
                    case "ctrlPr":
                        ocBox.RunFormat = new AdjustValueCollection(((M.ControlProperties)el).CloneNode(true));
                        break;
                }
            }
        }
        /// <summary>
        /// BreakAt uses -1 as the no-break marker when writing. The other flags follow the Has/Zero
        /// pattern, and null is returned when the box has nothing to write.
        /// </summary>
        M.BoxProperties BuildBoxProperties(OMathBox ocBox)
        {
            M.BoxProperties bp = null;
            if (ocBox.HasOperatorEmulator)
            {
                bp = bp ?? new M.BoxProperties();
                var opEmu = bp.OperatorEmulator = new M.OperatorEmulator();
                if(!ocBox.IsOperatorEmulator)
                {
                    opEmu.Val = M.BooleanValues.Zero;
                }
            }
            // The alignment flag is emitted only while the box is an operator emulator. An
            // alignment point on a box that is not an operator emulator is dropped on write, even
            // when HasAlignmentPoint is set.
            if (ocBox.HasAlignmentPoint && ocBox.IsOperatorEmulator)
            {
                bp = bp ?? new M.BoxProperties();
                var aln = bp.Alignment = new M.Alignment();
                if(!ocBox.IsAlignmentPoint)
                {
                    aln.Val = M.BooleanValues.Zero;
                }
            }
            if(ocBox.HasDifferential)
            {
                bp = bp ?? new M.BoxProperties();
                var diff = bp.Differential = new M.Differential();
                if(!ocBox.IsDifferential)
                {
                    diff.Val = M.BooleanValues.Zero;
                }
            }
            if(ocBox.HasNoBreak)
            {
                bp = bp ?? new M.BoxProperties();
                var noBreak = bp.NoBreak = new M.NoBreak();
                if(!ocBox.NoBreak)
                {
                    noBreak.Val = M.BooleanValues.Zero;
                }
            }
            // BreakAt -1 writes no brk element. A value of 0 writes a bare brk, and any other
            // value also sets alnAt. For example, BreakAt 3 gives a brk element with alnAt 3,
            // which reads back as 3.
            if(ocBox.BreakAt != -1)
            {
                bp = bp ?? new M.BoxProperties();
                var brk = bp.Break = new M.Break();
                if(ocBox.BreakAt != 0)
                {
                    brk.AlignAt = ocBox.BreakAt;
                }
            }
            // A box with only a run format still produces a BoxProperties element carrying just
            // ctrlPr.
            if (ocBox.RunFormat != null)
            {
                bp = bp ?? new M.BoxProperties();
                bp.ControlProperties = (M.ControlProperties)ocBox.RunFormat.Clone().Element;
            }
            return bp;
        }
        #endregion OMathBox.
    }
}
