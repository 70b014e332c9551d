/*
 * Draws a stacked form of the expanded barcode. The bkf width sequence is read in groups of 21
 * entries and split across RowCount rows. Each row gets start and end modules, and a band three
 * vertical modules high separates it from the next row. GetElementCount decides how many groups
 * each row holds, may lower RowCount, and returns the widest row's width in modules, or 0 to fall
 * back on the base class. CalculateAutoModuleSize and OnCalculateSize set InnerModuleSize,
 * m_yModule and MinHeight from that width, and OnRender reads those fields and the RowCount they
 * left without clamping it again.
 */
using System;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
    class InnerRSSExpandedStacked: InnerRSSExpanded
    {
        /// <summary>
        /// Requested number of rows; GetElementCount may lower it so no row is left empty, and the
        /// field keeps the lowered value.
        /// </summary>
        public int RowCount = 2;

        /// <summary>
        /// Splits the groups over the rows, rounding up, and returns groups per row times 49 plus 4
        /// modules. For 5 groups and RowCount 4 there are 2 per row; 2*4-5=3 is at least 2, so
        /// RowCount drops to 3, and 2*3-5=1 stops the loop. The rows then hold 2, 2 and 1 groups,
        /// and the width is 102.
        /// </summary>
        private double GetElementCount()
        {
            int numberOfModulesInChar = 21;
            // Each group of 21 bkf entries counts as one element.
            int expandedWidthSum = bkf.Length / numberOfModulesInChar;

            if (GS1CompositeType == GS1CompositeTypes.seNone  && RowCount > expandedWidthSum)
                RowCount = expandedWidthSum;
            int elements = (int)expandedWidthSum / RowCount;
            // Ceiling division: 5 groups on 2 rows gives 2 plus 1, so 3.
            elements += expandedWidthSum % RowCount == 0 ? 0 : 1;
            if (GS1CompositeType != GS1CompositeTypes.seNone)
            {
                // With a composite part, a single row or at most two groups returns 0, which
                // callers treat as the cue to use the base class layout.
                if (RowCount == 1 || expandedWidthSum <= 2) return 0;
                // Composite rows hold at least two groups.
                elements = elements > 2 ? elements : 2;

                if (RowCount > expandedWidthSum) RowCount = expandedWidthSum;
            }

            while (((elements * RowCount) - expandedWidthSum) >= elements) RowCount--;
            return elements * 49 + 4;
        }


        /// <summary>
        /// Fits the module to the clip rectangle. It takes the smaller of two sizes: the width
        /// divided by the row width in modules, and the height divided by 10 modules per row plus 3
        /// per gap. The result is never below the default set here, converted first when DpiX is
        /// known. For 2 rows and a height of 2300, the height allows 2300/23 = 100, which is raised
        /// to the floor if it is smaller.
        /// </summary>
        protected override void CalculateAutoModuleSize()
        {
            double elements = GetElementCount();
            if (elements == 0)
            {
                base.CalculateAutoModuleSize();
                return;
            }

            InnerModuleSize = 250;
            if(DpiX != -1) ConvertModuleSize();
            
            double newModuleSize;

            double width = ClipSize.Width;
            // -1 marks an unset dimension; any other negative size counts as 0.
            if (width < 0) width = 0;

            double height = ClipSize.Height;
            if (height < 0) height = 0;
 
            // Multiplying and dividing by 10 cancel, so this is width / elements.
            if (ClipSize.Width != -1)
                newModuleSize = (width * 10 / elements) / 10;
            else
                newModuleSize = InnerModuleSize;
              
            if (ClipSize.Height != -1)
            {
                double heightModule = (height * 10 / ((RowCount - 1) * 3 + 10 * RowCount)) / 10;
                if (heightModule < newModuleSize)
                    newModuleSize = heightModule;
            }

            // A clip smaller than the default never shrinks the module below it.
            if (newModuleSize < InnerModuleSize)
            {
                newModuleSize = InnerModuleSize;
            }
            InnerModuleSize = newModuleSize;
        }

        /// <summary>
        /// Returns the whole stack's size and stores m_DataWidth, m_yModule and MinHeight for
        /// OnRender.
        /// </summary>
        protected override System.Drawing.SizeF OnCalculateSize()
        {
            int extraRow = GS1CompositeType == GS1CompositeTypes.seNone ? 0:1;
            double elements = GetElementCount();
            if (elements == 0)
            {
                return base.OnCalculateSize();
            }

            m_DataWidth = elements * InnerModuleSize;
            double minWidth = m_DataWidth;
            m_yModule = InnerModuleSize;

            // The vertical module is scaled by DpiY/DpiX so it matches the horizontal module
            // physically, and it is kept at 1 or more.
            if (DpiX != -1)
                m_yModule = m_yModule * DpiY / DpiX;

            if (m_yModule < 1)
                m_yModule = 1;

            double minHeightFree = m_yModule * 34;

            double minHeightComposite = m_yModule * (GS1CompositeType == GS1CompositeTypes.seNone ? 10 : 34);

            // MinHeight is the bar height of each row. When unset it becomes 34 vertical modules,
            // and it is never below 10 modules, or 34 with a composite part.
            if (MinHeight == -1)
                MinHeight = minHeightFree;
            if (MinHeight < minHeightComposite)
                MinHeight = minHeightComposite;

            // Adds all rows, three modules per gap and one module for a composite part. Two rows
            // of 34 modules with no composite part give 68 + 3 = 71 modules.
            double minHeight = MinHeight * RowCount + (RowCount - 1) * 3 * m_yModule + m_yModule * extraRow;
            return new System.Drawing.SizeF((float)(int)minWidth, (float)(int)minHeight);
        }

        /// <summary>
        /// Paints each row from its slice of bkf, alternating painted and unpainted elements, then
        /// fills the band between rows with separator marks.
        /// </summary>
        protected override void OnRender(Extensibility.Rendering.Components.Barcode.IDrawingDevice dc)
        {
            // barHeight is the row height from OnCalculateSize; height is one vertical module, the
            // unit of the separator band.
            double barHeight = MinHeight;
            double height = m_yModule;
            double yPos = 0;
            double xpos;
            int numberOfModulesInChar = 21;
            int expandedWidthSum = bkf.Length / numberOfModulesInChar;

            // Same group split as GetElementCount, but RowCount is not adjusted here.
            int elements = (int)expandedWidthSum / RowCount;
            elements += expandedWidthSum % RowCount == 0 ? 0 : 1;
            // With a composite part, all drawing shifts down by CalcBarRatio of one module;
            // otherwise the shift is 0.
            double BarRatio = GS1CompositeType == GS1CompositeTypes.seNone ? 0 : CalcBarRatio(InnerModuleSize);
            if (GS1CompositeType != GS1CompositeTypes.seNone)
            {
                // Same fallback as GetElementCount returning 0.
                if (RowCount == 1 || expandedWidthSum <= 2)
                {
                    base.OnRender(dc);
                    return;
                }
                elements = elements > 2 ? elements : 2;
            }

            // When isWhite is true, the next element is painted. It is declared outside the row
            // loop, so each row starts with the parity the previous row ended on.
            bool isWhite = false;
            for (int row = 0; row < RowCount; row++)
            {
                // Every row but the last holds elements groups, and the last gets the rest: 5
                // groups at 2 per row leaves 1 for the third row.
                int currentElementsCount = row + 1 < RowCount ? elements : expandedWidthSum - row * elements;
                // Odd-indexed rows holding an even number of groups are drawn right to left.
                bool isRevers = (row % 2 ==  1) && (currentElementsCount % 2 == 0);

                // Row r starts reading bkf at r*21*elements.
                int basePosIndx = row * numberOfModulesInChar * elements;
                int posIndxMax = basePosIndx + currentElementsCount * numberOfModulesInChar;
                // sign is a one-module step. Reversed rows start at the row's right edge,
                // (count*49+4) modules in, and step left.
                double sign = isRevers ? -InnerModuleSize : InnerModuleSize;
                xpos = isRevers ? (currentElementsCount * 49 + 4) * InnerModuleSize : 0;

                // Solid space fill in the separator band is clipped to between 4 and count*49
                // modules from the left.
                double emptyLimitPosition = InnerModuleSize * 4;
                double allElementsLength = InnerModuleSize * (currentElementsCount * 49);

                //Start Pattern
                if (isWhite)
                {
                    // Start pattern: two one-module elements, each painted only when the parity
                    // says so.
                    DrawBar(dc, xpos, yPos + BarRatio,
                                       xpos + CalcBarRatio(sign), yPos + barHeight + BarRatio);
                }
                isWhite = !isWhite;
                xpos += sign;
                if (isWhite)
                {
                    DrawBar(dc, xpos, yPos + BarRatio,
                                       xpos + CalcBarRatio(sign), yPos + barHeight + BarRatio);
                }
                isWhite = !isWhite;
                xpos += sign;
               
                for (int posIndx = basePosIndx; posIndx < posIndxMax; posIndx++)
                {
                    // Each bkf entry is an element width in modules.
                    int currentWidth = bkf[posIndx];
                    //Draw bar
                    if (isWhite)
                    {
                        DrawBar(dc, xpos, yPos + BarRatio,
                                            xpos + CalcBarRatio(sign * currentWidth), yPos + barHeight + BarRatio);
                    }
                    else //Draw space
                    {
                        // Spaces at offsets 8 to 12 within a group get a comb of one-module marks
                        // every two modules instead of a solid fill.
                        int posInChar = posIndx % numberOfModulesInChar;
                        double startPos = 0, endPos = 0;
                        if (posInChar >= 8 && posInChar < 13) //draw check lines
                        {
                            double lineXPos = xpos;
                            for (int i = 0; i < currentWidth; i += 2)
                            {
                                // Marks go below the row except on the last row, and above it from
                                // the second row on. With a composite part they also go in the
                                // BarRatio gap above the row.
                                if (row + 1 != RowCount)
                                {
                                    DrawBar(dc, lineXPos, yPos + barHeight + BarRatio,
                                                        lineXPos + sign, yPos + barHeight + height + BarRatio);

                                    if (GS1CompositeType != GS1CompositeTypes.seNone)
                                    {
                                        DrawBar(dc, lineXPos, yPos + BarRatio - CalcBarRatio(InnerModuleSize),
                                                            lineXPos + sign, yPos + BarRatio);
                                    }
                                }
                                if (row > 0)
                                {
                                    DrawBar(dc, lineXPos, yPos - height + BarRatio,
                                                        lineXPos + sign, yPos + BarRatio);
                                }


                                lineXPos += sign * 2;
                            }

                        }
                        else  //draw barSpace
                        {
                            startPos = xpos;
                            endPos = xpos + sign * currentWidth;
                            // Reversed rows give endPos left of startPos; swapping keeps the
                            // clipping below valid.
                            if (endPos < startPos)
                            {
                                double tmp = startPos;
                                startPos = endPos;
                                endPos = tmp;
                            }
                        }

                        // startPos stays 0 after the comb branch, so only solid spaces reach the
                        // clipping.
                        if (startPos != 0)
                        {
                            if (startPos < emptyLimitPosition)
                                startPos = emptyLimitPosition;
                            if (endPos > allElementsLength)
                                endPos = allElementsLength;
                            // A space lying wholly outside the limits has nothing left to draw
                            // after clipping.
                            if (endPos > startPos)
                            {
                                if (row + 1 != RowCount)
                                {
                                    DrawBar(dc, startPos, yPos + barHeight + BarRatio,
                                                        endPos, yPos + barHeight + height + BarRatio);

                                    if (GS1CompositeType != GS1CompositeTypes.seNone)
                                    {
                                        DrawBar(dc, startPos, yPos - CalcBarRatio(InnerModuleSize) + BarRatio,
                                                            endPos, yPos + BarRatio);
                                    }
                                }
                                if (row > 0)
                                {
                                    DrawBar(dc, startPos, yPos - height + BarRatio,
                                                        endPos, yPos + BarRatio);
                                }
                            }
                        }
                    }

                    // Move past the element in the row's direction and flip the parity.
                    xpos += (sign * currentWidth);
                    isWhite = !isWhite;
                }

                //if last element is white then add additional sign
                if (!isWhite) 
                    xpos += sign;
                
                // End Pattern 
                DrawBar(dc, xpos, yPos + BarRatio,
                                    xpos + CalcBarRatio(sign), yPos + barHeight + BarRatio);


                //Draw bottom line 
                yPos = yPos + barHeight + height;

                // yPos now points at the middle line of the band under the row.
                if (row + 1 < RowCount)
                {
                    // The middle line is alternating one-module marks starting 5 modules in.
                    // Rounding to 3 places stops accumulated floating-point steps from adding or
                    // dropping a final mark.
                    double lshLinePos = emptyLimitPosition + InnerModuleSize;
                    while (Math.Round(lshLinePos,3) < Math.Round(allElementsLength,3) )
                    {
                        DrawBar(dc, lshLinePos, yPos + BarRatio,
                                           lshLinePos + InnerModuleSize, yPos + height + BarRatio);
                        lshLinePos += InnerModuleSize * 2;
                    }
                }
                // Skips the middle and lower band lines, so each row advances by barHeight plus
                // three vertical modules, matching OnCalculateSize.
                yPos += height*2;
            }
        }
    }
}
