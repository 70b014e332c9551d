namespace GrapeCity.Spreadsheet.Drawing {
public partial class WorksheetDrawing : GrapeCity.Spreadsheet.Charts.IChartObjects, GrapeCity.Spreadsheet.Drawing.IShapes, GrapeCity.Spreadsheet.Drawing.IPictures, GrapeCity.Spreadsheet.FormControls.IButtons, IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IButton>, GrapeCity.Spreadsheet.FormControls.IDropDowns, IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IDropDown>, GrapeCity.Spreadsheet.FormControls.ICheckBoxes, IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ICheckBox>, GrapeCity.Spreadsheet.FormControls.ISpinners, IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ISpinner>, GrapeCity.Spreadsheet.FormControls.IListBoxes, IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IListBox>, GrapeCity.Spreadsheet.FormControls.IOptionButtons, IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IOptionButton>, GrapeCity.Spreadsheet.FormControls.IGroupBoxes, IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IGroupBox>, GrapeCity.Spreadsheet.FormControls.ILabels, IReadonlyArray<GrapeCity.Spreadsheet.FormControls.ILabel>, GrapeCity.Spreadsheet.FormControls.IScrollBars, IReadonlyArray<GrapeCity.Spreadsheet.FormControls.IScrollBar>, GrapeCity.Spreadsheet.Slicers.ISlicers {
        /// <summary>
        /// Mirrors a handle across the shape's axes. A vertical flip swaps the top and bottom rows
        /// of handles, and a horizontal flip swaps the left and right columns. The horizontal step
        /// reads the result of the vertical step, so both flips compose: TopLeft with both flags
        /// becomes BottomLeft and then BottomRight. Handles not listed in a switch, such as Left
        /// and Right under a vertical flip, pass through unchanged.
        /// </summary>
        private GrapeCity.Spreadsheet.Drawing.ResizeAnchor FlipAnchor(GrapeCity.Spreadsheet.Drawing.ResizeAnchor anchor, bool flipV, bool flipH) {
            GrapeCity.Spreadsheet.Drawing.ResizeAnchor result = anchor;
            // Left and Right have no case here, because a vertical mirror does not move a handle
            // that sits on the vertical midline.
            if (flipV) {
                switch (anchor) {
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopLeft: {
                        result = Spreadsheet.Drawing.ResizeAnchor.BottomLeft;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Top: {
                        result = Spreadsheet.Drawing.ResizeAnchor.Bottom;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopRight: {
                        result = Spreadsheet.Drawing.ResizeAnchor.BottomRight;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight: {
                        result = Spreadsheet.Drawing.ResizeAnchor.TopRight;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Bottom: {
                        result = Spreadsheet.Drawing.ResizeAnchor.Top;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft: {
                        result = Spreadsheet.Drawing.ResizeAnchor.TopLeft;
                        break;
                    }
                }
            }
            // Switches on result rather than anchor so that a prior vertical swap is carried into
            // the horizontal one.
            if (flipH) {
                switch (result) {
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopLeft: {
                        result = Spreadsheet.Drawing.ResizeAnchor.TopRight;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopRight: {
                        result = Spreadsheet.Drawing.ResizeAnchor.TopLeft;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Right: {
                        result = Spreadsheet.Drawing.ResizeAnchor.Left;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight: {
                        result = Spreadsheet.Drawing.ResizeAnchor.BottomLeft;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft: {
                        result = Spreadsheet.Drawing.ResizeAnchor.BottomRight;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Left: {
                        result = Spreadsheet.Drawing.ResizeAnchor.Right;
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Re-expresses a handle and its ratio in the frame of a shape turned by the given rotation
        /// in degrees. The shape is treated as turned by 90, 180 or 270 degrees, picked by nearest
        /// quarter turn. The handle is renamed accordingly and the width and height ratios are
        /// swapped and negated to match. Afterwards a side handle keeps only the ratio component
        /// along its own axis. The outputs start as copies of the inputs, so a rotation near 0
        /// changes nothing except that final zeroing.
        /// </summary>
        public void NormalizeResizeAnchor(GrapeCity.Spreadsheet.Drawing.ResizeAnchor _resizeAnchor, GrapeCity.Drawing.Size _resizeRatio, double rotation, out GrapeCity.Spreadsheet.Drawing.ResizeAnchor resizeAnchor, out GrapeCity.Drawing.Size resizeRatio) {
            resizeAnchor = _resizeAnchor;
            resizeRatio = _resizeRatio;
            // Adding 45 before dividing by 90 rounds to the nearest quarter turn: if the positive
            // angle is 100, 145 / 90 truncates to 1; if it is 30, 75 / 90 gives 0. A result of 0
            // or 4 matches no branch below, so both behave like no rotation.
            double quadrant = GrapeCity.Drawing.GeometryHelper.ToPositiveDegree(rotation) + 45;
            quadrant = (((int)(quadrant / 90)));
            // A quarter turn: each handle moves one position counter-clockwise around the box,
            // TopLeft to BottomLeft, Right to Top and so on.
            if (quadrant == 1) {
                switch (_resizeAnchor) {
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopLeft: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.BottomLeft;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopRight: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.TopLeft;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.TopRight;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.BottomRight;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Top: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.Left;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Right: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.Top;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Bottom: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.Right;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Left: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.Bottom;
                        break;
                    }
                    // An anchor outside the eight handles returns here with the outputs still
                    // equal to the inputs, skipping the ratio swap and the side-handle zeroing
                    // below.
                    default: {
                        return;
                    }
                }
                // The ratio is rotated with the handle: (w, h) becomes (h, -w). For example, Right
                // with (0.2, 0) becomes Top with (0, -0.2).
                resizeRatio.Height = (-_resizeRatio.Width);
                resizeRatio.Width = _resizeRatio.Height;
            }
            else if (quadrant == 2) {
                switch (_resizeAnchor) {
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopLeft: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.BottomRight;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopRight: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.BottomLeft;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.TopLeft;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.TopRight;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Top: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.Bottom;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Right: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.Left;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Bottom: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.Top;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Left: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.Right;
                        break;
                    }
                    default: {
                        return;
                    }
                }
                resizeRatio.Height = (-_resizeRatio.Height);
                resizeRatio.Width = (-_resizeRatio.Width);
            }
            else if (quadrant == 3) {
                switch (_resizeAnchor) {
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopLeft: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.TopRight;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopRight: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.BottomRight;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.BottomLeft;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.TopLeft;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Top: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.Right;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Right: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.Bottom;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Bottom: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.Left;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Left: {
                        resizeAnchor = Spreadsheet.Drawing.ResizeAnchor.Top;
                        break;
                    }
                    default: {
                        return;
                    }
                }
                // (w, h) becomes (-h, w), the inverse of the quadrant 1 mapping.
                resizeRatio.Height = _resizeRatio.Width;
                resizeRatio.Width = (-_resizeRatio.Height);
            }
            // A side handle may only change one dimension, so the other ratio component is
            // cleared. After a rotation it may have received a value swapped in from the other
            // axis. This also runs when no rotation applied.
            switch (resizeAnchor) {
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Right: {
                    goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Left;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Left: {
                    resizeRatio.Height = 0;
                    break;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Top: {
                    goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Bottom;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Bottom: {
                    resizeRatio.Width = 0;
                    break;
                }
            }
        }
        /// <summary>
        /// Decides whether the aspect ratio is locked and returns the ratio GetReSizeRatio
        /// produces. An explicit lockRatio wins. When it is null, the flag comes from the object's
        /// LockAspectRatio if the object is an IShapeBase, and is false for any other object.
        /// </summary>
        private GrapeCity.Drawing.Size ResolveResizeRatio(GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject, GrapeCity.Spreadsheet.Drawing.ResizeAnchor resizeAnchor, GrapeCity.Drawing.Size resizeRatio, bool? lockRatio) {
            bool lockAspectRatio;
            if (lockRatio == null) {
                GrapeCity.Spreadsheet.Drawing.IShapeBase shape = drawingObject as GrapeCity.Spreadsheet.Drawing.IShapeBase;
                lockAspectRatio = shape != null && shape.LockAspectRatio;
            }
            else {
                lockAspectRatio = lockRatio.Value;
            }
            return GetReSizeRatio(drawingObject, resizeAnchor, ref resizeRatio, lockAspectRatio);
        }
        /// <summary>
        /// Applies an aspect-ratio lock to a drag ratio. The ratio is also updated in place through
        /// the ref parameter and returned. Only the four corner handles are affected; side handles,
        /// and any call with lockRatio false, return the ratio untouched. For a corner, the current
        /// rectangle is read and the drag tested for crossing the opposite edge. AdjustResizeRatio
        /// then equalises the components, bracketed by the mirroring described below.
        /// </summary>
        public GrapeCity.Drawing.Size GetReSizeRatio(GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject, GrapeCity.Spreadsheet.Drawing.ResizeAnchor resizeAnchor, ref GrapeCity.Drawing.Size resizeRatio, bool lockRatio) {
            if (lockRatio) {
                // The chained goto statements make all four corners run the TopRight block; the
                // block then uses resizeAnchor itself to pick signs.
                switch (resizeAnchor) {
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopLeft: {
                        goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft: {
                        goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight: {
                        goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopRight;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopRight: {
                        GrapeCity.Drawing.Rectangle rect = GetRectangle(null, drawingObject);
                        // Flip detection runs on pixel deltas (ratio times size) with inflate
                        // false, matching how a normal corner drag is measured.
                        bool flipH = ShouldFlipH(resizeAnchor, rect.Width, (resizeRatio.Width * rect.Width), false);
                        bool flipV = ShouldFlipV(resizeAnchor, rect.Height, (resizeRatio.Height * rect.Height), false);
                        // When only the width crosses over, the ratio is mirrored to the
                        // equivalent drag that stays on the same side. For a left corner, w
                        // becomes 2 - w, so 2.5 (dragging the left edge 2.5 widths right, giving a
                        // 1.5-width shape flipped) becomes -0.5 (a 1.5-width shape unflipped). For
                        // a right corner the mirror is around -1, giving -2 - w.
                        if (flipH && !flipV) {
                            if (resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopLeft || resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft) {
                                resizeRatio.Width = (2 - resizeRatio.Width);
                            }
                            else {
                                resizeRatio.Width = (-2 - resizeRatio.Width);
                            }
                        }
                        // Same mirroring for the height. Top corners mirror around 1, bottom
                        // corners around -1. When both axes cross, neither component is mirrored.
                        if (flipV && !flipH) {
                            if (resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopLeft || resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopRight) {
                                resizeRatio.Height = (2 - resizeRatio.Height);
                            }
                            else {
                                resizeRatio.Height = (-2 - resizeRatio.Height);
                            }
                        }
                        // Proportions are balanced on the mirrored, unflipped ratio so that the
                        // size comparison inside works on a normal rectangle.
                        AdjustResizeRatio(drawingObject, resizeAnchor, ref resizeRatio);
                        // Reapplies the same mirror to return to the crossed-over drag. Because 2
                        // - (2 - w) = w, this exactly undoes the first step on whatever values
                        // AdjustResizeRatio left.
                        if (flipH && !flipV) {
                            if (resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopLeft || resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft) {
                                resizeRatio.Width = (2 - resizeRatio.Width);
                            }
                            else {
                                resizeRatio.Width = (-2 - resizeRatio.Width);
                            }
                        }
                        if (flipV && !flipH) {
                            if (resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopLeft || resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopRight) {
                                resizeRatio.Height = (2 - resizeRatio.Height);
                            }
                            else {
                                resizeRatio.Height = (-2 - resizeRatio.Height);
                            }
                        }
                        break;
                    }
                }
            }
            return resizeRatio;
        }
        /// <summary>
        /// Forces a corner ratio to equal width and height proportions. It builds two candidates:
        /// one driven by the width ratio and one driven by the height ratio. Both are measured
        /// through GetResizeRectangle as previews, and whichever gives the larger rectangle is
        /// kept. For BottomRight with (0.5, 0.2), the candidates are (0.5, 0.5) and (0.2, 0.2); the
        /// first is larger on both axes, so the ratio becomes (0.5, 0.5).
        /// </summary>
        private void AdjustResizeRatio(GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject, GrapeCity.Spreadsheet.Drawing.ResizeAnchor resizeAnchor, ref GrapeCity.Drawing.Size resizeRatio) {
            GrapeCity.Spreadsheet.Drawing.WorksheetDrawing worksheetDrawing = drawingObject.WorksheetDrawing;
            // The geometry is measured on the object's own drawing collection, but this instance
            // is used when the object has none or when it is the source image of a picture being
            // cropped here.
            if (drawingObject.WorksheetDrawing == null || this.ShapeEditingData != null && this.ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.CroppingPicture && this.ShapeEditingData.SourceImage == drawingObject) {
                worksheetDrawing = this;
            }
            GrapeCity.Drawing.Size ratio = new GrapeCity.Drawing.Size(resizeRatio.Width, resizeRatio.Height);
            // Width-driven candidate. On TopLeft and BottomRight both edges move the same way for
            // growth, so the height ratio copies the width ratio. On TopRight and BottomLeft
            // growth has opposite signs on the two axes, so it is negated.
            switch (resizeAnchor) {
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopLeft: {
                    goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight: {
                    ratio.Height = resizeRatio.Width;
                    break;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopRight: {
                    goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft: {
                    ratio.Height = -resizeRatio.Width;
                    break;
                }
            }
            // The object is passed as both active and target, so the rotation difference is zero
            // and no handle remapping occurs. Inflate is false and preview true, so no flip flags
            // are written while measuring.
            GrapeCity.Drawing.Rectangle widthBasedRect = worksheetDrawing.GetResizeRectangle(drawingObject, drawingObject, resizeAnchor, ratio, false, true, false, false, true);
            // The candidate is rebuilt from the caller's ratio, so the height-driven case does not
            // see the width-driven values.
            ratio = new GrapeCity.Drawing.Size(resizeRatio.Width, resizeRatio.Height);
            switch (resizeAnchor) {
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopRight: {
                    goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft: {
                    ratio.Width = -resizeRatio.Height;
                    break;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopLeft: {
                    goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight: {
                    ratio.Width = resizeRatio.Height;
                    break;
                }
            }
            GrapeCity.Drawing.Rectangle heightBasedRect = worksheetDrawing.GetResizeRectangle(drawingObject, drawingObject, resizeAnchor, ratio, false, true, false, false, true);
            // The width-driven candidate wins only if it is strictly larger in both width and
            // height; ties or mixed results fall to the height-driven branch.
            if (widthBasedRect.Width > heightBasedRect.Width && widthBasedRect.Height > heightBasedRect.Height) {
                switch (resizeAnchor) {
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopLeft: {
                        goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight: {
                        resizeRatio.Height = resizeRatio.Width;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopRight: {
                        goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft: {
                        resizeRatio.Height = -resizeRatio.Width;
                        break;
                    }
                }
            }
            else {
                switch (resizeAnchor) {
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopRight: {
                        goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft: {
                        resizeRatio.Width = -resizeRatio.Height;
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopLeft: {
                        goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight: {
                        resizeRatio.Width = resizeRatio.Height;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Reports whether a horizontal drag of resizeHorizontal pixels pushes the moving edge past
        /// the opposite edge. Left-side handles cross on positive movement, right-side handles on
        /// negative movement. Top, Bottom and any other anchor always return false. With inflate
        /// the shape grows or shrinks about its centre, so the crossing threshold is half the
        /// width. Example with width 100: a Left drag of 120 returns true, 80 returns false, and 60
        /// with inflate returns true.
        /// </summary>
        public bool ShouldFlipH(GrapeCity.Spreadsheet.Drawing.ResizeAnchor resizeAnchor, double rectWidth, double resizeHorizontal, bool inflate) {
            switch (resizeAnchor) {
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopLeft: {
                    goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Left;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft: {
                    goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Left;
                }
                // A positive delta moves the left edge rightward toward the right edge; only a
                // move longer than the width crosses it.
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Left: {
                    if (inflate) {
                        if (resizeHorizontal > 0 && System.Math.Abs(resizeHorizontal) > rectWidth / 2) {
                            return true;
                        }
                    }
                    else {
                        if (resizeHorizontal > 0 && System.Math.Abs(resizeHorizontal) > rectWidth) {
                            return true;
                        }
                    }
                    break;
                }
            }
            switch (resizeAnchor) {
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopRight: {
                    goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Right;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight: {
                    goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Right;
                }
                // Mirror case: the right edge crosses the left edge when it moves left (negative
                // delta) by more than the width.
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Right: {
                    if (inflate) {
                        if (resizeHorizontal < 0 && System.Math.Abs(resizeHorizontal) > rectWidth / 2) {
                            return true;
                        }
                    }
                    else {
                        if (resizeHorizontal < 0 && System.Math.Abs(resizeHorizontal) > rectWidth) {
                            return true;
                        }
                    }
                    break;
                }
            }
            return false;
        }
        /// <summary>
        /// Vertical counterpart of ShouldFlipH. Top-row handles cross the bottom edge on a positive
        /// delta larger than the height, and bottom-row handles cross on a negative one. With
        /// inflate, half the height is the threshold; Left, Right and unlisted anchors return
        /// false.
        /// </summary>
        public bool ShouldFlipV(GrapeCity.Spreadsheet.Drawing.ResizeAnchor resizeAnchor, double rectHeight, double resizeVertical, bool inflate) {
            switch (resizeAnchor) {
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopLeft: {
                    goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Top;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopRight: {
                    goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Top;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Top: {
                    if (inflate) {
                        if (resizeVertical > 0 && System.Math.Abs(resizeVertical) > rectHeight / 2) {
                            return true;
                        }
                    }
                    else {
                        if (resizeVertical > 0 && System.Math.Abs(resizeVertical) > rectHeight) {
                            return true;
                        }
                    }
                    break;
                }
            }
            // The bottom-row test uses an if instead of a switch, but the rule is the same as the
            // top-row one with the sign reversed.
            if (resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft || resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight || resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Bottom) {
                if (inflate) {
                    if (resizeVertical < 0 && System.Math.Abs(resizeVertical) > rectHeight / 2) {
                        return true;
                    }
                }
                else {
                    if (resizeVertical < 0 && System.Math.Abs(resizeVertical) > rectHeight) {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the rectangle a drawing object would have after dragging a handle by a
        /// size-relative ratio. When both objects are shapes, the handle and ratio are first
        /// translated into the target's frame using the rotation difference. This lets one drag on
        /// the active shape resize every selected shape consistently. The current rectangle comes
        /// from the chart sheet layout or from the object's cell anchor points. The ratio is scaled
        /// to pixels and the core overload does the geometry. With preview false, flip flags may be
        /// toggled and the result is corrected.
        /// </summary>
        public GrapeCity.Drawing.Rectangle GetResizeRectangle(GrapeCity.Spreadsheet.Drawing.DrawingObject activeDrawingObject, GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject, GrapeCity.Spreadsheet.Drawing.ResizeAnchor resizeAnchor, GrapeCity.Drawing.Size resizeRatio, bool inflate, bool preview = true, bool updateLocation = false, bool byScale = false, bool fitBound = true, bool applyDisplayFormulas = false, double zoomScale = 1) {
            GrapeCity.Spreadsheet.Drawing.ResizeAnchor anchor = resizeAnchor;
            GrapeCity.Drawing.Size ratio = resizeRatio;
            GrapeCity.Spreadsheet.Drawing.IShapeBase activeShape = activeDrawingObject as GrapeCity.Spreadsheet.Drawing.IShapeBase;
            if (activeShape != null) {
                GrapeCity.Spreadsheet.Drawing.IShapeBase shape = drawingObject as GrapeCity.Spreadsheet.Drawing.IShapeBase;
                if (shape != null) {
                    double rotation = shape.Rotation - activeShape.Rotation;
                    // The rotation passed is relative, so a target turned 90 degrees more than the
                    // active shape has a Right drag mapped onto its Top handle.
                    NormalizeResizeAnchor(anchor, resizeRatio, rotation, out anchor, out ratio);
                }
            }
            Worksheet worksheet = this.Worksheet;
            GrapeCity.Drawing.Rectangle rect;
            // On a chart sheet, positions are computed against the sheet's chart bounds (scaled by
            // zoomScale) through the shape at index 0, rather than from cell anchors.
            if (worksheet.Type == _WorksheetType.Chart) {
                double width;
                double height;
                GetBoundsForChartSheet(1, out width, out height);
                GrapeCity.Drawing.Rectangle chartBounds = new GrapeCity.Drawing.Rectangle(0, 0, width, height);
                if (zoomScale != 1) {
                    chartBounds.Scale(zoomScale, zoomScale);
                }
                GrapeCity.Spreadsheet.Drawing.DrawingObject chartShape = (GrapeCity.Spreadsheet.Drawing.DrawingObject)GetShape(0);
                rect = chartShape.CalculateRect(null, drawingObject, chartBounds, zoomScale);
            }
            else {
                rect = GetRectangleFromAnchorPoints(null, drawingObject, applyDisplayFormulas, true, zoomScale);
            }
            // A ratio is a fraction of the current size: width 200 with ratio 0.25 gives a
            // 50-pixel delta. For a zero width the ratio itself is used as the pixel delta, so a
            // collapsed object can still be dragged open.
            double resizeWidth = rect.Width == 0 ? ratio.Width : rect.Width * ratio.Width;
            double resizeHeight = rect.Height == 0 ? ratio.Height : rect.Height * ratio.Height;
            GrapeCity.Drawing.Rectangle result = GetResizeRectangle(drawingObject, rect, ref anchor, ref resizeWidth, ref resizeHeight, inflate, preview, updateLocation, byScale, fitBound, zoomScale, applyDisplayFormulas);
            // Only top-level objects are corrected here; objects with a parent are left as the
            // core overload returned them.
            if (!preview && drawingObject._parent == null) {
                CorrectDrawingObjectRectangle(drawingObject, ref result);
            }
            return result;
        }
        /// <summary>
        /// Same pipeline as GetResizeRectangle but for a caller-supplied rectangle, typically one
        /// already being tracked during a drag. It does no chart-sheet or anchor lookup and always
        /// runs the core overload in preview mode, so shape flip flags are never changed. Unlike
        /// the other entry point, updateLocation defaults to true here.
        /// </summary>
        public GrapeCity.Drawing.Rectangle GetPreviewResizeRectangle(GrapeCity.Spreadsheet.Drawing.DrawingObject activeDrawingObject, GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject, GrapeCity.Drawing.Rectangle drawingRect, GrapeCity.Spreadsheet.Drawing.ResizeAnchor resizeAnchor, GrapeCity.Drawing.Size resizeRatio, bool inflate, bool updateLocation = true) {
            GrapeCity.Spreadsheet.Drawing.ResizeAnchor anchor = resizeAnchor;
            GrapeCity.Drawing.Size ratio = resizeRatio;
            GrapeCity.Spreadsheet.Drawing.IShapeBase activeShape = activeDrawingObject as GrapeCity.Spreadsheet.Drawing.IShapeBase;
            if (activeShape != null) {
                GrapeCity.Spreadsheet.Drawing.IShapeBase shape = drawingObject as GrapeCity.Spreadsheet.Drawing.IShapeBase;
                if (shape != null) {
                    double rotation = shape.Rotation - activeShape.Rotation;
                    NormalizeResizeAnchor(anchor, resizeRatio, rotation, out anchor, out ratio);
                }
            }
            double resizeWidth = drawingRect.Width == 0 ? ratio.Width : drawingRect.Width * ratio.Width;
            double resizeHeight = drawingRect.Height == 0 ? ratio.Height : drawingRect.Height * ratio.Height;
            GrapeCity.Drawing.Rectangle result = GetResizeRectangle(drawingObject, drawingRect, ref anchor, ref resizeWidth, ref resizeHeight, inflate, true, updateLocation);
            return result;
        }
        /// <summary>
        /// Core resize geometry on a pixel rectangle. It fixes the point opposite the handle and
        /// moves the handle point by the deltas, then takes the bounding box of the two, which
        /// absorbs edge crossings. Inflate optionally re-centres the box on the old centre. With
        /// updateLocation, it compensates for the shape's rotation so the fixed handle stays put on
        /// screen. Outside preview, it toggles flip flags and clamps the result to the containing
        /// chart or to the sheet origin. Objects that are not IShape produce Rectangle.Empty.
        /// </summary>
        public GrapeCity.Drawing.Rectangle GetResizeRectangle(GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject, GrapeCity.Drawing.Rectangle rect, ref GrapeCity.Spreadsheet.Drawing.ResizeAnchor resizeAnchor, ref double resizeWidth, ref double resizeHeight, bool inflate, bool preview = false, bool updateLocation = false, bool byScale = false, bool fitBound = true, double zoomScale = 1, bool applyDisplayFormulas = false) {
            GrapeCity.Spreadsheet.Drawing.IShape shape = drawingObject as GrapeCity.Spreadsheet.Drawing.IShape;
            if (shape == null) {
                return GrapeCity.Drawing.Rectangle.Empty;
            }
            // The old centre is captured before any changes; the rotation compensation below
            // pivots around it.
            GrapeCity.Drawing.Point center = new GrapeCity.Drawing.Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
            bool flipH = ShouldFlipH(resizeAnchor, rect.Width, resizeWidth, inflate);
            bool flipV = ShouldFlipV(resizeAnchor, rect.Height, resizeHeight, inflate);
            // Committing a drag that crosses an edge toggles the stored flip, so crossing twice
            // restores the original orientation. Previews and graphic frames never change it.
            if (!preview && (flipH | flipV) && !(drawingObject is GrapeCity.Spreadsheet.Drawing.GraphicFrame)) {
                GrapeCity.Spreadsheet.Drawing.Shape shapeObject = drawingObject as GrapeCity.Spreadsheet.Drawing.Shape;
                // The transform is taken by reference so that the toggles write into the shape's
                // properties instead of into a copy.
                ref GrapeCity.Spreadsheet.Drawing.Transform2D transform = ref shapeObject.ShapeProperties._transform2D;
                if (flipH) {
                    transform._flipH = !transform._flipH;
                }
                if (flipV) {
                    transform._flipV = !transform._flipV;
                }
            }
            GrapeCity.Drawing.Point oppositePoint = GetOppositeAnchorPoint(rect, resizeAnchor);
            GrapeCity.Drawing.Point anchorPoint = GetResizeAnchorPoint(rect, resizeAnchor, resizeWidth, resizeHeight);
            // Min and max over the fixed and moved points give a correctly ordered box whichever
            // side of the fixed point the handle ends up on.
            GrapeCity.Drawing.GeometryHelper.MinMax(new GrapeCity.Drawing.Point[] { oppositePoint, anchorPoint }, out double minX, out double maxX, out double minY, out double maxY);
            GrapeCity.Drawing.Rectangle resized = new GrapeCity.Drawing.Rectangle(minX, minY, maxX, maxY);
            // When both points share an X the box has zero width. For Top and Bottom handles,
            // which only move vertically, the original horizontal extent is restored.
            if (oppositePoint.X == anchorPoint.X) {
                resized.X = oppositePoint.X;
                if (resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Top || resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Bottom) {
                    resized.X = rect.X;
                    resized.Width = rect.Width;
                }
            }
            // The same rule applied to the Y axis for Left and Right handles, which keep the
            // original vertical extent.
            if (oppositePoint.Y == anchorPoint.Y) {
                resized.Y = oppositePoint.Y;
                if (resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Left || resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Right) {
                    resized.Y = rect.Y;
                    resized.Height = rect.Height;
                }
            }
            // Symmetric resize about the old centre: the half-extents are the distances from the
            // moved handle point to the centre. For a box from X 0 to 100 (centre 50), a handle
            // point landing at X 120 gives halfWidth 70 and a box from -20 to 120.
            if (inflate) {
                double centerX = rect.X + rect.Width / 2;
                double centerY = rect.Y + rect.Height / 2;
                resized = new GrapeCity.Drawing.Rectangle();
                GrapeCity.Drawing.Point point = GetResizeAnchorPoint(rect, resizeAnchor, resizeWidth, resizeHeight);
                double halfWidth = System.Math.Abs(point.X - centerX), halfHeight = System.Math.Abs(point.Y - centerY);
                resized.left = centerX - halfWidth;
                resized.top = centerY - halfHeight;
                resized.right = centerX + halfWidth;
                resized.bottom = centerY + halfHeight;
                // Side handles keep the original extent on the axis they do not control, as in the
                // non-inflate case above.
                if (resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Top || resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Bottom) {
                    resized.Width = rect.Width;
                    resized.X = rect.X;
                }
                if (resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Left || resizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Right) {
                    resized.Y = rect.Y;
                    resized.Height = rect.Height;
                }
            }
            // The new box is computed in the shape's unrotated frame, so for a rotated shape its
            // corner would drift on screen unless corrected.
            GrapeCity.Drawing.Point newCenter = new GrapeCity.Drawing.Point(resized.X + resized.Width / 2, resized.Y + resized.Height / 2);
            GrapeCity.Drawing.Point location = resized.Location;
            double angle = shape.Rotation * System.Math.PI / 180;
            // The new centre is rotated about the old centre. The new top-left is taken into
            // screen space around the old centre and then back into the shape frame around the new
            // centre. A rotated shape therefore keeps its fixed handle in place while resizing.
            if (updateLocation) {
                newCenter = GrapeCity.Drawing.GeometryHelper.Rotate(center, newCenter, angle);
                location = GrapeCity.Drawing.GeometryHelper.Rotate(center, location, angle);
                location = GrapeCity.Drawing.GeometryHelper.Rotate(newCenter, location, -angle);
            }
            // The position and the size are applied separately: the origin moves by the offset,
            // and the width and height are copied from the resized box afterwards.
            double offsetX = location.X - rect.X; double offsetY = location.Y - rect.Y;
            if (offsetX != 0 || offsetY != 0) {
                rect.X += offsetX;
                rect.Y += offsetY;
                // Scaled moves keep the origin from going negative by moving it to zero and
                // recomputing the extent from Width - X.
                if (byScale) {
                    if (rect.X < 0) {
                        double newWidth = rect.Width - rect.X;
                        rect.left = 0;
                        rect.Width = newWidth;
                    }
                    if (rect.Y < 0) {
                        double newHeight = rect.Height - rect.Y;
                        rect.top = 0;
                        rect.Height = newHeight;
                    }
                }
            }
            rect.Width = resized.Width;
            rect.Height = resized.Height;
            // Non-preview results pass through CorrectDrawingObjectRectangle both before and after
            // bounds clamping, so the clamped rectangle is corrected too.
            if (!preview) {
                CorrectDrawingObjectRectangle(drawingObject, ref rect);
                if (fitBound) {
                    // A shape inside a chart is kept within the chart's bounds by shifting it back
                    // inside, shrinking it only when it is larger than the bounds. Example with
                    // bounds 0 to 300: a box from 280 to 340 exceeds the right edge by 40 and
                    // moves to 240 to 300.
                    GrapeCity.Spreadsheet.Drawing.Shape chartShape = drawingObject.FindChartShape(false);
                    if (chartShape != null) {
                        Worksheet worksheet = this.Worksheet;
                        GrapeCity.Drawing.Rectangle bounds;
                        if (worksheet.Type == _WorksheetType.Chart) {
                            double chartWidth;
                            double chartHeight;
                            GetBoundsForChartSheet(1, out chartWidth, out chartHeight);
                            bounds = new GrapeCity.Drawing.Rectangle(0, 0, chartWidth, chartHeight);
                            if (zoomScale != 1) {
                                bounds.Scale(zoomScale, zoomScale);
                            }
                        }
                        else {
                            bounds = GetRectangleFromAnchorPoints(null, chartShape, applyDisplayFormulas, true, zoomScale);
                        }
                        if (rect.left < bounds.left) {
                            rect.right = System.Math.Min(rect.right + (bounds.left - rect.left), bounds.right);
                            rect.left = bounds.left;
                        }
                        if (rect.right > bounds.right) {
                            rect.left = System.Math.Max(rect.left - (rect.right - bounds.right), bounds.left);
                            rect.right = bounds.right;
                        }
                        if (rect.top < bounds.top) {
                            rect.bottom = System.Math.Min(rect.bottom + (bounds.top - rect.top), bounds.bottom);
                            rect.top = bounds.top;
                        }
                        if (rect.bottom > bounds.bottom) {
                            rect.top = System.Math.Max(rect.top - (rect.bottom - bounds.bottom), bounds.top);
                            rect.bottom = bounds.bottom;
                        }
                    }
                    else {
                        // Outside a chart the box may not start above or left of the sheet origin.
                        if (rect.left < 0) {
                            rect.left = 0;
                        }
                        if (rect.top < 0) {
                            rect.top = 0;
                        }
                        // When ShouldRefineAnchorAfterMove reports a refinement, a scaled resize
                        // shifts the origin, clamped at zero as above, while a normal resize moves
                        // the far edges instead. The normal case clamps width and height at zero
                        // so the box cannot invert.
                        if (ShouldRefineAnchorAfterMove(rect.left, rect.top, rect.right, rect.bottom, out double refineX, out double refineY, 1)) {
                            if (byScale) {
                                rect.left += refineX;
                                rect.top += refineY;
                                if (byScale) {
                                    if (rect.X < 0) {
                                        double newWidth = rect.Width - rect.X;
                                        rect.left = 0;
                                        rect.Width = newWidth;
                                    }
                                    if (rect.Y < 0) {
                                        double newHeight = rect.Height - rect.Y;
                                        rect.top = 0;
                                        rect.Height = newHeight;
                                    }
                                }
                            }
                            else {
                                rect.right += refineX;
                                rect.bottom += refineY;
                                if (rect.Width < 0) {
                                    rect.Width = 0;
                                }
                                if (rect.Height < 0) {
                                    rect.Height = 0;
                                }
                            }
                        }
                    }
                }
                CorrectDrawingObjectRectangle(drawingObject, ref rect);
            }
            return rect;
        }
        /// <summary>
        /// Resizes an object expressed as two cell anchor points (row or column plus an offset) by
        /// moving the point under the handle. For side handles the moving point is a corner built
        /// from one coordinate of each point. After the move, only the coordinates the handle
        /// controls are written back, and the pair is reordered. Returns true only if a row or
        /// column index changed; a move that changes offsets alone returns false even though the
        /// points were updated. Anchors outside the eight handles return false without touching
        /// either point.
        /// </summary>
        internal bool ResizeBy(ref GrapeCity.Spreadsheet.Drawing.AnchorPoint startAnchorPoint, ref GrapeCity.Spreadsheet.Drawing.AnchorPoint endAnchorPoint, GrapeCity.Spreadsheet.Drawing.ResizeAnchor resizeAnchor, double horizontal, double vertical) {
            GrapeCity.Spreadsheet.Drawing.AnchorPoint originalStart = startAnchorPoint;
            GrapeCity.Spreadsheet.Drawing.AnchorPoint originalEnd = endAnchorPoint;
            GrapeCity.Spreadsheet.Drawing.AnchorPoint movingPoint;
            switch (resizeAnchor) {
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopLeft: {
                    goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Top;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Top: {
                    movingPoint = startAnchorPoint;
                    break;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopRight: {
                    goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Right;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Right: {
                    // Right and TopRight drag the top-right corner: the start row combined with
                    // the end column.
                    movingPoint = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(startAnchorPoint.Row, startAnchorPoint.RowOffset, endAnchorPoint.Column, endAnchorPoint.ColumnOffset);
                    break;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight: {
                    goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Bottom;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Bottom: {
                    movingPoint = endAnchorPoint;
                    break;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft: {
                    goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Left;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Left: {
                    // Left and BottomLeft drag the bottom-left corner: the end row combined with
                    // the start column.
                    movingPoint = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(endAnchorPoint.Row, endAnchorPoint.RowOffset, startAnchorPoint.Column, startAnchorPoint.ColumnOffset);
                    break;
                }
                default: {
                    return false;
                }
            }
            MoveBy(ref movingPoint, horizontal, vertical, 1);
            switch (resizeAnchor) {
                // TopLeft replaces the whole start point. When the distance to the end point on an
                // axis is under 5, the start is then nudged by an amount derived from that
                // distance. For example, a distance of 3 gives an adjustment of -2. Only this
                // handle applies the nudge.
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopLeft: {
                    startAnchorPoint = movingPoint;
                    GetDistance(ref endAnchorPoint, ref movingPoint, out double distanceX, out double distanceY);
                    double adjustX, adjustY;
                    if (System.Math.Abs(distanceX) < 5) {
                        adjustX = distanceX >= 0 ? distanceX - 5 : 5 - distanceX;
                    }
                    else {
                        adjustX = 0;
                    }
                    if (System.Math.Abs(distanceY) < 5) {
                        adjustY = distanceY >= 0 ? distanceY - 5 : 5 - distanceY;
                    }
                    else {
                        adjustY = 0;
                    }
                    if (adjustX != 0 || adjustY != 0) {
                        MoveBy(ref startAnchorPoint, adjustX, adjustY, 1);
                    }
                    break;
                }
                // A top drag takes only the row part of the moved point, so the start column stays
                // fixed.
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Top: {
                    startAnchorPoint.Row = movingPoint.Row;
                    startAnchorPoint.RowOffset = movingPoint.RowOffset;
                    break;
                }
                // TopRight writes the column into the end point and then falls into Top to write
                // the row into the start point, since those coordinates live in different points.
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.TopRight: {
                    endAnchorPoint.Column = movingPoint.Column;
                    endAnchorPoint.ColumnOffset = movingPoint.ColumnOffset;
                    goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Top;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Right: {
                    endAnchorPoint.Column = movingPoint.Column;
                    endAnchorPoint.ColumnOffset = movingPoint.ColumnOffset;
                    break;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomRight: {
                    endAnchorPoint = movingPoint;
                    break;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Bottom: {
                    endAnchorPoint.Row = movingPoint.Row;
                    endAnchorPoint.RowOffset = movingPoint.RowOffset;
                    break;
                }
                // BottomLeft writes the column into the start point and falls into Bottom for the
                // row, mirroring TopRight.
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.BottomLeft: {
                    startAnchorPoint.Column = movingPoint.Column;
                    startAnchorPoint.ColumnOffset = movingPoint.ColumnOffset;
                    goto case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Bottom;
                }
                case GrapeCity.Spreadsheet.Drawing.ResizeAnchor.Left: {
                    startAnchorPoint.Column = movingPoint.Column;
                    startAnchorPoint.ColumnOffset = movingPoint.ColumnOffset;
                    break;
                }
            }
            // A drag past the opposite edge leaves start after end, so the pair is reordered
            // before comparing.
            NormalizeAnchorPoints(ref startAnchorPoint, ref endAnchorPoint);
            return originalStart.Row != startAnchorPoint.Row || originalStart.Column != startAnchorPoint.Column || originalEnd.Row != endAnchorPoint.Row || originalEnd.Column != endAnchorPoint.Column;
        }
        /// <summary>
        /// Puts each axis in order so that start is never after end. Rows are compared first by
        /// index and then by offset within the same row, and columns likewise. Axes are handled
        /// independently, so crossing in only one direction swaps only that axis. For example,
        /// start row 5 offset 10 with end row 3 offset 2 becomes start row 3 offset 2 with end row
        /// 5 offset 10.
        /// </summary>
        private void NormalizeAnchorPoints(ref GrapeCity.Spreadsheet.Drawing.AnchorPoint start, ref GrapeCity.Spreadsheet.Drawing.AnchorPoint end) {
            if (start.Row > end.Row) {
                int row = start.Row;
                start.Row = end.Row;
                end.Row = row;
                double rowOffset = start.RowOffset;
                start.RowOffset = end.RowOffset;
                end.RowOffset = rowOffset;
            }
            else if (start.Row == end.Row && start.RowOffset > end.RowOffset) {
                double rowOffset = start.RowOffset;
                start.RowOffset = end.RowOffset;
                end.RowOffset = rowOffset;
            }
            if (start.Column > end.Column) {
                int column = start.Column;
                start.Column = end.Column;
                end.Column = column;
                double columnOffset = start.ColumnOffset;
                start.ColumnOffset = end.ColumnOffset;
                end.ColumnOffset = columnOffset;
            }
            else if (start.Column == end.Column && start.ColumnOffset > end.ColumnOffset) {
                double columnOffset = start.ColumnOffset;
                start.ColumnOffset = end.ColumnOffset;
                end.ColumnOffset = columnOffset;
            }
        }
        /// <summary>
        /// Moves selected children of a group by shifting the group's root, working in coordinates
        /// relative to the root. It does nothing for a null array, for objects without a parent, or
        /// for objects inside a chart. The first selected element decides all three checks, so it
        /// must not be null and the array must not be empty.
        /// </summary>
        private void MoveSelectedChildren(GrapeCity.Spreadsheet.Drawing.DrawingObject[] selected, double horizontal, double vertical) {
            if (selected != null) {
                if (selected[0].Parent == null) {
                    return;
                }
                else {
                    GrapeCity.Spreadsheet.Drawing.Shape chartShape = selected[0].FindChartShape(false);
                    if (chartShape != null) {
                        return;
                    }
                }
                GrapeCity.Spreadsheet.Drawing.DrawingObject root = selected[0].Root;
                bool displayFormulas = ownerWorksheet.View.DisplayFormulas;
                GrapeCity.Drawing.Rectangle rootRect = GetRectangleFromAnchorPoints(null, root, displayFormulas, true, 1);
                // The cast assumes the root of a parented object is a group shape.
                GrapeCity.Spreadsheet.Drawing.Shape[] children = GetChildrenShapes((GrapeCity.Spreadsheet.Drawing.GroupShape)root);
                GrapeCity.Drawing.Rectangle bounds = new GrapeCity.Drawing.Rectangle();
                // Seeds the union with the first selected eligible child's moved rectangle, so the
                // bounds are not anchored at an empty rectangle's origin. Connectors attached at
                // either end are skipped here and in the next loop.
                for (int index = 0; index < children.Length; index++) {
                    GrapeCity.Spreadsheet.Drawing.ConnectionShape connector = children[index] as GrapeCity.Spreadsheet.Drawing.ConnectionShape;
                    if (connector == null || !connector.IsBeginConnected() && !connector.IsEndConnected()) {
                        if (children[index].Selected) {
                            bounds = GetRectangleFromAnchorPoints(null, children[index], displayFormulas, false, 1);
                            bounds.Offset(-rootRect.X, -rootRect.Y);
                            bounds.Offset(horizontal, vertical);
                            break;
                        }
                    }
                }
                // Unions every eligible child, root-relative, with selected ones shifted by the
                // requested offset, giving the group's prospective extent.
                for (int index = 0; index < children.Length; index++) {
                    GrapeCity.Spreadsheet.Drawing.ConnectionShape connector = children[index] as GrapeCity.Spreadsheet.Drawing.ConnectionShape;
                    if (connector == null || !connector.IsBeginConnected() && !connector.IsEndConnected()) {
                        GrapeCity.Drawing.Rectangle childRect = GetRectangleFromAnchorPoints(null, children[index], displayFormulas, false, 1);
                        childRect.Offset(-rootRect.X, -rootRect.Y);
                        if (children[index].Selected) {
                            childRect.Offset(horizontal, vertical);
                        }
                        bounds.Union(childRect);
                    }
                }
                // The horizontal shift is recomputed from the prospective bounds while the
                // vertical offset is passed on unchanged. With a root width of 200, bounds from 10
                // to 190 give 0, and bounds from -10 to 200 give 10.
                horizontal = -(bounds.Right - rootRect.Width + bounds.Left);
                MoveByInternal(root, horizontal, vertical, false);
            }
        }
    }
}
