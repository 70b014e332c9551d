/*
 * Supplies the nested helpers of the character-mask editor: command types that run an edit and
 * raise the editor's change, value and invalid-input events, undo recording for a text
 * replacement, and a flow layout engine. For layout, LayoutStrategy.CreateLayoutStrategy reads
 * flow direction, wrapping, alignment, spacing and baseline from an element and returns a
 * horizontal or vertical strategy. Callers wrap each child in a FlowElement, whose cached bounds
 * the strategy's Measure reads and its Layout rewrites. Layout ends by calling Flush on every
 * element, and only then do positions reach the real elements. ArrangedElementProxy lets an
 * IVisual serve as the IArrangedElement a FlowElement writes to.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views;
using GrapeCity.Win.Views.Documents;
using FlowDirection = System.Windows.Forms.FlowDirection;

namespace GrapeCity.Win.Views
{
    using TextChangingEventArgs = GrapeCity.Win.Spread.InputMan.CellType.TextChangingEventArgs;
    internal partial class CharMaskEditor : Control, ITextEditor, ITouchEditor
    {
            internal partial class UpdateTextCommand : ICharMaskCommand
            {
                /// <summary>
                /// Hook run before a text change. The default forwards the event arguments to the
                /// editor's NotifyTextChanging, and a subclass can override it to add to that step
                /// or replace it.
                /// </summary>
                protected virtual void OnTextChanging(CharMaskEditor editor, TextChangingEventArgs e)
                {
                    editor.NotifyTextChanging(e);
                }
                
                /// <summary>
                /// Hook run after a text change. By default it raises the editor's TextChanged with
                /// empty arguments, and a subclass can extend or suppress that notification.
                /// </summary>
                protected virtual void OnTextChanged(CharMaskEditor editor)
                {
                    editor.RaiseTextChanged(EventArgs.Empty);
                }
                
                
                /// <summary>
                /// Raises the editor's ValueChanged. Unlike the two text hooks above, this one is
                /// private and cannot be overridden.
                /// </summary>
                private void OnValueChanged(CharMaskEditor editor)
                {
                    editor.RaiseValueChanged(EventArgs.Empty);
                }
                
                /// <summary>
                /// Records one undo entry for the text at startPosition, choosing the action by
                /// which of the old text and the current _text are empty. If both are non-empty it
                /// pushes Overrite with the new length and the old text, so undo can put the old
                /// text back over the new. If only the old text is non-empty it pushes Delete with
                /// the removed length, and if only the new text is non-empty it pushes Insert with
                /// an empty string. Example: old "ab" and new "xyz" push (Overrite, startPosition,
                /// 3, "ab"). When both are empty, nothing is pushed.
                /// </summary>
                private void BackupUndoInfo(int startPosition, string originalText, Undo undoInfo)
                {
                    int originalLength = originalText.Length;
                    int newLength = _text.Length;
                    
                    // If text had been replaced by text
                    if (originalLength > 0 && newLength > 0)
                    {
                        undoInfo.Push(UndoActionType.Overrite, startPosition, 
                            newLength, originalText);
                    }
                    // If text had been erased
                    else if (originalLength > 0)
                    {
                        undoInfo.Push(UndoActionType.Delete, startPosition, 
                            originalLength, originalText);
                    }
                    // If just some text has been added
                    else if (newLength > 0)
                    {
                        undoInfo.Push(UndoActionType.Insert, startPosition, 
                            newLength, string.Empty);
                    }
                }
    		  	
            }

            internal class CharMaskCommonEventsSender : ICharMaskCommand
            {
                
                public CharMaskCommonEventsSender(ICharMaskCommand baseCommand)
                {
                }
                
                public ICharMaskCommand BaseCommand
                {
                    get
                    {
                        return null;
                    }
                }
                
                /// <summary>
                /// Delegates to BaseCommand and wraps it with the editor's standard notifications.
                /// A false result raises InvalidInput with InvalidFormat first. After that,
                /// TextChanged and then ValueChanged are raised only if the string really differs,
                /// because string != compares contents. The change events can follow even when the
                /// command failed, and the base command's result is returned unchanged.
                /// </summary>
                public virtual bool Execute(CharMaskEditor editor)
                {
                    // The snapshots must be taken before Execute runs; read afterwards, both
                    // comparisons below would always find the values equal.
                    string oldText = editor.Text;
                    string oldValue = editor.Value;
                    
                    var result = BaseCommand.Execute(editor);
                    if (!result)
                    {
                        editor.RaiseInvalidInput(new InvalidInputEventArgs(InvalidStatus.InvalidFormat));
                    }
                    
                    if(oldText != editor.Text)
                    {
                        editor.RaiseTextChanged(EventArgs.Empty);
                    }
                    
                    if (oldValue != editor.Value)
                    {
                        editor.RaiseValueChanged(EventArgs.Empty);
                    }
                    
                    return result;
                }
    			
            }

            internal class CharMaskTransaction
            {
                
                public CharMaskTransaction(CharMaskEditor editor)
                {
                }
                
                public void Rollback()
                {
                }
                
                public void Submit()
                {
                }
            }

            /// <summary>
            /// Adapts an IVisual to IArrangedElement, so the flow layout can read and write the
            /// visual's position and size through a single Bounds rectangle.
            /// </summary>
            private sealed class ArrangedElementProxy : IArrangedElement
            {
                
                private IVisual _visual;
                
                public ArrangedElementProxy(IVisual visual)
                {
                    _visual = visual;
                }
                
                public Rectangle Bounds
                {
                    get
                    {
                        return new Rectangle(_visual.Location, _visual.Size);
                    }
                    set
                    {
                        _visual.Location = value.Location;
                        _visual.Size = value.Size;
                    }
                }
                
                /// <summary>
                /// Returns the proposed size unchanged, so the visual never asks the layout for a
                /// different size.
                /// </summary>
                public Size GetPreferredSize(Size proposedSize)
                {
                    return proposedSize;
                }
            }

            /// <summary>
            /// Mutable working copy of one element's bounds during a layout pass. The constructor
            /// copies the arranged element's Bounds into the public fields. Strategies then adjust
            /// Left and Top in several steps (placement, row or column alignment, block alignment)
            /// without touching the real element until Flush.
            /// </summary>
            private sealed class FlowElement
            {
                
                private IElement _element;
                private IArrangedElement _arrangedElement;
                
                public int Left;
                public int Top;
                public int Width;
                public int Height;
                
                public FlowElement(IElement element, IArrangedElement arrangedElement)
                {
                    _element = element;
                    _arrangedElement = arrangedElement;
                    
                    var elementBounds = arrangedElement.Bounds;
                    Left = elementBounds.Left;
                    Top = elementBounds.Top;
                    Width = elementBounds.Width;
                    Height = elementBounds.Height;
                }
                
                /// <summary>
                /// Read from FlowLayoutEngine on every access rather than cached. When wrapping is
                /// on, a true value on an element makes the next element start a new row or column.
                /// </summary>
                public bool FlowBreak
                {
                    get
                    {
                        return FlowLayoutEngine.GetFlowBreak(_element);
                    }
                }
                
                /// <summary>
                /// Writes the accumulated position and size back to the arranged element in one
                /// assignment. Layout calls this on every element as its last step.
                /// </summary>
                public void Flush()
                {
                    _arrangedElement.Bounds = new Rectangle(Left, Top, Width, Height);
                }
            }

            /// <summary>
            /// Base for the two flow directions. The public fields hold settings copied from the
            /// element. Measure and Layout must break rows or columns in the same way, so that a
            /// measured size matches the arranged result.
            /// </summary>
            private abstract class LayoutStrategy
            {
                public bool WrapContents;
                public HorizontalAlignment HorizontalAlignment;
                public VerticalAlignment VerticalAlignment;
                public int HorizontalSpace;
                public int VerticalSpace;
                public FlowBaseLine FlowBaseLine;
                
                public abstract void Layout( Rectangle layoutBounds, IList<FlowElement> elements);
                public abstract Size Measure( Size layoutSize, IList<FlowElement> elements);
                
                /// <summary>
                /// Chooses the strategy from the element's flow direction. RightToLeft gives a
                /// HorizontalStrategy running backwards, TopDown gives a forward VerticalStrategy,
                /// and BottomUp gives a backward VerticalStrategy. Any other value, including
                /// LeftToRight, keeps the default forward HorizontalStrategy. The remaining
                /// settings are then copied onto whichever strategy was chosen.
                /// </summary>
                public static LayoutStrategy CreateLayoutStrategy(IElement element)
                {
                    var flowDirection = FlowLayoutEngine.GetFlowDirection(element);
                    
                    // The default is created first, so the switch only has to handle the
                    // non-default directions.
                    LayoutStrategy strategy = new HorizontalStrategy();
                    
                    switch (flowDirection)
                    {
                        case FlowDirection.RightToLeft:
                            ((HorizontalStrategy)strategy).Forwards = false;
                            break;
                        
                        case FlowDirection.TopDown:
                            strategy = new VerticalStrategy();
                            break;
                        
                        case FlowDirection.BottomUp:
                            strategy = new VerticalStrategy();
                            ((VerticalStrategy)strategy).Forwards = false;
                            break;
                    }
                    
                    strategy.WrapContents = FlowLayoutEngine.GetWrapContents(element);
                    strategy.HorizontalAlignment = FlowLayoutEngine.GetHorizontalAlignment(element);
                    strategy.VerticalAlignment = FlowLayoutEngine.GetVerticalAlignment(element);
                    strategy.HorizontalSpace = LayoutEngine.GetHorizontalSpace(element);
                    strategy.VerticalSpace = LayoutEngine.GetVerticalSpace(element);
                    strategy.FlowBaseLine = FlowLayoutEngine.GetFlowBaseLine(element);
                    
                    return strategy;
                }
            }

            /// <summary>
            /// Arranges elements in rows, left to right when Forwards is true and right to left
            /// otherwise, and wraps onto new rows when wrapping is enabled.
            /// </summary>
            private class HorizontalStrategy : LayoutStrategy
            {
                public bool Forwards = true;
                
                /// <summary>
                /// Places the elements in one pass and aligns each row as soon as it closes. row is
                /// the Y offset of the current row, rowStart and rowCount index its elements,
                /// rowExtent is the width used so far and rowHeight is the tallest element. Example
                /// with width 100, gap 5, wrapping on and widths 40, 40, 40: the first element sits
                /// at offset 0 (extent 40) and the second at 45 (extent 85). The third would need
                /// 85 + 5 + 40 = 130, so it starts a new row.
                /// </summary>
                public override void Layout( Rectangle layoutBounds, IList<FlowElement> elements)
                {
                    if (elements.Count == 0)
                    {
                        return;
                    }
                    
                    int row = 0, rowStart = 0, rowCount = 0, rowExtent = 0, rowHeight = 0;
                    
                    for (int i = 0; i < elements.Count; i++)
                    {
                        var element = elements[i];
                        
                        // If wrapping, see if this element and the last one can fit in the layout bounds
                        if (WrapContents && rowCount > 0)
                        {
                            // This test only runs once the row already holds an element, so an
                            // element wider than the bounds is still placed, alone on its row. A
                            // FlowBreak on the previous element also closes the row.
                            if (rowExtent + VerticalSpace + element.Width > layoutBounds.Width || elements[i-1].FlowBreak)
                            {
                                // New row
                                AlignRow(layoutBounds, elements, rowStart, rowCount, rowExtent, rowHeight);
                                
                                // The closed row was aligned above while these counters still
                                // described it. The next row starts below it, after its height
                                // plus HorizontalSpace.
                                rowStart += rowCount;
                                rowCount = 0;
                                row += rowHeight + HorizontalSpace;
                                rowExtent = 0;
                                rowHeight = 0;
                            }
                        }
                        
                        if (rowCount != 0)
                        {
                            rowExtent += VerticalSpace;
                        }
                        
                        if (Forwards)
                        {
                            element.Left = layoutBounds.Left + rowExtent;
                        }
                        else
                        {
                            // Backward rows grow from the right edge. With Right at 100 and extent
                            // 0, an element of width 40 gets Left 60.
                            element.Left = layoutBounds.Right - rowExtent - element.Width;
                        }
                        
                        rowExtent += element.Width;
                        
                        if (rowHeight < element.Height)
                        {
                            rowHeight = element.Height;
                        }
                        
                        // For now Top is the row's top edge. AlignRow adds the baseline offset
                        // later, once the row's final height is known.
                        element.Top = layoutBounds.Top + row;
                        
                        rowCount++;
                    }
                    
                    // The loop aligns only rows that a wrap closed, so the last row is aligned
                    // here.
                    AlignRow(layoutBounds, elements, rowStart, rowCount, rowExtent, rowHeight);
                    
                    // row now equals the total content height, which is used to align the whole
                    // block vertically.
                    row += rowHeight;
                    
                    var dy = 0;
                    
                    // Shifts all rows together. Example: bounds height 50 and content height 30
                    // give dy 10 for Middle and 20 for Bottom. Content taller than the bounds
                    // gives a negative dy, and integer division rounds toward zero.
                    switch (VerticalAlignment)
                    {
                        case VerticalAlignment.Middle:
                            dy = (layoutBounds.Height - row) / 2;                        
                            break;
                        
                        case VerticalAlignment.Bottom:
                            dy = (layoutBounds.Height - row);
                            break;
                        
                        case VerticalAlignment.Top:
                            break;
                    }
                    
                    if (dy != 0)
                    {
                        for (int i = 0; i < elements.Count; i++)
                        {
                            elements[i].Top += dy;
                        }
                    }
                    
                    // Positions reach the real elements only here, after every adjustment has been
                    // made.
                    for (int i = 0; i < elements.Count; i++)
                    {
                        elements[i].Flush();
                    }
                }
                
                
                /// <summary>
                /// Shifts one row horizontally for alignment and each of its elements vertically
                /// for the baseline. Forward rows are already packed at the left, so Left alignment
                /// needs no shift. Backward rows are packed at the right, so Right needs no shift
                /// and Left or Center move by a negative amount. Example: width 100, extent 85 and
                /// Center give dx 7 (15 / 2), or -7 when running backwards.
                /// </summary>
                private void AlignRow(Rectangle layoutBounds, IList<FlowElement> elements, int rowStart, int rowCount, int rowExtent, int rowHeight)
                {
                    int dx = 0;
                    
                    if (Forwards)
                    {
                        switch (HorizontalAlignment)
                        {
                            case HorizontalAlignment.Right:
                                dx = layoutBounds.Width - rowExtent;
                                break;
                            
                            case HorizontalAlignment.Center:
                                dx = (layoutBounds.Width - rowExtent) / 2;
                                break;
                        }
                    }
                    else
                    {
                        switch (HorizontalAlignment)
                        {
                            case HorizontalAlignment.Left:
                                dx = -(layoutBounds.Width - rowExtent);
                                break;
                            
                            case HorizontalAlignment.Center:
                                dx = -((layoutBounds.Width - rowExtent) / 2);
                                break;
                        }
                    }
                    
                    for (int i = rowStart; i < rowStart + rowCount; i++)
                    {
                        var element = elements[i];
                        
                        element.Left += dx;
                        
                        // Middle centers an element within the row height and Far aligns the
                        // bottoms; any other value leaves the element at the row's top. Example:
                        // row height 20, element height 10 and Middle add 5.
                        switch (FlowBaseLine)
                        {
                            case FlowBaseLine.Middle:
                                element.Top += (rowHeight - element.Height) / 2;
                                break;
                            
                            case FlowBaseLine.Far:
                                element.Top += rowHeight - element.Height;
                                break;
                        }
                    }
                }
                
                /// <summary>
                /// Computes the size Layout would occupy, without moving anything. It repeats the
                /// same wrap test against layoutSize.Width, tracks the widest row in layoutExtent
                /// and adds up the row heights in row. Direction and alignment are ignored because
                /// they do not change the size. Example: widths 40, 40, 40 in width 100, gap 5, row
                /// spacing 0 and heights 10 return (85, 20). No elements return Size.Empty.
                /// </summary>
                public override Size Measure( Size layoutSize, IList<FlowElement> elements)
                {
                    if (elements.Count == 0)
                    {
                        return Size.Empty;
                    }
                    
                    int rowExtent = 0, layoutExtent = 0, rowCount = 0, rowHeight = 0, row = 0;
                    
                    for (int i = 0; i < elements.Count; i++)
                    {
                        var element = elements[i];
                        
                        // If wrapping, see if this element and the last one can fit in the layout bounds
                        if (WrapContents && rowCount > 0)
                        {
                            if (rowExtent + VerticalSpace + element.Width > layoutSize.Width || elements[i - 1].FlowBreak)
                            {
                                // New row
                                rowCount = 0;
                                row += rowHeight + HorizontalSpace;
                                
                                // A row's width is counted only when the row closes, so the last
                                // row is checked after the loop.
                                if (layoutExtent < rowExtent)
                                {
                                    layoutExtent = rowExtent;
                                }
                                
                                rowExtent = 0;
                                rowHeight = 0;
                            }
                        }
                        
                        if (rowCount != 0)
                        {
                            rowExtent += VerticalSpace;
                        }
                        
                        rowExtent += element.Width;
                        
                        if (rowHeight < element.Height)
                        {
                            rowHeight = element.Height;
                        }
                        
                        rowCount++;
                    }
                    
                    row += rowHeight;
                    
                    if (layoutExtent < rowExtent)
                    {
                        layoutExtent = rowExtent;
                    }
                    
                    return new Size(layoutExtent, row);
                }
            }

            /// <summary>
            /// Mirror of HorizontalStrategy with rows turned into columns. Elements stack top to
            /// bottom when Forwards is true and bottom to top otherwise, and wrapping starts a new
            /// column to the right.
            /// </summary>
            private class VerticalStrategy : LayoutStrategy
            {
                public bool Forwards = true;
                
                /// <summary>
                /// column is the X offset of the current column, columnExtent is the height used
                /// and columnWidth is the widest element in it. Example with height 50, gap 5,
                /// wrapping on and heights 20, 20, 20: the first two elements get offsets 0 and 25
                /// and fill 45. The third would need 70, so it starts a new column at the previous
                /// width plus the gap.
                /// </summary>
                public override void Layout(Rectangle layoutBounds, IList<FlowElement> elements)
                {
                    if (elements.Count == 0)
                    {
                        return;
                    }
                    
                    int column = 0, columnStart = 0, columnCount = 0, columnExtent = 0, columnWidth = 0;
                    
                    for (int i = 0; i < elements.Count; i++)
                    {
                        var element = elements[i];
                        
                        // If wrapping, see if this element and the last one can fit in the layout bounds
                        if (WrapContents && columnCount > 0)
                        {
                            // The gap between columns, the wrap test within a column and stacking
                            // all use VerticalSpace. Measure repeats this exact test so the two stay
                            // consistent.
                            if (columnExtent + VerticalSpace + element.Height > layoutBounds.Height || elements[i - 1].FlowBreak)
                            {
                                // New column
                                AlignColumn(layoutBounds, elements, columnStart, columnCount, columnExtent, columnWidth);
                                
                                columnStart += columnCount;
                                columnCount = 0;
                                column += columnWidth + VerticalSpace;
                                columnExtent = 0;
                                columnWidth = 0;
                            }
                        }
                        
                        if (columnCount != 0)
                        {
                            columnExtent += VerticalSpace;
                        }
                        
                        if (Forwards)
                        {
                            element.Top = layoutBounds.Top + columnExtent;
                        }
                        else
                        {
                            // Backward columns grow up from the bottom edge. With Bottom at 50,
                            // extent 0 and height 20, Top is 30.
                            element.Top = layoutBounds.Bottom - columnExtent - element.Height;
                        }
                        
                        columnExtent += element.Height;
                        
                        if (columnWidth < element.Width)
                        {
                            columnWidth = element.Width;
                        }
                        
                        // Left is the column's left edge. AlignColumn adds the baseline offset
                        // once the column's width is final.
                        element.Left = layoutBounds.Left + column;
                        
                        columnCount++;
                    }
                    
                    // Aligns the last column, which no wrap closed.
                    AlignColumn(layoutBounds, elements, columnStart, columnCount, columnExtent, columnWidth);
                    
                    // column is now the full content width, used to align all columns horizontally
                    // as one block. Left alignment leaves dx at 0.
                    column += columnWidth;
                    
                    var dx = 0;
                    
                    switch (HorizontalAlignment)
                    {
                        case HorizontalAlignment.Center:
                            dx = (layoutBounds.Width - column) / 2;
                            break;
                        
                        case HorizontalAlignment.Right:
                            dx = (layoutBounds.Width - column);
                            break;
                    }
                    
                    if (dx != 0)
                    {
                        for (int i = 0; i < elements.Count; i++)
                        {
                            elements[i].Left += dx;
                        }
                    }
                    
                    // Writes the final positions to the real elements.
                    for (int i = 0; i < elements.Count; i++)
                    {
                        elements[i].Flush();
                    }
                }
                
                
                /// <summary>
                /// Shifts one column vertically and each of its elements horizontally. Forward
                /// columns are packed at the top, so Top alignment needs no shift. Backward columns
                /// are packed at the bottom, so Bottom needs no shift and Top or Middle move upward
                /// by a negative amount. Example: height 50, extent 45 and Middle give dy 2 (5 /
                /// 2).
                /// </summary>
                private void AlignColumn(Rectangle layoutBounds, IList<FlowElement> elements, int columnStart, int columnCount, int columnExtent, int columnWidth)
                {
                    int dy = 0;
                    
                    if (Forwards)
                    {
                        switch (VerticalAlignment)
                        {
                            case VerticalAlignment.Bottom:
                                dy = layoutBounds.Height - columnExtent;
                                break;
                            
                            case VerticalAlignment.Middle:
                                dy = (layoutBounds.Height - columnExtent) / 2;
                                break;
                        }
                    }
                    else
                    {
                        switch (VerticalAlignment)
                        {
                            case VerticalAlignment.Top:
                                dy = -(layoutBounds.Height - columnExtent);
                                break;
                            
                            case VerticalAlignment.Middle:
                                dy = -((layoutBounds.Height - columnExtent) / 2);
                                break;
                        }
                    }
                    
                    for (int i = columnStart; i < columnStart + columnCount; i++)
                    {
                        var element = elements[i];
                        
                        element.Top += dy;
                        
                        // Middle centers an element within the column width and Far aligns the
                        // right edges. Example: column width 30, element width 20 and Far add 10.
                        switch (FlowBaseLine)
                        {
                            case FlowBaseLine.Middle:
                                element.Left += (columnWidth - element.Width) / 2;
                                break;
                            
                            case FlowBaseLine.Far:
                                element.Left += columnWidth - element.Width;
                                break;
                        }
                    }
                }
                
                /// <summary>
                /// Uses the same wrap test as Layout, against layoutSize.Height. It returns the
                /// summed column widths and gaps as the width and the tallest column as the height,
                /// or Size.Empty when there are no elements.
                /// </summary>
                public override Size Measure(Size layoutSize, IList<FlowElement> elements)
                {
                    if (elements.Count == 0)
                    {
                        return Size.Empty;
                    }
                    
                    int columnExtent = 0, layoutExtent = 0, columnCount = 0, columnWidth = 0, column = 0;
                    
                    for (int i = 0; i < elements.Count; i++)
                    {
                        var element = elements[i];
                        
                        // If wrapping, see if this element and the last one can fit in the layout bounds
                        if (WrapContents && columnCount > 0)
                        {
                            if (columnExtent + VerticalSpace + element.Height > layoutSize.Height || elements[i - 1].FlowBreak)
                            {
                                // New column
                                columnCount = 0;
                                column += columnWidth + VerticalSpace;
                                
                                if (layoutExtent < columnExtent)
                                {
                                    layoutExtent = columnExtent;
                                }
                                
                                columnExtent = 0;
                                columnWidth = 0;
                            }
                        }
                        
                        if (columnCount != 0)
                        {
                            columnExtent += VerticalSpace;
                        }
                        
                        columnExtent += element.Height;
                        
                        if (columnWidth < element.Width)
                        {
                            columnWidth = element.Width;
                        }
                        
                        columnCount++;
                    }
                    
                    column += columnWidth;
                    
                    if (layoutExtent < columnExtent)
                    {
                        layoutExtent = columnExtent;
                    }
                    
                    return new Size(column, layoutExtent);
                }
            }

            internal enum MappingOption
            {
                Left,
                Right
            }

            /// <summary>
            /// Contract for an editor command. Execute applies the command to the given editor and
            /// returns false when it is rejected, which CharMaskCommonEventsSender reports as
            /// invalid-format input.
            /// </summary>
            internal interface ICharMaskCommand
            {
                bool Execute(CharMaskEditor editor);
            }
    		
            /// <summary>
            /// Callback signature that pairs a layout element with the arranged element that
            /// receives its bounds.
            /// </summary>
            internal delegate void LayoutAction(IElement element, IArrangedElement arrangedElement);
    }
}
