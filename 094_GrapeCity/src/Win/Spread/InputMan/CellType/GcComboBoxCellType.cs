/*
 * Adapts a drop-down combo editor to a grid cell. Settings are kept in fields and copied onto a
 * control in two ways: onto a per-thread helper control used for painting, or onto a new editing
 * control when a cell is edited. Cell values are turned into display text and back again, by item
 * index, text or value sub-item, as EditorValue selects. A nested zoom helper records a control's
 * fonts and sizes, scales them, resizes the drop-down each time it opens, and puts everything back
 * when disposed. Binding runs through a lazily created binding manager whose events rebuild the
 * columns and items. Settings persist through binary serialization, XML serialization and
 * field-by-field cloning.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Windows.Forms;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.CellType;
    using GrapeCity.CalcEngine;
    using GrapeCity.Win.MultiTouch;
    using GrapeCity.Win.Spread.InputMan.CellType.Design;
    using GrapeCity.Win.Views;
    using Appearance = FarPoint.Win.Spread.Appearance;

    using IFormatter = FarPoint.Win.Spread.CellType.IFormatter;
    /// <summary>
    /// Implements IDeserializationCallback so that images read by the serialization constructor are
    /// only added to the image list once the whole object graph exists. IFormulaEditingSupport2
    /// reports formula editing only in Text mode.
    /// </summary>
    [Serializable]
    public class GcComboBoxCellType : InputManCellTypeBase, IFormatter2, IFormatter, IDeserializationCallback, IFormulaEditingSupport2
    {
        #region defines
        #region Nested types

        /// <summary>
        /// Created through CreateZoomPackage. The constructor records the original fonts, padding,
        /// side-button widths, column widths and drop-down size, then applies zoomed values.
        /// Dispose runs Rollback, which restores those values, detaches the drop-down handlers and
        /// disposes every font this package created. Whoever creates a package must dispose it.
        /// CancelEditing and StopEditing do this for the editor package.
        /// </summary>
        private class ZoomPackage : IDisposable
        {
            #region Fields
            /// <summary>
            /// The control that was both snapshotted and subscribed to. Dispose does nothing when
            /// it is null.
            /// </summary>
            GcComboBox _gcComboBox;
            /// <summary>
            /// True when the package wraps the editing control. Only then are drop-down size,
            /// padding, side buttons, columns, templates, item fonts and header font recorded and
            /// scaled.
            /// </summary>
            bool _isEditor;
            private Font _initFont;
            private Font _initAutoCompleteFont;
            /// <summary>
            /// Recorded only for the editor. It stays Size.Empty otherwise, and Zoom and Rollback
            /// test IsEmpty before touching the drop-down size.
            /// </summary>
            internal Size _initDropDownSize;
            private Padding _initDropDownEditorPadding;
            /// <summary>
            /// Every font produced by a non-default zoom service. Rollback disposes each one after
            /// the originals are back in place, then empties the list.
            /// </summary>
            private List<Font> _zoomedFont = new List<Font>();
            /// <summary>
            /// Original side-button widths, by button index. Zoom and Rollback walk this list's
            /// count and index into the live SideButtons collection.
            /// </summary>
            private List<int> _initSideButtonWidth = new List<int>();
            /// <summary>
            /// Original list-column widths, by column index, used in the same way as the
            /// side-button widths.
            /// </summary>
            private List<int> _initColumnWidth = new List<int>();
            /// <summary>
            /// Zoomed control font from Zoom. DropDownOpening assigns it back to the control when a
            /// drop-down is opened by something other than touch.
            /// </summary>
            private Font _zoomedControlFont;
            private Font _scaledControlFont;
            /// <summary>
            /// Touch drop-down scale. The constructor falls back to zoomFactor when 0 is passed, so
            /// the handlers' zero guard only fires when zoomFactor is also 0.
            /// </summary>
            float _touchDropDownScale;
            /// <summary>
            /// Built in Zoom from the touch scale divided by downScaleFactor. It produces the
            /// touch-scaled control and header fonts.
            /// </summary>
            internal ZoomService cellTypeTouchDropDownScaleZoomService;
            private float _zoomFactor = 1.0f;
            private float _downScaleFactor = 1.0f;
            /// <summary>
            /// Auto height last computed when the drop-down opened.
            /// </summary>
            private int _autoHeight;
            /// <summary>
            /// Item fonts by item index. An entry is null where the item had no font of its own.
            /// Comparing the array length with the current item count tells whether the item list
            /// changed since the snapshot.
            /// </summary>
            internal Font[] _initItemFonts;
            /// <summary>
            /// Explicitly set header-pane font, or null when the header pane had no font of its
            /// own.
            /// </summary>
            internal Font _initListHeaderPaneFonts;
            /// <summary>
            /// Touch-scaled copy of the header font. It is never added to _zoomedFont, so Rollback
            /// disposes it separately.
            /// </summary>
            private Font _scaledListHeaderPaneFonts;
            /// <summary>
            /// Template fonts by template index. An entry is null where the template had no Font
            /// value.
            /// </summary>
            internal Font[] _initItemTemplateFonts;
            #endregion

            #region Constructors
            /// <summary>
            /// Subscribes to the drop-down events first, so the handlers run even when no zoom is
            /// applied. Then it records the original state and, only when a factor differs from 1,
            /// calls Zoom inside a suspended layout.
            /// </summary>
            public ZoomPackage(GcComboBox gcComboBox, float zoomFactor, float downScaleFactor, bool isEditor, float touchDropDownScale)
            {
                gcComboBox.DropDownOpening += gcComboBox_DropDownOpening;
                gcComboBox.DropDownClosed += gcComboBox_DropDownClosed;
                // Example: touchDropDownScale 0 with zoomFactor 1.25 stores 1.25;
                // touchDropDownScale 1.5 stores 1.5 whatever the zoom.
                _touchDropDownScale = touchDropDownScale == 0 ? zoomFactor : touchDropDownScale;
                _isEditor = isEditor;
                _zoomFactor = zoomFactor;
                _downScaleFactor = downScaleFactor;
                _gcComboBox = gcComboBox;
                if (_isEditor)
                {
                    // Taken before the no-zoom return below, so Rollback can restore a drop-down
                    // the user resized even when nothing was zoomed.
                    _initDropDownSize = gcComboBox.DropDown.Size;
                }

                // With both factors at 1 there is nothing to scale, so no fonts or widths are
                // recorded. Rollback takes the matching early return and restores nothing beyond
                // the drop-down size and auto-filter state.
                if ((zoomFactor == 1.0f) && (downScaleFactor == 1.0f))
                {
                    return;
                }

                // Layout stays suspended while fonts and sizes change, so only one layout pass
                // runs at ResumeLayout.
                gcComboBox.SuspendLayout();
                _initFont = gcComboBox.Font;

                if (isEditor)
                {
                    _initDropDownEditorPadding = gcComboBox.Padding;
                    // The highlight font is recorded only when ShouldSerializeFont reports it was
                    // set explicitly. Otherwise _initAutoCompleteFont stays null, and Zoom and
                    // Rollback leave the highlight font alone.
                    if (gcComboBox.AutoComplete.HighlightStyle.ShouldSerializeFont())
                    {
                        _initAutoCompleteFont = gcComboBox.AutoComplete.HighlightStyle.Font;
                    }

                    SideButtonCollection sideButtons = gcComboBox.SideButtons;

                    for (int i = 0; i < sideButtons.Count; ++i)
                    {
                        _initSideButtonWidth.Add(sideButtons[i].ButtonWidth);
                    }

                    // The template font array is only allocated here. Zoom and Rollback read it
                    // only when HasListItemTemplates is true, and index it by template position.
                    if (gcComboBox.HasListItemTemplates)
                    {
                        ItemTemplateCollection itemTemplates = gcComboBox.ListItemTemplates;

                        _initItemTemplateFonts = new Font[itemTemplates.Count];
                        for (int i = 0, len = itemTemplates.Count; i < len; ++i)
                        {
                            // A template without a Font value leaves a null entry, and that
                            // template keeps its font through Zoom and Rollback.
                            if (itemTemplates[i]["Font"] != null)
                            {
                                _initItemTemplateFonts[i] = itemTemplates[i]["Font"] as Font;
                            }
                        }
                    }

                    ListColumnCollection listColumns = gcComboBox.ListColumns;
                    for (int i = 0; i < listColumns.Count; ++i)
                    {
                        _initColumnWidth.Add(listColumns[i].Width);
                    }

                    // Item fonts are read from the _font field rather than a property, so only
                    // fonts set on the item itself are recorded. Items without one get a null
                    // entry.
                    var items = gcComboBox.Items;
                    _initItemFonts = new Font[items.Count];
                    for (int i = 0; i < items.Count; ++i)
                    {
                        if (items[i]._font != null)
                        {
                            _initItemFonts[i] = items[i]._font as Font;
                        }
                    }

                    // Same rule as the highlight font: only an explicitly set header font is
                    // recorded and later zoomed. Null means the header pane is left alone.
                    if (gcComboBox.ListHeaderPane.ShouldSerializeFont())
                    {
                        _initListHeaderPaneFonts = gcComboBox.ListHeaderPane.Font;
                    }
                    else
                    {
                        _initListHeaderPaneFonts = null;
                    }
                }

                // Applies the scaled values while layout is still suspended.
                Zoom(gcComboBox, zoomFactor, downScaleFactor, isEditor, touchDropDownScale);

                gcComboBox.ResumeLayout();
            }
            #endregion

            #region Event Handlers
            /// <summary>
            /// Undoes the auto height that DropDownOpening applied. When auto-filter is on and auto
            /// height is supported, the drop-down goes back to the recorded height.
            /// </summary>
            private void gcComboBox_DropDownClosed(object sender, EventArgs e)
            {
                if (_touchDropDownScale == 0)
                {
                    return;
                }

                var gcComboBoxEditingControl = sender as GcComboBoxEditingControl;

                if (_gcComboBox.AutoFilter.Enabled && _gcComboBox.DropDown.CanSupportAutoHeight)
                {
                    _gcComboBox.DropDown.Height = _initDropDownSize.Height;
                }
            }

            /// <summary>
            /// Sizes the drop-down just before it shows. It always applies the auto height when
            /// supported. Under zoom, a touch-opened drop-down gets the original item and header
            /// fonts back and is measured again. Otherwise the zoomed control font is restored. The
            /// auto width is recomputed last, after fonts have settled.
            /// </summary>
            private void gcComboBox_DropDownOpening(object sender, DropDownOpeningEventArgs e)
            {
                if (_touchDropDownScale == 0)
                {
                    return;
                }

                _gcComboBox.SuspendLayout();

                if (_gcComboBox.DropDown.CanSupportAutoHeight)
                {
                    // The value is kept in _autoHeight as well as applied.
                    _autoHeight = _gcComboBox.DropDown.GetAutoHeight();

                    _gcComboBox.DropDown.Height = _autoHeight;
                }

                // With no zoom, only the auto height is needed. Layout is resumed before this
                // early return.
                if ((_zoomFactor == 1.0f) && (_downScaleFactor == 1.0f))
                {
                    _gcComboBox.ResumeLayout();
                    return;
                }


                // The touch path puts the unzoomed item and header fonts back, then measures the
                // height again with them.
                if (e.ByTouch)
                {
                    var items = _gcComboBox.Items;
                    var itemFonts = _initItemFonts;
                    // When the item count still matches the snapshot, each item gets its own
                    // recorded font, and items without one are left as they are. When the count
                    // changed, every item gets the control's original font. Example: 5 items
                    // recorded, 6 now, so all 6 get _initFont when it is not null.
                    if (items.Count == _initItemFonts.Length)
                    {
                        for (int i = 0; i < _gcComboBox.Items.Count; ++i)
                        {
                            if (_initItemFonts[i] != null)
                            {
                                _gcComboBox.Items[i]._font = _initItemFonts[i];
                            }
                        }
                    }
                    else if (_initFont != null)
                    {
                        for (int i = 0; i < _gcComboBox.Items.Count; ++i)
                        {
                            _gcComboBox.Items[i]._font = _initFont;
                        }
                    }

                    if (_initListHeaderPaneFonts != null)
                    {
                        _gcComboBox.ListHeaderPane.Font = _initListHeaderPaneFonts;
                    }

                    // Measured again here because the fonts just changed the row heights.
                    _gcComboBox.DropDown.Height = _gcComboBox.DropDown.GetAutoHeight();
                }
                else
                {
                    // Non-touch path: the control returns to the zoomed font that Zoom recorded.
                    _gcComboBox.Font = _zoomedControlFont;
                }

                // Width is recomputed only when auto width is both enabled and supported.
                // Otherwise the current width stays.
                if (_gcComboBox.DropDown.AutoWidth && _gcComboBox.DropDown.CanSupportAutoWidth)
                {
                    _gcComboBox.DropDown.Width = _gcComboBox.DropDown.GetAutoWidth();
                }

                _gcComboBox.ResumeLayout();
            }
            #endregion

            #region Internal Method
            /// <summary>
            /// Applies zoom again after binding has replaced the items. Called from
            /// GcComboBox_BindingContextChanged when the editor's zoom factor is not 1. It records
            /// the new items' fonts first, then rescales the control font, auto-width columns, item
            /// fonts and drop-down size.
            /// </summary>
            internal void UpdateControlInternal(GcComboBox gcComboBox, float zoomFactor)
            {
                gcComboBox.SuspendLayout();
                ListItemCollection items = gcComboBox.Items;
                // With no items there is nothing to record or rescale, so the method stops here.
                if (items == null || items.Count <= 0)
                {
                    return;
                }

                // Recorded from the freshly bound items before they are zoomed, so these are
                // unzoomed fonts and Rollback can restore them.
                _initItemFonts = new Font[items.Count];
                for (int i = 0, len = items.Count; i < len; i++)
                {
                    if (items[i]._font != null)
                    {
                        _initItemFonts[i] = items[i]._font as Font;
                    }
                }

                ZoomService zoomService = new ZoomService(zoomFactor);

                gcComboBox.Font = null;
                // Scaled from the control's original font, so repeated calls do not compound the
                // control font.
                gcComboBox.Font = zoomService.Zoom(_initFont);
                ListColumnCollection columns = gcComboBox.ListColumns;
                // Only columns sized automatically are scaled, either through the drop-down's
                // AutoWidth or the column's own AutoWidth. Fixed-width columns keep their width.
                for (int i = 0; i < _initColumnWidth.Count; ++i)
                {
                    if (gcComboBox.DropDown.AutoWidth || columns[i].AutoWidth)
                    {
                        columns[i].Width = zoomService.Zoom(_initColumnWidth[i]);
                    }
                }
                // Always true right after the new record above. Only items that carry their own
                // font are rescaled.
                if (_initItemFonts.Length == gcComboBox.Items.Count)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i]._font != null)
                        {
                            items[i]._font = zoomService.Zoom(_initItemFonts[i]);
                        }
                    }
                }

                // Uses the auto width when supported and enabled. Otherwise it multiplies the
                // width the drop-down has now, not a recorded width. Example: width 200 at zoom
                // 1.5 becomes 300.
                if (gcComboBox.DropDown.CanSupportAutoWidth)
                {
                    if (gcComboBox.DropDown.AutoWidth)
                    {
                        gcComboBox.DropDown.Width = gcComboBox.DropDown.GetAutoWidth();
                    }
                    else
                    {
                        gcComboBox.DropDown.Width = (int)(gcComboBox.DropDown.Width * zoomFactor);
                    }
                }
                else
                {
                    gcComboBox.DropDown.Width = (int)(gcComboBox.DropDown.Width * zoomFactor);
                }
                // Auto height when supported. Otherwise the current height is multiplied, for
                // example 160 at zoom 1.5 becomes 240.
                if (gcComboBox.DropDown.CanSupportAutoHeight)
                {
                    gcComboBox.DropDown.Height = gcComboBox.DropDown.GetAutoHeight();
                }
                else
                {
                    gcComboBox.DropDown.Height = (int)(gcComboBox.DropDown.Height * zoomFactor);
                }

                gcComboBox.ResumeLayout();
            }
            #endregion

            #region Private Methods
            /// <summary>
            /// Builds three zoom services. The main one uses zoomFactor. The auto-complete one uses
            /// zoomFactor / downScaleFactor. The touch one uses touch scale / downScaleFactor.
            /// Example: zoom 2, downscale 0.5, touch 1.5 gives factors 2, 4 and 3. A
            /// downScaleFactor of 0 or less makes auto-complete reuse the main service and touch
            /// use the raw scale.
            /// </summary>
            internal void Zoom(GcComboBox gcComboBox, float zoomFactor, float downScaleFactor, bool isEditor, float touchDropDownScale)
            {
                ZoomService zoomService = new ZoomService(zoomFactor);
                ZoomService autoCompleteZoomService;
                if (downScaleFactor > 0)
                {
                    autoCompleteZoomService = new ZoomService(zoomFactor / downScaleFactor);
                }
                else
                {
                    autoCompleteZoomService = zoomService;
                }

                if (downScaleFactor > 0)
                {
                    cellTypeTouchDropDownScaleZoomService = new ZoomService(_touchDropDownScale / downScaleFactor);
                }
                else
                {
                    cellTypeTouchDropDownScaleZoomService = new ZoomService(_touchDropDownScale);
                }

                gcComboBox.Font = null;
                // Always scaled from the recorded original. A font that differs from the original
                // is recorded in _zoomedFont so Rollback can dispose it.
                gcComboBox.Font = zoomService.Zoom(_initFont);
                if (!zoomService.IsDefault)
                {
                    _zoomedFont.Add(gcComboBox.Font);
                }
                // Kept so DropDownOpening can restore it on the mouse path.
                _zoomedControlFont = gcComboBox.Font;
                // Touch-scaled control font. It goes into _zoomedFont for disposal when the touch
                // service is not default.
                _scaledControlFont = cellTypeTouchDropDownScaleZoomService.Zoom(_initFont);
                if (!cellTypeTouchDropDownScaleZoomService.IsDefault)
                {
                    _zoomedFont.Add(_scaledControlFont);
                }

                if (isEditor)
                {
                    // Only when a highlight font was recorded. The auto-complete service can
                    // differ from the main zoom whenever downScaleFactor is not 1.
                    if (_initAutoCompleteFont != null)
                    {
                        gcComboBox.AutoComplete.HighlightStyle.Font = null;
                        gcComboBox.AutoComplete.HighlightStyle.Font = autoCompleteZoomService.Zoom(_initAutoCompleteFont);
                        if (!autoCompleteZoomService.IsDefault)
                        {
                            _zoomedFont.Add(gcComboBox.AutoComplete.HighlightStyle.Font);
                        }
                    }

                    // Only when the editor size was recorded. Example with no auto sizing
                    // supported: 120 x 200 at zoom 1.5 becomes 180 x 300.
                    if (!_initDropDownSize.IsEmpty)
                    {
                        if (gcComboBox.DropDown.AutoWidth && gcComboBox.DropDown.CanSupportAutoWidth)
                        {
                            gcComboBox.DropDown.Width = gcComboBox.DropDown.GetAutoWidth();
                        }
                        else
                        {
                            gcComboBox.DropDown.Width = zoomService.Zoom(_initDropDownSize.Width);
                        }

                        if (gcComboBox.DropDown.CanSupportAutoHeight)
                        {
                            gcComboBox.DropDown.Height = gcComboBox.DropDown.GetAutoHeight();
                        }
                        else
                        {
                            gcComboBox.DropDown.Height = zoomService.Zoom(_initDropDownSize.Height);
                        }
                    }
                    // Padding is scaled from the recorded value, so repeated Zoom calls give the
                    // same result.
                    gcComboBox.Padding = zoomService.Zoom(_initDropDownEditorPadding);

                    SideButtonCollection sideButtons = gcComboBox.SideButtons;
                    // Scales each recorded button width by index, for example 20 px at zoom 1.25
                    // becomes 25.
                    for (int i = 0; i < _initSideButtonWidth.Count; ++i)
                    {
                        sideButtons[i].ButtonWidth = zoomService.Zoom(_initSideButtonWidth[i]);
                    }

                    ListColumnCollection columns = gcComboBox.ListColumns;
                    // Same auto-width-only rule as UpdateControlInternal, scaling the recorded
                    // widths.
                    for (int i = 0; i < _initColumnWidth.Count; ++i)
                    {
                        if (gcComboBox.DropDown.AutoWidth || columns[i].AutoWidth)
                        {
                            columns[i].Width = zoomService.Zoom(_initColumnWidth[i]);
                        }
                    }

                    // Templates with a recorded font get a zoomed copy. Templates with a null
                    // entry keep their font.
                    if (gcComboBox.HasListItemTemplates)
                    {
                        ItemTemplateCollection itemTemplates = gcComboBox.ListItemTemplates;
                        for (int index1 = 0, len1 = itemTemplates.Count; index1 < len1; ++index1)
                        {
                            if (_initItemTemplateFonts[index1] != null)
                            {
                                itemTemplates[index1].Font = zoomService.Zoom(_initItemTemplateFonts[index1]);
                                if (!zoomService.IsDefault)
                                {
                                    _zoomedFont.Add(itemTemplates[index1].Font);
                                }
                            }
                        }
                    }

                    // Skipped entirely when the item count changed since the record. Otherwise
                    // only items that had their own font are zoomed, and the zoomed fonts are kept
                    // for disposal.
                    if (_initItemFonts.Length == gcComboBox.Items.Count)
                    {
                        ListItemCollection items = gcComboBox.Items;
                        for (int i = 0; i < items.Count; i++)
                        {
                            if (_initItemFonts[i] != null)
                            {
                                items[i]._font = zoomService.Zoom(_initItemFonts[i]);
                                if (!zoomService.IsDefault)
                                {
                                    _zoomedFont.Add(items[i].Font);
                                }
                            }
                        }
                    }

                    // The header font gets both a zoomed copy, applied now, and a touch-scaled
                    // copy kept in _scaledListHeaderPaneFonts.
                    if (_initListHeaderPaneFonts != null)
                    {
                        gcComboBox.ListHeaderPane.Font = zoomService.Zoom(_initListHeaderPaneFonts);
                        if (!zoomService.IsDefault)
                        {
                            _zoomedFont.Add(gcComboBox.ListHeaderPane.Font);
                        }
                        _scaledListHeaderPaneFonts = cellTypeTouchDropDownScaleZoomService.Zoom(_initListHeaderPaneFonts);
                    }
                }
            }

            /// <summary>
            /// Reverses the constructor and Zoom. It detaches the handlers, restores the editor's
            /// drop-down size, closes any open auto-filter, and when zoom was applied, restores
            /// fonts, padding, widths and templates. Fonts are disposed only after nothing refers
            /// to them.
            /// </summary>
            private void Rollback(GcComboBox gcComboBox)
            {
                gcComboBox.SuspendLayout();

                // Handlers come off first, so the package stops reacting to drop-down events once
                // it is rolled back.
                gcComboBox.DropDownOpening -= gcComboBox_DropDownOpening;
                gcComboBox.DropDownClosed -= gcComboBox_DropDownClosed;

                if (_isEditor && !_initDropDownSize.IsEmpty)
                {
                    gcComboBox.DropDown.Size = _initDropDownSize;
                }

                if (gcComboBox.AutoFilter.Enabled)
                {
                    // Closes an open auto-filter before the drop-down and fonts change back.
                    gcComboBox.ComboPlusElement.PerformCloseAutoFilter();
                }

                // Mirrors the constructor's early return: with no zoom, no fonts or widths were
                // recorded.
                if ((_zoomFactor == 1.0f) && (_downScaleFactor == 1.0f))
                {
                    gcComboBox.ResumeLayout();
                    return;
                }

                gcComboBox.Font = null;
                // Restores the recorded original font.
                gcComboBox.Font = _initFont;

                if (_isEditor)
                {
                    if (_initAutoCompleteFont != null)
                    {
                        gcComboBox.AutoComplete.HighlightStyle.Font = null;
                        gcComboBox.AutoComplete.HighlightStyle.Font = _initAutoCompleteFont;
                    }

                    gcComboBox.Padding = _initDropDownEditorPadding;

                    SideButtonCollection sideButtons = gcComboBox.SideButtons;
                    for (int i = 0; i < _initSideButtonWidth.Count; ++i)
                    {
                        sideButtons[i].ButtonWidth = _initSideButtonWidth[i];
                    }

                    ListColumnCollection columns = gcComboBox.ListColumns;
                    // Auto-width columns get their original value through AutoFitWidth. Columns
                    // that currently hold an explicit InternalWidth get it back through
                    // InternalWidth. Any other column is left untouched.
                    for (int i = 0; i < _initColumnWidth.Count; ++i)
                    {
                        Nullable<int> width;
                        width = columns[i].InternalWidth;
                        ListColumn column = columns[i];
                        if (column.AutoWidth)
                        {
                            column.AutoFitWidth = _initColumnWidth[i];
                        }
                        else if (width.HasValue)
                        {
                            column.InternalWidth = _initColumnWidth[i];
                        }
                    }

                    if (gcComboBox.HasListItemTemplates)
                    {
                        ItemTemplateCollection itemTemplates = gcComboBox.ListItemTemplates;
                        for (int index1 = 0, len1 = itemTemplates.Count; index1 < len1; ++index1)
                        {
                            if (_initItemTemplateFonts[index1] != null)
                            {
                                itemTemplates[index1].Font = _initItemTemplateFonts[index1];
                            }
                        }
                    }

                    // When the count matches, every item gets its recorded font, including null. A
                    // null entry removes the zoomed font so the item falls back to inherited
                    // fonts.
                    if (_initItemFonts.Length == gcComboBox.Items.Count)
                    {
                        ListItemCollection items = gcComboBox.Items;
                        for (int i = 0; i < items.Count; ++i)
                        {
                            items[i]._font = _initItemFonts[i];
                        }
                    }

                    if (_initListHeaderPaneFonts != null)
                    {
                        gcComboBox.ListHeaderPane.Font = _initListHeaderPaneFonts;
                    }
                }

                // Disposed here because it was never added to _zoomedFont.
                if (_scaledListHeaderPaneFonts != null)
                {
                    _scaledListHeaderPaneFonts.Dispose();
                }

                // Runs after all restores, so no control still refers to a font when it is
                // disposed.
                for (int i = 0; i < _zoomedFont.Count; ++i)
                {
                    _zoomedFont[i].Dispose();
                }
                _zoomedFont.Clear();
                // The arrays are released. The width lists are cleared by Dispose after this
                // returns.
                _initItemFonts = null;
                _initItemTemplateFonts = null;

                gcComboBox.ResumeLayout();
            }
            #endregion

            #region Implement IDisposable
            /// <summary>
            /// Public cleanup entry point. It restores the control through Rollback, then drops the
            /// recorded widths.
            /// </summary>
            public void Dispose()
            {
                if (_gcComboBox == null)
                {
                    return;
                }

                Rollback(_gcComboBox);

                _initSideButtonWidth.Clear();
                _initColumnWidth.Clear();
            }
            #endregion
        }
        #endregion
        #endregion
        #region fields
        /// <summary>
        /// Set for the whole of the XML Deserialize. While it is true,
        /// _listColumns_CollectionChanged returns at once, so columns added from XML do not rebuild
        /// bound items part way through.
        /// </summary>
        private bool inDeserialize;
        [NonSerialized]
        [ThreadStatic]
        private static GcComboBoxEditingControl _gcPaintHelper;
        /// <summary>True while the editor's value change is being notified; set by no file (no such notification is raised), so reads false.</summary>
        [NonSerialized]
        private bool editorValueChangedNotifying;
        /// <summary>
        /// Images read by the serialization constructor are held here until OnDeserialization adds
        /// them to _imageList and clears the field.
        /// </summary>
        private Image[] loadImages;
        private SideButtonCollectionInfo _sideButtons;
        private CrLfMode _acceptsCrLf;
        private TabCharMode _acceptsTabChar;
        private ComboBoxAlternateTextInfo _alternateText;
        private AutoCompleteInfo _autoComplete;
        private AutoCompleteStringCollection _autoCompleteCustomSource;
        private EllipsisMode _ellipsis;
        private int _maxLength;
        private bool _showRecommendedValue;
        private EditorBaseFocusCursorPosition _focusPosition;
        private AutoFilterInfo _autoFilter;
        private bool _autoSelect;
        private object _dataSource;
        /// <summary>
        /// Null means no limit was set, and InitializeEditorControl resets the editor's own maximum
        /// instead of assigning one.
        /// </summary>
        private int? _dropDownMaxHeight;
        private HorizontalAlignment _imageAlign;
        private ImageList _imageList;
        private ListItemCollectionInfo _items;
        private ListColumnCollectionInfo _listColumns;
        private DefaultListColumnInfo _listDefaultColumn;
        private int _listDescriptionSubItemIndex;
        private ItemStyleInfo _listDisabledItemStyle;
        private GradientEffect _listGradientEffect;
        private ListGridLinesInfo _listGridLines;
        private ListHeaderPaneInfo _listHeaderPane;
        private ItemTemplateCollectionInfo _listItemTemplates;
        private ItemStyleInfo _listSelectedItemStyle;
        private LengthUnit _maxLengthUnit;
        private int _valueSubItemIndex;
        private bool _showItemTip;
        private bool _showListBoxImage;
        private bool _showOverflowTip;
        private Spin _spin;
        private StatusBarInfo _statusBar;
        private TextBoxStyle _textBoxStyle;
        private int _textSubItemIndex;
        private bool _useCompatibleDrawing;
        /// <summary>
        /// Selects how a cell value maps to the list: Index (item position), Text (display string)
        /// or Value (value sub-item). Format, Parse, SetEditorValue and GetEditorValue all branch
        /// on it.
        /// </summary>
        private GcComboBoxEditorValue _editorValue;
        /// <summary>
        /// Value handed to SetEditorValue while a data source exists but no binding context has
        /// arrived yet. GcComboBox_BindingContextChanged replays it through SetEditorValue when it
        /// is null or empty.
        /// </summary>
        private object preBindingEditingValue;
        /// <summary>
        /// Version of the binary format. GetObjectData writes the literal 1 under the version key,
        /// and the constructor reads it into a local.
        /// </summary>
        private const int _saveVersion = 1;
        /// <summary>
        /// Set whenever ListSortColumnIndex changes. InitializeEditorControl copies the sort index
        /// to the editor only while it is set, and then clears it.
        /// </summary>
        private bool _hasCustomListSortColumnIndex;
        /// <summary>
        /// Parsed TextFormat, copied from the paint helper in the TextFormat setter.
        /// GetCustomizedText builds an item's display text from it.
        /// </summary>
        private List<TextFormatNode> _textFormatNodeList;
        /// <summary>
        /// Size of the auto-complete assistant drop-down taken from the editor by SavingProperties
        /// and given to the next editor in InitializeEditorControl.
        /// </summary>
        private Size? _autoCompleteAssistantDropDownSize;
        /// <summary>
        /// Set while a sort requested by a column change runs. The item-change events the sort
        /// raises then do not start another sort.
        /// </summary>
        private bool isSorting;
        /// <summary>
        /// Created and wired on first access through ListBindingManager.
        /// </summary>
        private ListBindingManagerInfo _listBindingManager;
        /// <summary>
        /// Cell font remembered when the editor had no BindingContext yet. It is assigned to the
        /// control when the context arrives.
        /// </summary>
        private Font appearanceFont;
        /// <summary>
        /// First binding context seen on an editor. Once set, SetEditorValue,
        /// InitializeEditorControl and painting select items by index; before that they fall back
        /// to setting formatted text.
        /// </summary>
        private BindingContext _bindingContext;
        private AllowSpace _allowSpace = GrapeCity.Win.Spread.InputMan.CellType.AllowSpace.Both;
        private AutoCompleteSource _autoCompleteSource = System.Windows.Forms.AutoCompleteSource.None;
        private bool _autoConvert = true;
        private string _ellipsisString = "...";
        private string _recommendedValue = string.Empty;
        private ScrollBarMode _scrollBarMode = GrapeCity.Win.Spread.InputMan.CellType.ScrollBarMode.Automatic;
        private ScrollBars _scrollBars = System.Windows.Forms.ScrollBars.Vertical;
        /// <summary>
        /// -1 means no code page. Byte-length limits then use the plain length measure rather than
        /// a specific encoding.
        /// </summary>
        private int _maxLengthCodePage = -1;
        private bool _autoGenerateColumns = true;
        private string _dataMember = "";
        /// <summary>
        /// Created eagerly, so ShouldSerializeDropDown and InitializeDropDown find it in a new
        /// instance.
        /// </summary>
        private ComboDropDownInfo _cboDropDown = new ComboDropDownInfo();
        private int _maxDropDownItems = 8;
        private ComboBoxStyle _dropDownStyle = ComboBoxStyle.DropDown;
        private string _formatString = string.Empty;
        private int _imageWidth = 16;
        private string _listDescriptionFormat = string.Empty;
        /// <summary>
        /// -1 means the list is not sorted.
        /// </summary>
        private int _listSortColumnIndex = -1;
        private string _textFormat = string.Empty;
        private int _unSelectedImageIndex = -1;
        /// <summary>
        /// Zoom factor last passed to CreateZoomPackage. SavingProperties copies drop-down and
        /// column sizes back to the cell only when it is 1, and the binding-context handler zooms
        /// again only when it is not.
        /// </summary>
        private float _zoomFactor = 1.0f;
        /// <summary>
        /// Touch scale last passed to CreateZoomPackage.
        /// </summary>
        private float _touchDropDownScale = 1.5f;
        #endregion
        #region Constructors
        public GcComboBoxCellType()
        {
        }

        /// <summary>
        /// Serialization constructor. Reads the keys that GetObjectData writes. SerializationInfo
        /// throws when a key is missing, so data written without one of these keys cannot be
        /// loaded.
        /// </summary>
        protected GcComboBoxCellType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int saveVersion = (int)info.GetInt32("GcComboBoxCellType_saveVersion");
            _acceptsCrLf = (CrLfMode)info.GetValue("_acceptsCrLf", typeof(CrLfMode));
            _acceptsTabChar = (TabCharMode)info.GetValue("_acceptsTabChar", typeof(TabCharMode));
            _allowSpace = (AllowSpace)info.GetValue("_allowSpace", typeof(AllowSpace));
            _alternateText = (ComboBoxAlternateTextInfo)info.GetValue("_alternateText", typeof(ComboBoxAlternateTextInfo));
            _autoComplete = (AutoCompleteInfo)info.GetValue("_autoComplete", typeof(AutoCompleteInfo));
            // A null array means no custom source was saved, and the field stays null.
            string[] _autoCompleteArray = (string[])info.GetValue("_autoCompleteStringCollection", typeof(string[]));
            if (_autoCompleteArray != null)
            {
                _autoCompleteCustomSource = new AutoCompleteStringCollection();
                _autoCompleteCustomSource.AddRange(_autoCompleteArray);
            }
            _autoCompleteSource = (AutoCompleteSource)info.GetValue("_autoCompleteSource", typeof(AutoCompleteSource));
            _autoConvert = (bool)info.GetValue("_autoConvert", typeof(bool));
            _autoFilter = (AutoFilterInfo)info.GetValue("_autoFilter", typeof(AutoFilterInfo));
            _autoGenerateColumns = (bool)info.GetValue("_autoGenerateColumns", typeof(bool));
            _autoSelect = (bool)info.GetValue("_autoSelect", typeof(bool));
            _cboDropDown = (ComboDropDownInfo)info.GetValue("_cboDropDown", typeof(ComboDropDownInfo));
            // DataSource and DataMember go through their setters, which create and wire the
            // binding manager. DataMember must come second because the DataSource setter sets
            // _dataMember to null.
            DataSource = info.GetValue("_dataSource", typeof(object));
            DataMember = (string)info.GetValue("_dataMember", typeof(string));
            _dropDownMaxHeight = (int?)info.GetValue("_dropDownMaxHeight", typeof(int?));
            _dropDownStyle = (ComboBoxStyle)info.GetValue("_dropDownStyle", typeof(ComboBoxStyle));
            _ellipsis = (EllipsisMode)info.GetValue("_ellipsis", typeof(EllipsisMode));
            _ellipsisString = (string)info.GetValue("_ellipsisString", typeof(string));
            _editorValue = (GcComboBoxEditorValue)info.GetValue("_editorValue", typeof(GcComboBoxEditorValue));
            _focusPosition = (EditorBaseFocusCursorPosition)info.GetValue("_focusPosition", typeof(EditorBaseFocusCursorPosition));
            _formatString = (string)info.GetValue("_formatString", typeof(string));
            _imageAlign = (HorizontalAlignment)info.GetValue("_imageAlign", typeof(HorizontalAlignment));
            // The image list's settings are restored now. Its images wait in loadImages for
            // OnDeserialization, when the deserialized graph is complete.
            bool hasImageList = info.GetBoolean("hasImageList");
            if (hasImageList)
            {
                _imageList = new ImageList();
                _imageList.ColorDepth = (ColorDepth)info.GetValue("imgList_ColorDepth", typeof(ColorDepth));
                _imageList.ImageSize = (Size)info.GetValue("imgList_ImageSize", typeof(Size));
                _imageList.TransparentColor = (Color)info.GetValue("imgList_TransparentColor", typeof(Color));
                loadImages = (Image[])info.GetValue("imgList_Images", typeof(Image[]));
            }
            _imageWidth = (int)info.GetValue("_imageWidth", typeof(int));
            // Read before ListSortColumnIndex below. That setter sets the flag to true again
            // whenever the saved index differs from -1.
            _hasCustomListSortColumnIndex = (bool)info.GetValue("_hasCustomListSortColumnIndex", typeof(bool));
            // Items and columns are restored before the sort index, so the ListSortColumnIndex
            // setter sorts the real list.
            _items = (ListItemCollectionInfo)info.GetValue("_items", typeof(ListItemCollectionInfo));
            _listColumns = (ListColumnCollectionInfo)info.GetValue("_listColumns", typeof(ListColumnCollectionInfo));
            _listDefaultColumn = (DefaultListColumnInfo)info.GetValue("_listDefaultColumn", typeof(DefaultListColumnInfo));
            _listDescriptionFormat = (string)info.GetValue("_listDescriptionFormat", typeof(string));
            _listDescriptionSubItemIndex = (int)info.GetValue("_listDescriptionSubItemIndex", typeof(int));
            _listDisabledItemStyle = (ItemStyleInfo)info.GetValue("_listDisabledItemStyle", typeof(ItemStyleInfo));
            _listGradientEffect = (GradientEffect)info.GetValue("_listGradientEffect", typeof(GradientEffect));
            _listGridLines = (ListGridLinesInfo)info.GetValue("_listGridLines", typeof(ListGridLinesInfo));
            _listHeaderPane = (ListHeaderPaneInfo)info.GetValue("_listHeaderPane", typeof(ListHeaderPaneInfo));
            _listItemTemplates = (ItemTemplateCollectionInfo)info.GetValue("_listItemTemplates", typeof(ItemTemplateCollectionInfo));
            _listSelectedItemStyle = (ItemStyleInfo)info.GetValue("_listSelectedItemStyle", typeof(ItemStyleInfo));
            // Through the setter: an index other than -1 marks the sort as custom and sorts the
            // items at once.
            ListSortColumnIndex = (int)info.GetValue("_listSortColumnIndex", typeof(int));
            _maxDropDownItems = (int)info.GetValue("_maxDropDownItems", typeof(int));
            _maxLength = (int)info.GetValue("_maxLength", typeof(int));
            _maxLengthCodePage = (int)info.GetValue("_maxLengthCodePage", typeof(int));
            _maxLengthUnit = (LengthUnit)info.GetValue("_maxLengthUnit", typeof(LengthUnit));
            _recommendedValue = (string)info.GetValue("_recommendedValue", typeof(string));
            _scrollBarMode = (ScrollBarMode)info.GetValue("_scrollBarMode", typeof(ScrollBarMode));
            _scrollBars = (ScrollBars)info.GetValue("_scrollBars", typeof(ScrollBars));
            _showItemTip = (bool)info.GetValue("_showItemTip", typeof(bool));
            _showListBoxImage = (bool)info.GetValue("_showListBoxImage", typeof(bool));
            _showOverflowTip = (bool)info.GetValue("_showOverflowTip", typeof(bool));
            _showRecommendedValue = (bool)info.GetValue("_showRecommendedValue", typeof(bool));
            _sideButtons = (SideButtonCollectionInfo)info.GetValue("_sideButtons", typeof(SideButtonCollectionInfo));
            _spin = (Spin)info.GetValue("_spin", typeof(Spin));
            _statusBar = (StatusBarInfo)info.GetValue("_statusBar", typeof(StatusBarInfo));
            _textBoxStyle = (TextBoxStyle)info.GetValue("_textBoxStyle", typeof(TextBoxStyle));
            // Through the setter, so the paint helper parses the format and _textFormatNodeList is
            // rebuilt.
            TextFormat = (string)info.GetValue("_textFormat", typeof(string));
            _textSubItemIndex = (int)info.GetValue("_textSubItemIndex", typeof(int));
            _unSelectedImageIndex = (int)info.GetValue("_unSelectedImageIndex", typeof(int));
            _useCompatibleDrawing = (bool)info.GetValue("_useCompatibleDrawing", typeof(bool));
            _valueSubItemIndex = (int)info.GetValue("_valueSubItemIndex", typeof(int));

            // Bound lists are locked against direct edits. Columns are locked only when they are
            // also generated from the source.
            Items.IsLocked = (_dataSource != null);
            ListColumns.IsLocked = ((_dataSource != null) && _autoGenerateColumns);
        }
        #endregion
        #region private/internal methods
        #region init
        /// <summary>
        /// Adds the images that the serialization constructor held back, then clears loadImages, so
        /// a second call adds nothing twice.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if ((loadImages != null) && (_imageList != null))
            {
                foreach (Image image in loadImages)
                {
                    _imageList.Images.Add(image);
                }

                loadImages = null;
            }
        }
        #endregion
        #region GetObjectData

        /// <summary>
        /// Writes the keys the serialization constructor reads. Collections that are not
        /// serializable as they are are flattened first.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The literal version number read back as GcComboBoxCellType_saveVersion.
            info.AddValue("GcComboBoxCellType_saveVersion", (int)1);
            info.AddValue("_acceptsCrLf", _acceptsCrLf);
            info.AddValue("_allowSpace", _allowSpace);
            info.AddValue("_acceptsTabChar", _acceptsTabChar);
            info.AddValue("_alternateText", _alternateText);
            info.AddValue("_autoComplete", _autoComplete);
            // The custom source is written as a string[]. Null is written explicitly, so the key
            // is always present for the constructor.
            if (_autoCompleteCustomSource != null)
            {
                string[] array = new string[_autoCompleteCustomSource.Count];
                _autoCompleteCustomSource.CopyTo(array, 0);
                info.AddValue("_autoCompleteStringCollection", array);
            }
            else
            {
                info.AddValue("_autoCompleteStringCollection", null);
            }
            info.AddValue("_autoCompleteSource", _autoCompleteSource);
            info.AddValue("_autoConvert", _autoConvert);
            info.AddValue("_autoFilter", _autoFilter);
            info.AddValue("_autoGenerateColumns", _autoGenerateColumns);
            info.AddValue("_autoSelect", _autoSelect);
            info.AddValue("_cboDropDown", _cboDropDown);
            info.AddValue("_dataMember", _dataMember);
            info.AddValue("_dataSource", _dataSource);
            info.AddValue("_dropDownMaxHeight", _dropDownMaxHeight);
            info.AddValue("_dropDownStyle", _dropDownStyle);
            info.AddValue("_ellipsis", _ellipsis);
            info.AddValue("_ellipsisString", _ellipsisString);
            info.AddValue("_editorValue", _editorValue);
            info.AddValue("_focusPosition", _focusPosition);
            info.AddValue("_formatString", _formatString);
            info.AddValue("_imageAlign", _imageAlign);
            // A flag records whether an image list exists, because its settings are only written,
            // and read back, when it does.
            info.AddValue("hasImageList", (_imageList != null));
            if (_imageList != null)
            {
                info.AddValue("imgList_ColorDepth", _imageList.ColorDepth);
                info.AddValue("imgList_ImageSize", _imageList.ImageSize);
                info.AddValue("imgList_TransparentColor", _imageList.TransparentColor);
                // An empty image list writes null. On load loadImages is then null and
                // OnDeserialization adds nothing.
                if (_imageList.Images.Count == 0)
                {
                    info.AddValue("imgList_Images", null);
                }
                else
                {
                    Image[] array = new Image[_imageList.Images.Count];
                    ((ICollection)_imageList.Images).CopyTo(array, 0);
                    info.AddValue("imgList_Images", array);
                }
            }
            info.AddValue("_imageWidth", _imageWidth);
            info.AddValue("_hasCustomListSortColumnIndex", _hasCustomListSortColumnIndex);
            info.AddValue("_items", _items);
            info.AddValue("_listColumns", _listColumns);
            info.AddValue("_listDefaultColumn", _listDefaultColumn);
            info.AddValue("_listDescriptionFormat", _listDescriptionFormat);
            info.AddValue("_listDescriptionSubItemIndex", _listDescriptionSubItemIndex);
            info.AddValue("_listDisabledItemStyle", _listDisabledItemStyle);
            info.AddValue("_listGradientEffect", _listGradientEffect);
            info.AddValue("_listGridLines", _listGridLines);
            info.AddValue("_listHeaderPane", _listHeaderPane);
            info.AddValue("_listItemTemplates", _listItemTemplates);
            info.AddValue("_listSelectedItemStyle", _listSelectedItemStyle);
            info.AddValue("_listSortColumnIndex", _listSortColumnIndex);
            info.AddValue("_maxDropDownItems", _maxDropDownItems);
            info.AddValue("_maxLength", _maxLength);
            info.AddValue("_maxLengthCodePage", _maxLengthCodePage);
            info.AddValue("_maxLengthUnit", _maxLengthUnit);
            info.AddValue("_recommendedValue", _recommendedValue);
            info.AddValue("_scrollBarMode", _scrollBarMode);
            info.AddValue("_scrollBars", _scrollBars);
            info.AddValue("_showItemTip", _showItemTip);
            info.AddValue("_showListBoxImage", _showListBoxImage);
            info.AddValue("_showOverflowTip", _showOverflowTip);
            info.AddValue("_showRecommendedValue", _showRecommendedValue);
            info.AddValue("_sideButtons", _sideButtons);
            info.AddValue("_spin", _spin);
            info.AddValue("_statusBar", _statusBar);
            info.AddValue("_textBoxStyle", _textBoxStyle);
            info.AddValue("_textFormat", _textFormat);
            info.AddValue("_textSubItemIndex", _textSubItemIndex);
            info.AddValue("_unSelectedImageIndex", _unSelectedImageIndex);
            info.AddValue("_useCompatibleDrawing", _useCompatibleDrawing);
            info.AddValue("_valueSubItemIndex", _valueSubItemIndex);
        }
        #endregion
        #region Serialize/Deserialize XML
        /// <summary>
        /// Writes the settings as XML elements. Optional objects are written only when they hold
        /// data, and Deserialize leaves defaults for absent elements.
        /// </summary>
        public override bool Serialize(System.Xml.XmlTextWriter w)
        {
            base.Serialize(w);
            // The sort index is set to -1 while items are written, which runs the setter's unsort
            // path (Items.Sort with SortOrder.None, or RemoveSort when bound). The saved index is
            // written near the end and applied again after writing.
            var listSortColumnIndex = ListSortColumnIndex;
            if (listSortColumnIndex != -1)
            {
                ListSortColumnIndex = -1;
            }
            SerializeHelper.Serialize(w, _acceptsCrLf, "AcceptsCrLf");
            SerializeHelper.Serialize(w, _allowSpace, "AllowSpace");
            SerializeHelper.Serialize(w, _acceptsTabChar, "AcceptsTabChar");
            // AlternateText is written only when its Null or DisplayNull part holds data.
            if (ShouldSerializeAlternateText())
            {
                SerializeHelper.Serialize(w, _alternateText, "AlternateText");
            }
            if (_autoComplete != null)
            {
                SerializeHelper.Serialize(w, _autoComplete, "AutoComplete");
            }
            if (_autoCompleteCustomSource != null)
            {
                SerializeHelper.Serialize(w, _autoCompleteCustomSource, "AutoCompleteCustomSource");
            }
            SerializeHelper.Serialize(w, _autoCompleteSource, "AutoCompleteSource");
            SerializeHelper.Serialize(w, AutoCompleteMode, "AutoCompleteMode");
            SerializeHelper.Serialize(w, _autoConvert, "AutoConvert");
            SerializeHelper.Serialize(w, _autoFilter, "AutoFilter");
            SerializeHelper.Serialize(w, _autoGenerateColumns, "AutoGenerateColumns");
            SerializeHelper.Serialize(w, _autoSelect, "AutoSelect");
            if (ShouldSerializeDropDown())
            {
                SerializeHelper.Serialize(w, _cboDropDown, "DropDown");
            }
            SerializeHelper.Serialize(w, _dropDownMaxHeight, "DropDownMaxHeight");
            SerializeHelper.Serialize(w, _dropDownStyle, "DropDownStyle");
            SerializeHelper.Serialize(w, _ellipsis, "Ellipsis");
            SerializeHelper.Serialize(w, _ellipsisString, "EllipsisString");
            SerializeHelper.Serialize(w, _editorValue, "EditorValue");
            SerializeHelper.Serialize(w, _focusPosition, "FocusPosition");
            SerializeHelper.Serialize(w, _formatString, "FormatString");
            SerializeHelper.Serialize(w, _imageAlign, "ImageAlign");
            if ((_imageList != null) && (_imageList.Images.Count > 0))
            {
                SerializeHelper.Serialize(w, _imageList.Images, "Images");
            }
            SerializeHelper.Serialize(w, _imageWidth, "ImageWidth");
            SerializeHelper.Serialize(w, _hasCustomListSortColumnIndex, "HasCustomListSortColumnIndex");
            // Empty item, column and template collections are skipped. Deserialize treats a
            // missing element as empty.
            if (_items != null && _items.Count > 0)
            {
                SerializeHelper.Serialize(w, _items, "Items");
            }
            if (_listColumns != null && _listColumns.Count > 0)
            {
                SerializeHelper.Serialize(w, _listColumns, "ListColumns");
            }
            SerializeHelper.Serialize(w, _listDefaultColumn, "ListDefaultColumn");
            SerializeHelper.Serialize(w, _listDescriptionFormat, "ListDescriptionFormat");
            SerializeHelper.Serialize(w, _listDescriptionSubItemIndex, "ListDescriptionSubItemIndex");
            SerializeHelper.Serialize(w, _listDisabledItemStyle, "ListDisabledItemStyle");
            SerializeHelper.Serialize(w, _listGradientEffect, "ListGradientEffect");
            SerializeHelper.Serialize(w, _listGridLines, "ListGridLines");
            SerializeHelper.Serialize(w, _listHeaderPane, "ListHeaderPane");
            if (_listItemTemplates != null && _listItemTemplates.Count > 0)
            {
                SerializeHelper.Serialize(w, _listItemTemplates, "ListItemTemplates");
            }
            SerializeHelper.Serialize(w, _listSelectedItemStyle, "ListSelectedItemStyle");
            SerializeHelper.Serialize(w, _maxDropDownItems, "MaxDropDownItems");
            SerializeHelper.Serialize(w, _maxLength, "MaxLength");
            SerializeHelper.Serialize(w, _maxLengthCodePage, "MaxLengthCodePage");
            SerializeHelper.Serialize(w, _maxLengthUnit, "MaxLengthUnit");
            SerializeHelper.Serialize(w, _recommendedValue, "RecommendedValue");
            SerializeHelper.Serialize(w, _scrollBarMode, "ScrollBarMode");
            SerializeHelper.Serialize(w, _scrollBars, "ScrollBars");
            SerializeHelper.Serialize(w, _showItemTip, "ShowItemTip");
            SerializeHelper.Serialize(w, _showListBoxImage, "ShowListBoxImage");
            SerializeHelper.Serialize(w, _showOverflowTip, "ShowOverflowTip");
            SerializeHelper.Serialize(w, _showRecommendedValue, "ShowRecommendedValue");
            SerializeHelper.Serialize(w, _showRecommendedValue, "ShowRecommendedValue");
            // Reading SideButtons can create the default drop-down button, so the collection is
            // written whenever it has any button.
            if (SideButtons.Count > 0)
            {
                SerializeHelper.Serialize(w, _sideButtons, "SideButtons");
            }
            if (_spin != null)
            {
                SerializeHelper.Serialize(w, _spin, "Spin");
            }
            if (_statusBar != null)
            {
                SerializeHelper.Serialize(w, _statusBar, "StatusBar");
            }
            SerializeHelper.Serialize(w, _textBoxStyle, "TextBoxStyle");
            SerializeHelper.Serialize(w, _textFormat, "TextFormat");
            SerializeHelper.Serialize(w, _textSubItemIndex, "TextSubItemIndex");
            SerializeHelper.Serialize(w, _unSelectedImageIndex, "UnSelectedImageIndex");
            SerializeHelper.Serialize(w, _useCompatibleDrawing, "UseCompatibleDrawing");
            SerializeHelper.Serialize(w, _valueSubItemIndex, "ValueSubItemIndex");
            SerializeHelper.Serialize(w, PaintByControl, "PaintByControl");
            // DataSource is written by the general object serializer, matching the
            // CreateObjectInstanceAndDeserialize call in Deserialize.
            FarPoint.Win.Serializer.SerializeObject(_dataSource, "DataSource", w);
            SerializeHelper.Serialize(w, _dataMember, "DataMember");
            // Written after Items and ListColumns, so on reading both exist when the
            // ListSortColumnIndex setter sorts.
            SerializeHelper.Serialize(w, listSortColumnIndex, "ListSortColumnIndex");
            if (listSortColumnIndex != -1)
            {
                ListSortColumnIndex = listSortColumnIndex;
            }
            return true;
        }

        /// <summary>
        /// Reads elements in any order until the reader runs out of nodes. Most elements set fields
        /// directly. Object settings are filled in place through their lazy getters, and a few go
        /// through setters that validate or rebind.
        /// </summary>
        public override bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // Suppresses the column-change handler until the whole element set is read.
            this.inDeserialize = true;
            bool firstRead = false;
            // The SideButtons getter can add a default drop-down button. Clearing first keeps
            // buttons listed in the XML from being added on top of it.
            this.SideButtons.Clear();

            base.Deserialize(r);

            while (true)
            {
                // The first pass examines the node the reader is already on. Later passes advance
                // with Read first.
                if (firstRead)
                {
                    if (!r.Read())
                    {
                        break;
                    }
                }

                firstRead = true;

                string name;
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        name = r.Name;
                        switch (name)
                        {
                            case "AcceptsCrLf":
                                _acceptsCrLf = SerializeHelper.DeserializeSimpleType<CrLfMode>(r);
                                break;

                            case "AllowSpace":
                                _allowSpace = SerializeHelper.DeserializeSimpleType<AllowSpace>(r);
                                break;

                            case "AcceptsTabChar":
                                _acceptsTabChar = SerializeHelper.DeserializeSimpleType<TabCharMode>(r);
                                break;

                            case "AlternateText":
                                SerializeHelper.Deserialize(r, AlternateText, name);
                                break;

                            case "AutoComplete":
                                SerializeHelper.Deserialize(r, AutoComplete, name);
                                break;

                            case "AutoCompleteCustomSource":
                                if (r.IsEmptyElement)
                                {
                                    break;
                                }
                                _autoCompleteCustomSource = new AutoCompleteStringCollection();
                                SerializeHelper.DeserializeList(r, _autoCompleteCustomSource, name);
                                break;

                            case "AutoCompleteSource":
                                _autoCompleteSource = SerializeHelper.DeserializeSimpleType<AutoCompleteSource>(r);
                                break;

                            case "AutoCompleteMode":
                                AutoCompleteMode = SerializeHelper.DeserializeSimpleType<AutoCompleteMode>(r);
                                break;

                            case "AutoConvert":
                                _autoConvert = SerializeHelper.DeserializeSimpleType<bool>(r);
                                break;

                            case "AutoFilter":
                                SerializeHelper.Deserialize(r, AutoFilter, name);
                                break;

                            case "AutoGenerateColumns":
                                _autoGenerateColumns = SerializeHelper.DeserializeSimpleType<bool>(r);
                                break;

                            case "AutoSelect":
                                _autoSelect = SerializeHelper.DeserializeSimpleType<bool>(r);
                                break;

                            case "DropDown":
                                SerializeHelper.Deserialize(r, DropDown, name);
                                break;

                            case "DataMember":
                                DataMember = SerializeHelper.DeserializeSimpleType<string>(r);
                                break;

                            case "DataSource":
                                // The next pass examines whatever node the DataSource reader left
                                // r on, without another Read.
                                DataSource = FarPoint.Win.Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
                                firstRead = false;
                                break;

                            case "DropDownMaxHeight":
                                _dropDownMaxHeight = SerializeHelper.DeserializeSimpleType<int?>(r);
                                break;

                            case "DropDownStyle":
                                _dropDownStyle = SerializeHelper.DeserializeSimpleType<ComboBoxStyle>(r);
                                break;

                            case "Ellipsis":
                                _ellipsis = SerializeHelper.DeserializeSimpleType<EllipsisMode>(r);
                                break;

                            case "EllipsisString":
                                _ellipsisString = SerializeHelper.DeserializeSimpleType<string>(r);
                                break;

                            case "EditorValue":
                                _editorValue = SerializeHelper.DeserializeSimpleType<GcComboBoxEditorValue>(r);
                                break;

                            case "FocusPosition":
                                _focusPosition = SerializeHelper.DeserializeSimpleType<EditorBaseFocusCursorPosition>(r);
                                break;

                            case "FormatString":
                                // Through the setter, so the format string is validated.
                                FormatString = SerializeHelper.DeserializeSimpleType<string>(r);
                                break;

                            case "ImageAlign":
                                _imageAlign = SerializeHelper.DeserializeSimpleType<HorizontalAlignment>(r);
                                break;

                            case "Images":
                                {
                                    // An empty element holds no list entries, so the collection is
                                    // left unchanged.
                                    if (r.IsEmptyElement)
                                    {
                                        break;
                                    }
                                    if (_imageList == null)
                                    {
                                        _imageList = new System.Windows.Forms.ImageList();
                                    }
                                    SerializeHelper.DeserializeList(r, _imageList.Images, name);
                                    break;
                                }

                            case "ImageWidth":
                                _imageWidth = SerializeHelper.DeserializeSimpleType<int>(r);
                                break;

                            case "HasCustomListSortColumnIndex":
                                _hasCustomListSortColumnIndex = SerializeHelper.DeserializeSimpleType<bool>(r);
                                break;

                            case "Items":
                                {
                                    if (r.IsEmptyElement)
                                    {
                                        break;
                                    }
                                    SerializeHelper.DeserializeList(r, Items, name);
                                    break;
                                }

                            case "ListColumns":
                                {
                                    if (r.IsEmptyElement)
                                    {
                                        break;
                                    }
                                    SerializeHelper.DeserializeList(r, ListColumns, name);
                                    break;
                                }

                            case "ListDefaultColumn":
                                SerializeHelper.Deserialize(r, ListDefaultColumn, name);
                                break;

                            case "ListDescriptionFormat":
                                _listDescriptionFormat = SerializeHelper.DeserializeSimpleType<string>(r);
                                break;

                            case "ListDescriptionSubItemIndex":
                                _listDescriptionSubItemIndex = SerializeHelper.DeserializeSimpleType<int>(r);
                                break;

                            case "ListDisabledItemStyle":
                                SerializeHelper.Deserialize(r, ListDisabledItemStyle, name);
                                break;

                            case "ListGradientEffect":
                                // ListGradientEffect has no lazy getter, so an instance is created
                                // when the element has content.
                                if ((!r.IsEmptyElement) && this._listGradientEffect == null)
                                {
                                    this.ListGradientEffect = new GradientEffect();
                                }
                                SerializeHelper.Deserialize(r, ListGradientEffect, name);
                                break;

                            case "ListGridLines":
                                SerializeHelper.Deserialize(r, ListGridLines, name);
                                break;

                            case "ListHeaderPane":
                                SerializeHelper.Deserialize(r, ListHeaderPane, name);
                                break;

                            case "ListItemTemplates":
                                {
                                    if (r.IsEmptyElement)
                                    {
                                        break;
                                    }
                                    SerializeHelper.DeserializeList(r, ListItemTemplates, name);
                                    break;
                                }

                            case "ListSelectedItemStyle":
                                SerializeHelper.Deserialize(r, ListSelectedItemStyle, name);
                                break;

                            case "ListSortColumnIndex":
                                // Through the setter, which sorts the items already read.
                                ListSortColumnIndex = SerializeHelper.DeserializeSimpleType<int>(r);
                                break;

                            case "MaxDropDownItems":
                                _maxDropDownItems = SerializeHelper.DeserializeSimpleType<int>(r);
                                break;

                            case "MaxLength":
                                _maxLength = SerializeHelper.DeserializeSimpleType<int>(r);
                                break;

                            case "MaxLengthCodePage":
                                _maxLengthCodePage = SerializeHelper.DeserializeSimpleType<int>(r);
                                break;

                            case "MaxLengthUnit":
                                _maxLengthUnit = SerializeHelper.DeserializeSimpleType<LengthUnit>(r);
                                break;

                            case "RecommendedValue":
                                _recommendedValue = SerializeHelper.DeserializeSimpleType<string>(r);
                                break;

                            case "ScrollBarMode":
                                _scrollBarMode = SerializeHelper.DeserializeSimpleType<ScrollBarMode>(r);
                                break;

                            case "ScrollBars":
                                _scrollBars = SerializeHelper.DeserializeSimpleType<ScrollBars>(r);
                                break;

                            case "ShowItemTip":
                                _showItemTip = SerializeHelper.DeserializeSimpleType<bool>(r);
                                break;

                            case "ShowListBoxImage":
                                _showListBoxImage = SerializeHelper.DeserializeSimpleType<bool>(r);
                                break;

                            case "ShowOverflowTip":
                                _showOverflowTip = SerializeHelper.DeserializeSimpleType<bool>(r);
                                break;

                            case "ShowRecommendedValue":
                                _showRecommendedValue = SerializeHelper.DeserializeSimpleType<bool>(r);
                                break;

                            case "SideButtons":
                                {
                                    if (r.IsEmptyElement)
                                    {
                                        break;
                                    }
                                    SerializeHelper.DeserializeList(r, SideButtons, name);
                                    break;
                                }

                            case "Spin":
                                SerializeHelper.Deserialize(r, Spin, name);
                                break;

                            case "StatusBar":
                                SerializeHelper.Deserialize(r, StatusBar, name);
                                break;

                            case "TextBoxStyle":
                                _textBoxStyle = SerializeHelper.DeserializeSimpleType<TextBoxStyle>(r);
                                break;

                            case "TextFormat":
                                TextFormat = SerializeHelper.DeserializeSimpleType<string>(r);
                                break;

                            case "TextSubItemIndex":
                                _textSubItemIndex = SerializeHelper.DeserializeSimpleType<int>(r);
                                break;

                            case "UnSelectedImageIndex":
                                _unSelectedImageIndex = SerializeHelper.DeserializeSimpleType<int>(r);
                                break;

                            case "UseCompatibleDrawing":
                                _useCompatibleDrawing = SerializeHelper.DeserializeSimpleType<bool>(r);
                                break;

                            case "ValueSubItemIndex":
                                _valueSubItemIndex = SerializeHelper.DeserializeSimpleType<int>(r);
                                break;

                            case "PaintByControl":
                                PaintByControl = SerializeHelper.DeserializeSimpleType<bool>(r);
                                break;

                        }
                        break;
                    case System.Xml.XmlNodeType.Whitespace:
                    case System.Xml.XmlNodeType.EndElement:
                        break;
                }
            }
            // Column changes are handled normally again from here.
            inDeserialize = false;
            return true;
        }
        #endregion
        #endregion
        #region properties
        [DefaultValue(CrLfMode.NoControl)]
        [SRCategory("Category.Behavior")]
        [SRDescription("EditBase.AcceptsCrLf")]
        public CrLfMode AcceptsCrLf
        {
            get { return _acceptsCrLf; }
            set { _acceptsCrLf = value; }
        }

        [DefaultValue(TabCharMode.NoControl)]
        [SRCategory("Category.Behavior")]
        [SRDescription("EditBase.AcceptsTabChar")]
        public TabCharMode AcceptsTabChar
        {
            get { return _acceptsTabChar; }
            set { _acceptsTabChar = value; }
        }

        [Browsable(true)]
        [SRCategory("Category.Format")]
        [SRDescription("ComboPlus.AllowSpace")]
        [DefaultValue(GrapeCity.Win.Spread.InputMan.CellType.AllowSpace.Both)]
        public AllowSpace AllowSpace
        {
            get { return _allowSpace; }
            set { _allowSpace = value; }
        }

        [SRCategory("Category.Behavior")]
        [SRDescription("GcComboBox.AlternateText")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ComboBoxAlternateTextInfo AlternateText
        {
            // Created on first read. Code that must not create it, such as
            // ShouldSerializeAlternateText, checks the field instead.
            get
            {
                if (_alternateText == null)
                {
                    _alternateText = new ComboBoxAlternateTextInfo();
                }
                return _alternateText;
            }
        }

        [SRDescription("ComboPlus.AutoComplete")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public AutoCompleteInfo AutoComplete
        {
            // Created on first read. Serialize checks the field, so an AutoComplete that was never
            // touched is not written.
            get
            {
                if (_autoComplete == null)
                {
                    _autoComplete = new AutoCompleteInfo();
                }
                return _autoComplete;
            }
        }

        [SRDescription("ComboPlus.AutoCompleteCustomSource")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [DefaultValue((string)null)]
        public AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get
            {
                // Reading the property always returns a collection. InitializeEditorControl and
                // Clone check the field, so an unread source stays null there.
                if (_autoCompleteCustomSource == null)
                {
                    _autoCompleteCustomSource = new AutoCompleteStringCollection();
                }
                return _autoCompleteCustomSource;
            }
            set { _autoCompleteCustomSource = value; }
        }

        [SRDescription("ComboPlus.AutoCompleteMode")]
        [DefaultValue(System.Windows.Forms.AutoCompleteMode.None)]
        public AutoCompleteMode AutoCompleteMode
        {
            // Reading the mode does not create AutoComplete. It reports None while the field is
            // null.
            get
            {
                if (_autoComplete == null)
                {
                    return System.Windows.Forms.AutoCompleteMode.None;
                }
                return _autoComplete.AutoCompleteMode;
            }
            set
            {
                // A write that matches the current mode is ignored, so setting None on a cell
                // without AutoComplete does not create one.
                if (value != AutoCompleteMode)
                {
                    this.AutoComplete.AutoCompleteMode = value;
                }
            }
        }

        [SRDescription("ComboPlus.AutoCompleteSource")]
        [DefaultValue(System.Windows.Forms.AutoCompleteSource.None)]
        public AutoCompleteSource AutoCompleteSource
        {
            get { return _autoCompleteSource; }
            set { _autoCompleteSource = value; }
        }

        [Browsable(true)]
        [SRCategory("Category.Behavior")]
        [SRDescription("ComboPlus.AutoConvert")]
        [DefaultValue(true)]
        public bool AutoConvert
        {
            get { return _autoConvert; }
            set { _autoConvert = value; }
        }

        [SRCategory("Behavior")]
        [SRDescription("ComboPlus.AutoFilter")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public AutoFilterInfo AutoFilter
        {
            get
            {
                if (_autoFilter == null)
                {
                    _autoFilter = new AutoFilterInfo();
                }
                return _autoFilter;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DefaultValue(true)]
        [Browsable(false)]
        public bool AutoGenerateColumns
        {
            get { return _autoGenerateColumns; }
            // Columns stay locked only while bound and generated. Turning generation on for a
            // bound cell regenerates the columns and items at once.
            set
            {
                if (value != _autoGenerateColumns)
                {
                    _autoGenerateColumns = value;
                    ListColumns.IsLocked = IsBinding && _autoGenerateColumns;
                    if (IsBinding && _autoGenerateColumns)
                    {
                        PerformDataBinding();
                    }
                }
            }
        }

        [Browsable(true)]
        [SRCategory("Category.Behavior")]
        [SRDescription("ComboPlus.AutoSelect")]
        [DefaultValue(false)]
        public bool AutoSelect
        {
            get { return _autoSelect; }
            set { _autoSelect = value; }
        }

        [SRCategory("Category.Data")]
        [SRDescription("ComboPlus.DataMember")]
        [Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [DefaultValue("")]
        public string DataMember
        {
            get { return _dataMember; }
            // The field and the binding manager are updated separately. Reading ListBindingManager
            // creates and wires the manager if it does not exist yet.
            set
            {
                if (_dataMember != value)
                {
                    _dataMember = value;
                }
                if (ListBindingManager.DataMember != value)
                {
                    ListBindingManager.DataMember = value;
                }
            }
        }

        [SRCategory("Category.Data")]
        [SRDescription("ComboPlus.DataSource")]
        [AttributeProvider(typeof(IListSource))]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue((string)null)]
        public object DataSource
        {
            get { return _dataSource; }
            // A new source resets _dataMember to null, so DataMember must be set after DataSource.
            // Items.IsBinding is set before the manager gets the source. The item and column locks
            // are recomputed on every set, even when the source is unchanged.
            set
            {
                if (_dataSource != value)
                {
                    _dataSource = value;
                    _dataMember = null;
                }
                if (ListBindingManager.DataSource != value)
                {
                    Items.IsBinding = (value != null);
                    ListBindingManager.DataSource = value;
                }
                Items.IsLocked = (_dataSource != null);
                ListColumns.IsLocked = ((_dataSource != null) && _autoGenerateColumns);
            }
        }

        /// <summary>
        /// Created on first read and wired to DataManager_ListChanged and
        /// ListBindingManager_CurrencyManagerChanged. Replacing it unwires the old manager, which
        /// also sets the field to null, before the new one is stored and wired.
        /// </summary>
        internal ListBindingManagerInfo ListBindingManager
        {
            get
            {
                if (_listBindingManager == null)
                {
                    _listBindingManager = new ListBindingManagerInfo();
                    WireBindingEvents();
                }
                return _listBindingManager;
            }
            set
            {
                if (_listBindingManager != value)
                {
                    if (_listBindingManager != null)
                    {
                        UnWireBindingEvents();
                    }
                    _listBindingManager = value;
                    if (_listBindingManager != null)
                    {
                        WireBindingEvents();
                    }
                }
            }
        }

        /// <summary>
        /// True whenever a data source is set, whether or not an editor has a binding context yet.
        /// </summary>
        internal bool IsBinding
        {
            get { return _dataSource != null; }
        }

        [SRCategory("Category.Behavior")]
        [SRDescription("ComboPlus.DropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ComboDropDownInfo DropDown
        {
            get
            {
                if (_cboDropDown == null)
                {
                    _cboDropDown = new ComboDropDownInfo();
                }
                return _cboDropDown;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [SRCategory("Category.Layout")]
        [SRDescription("ComboPlus.DropDownMaxHeight")]
        public int? DropDownMaxHeight
        {
            get { return _dropDownMaxHeight; }
            // Negative values throw. Null passes, because a lifted comparison with null is false.
            // Values above 32767 are clamped, so 40000 is stored as 32767.
            set
            {
                if (value < 0)
                {
                    string valueText = value.HasValue ? value.Value.ToString(CultureInfo.CurrentCulture) : "null";
                    throw new ArgumentOutOfRangeException("DropDownMaxHeight", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[] { "DropDownMaxHeight", valueText, 0 }));
                }
                if (value > 32767)
                {
                    value = 32767;
                }
                _dropDownMaxHeight = value;
            }
        }

        [Browsable(true)]
        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.DropDownStyle")]
        [DefaultValue(typeof(ComboBoxStyle), "DropDown")]
        public ComboBoxStyle DropDownStyle
        {
            get { return _dropDownStyle; }
            set { _dropDownStyle = value; }
        }

        [SRCategory("Category.Layout")]
        [SRDescription("ComboPlus.MaxDropDownItems")]
        [DefaultValue(8)]
        public int MaxDropDownItems
        {
            get { return _maxDropDownItems; }
            set
            {
                // Accepts 1 to 100. For example, 0 and 101 both throw.
                if (value <= 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException("value", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[] { "MaxDropDownItems", value, 1, 100 }));
                }
                _maxDropDownItems = value;
            }
        }

        [DefaultValue(typeof(EllipsisMode), "None")]
        [SRCategory("Category.Behavior")]
        [SRDescription("ComboPlus.Ellipsis")]
        public EllipsisMode Ellipsis
        {
            get { return _ellipsis; }
            set { _ellipsis = value; }
        }

        [SRCategory("Category.Behavior")]
        [SRDescription("ComboPlus.EllipsisString")]
        [DefaultValue("…")]
        public string EllipsisString
        {
            get { return _ellipsisString; }
            set { _ellipsisString = value; }
        }

        [DefaultValue(GcComboBoxEditorValue.Text)]
        [SRDescription("GcComboBoxCellType.EditorValue")]
        public GcComboBoxEditorValue EditorValue
        {
            get { return _editorValue; }
            set { _editorValue = value; }
        }

        [SRCategory("Category.Format")]
        [SRDescription("ComboPlus.Format")]
        [DefaultValue("")]
        public string FormatString
        {
            get { return _formatString; }
            // Null is stored as an empty string. The format is validated before assignment, so a
            // rejected format leaves the old one in place.
            set
            {
                if (value == null)
                {
                    value = "";
                }
                FormatHelper.FormatHelper.ValidateFormat(value);
                _formatString = value;
            }
        }

        [Browsable(true)]
        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.ImageAlign")]
        [DefaultValue(System.Windows.Forms.HorizontalAlignment.Left)]
        public HorizontalAlignment ImageAlign
        {
            get { return _imageAlign; }
            set { _imageAlign = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [SRCategory("Category.Behavior")]
        [SRDescription("ComboPlus.ImageList")]
        [DefaultValue((string)null)]
        public ImageList ImageList
        {
            get { return _imageList; }
            set { _imageList = value; }
        }

        [Browsable(true)]
        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.ImageWidth")]
        [DefaultValue(16)]
        public int ImageWidth
        {
            get { return _imageWidth; }
            set
            {
                // Zero is allowed and means no image space. Negative widths throw.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("ImageWidth", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[] { "ImageWidth", value.ToString(CultureInfo.CurrentCulture), 0 }));
                }
                _imageWidth = value;
            }
        }

        [Browsable(true)]
        [SRCategory("Category.Data")]
        [SRDescription("ComboPlus.Items")]
        [MergableProperty(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue((string)null)]
        public ListItemCollectionInfo Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new ListItemCollectionInfo();
                    _items.CollectionChanged += new ListCollectionChangeEventHandler(_items_CollectionChanged);
                }
                return _items;
            }
            // Ignored while bound; only SyncRefs runs. Otherwise the old collection's handler is
            // removed, the new collection's event list is reset and hooked, and a Set change is
            // raised so the sort is applied to the new items.
            set
            {
                if (!IsBinding)
                {
                    if (_items != null)
                    {
                        _items.CollectionChanged -= new ListCollectionChangeEventHandler(_items_CollectionChanged);
                    }
                    _items = value;
                    if (_items != null)
                    {
                        _items.ResetCollectionChangeEventList();
                        _items.CollectionChanged += new ListCollectionChangeEventHandler(_items_CollectionChanged);
                    }
                    _items_CollectionChanged(_items, new ListCollectionChangeEventArgs(ListCollectionChangeAction.Set, -1));
                }
                // Runs even while bound, so sub-items and items point back to their owners.
                SyncRefs();
            }
        }

        [MergableProperty(false)]
        [SRCategory("Category.Data")]
        [SRDescription("ComboPlus.ListColumns")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListColumnCollectionInfo ListColumns
        {
            get
            {
                if (_listColumns == null)
                {
                    _listColumns = new ListColumnCollectionInfo();
                    _listColumns.CollectionChanged += new ListCollectionChangeEventHandler(_listColumns_CollectionChanged);
                    _listColumns.FieldPropertyChanged += new ListColumnCollectionInfo.FieldPropertyChangeEventHandler(_listColumns_FieldPropertyChanged);
                }
                return _listColumns;
            }
            // Moves the handlers to the new collection, raises a Set change for it, and when bound
            // maps and fills it again through PerformDataBinding.
            set
            {
                if (_listColumns != null)
                {
                    _listColumns.CollectionChanged -= new ListCollectionChangeEventHandler(_listColumns_CollectionChanged);
                    _listColumns.FieldPropertyChanged -= new ListColumnCollectionInfo.FieldPropertyChangeEventHandler(_listColumns_FieldPropertyChanged);
                }
                _listColumns = value;
                if (_listColumns != null)
                {
                    _listColumns.ResetCollectionChangedEventList();
                    _listColumns.CollectionChanged += new ListCollectionChangeEventHandler(_listColumns_CollectionChanged);
                    _listColumns.FieldPropertyChanged += new ListColumnCollectionInfo.FieldPropertyChangeEventHandler(_listColumns_FieldPropertyChanged);
                }
                _listColumns_CollectionChanged(this, new ListCollectionChangeEventArgs(ListCollectionChangeAction.Set, -1));
                if (IsBinding)
                {
                    PerformDataBinding();
                }
            }
        }

        [Browsable(true)]
        [MergableProperty(false)]
        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.ListDefaultColumn")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DefaultListColumnInfo ListDefaultColumn
        {
            get
            {
                if (_listDefaultColumn == null)
                {
                    _listDefaultColumn = new DefaultListColumnInfo();
                }
                return _listDefaultColumn;
            }
            set { _listDefaultColumn = value; }
        }

        [SRCategory("Category.Behavior")]
        [SRDescription("ComboPlus.ListDescriptionFormat")]
        [DefaultValue("")]
        public string ListDescriptionFormat
        {
            get { return _listDescriptionFormat; }
            // The value is passed to this thread's paint helper as well as stored.
            set
            {
                var paintHelper = GetGcPaintHelper() as GcComboBoxEditingControl;
                paintHelper.ListDescriptionFormat = value;
                _listDescriptionFormat = value;
            }
        }

        [Browsable(true)]
        [SRCategory("Category.Behavior")]
        [SRDescription("ComboPlus.ListDescriptionSubItemIndex")]
        [DefaultValue(0)]
        public int ListDescriptionSubItemIndex
        {
            get { return _listDescriptionSubItemIndex; }
            set
            {
                // -1 is allowed. Anything lower throws.
                if (value < -1)
                {
                    throw new ArgumentException(SR.GetString("ListDescriptionSubItemIndex.ArgumentException"));
                }
                _listDescriptionSubItemIndex = value;
            }
        }

        [Browsable(true)]
        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.ListDisabledItemStyle")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyleInfo ListDisabledItemStyle
        {
            get
            {
                if (_listDisabledItemStyle == null)
                {
                    _listDisabledItemStyle = new ItemStyleInfo(SystemColors.Control, SystemColors.GrayText, true);
                }
                return _listDisabledItemStyle;
            }
        }

        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.ListGradientEffect")]
        [DefaultValue((string)null)]
        public GradientEffect ListGradientEffect
        {
            get { return _listGradientEffect; }
            set { _listGradientEffect = value; }
        }

        [Browsable(true)]
        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.ListGridLines")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListGridLinesInfo ListGridLines
        {
            get
            {
                if (_listGridLines == null)
                {
                    _listGridLines = new ListGridLinesInfo();
                }
                return _listGridLines;
            }
            set { _listGridLines = value; }
        }

        [Browsable(true)]
        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.ListHeaderPane")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListHeaderPaneInfo ListHeaderPane
        {
            get
            {
                if (_listHeaderPane == null)
                {
                    _listHeaderPane = new ListHeaderPaneInfo();
                }
                return _listHeaderPane;
            }
        }

        [Browsable(true)]
        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.ListItemTemplates")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemTemplateCollectionInfo ListItemTemplates
        {
            get
            {
                if (_listItemTemplates == null)
                {
                    _listItemTemplates = new ItemTemplateCollectionInfo();
                }
                return _listItemTemplates;
            }
            set { _listItemTemplates = value; }
        }

        [Browsable(true)]
        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.ListSelectedItemStyle")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyleInfo ListSelectedItemStyle
        {
            get
            {
                if (_listSelectedItemStyle == null)
                {
                    _listSelectedItemStyle = new ItemStyleInfo(SystemColors.Highlight, SystemColors.HighlightText, true);
                }
                return _listSelectedItemStyle;
            }
        }

        [Browsable(true)]
        [SRCategory("Category.Behavior")]
        [SRDescription("ComboPlus.SortColumnIndex")]
        [DefaultValue(-1)]
        public int ListSortColumnIndex
        {
            get { return _listSortColumnIndex; }
            // Below -1 throws IndexOutOfRangeException. Any change marks the sort as custom. An
            // index inside the column range sorts at once; if a bound list cannot be sorted it
            // throws, with the new index already stored. An index outside the range, or -1,
            // removes the sort from a bound source, or undoes the old column's sort on unbound
            // items. Example: 2 to -1 unbound calls Items.Sort(2, None, null, false).
            set
            {
                if (value < -1)
                {
                    throw new IndexOutOfRangeException();
                }
                if (_listSortColumnIndex != value)
                {
                    int oldIndex = _listSortColumnIndex;
                    _listSortColumnIndex = value;
                    _hasCustomListSortColumnIndex = true;
                    bool isValidIndex = _listSortColumnIndex > -1 && _listSortColumnIndex < ListColumns.Count;
                    if (isValidIndex)
                    {
                        bool sorted = SortItems(false);
                        if (!sorted && IsBinding)
                        {
                            throw new InvalidOperationException(SR.GetString("InvalidOperationException.BindingSort"));
                        }
                        if (!sorted)
                        {
                            ListColumns[_listSortColumnIndex].InternalResetSortOrder();
                        }
                    }
                    else if (IsBinding)
                    {
                        ListBindingManager.RemoveSort();
                    }
                    else
                    {
                        Items.Sort(oldIndex, System.Windows.Forms.SortOrder.None, null, false);
                    }
                }
            }
        }

        [Browsable(true)]
        [SRCategory("Category.Behavior")]
        [SRDescription("ComboPlus.MaxLength")]
        [DefaultValue(0)]
        public int MaxLength
        {
            get { return _maxLength; }
            // Zero means no limit. GetTextByMaxLength and IsValid only apply a limit when it is
            // not zero.
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("MaxLength", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[] { "MaxLength", value, 0 }));
                }
                _maxLength = value;
            }
        }

        [DefaultValue(false)]
        [CellTypeSRDescription("InputManCellTypeBase.PaintByControl")]
        public bool PaintByControl
        {
            get { return PaintByControlInternal; }
            set { PaintByControlInternal = value; }
        }

        [SRCategory("Category.Behavior")]
        [SRDescription("GcComboBox.RecommendedValue")]
        [DefaultValue("")]
        public string RecommendedValue
        {
            get { return _recommendedValue; }
            // Cut to the MaxLength in effect when set. A later MaxLength change does not cut it
            // again.
            set { _recommendedValue = GetTextByMaxLength(value); }
        }

        [Browsable(true)]
        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.ScrollBarMode")]
        [DefaultValue(GrapeCity.Win.Spread.InputMan.CellType.ScrollBarMode.Automatic)]
        public ScrollBarMode ScrollBarMode
        {
            get { return _scrollBarMode; }
            set { _scrollBarMode = value; }
        }

        [Browsable(true)]
        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.ScrollBars")]
        [DefaultValue(System.Windows.Forms.ScrollBars.Vertical)]
        public ScrollBars ScrollBars
        {
            get { return _scrollBars; }
            set { _scrollBars = value; }
        }

        [DefaultValue(0)]
        [SRCategory("Category.Behavior")]
        [SRDescription("GcComboBox.ValueSubItemIndex")]
        public int ValueSubItemIndex
        {
            get { return _valueSubItemIndex; }
            set
            {
                // -1 is allowed. Format and Parse treat -1 as having no value sub-item.
                if (value < -1)
                {
                    throw new ArgumentOutOfRangeException("ValueSubItemIndex", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[] { "ValueSubItemIndex", value, -1 }));
                }
                if (_valueSubItemIndex != value)
                {
                    _valueSubItemIndex = value;
                }
            }
        }

        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.ShowItemTip")]
        [DefaultValue(false)]
        public bool ShowItemTip
        {
            get { return _showItemTip; }
            set { _showItemTip = value; }
        }

        [Browsable(true)]
        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.ShowListBoxImage")]
        [DefaultValue(false)]
        public bool ShowListBoxImage
        {
            get { return _showListBoxImage; }
            set { _showListBoxImage = value; }
        }

        [Browsable(true)]
        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.ShowOverflowTip")]
        [DefaultValue(false)]
        public bool ShowOverflowTip
        {
            get { return _showOverflowTip; }
            set { _showOverflowTip = value; }
        }

        [SRCategory("Category.Behavior")]
        [SRDescription("GcComboBox.ShowRecommendedValue")]
        [DefaultValue(false)]
        public bool ShowRecommendedValue
        {
            get { return _showRecommendedValue; }
            set { _showRecommendedValue = value; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [SRCategory("Category.Button")]
        [SRDescription("GcComboPlus.SideButtons")]
        public SideButtonCollectionInfo SideButtons
        {
            get
            {
                // The first read builds the default buttons. Each type from
                // GetDefaultSideButtonTypes that derives from SideButtonBaseInfo is created
                // through its parameterless constructor. Other types, or instances that fail the
                // cast, are skipped.
                if (_sideButtons == null)
                {
                    _sideButtons = new SideButtonCollectionInfo();
                    List<Type> defaultTypes = GetDefaultSideButtonTypes();
                    if (defaultTypes != null && defaultTypes.Count > 0)
                    {
                        var defaultButtons = new List<SideButtonBaseInfo>();
                        for (int i = 0; i < defaultTypes.Count; ++i)
                        {
                            if (typeof(SideButtonBaseInfo).IsAssignableFrom(defaultTypes[i]))
                            {
                                var button = Activator.CreateInstance(defaultTypes[i]) as SideButtonBaseInfo;
                                if (button != null)
                                {
                                    defaultButtons.Add(button);
                                }
                            }
                        }
                        if (defaultButtons.Count > 0)
                        {
                            InitializeDefaultSideButtons(defaultButtons.ToArray());
                            // Reads the property again, but the field is already set, so the
                            // getter just returns it.
                            SideButtons.AddRange(defaultButtons);
                        }
                    }
                }
                return _sideButtons;
            }
            // The setter stores the value as given. Passing null makes the next read create the
            // default buttons again.
            set { _sideButtons = value; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [SRCategory("Category.Behavior")]
        [SRDescription("ComboPlus.Spin")]
        public Spin Spin
        {
            get
            {
                if (_spin == null)
                {
                    _spin = new Spin();
                }
                return _spin;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.StatusBar")]
        public StatusBarInfo StatusBar
        {
            get
            {
                if (_statusBar == null)
                {
                    _statusBar = new StatusBarInfo();
                }
                return _statusBar;
            }
        }

        [Browsable(true)]
        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.TextBoxStyle")]
        [DefaultValue(GrapeCity.Win.Spread.InputMan.CellType.TextBoxStyle.TextOnly)]
        public TextBoxStyle TextBoxStyle
        {
            get { return _textBoxStyle; }
            set { _textBoxStyle = value; }
        }

        [SRCategory("Category.Behavior")]
        [SRDescription("ComboPlus.TextFormat")]
        [DefaultValue("")]
        public string TextFormat
        {
            get { return _textFormat; }
            // The paint helper parses the format, and its parsed nodes are copied into a new list.
            // Clone and Deserialize set TextFormat through here, so the node list always matches
            // the string.
            set
            {
                var paintHelper = GetGcPaintHelper() as GcComboBoxEditingControl;
                paintHelper.TextFormat = value;
                _textFormat = value;
                _textFormatNodeList = new List<TextFormatNode>();
                _textFormatNodeList.AddRange(paintHelper.ComboPlusElement.TextFormatNodeList);
            }
        }

        [Browsable(true)]
        [SRCategory("Category.Behavior")]
        [SRDescription("ComboPlus.TextSubItemIndex")]
        [DefaultValue(0)]
        public int TextSubItemIndex
        {
            get { return _textSubItemIndex; }
            set
            {
                // -1 is allowed. Formatting then yields an empty string unless TextFormat is set.
                if (value < -1)
                {
                    throw new ArgumentException(SR.GetString("TextSubItemIndex.ArgumentException"));
                }
                _textSubItemIndex = value;
            }
        }

        [Browsable(true)]
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.ImageIndexEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
        [TypeConverter(typeof(ImageIndexConverter))]
        [ImageListMemberInfo]
        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.UnSelectedImageIndex")]
        [DefaultValue(-1)]
        public int UnSelectedImageIndex
        {
            get { return _unSelectedImageIndex; }
            set
            {
                if (value < -1)
                {
                    throw new ArgumentOutOfRangeException("UnSelectedImageIndex", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[] { "UnSelectedImageIndex", value.ToString(CultureInfo.CurrentCulture), "-1" }));
                }
                _unSelectedImageIndex = value;
            }
        }

        [SRCategory("Category.Appearance")]
        [SRDescription("ComboPlus.UseCompatibleDrawing")]
        [DefaultValue(false)]
        public bool UseCompatibleDrawing
        {
            get { return _useCompatibleDrawing; }
            set { _useCompatibleDrawing = value; }
        }

        [DefaultValue(-1)]
        [SRCategory("Category.Behavior")]
        [SRDescription("Common.MaxLengthEncoding")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(EncodingCodePageConverter))]
        public int MaxLengthCodePage
        {
            get { return _maxLengthCodePage; }
            set
            {
                // GetEncoding throws for an unknown code page, so a bad value is rejected before
                // it is stored. -1 skips the check.
                if (value != -1)
                {
                    Encoding.GetEncoding(value);
                }
                _maxLengthCodePage = value;
            }
        }

        [Browsable(true)]
        [SRCategory("Category.Behavior")]
        [SRDescription("ComboPlus.LengthAsByte")]
        [DefaultValue(typeof(LengthUnit), "Char")]
        public LengthUnit MaxLengthUnit
        {
            get { return _maxLengthUnit; }
            set { _maxLengthUnit = value; }
        }

        [DefaultValue(EditorBaseFocusCursorPosition.Inherit)]
        [CellTypeSRDescription("InputManCellTypeBase.FocusPosition")]
        public EditorBaseFocusCursorPosition FocusPosition
        {
            get { return _focusPosition; }
            set { _focusPosition = value; }
        }
        #endregion
        #region data binding
        /// <summary>
        /// Subscribes to list and currency changes. It does nothing while no manager exists.
        /// </summary>
        private void WireBindingEvents()
        {
            if (_listBindingManager != null)
            {
                _listBindingManager.ListChanged += new ListChangedEventHandler(DataManager_ListChanged);
                _listBindingManager.CurrencyManagerChanged += new EventHandler(ListBindingManager_CurrencyManagerChanged);
            }
        }

        /// <summary>
        /// Unsubscribes and also sets the field to null. The ListBindingManager setter stores the
        /// replacement afterwards.
        /// </summary>
        private void UnWireBindingEvents()
        {
            if (_listBindingManager != null)
            {
                _listBindingManager.ListChanged -= new ListChangedEventHandler(DataManager_ListChanged);
                _listBindingManager.CurrencyManagerChanged -= new EventHandler(ListBindingManager_CurrencyManagerChanged);
                _listBindingManager = null;
            }
        }

        /// <summary>
        /// A new currency manager rebinds while a source is set. Without a source, bound data is
        /// cleared.
        /// </summary>
        private void ListBindingManager_CurrencyManagerChanged(object sender, EventArgs e)
        {
            if (IsBinding)
            {
                PerformDataBinding();
                return;
            }
            ClearBindingData();
        }

        /// <summary>
        /// Unlocks both collections first, because locked collections reject the removals that
        /// follow.
        /// </summary>
        internal void ClearBindingData()
        {
            Items.IsLocked = false;
            ListColumns.IsLocked = false;
            ClearAllItemData();
            ClearAllColumnData();
        }

        private void ClearAllItemData()
        {
            Items.Clear();
        }

        /// <summary>
        /// Only generated columns are removed: those still bound with a DataPropertyName. They are
        /// collected first and removed afterwards, so the collection is not changed while it is
        /// walked by index. Without AutoGenerateColumns, every column is kept.
        /// </summary>
        private void ClearAllColumnData()
        {
            if (!AutoGenerateColumns)
            {
                return;
            }
            var boundColumns = new List<ListColumnInfo>();
            for (int i = 0; i < ListColumns.Count; ++i)
            {
                ListColumnInfo column = ListColumns[i];
                if (column.IsBinding && !string.IsNullOrEmpty(column.DataPropertyName))
                {
                    boundColumns.Add(column);
                }
            }
            foreach (ListColumnInfo column in boundColumns)
            {
                ListColumns.Remove(column);
            }
        }

        /// <summary>
        /// Columns are updated before items, because the items' sub-items are laid out from the
        /// column mapping.
        /// </summary>
        internal void PerformDataBinding()
        {
            if (!IsBinding)
            {
                return;
            }
            UpdateColumnsForDataBinding();
            UpdateItemsForDataBinding();
        }

        private void UpdateColumnsForDataBinding()
        {
            if (!IsBinding)
            {
                return;
            }
            // The lock is lifted while columns are mapped and replaced, then put back as it was.
            bool isLocked = ListColumns.IsLocked;
            ListColumns.IsLocked = false;
            ListColumnCollectionInfo columns = ListColumns;
            var mappedColumns = new List<ListColumnInfo>();
            var unboundColumns = new List<ListColumnInfo>();
            for (int i = 0; i < columns.Count; ++i)
            {
                ListColumnInfo column = columns[i];
                bool wasBinding = column.IsBinding;
                MapListColumnToDataBoundField(column);
                // A column that was bound but no longer matches a source field is collected for
                // removal. A column that now maps is collected for reordering.
                if (wasBinding && !column.IsBinding)
                {
                    unboundColumns.Add(column);
                }
                else if (column.BindColumnIndex != -1)
                {
                    mappedColumns.Add(column);
                }
            }
            // Without AutoGenerateColumns, columns are only remapped in place and none are added
            // or removed.
            if (AutoGenerateColumns)
            {
                for (int i = 0; i < unboundColumns.Count; ++i)
                {
                    ListColumns.Remove(unboundColumns[i]);
                }
                PerformAutoGenerateColumns(mappedColumns);
            }
            ListColumns.IsLocked = isLocked;
        }

        /// <summary>
        /// Rebuilds the column order from the source's fields. Existing mapped columns are removed.
        /// For each field, a mapped column with the same DataPropertyName (compared
        /// case-insensitively) is reused; otherwise a new column is used. Mapped columns left over
        /// are appended. Example: mapped [Name, Code], fields [ID, Name] gives [ID (new), Name
        /// (reused), Code].
        /// </summary>
        private void PerformAutoGenerateColumns(List<ListColumnInfo> mappedColumns)
        {
            ListColumnCollectionInfo columns = ListColumns;
            var newColumns = new List<ListColumnInfo>();
            for (int i = 0; i < mappedColumns.Count; ++i)
            {
                // Detached from the collection before removal. The column is added back through
                // AddRange.
                mappedColumns[i].ColumnCollection = null;
                columns.Remove(mappedColumns[i]);
            }
            List<ListColumnInfo> boundColumns = ListBindingManager.GetCollectionOfBoundListColumns();
            int mappedCount = mappedColumns.Count;
            if (boundColumns != null)
            {
                for (int i = 0; i < boundColumns.Count; ++i)
                {
                    ListColumnInfo boundColumn = boundColumns[i];
                    int mappedIndex = 0;
                    bool matched = false;
                    // The inner loop runs only for fields with a DataPropertyName, so a field
                    // without a name always gets a new column.
                    for (; mappedIndex < mappedCount && !string.IsNullOrEmpty(boundColumn.DataPropertyName); ++mappedIndex)
                    {
                        ListColumnInfo mappedColumn = mappedColumns[mappedIndex];
                        if (mappedColumn != null && !string.IsNullOrEmpty(mappedColumn.DataPropertyName)
                            && string.Compare(boundColumn.DataPropertyName, mappedColumn.DataPropertyName, true, CultureInfo.InvariantCulture) == 0)
                        {
                            matched = true;
                            break;
                        }
                    }
                    if (matched)
                    {
                        newColumns.Add(mappedColumns[mappedIndex]);
                        // Nulling the slot means each mapped column is reused at most once and is
                        // not appended again below.
                        mappedColumns[mappedIndex] = null;
                    }
                    else
                    {
                        newColumns.Add(boundColumn);
                    }
                }
            }
            for (int i = 0; i < mappedCount; ++i)
            {
                if (mappedColumns[i] != null)
                {
                    newColumns.Add(mappedColumns[i]);
                }
            }
            if (newColumns.Count > 0)
            {
                columns.AddRange(newColumns.ToArray());
            }
        }

        /// <summary>
        /// A column binds when its DataPropertyName resolves to a source field. Otherwise it is
        /// marked unbound with BindColumnIndex -1. Either way it is attached to this cell's column
        /// collection.
        /// </summary>
        private void MapListColumnToDataBoundField(ListColumnInfo listColumn)
        {
            int bindColumnIndex = ListBindingManager.GetBindColumnIndex(listColumn.DataPropertyName);
            if (bindColumnIndex != -1)
            {
                listColumn.IsBinding = true;
                listColumn.BindColumnIndex = bindColumnIndex;
            }
            else
            {
                listColumn.IsBinding = false;
                listColumn.BindColumnIndex = -1;
            }
            listColumn.ColumnCollection = ListColumns;
        }

        /// <summary>
        /// Clears the items and rebuilds one item per source row. Each item gets one empty sub-item
        /// per unbound column, followed by the values of the bound columns in column order.
        /// Example: columns [Note (unbound), ID, Name] give sub-items [empty, ID value, Name
        /// value]. Placeholders come first whatever the column positions.
        /// </summary>
        private void UpdateItemsForDataBinding()
        {
            ListBindingManagerInfo bindingManager = ListBindingManager;
            List<ListColumnInfo> boundColumns = bindingManager.GetCollectionOfBoundListColumns();
            Items.IsLocked = false;
            Items.IsBinding = IsBinding;
            Items.ClearForDataBinding();
            // Nothing is rebuilt unless there is a source list with rows, a bound column and at
            // least one column. In that case the items stay cleared and unlocked.
            if (IsBinding && bindingManager.List != null && bindingManager.Count > 0
                && boundColumns != null && boundColumns.Count > 0 && ListColumns.Count > 0)
            {
                var newItems = new ListItemCollectionInfo();
                int unboundCount = 0;
                for (int i = 0; i < ListColumns.Count; ++i)
                {
                    if (!ListColumns[i].IsBinding)
                    {
                        unboundCount++;
                    }
                }

                int rowCount = ((ICollection)bindingManager.List).Count;
                for (int row = 0; row < rowCount; ++row)
                {
                    var item = new ListItemInfo();
                    for (int i = 0; i < unboundCount; ++i)
                    {
                        item.SubItems.Add(new SubItemInfo());
                    }
                    int boundIndex = 0;
                    foreach (ListColumnInfo column in ListColumns)
                    {
                        if (column != null && column.DataPropertyName.Length > 0)
                        {
                            int bindColumnIndex = bindingManager.GetBindColumnIndex(column.DataPropertyName);
                            if (bindColumnIndex != -1)
                            {
                                object value = bindingManager.GetValue(bindColumnIndex, row);
                                // Bound values are inserted after the unbound placeholders, at
                                // index unboundCount + k.
                                item.SubItems.Insert(boundIndex + unboundCount, new SubItemInfo(value));
                                boundIndex++;
                            }
                        }
                    }
                    newItems.Add(item);
                }

                Items.ClearForDataBinding();
                foreach (ListItemInfo item in newItems)
                {
                    // Rows are added through AddRowTemplateForDataBinding rather than Add, and the
                    // collection is locked afterwards.
                    Items.AddRowTemplateForDataBinding(item);
                }
                Items.IsLocked = true;
            }
        }

        /// <summary>
        /// Field schema changes rebind columns and items. Single row adds and deletes are applied
        /// one at a time. Resets, moves and value changes rebuild all items.
        /// </summary>
        private void DataManager_ListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.PropertyDescriptorAdded:
                case ListChangedType.PropertyDescriptorDeleted:
                case ListChangedType.PropertyDescriptorChanged:
                    PerformDataBinding();
                    break;
                case ListChangedType.ItemAdded:
                    ProcessItemAdded(e);
                    break;
                case ListChangedType.ItemDeleted:
                    ProcessItemDeleted(e);
                    break;
                case ListChangedType.Reset:
                case ListChangedType.ItemMoved:
                case ListChangedType.ItemChanged:
                    UpdateItemsForDataBinding();
                    break;
            }
        }

        /// <summary>
        /// Inserts one item for a row added to the source. When the counts already match, the item
        /// is taken as present and nothing happens. Valid positions run from 0 to Count, so adding
        /// at the end is allowed. The sub-item layout matches UpdateItemsForDataBinding.
        /// </summary>
        private void ProcessItemAdded(ListChangedEventArgs e)
        {
            if (Items.Count == ListBindingManager.Count)
            {
                return;
            }
            int newIndex = e.NewIndex;
            ListItemCollectionInfo items = Items;
            if (items == null || newIndex < 0 || newIndex > items.Count)
            {
                return;
            }
            bool isLocked = Items.IsLocked;
            if (isLocked)
            {
                // The lock is lifted only around the insert and restored to its previous state.
                Items.IsLocked = false;
            }
            ListBindingManagerInfo bindingManager = ListBindingManager;
            int unboundCount = 0;
            for (int i = 0; i < ListColumns.Count; ++i)
            {
                if (!ListColumns[i].IsBinding)
                {
                    unboundCount++;
                }
            }
            var item = new ListItemInfo();
            for (int i = 0; i < unboundCount; ++i)
            {
                item.SubItems.Add(new SubItemInfo());
            }
            int boundIndex = 0;
            foreach (ListColumnInfo column in ListColumns)
            {
                if (column != null && column.DataPropertyName.Length > 0)
                {
                    int bindColumnIndex = bindingManager.GetBindColumnIndex(column.DataPropertyName);
                    if (bindColumnIndex != -1)
                    {
                        object value = bindingManager.GetValue(bindColumnIndex, newIndex);
                        item.SubItems.Insert(boundIndex + unboundCount, new SubItemInfo(value));
                        boundIndex++;
                    }
                }
            }
            items.Insert(newIndex, item);
            items.IsLocked = isLocked;
        }

        /// <summary>
        /// Removes the item for a deleted source row. Nothing happens when the counts already match
        /// or the index is outside 0 to Count - 1.
        /// </summary>
        private void ProcessItemDeleted(ListChangedEventArgs e)
        {
            if (Items.Count == ListBindingManager.Count)
            {
                return;
            }
            int index = e.NewIndex;
            ListItemCollectionInfo items = Items;
            if (items == null || index < 0 || index > items.Count - 1)
            {
                return;
            }
            bool isLocked = Items.IsLocked;
            if (isLocked)
            {
                Items.IsLocked = false;
            }
            items.RemoveAt(index);
            items.IsLocked = isLocked;
        }

        /// <summary>
        /// Sorts by the column at ListSortColumnIndex using that column's order and comparer. It
        /// returns false when the index is outside the columns. A bound source is sorted by the
        /// binding manager, and a failure throws only when shouldFireEvent is true. Unbound items
        /// are always sorted and report true.
        /// </summary>
        private bool SortItems(bool shouldFireEvent)
        {
            bool isValidIndex = ListSortColumnIndex > -1 && ListSortColumnIndex < ListColumns.Count;
            if (!isValidIndex)
            {
                return false;
            }
            ListColumnInfo column = ListColumns[ListSortColumnIndex];
            int columnIndex = ListSortColumnIndex;
            System.Windows.Forms.SortOrder sortOrder = column.SortOrder;
            IComparer comparer = column.SortComparer;
            if (IsBinding)
            {
                bool sorted = ListBindingManager.Sort(columnIndex, sortOrder);
                if (!sorted && shouldFireEvent)
                {
                    throw new InvalidOperationException(SR.GetString("InvalidOperationException.BindingSort"));
                }
                return sorted;
            }
            Items.Sort(columnIndex, sortOrder, comparer, shouldFireEvent);
            return true;
        }

        /// <summary>
        /// Only SortComparer and SortOrder changes sort again, with events. isSorting stops the
        /// item changes caused by the sort from sorting once more.
        /// </summary>
        private void _listColumns_FieldPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("SortComparer") || e.PropertyName.Equals("SortOrder"))
            {
                isSorting = true;
                SortItems(true);
                isSorting = false;
            }
        }

        /// <summary>
        /// Any item change sorts again without events, unless a column-triggered sort is already
        /// running.
        /// </summary>
        private void _items_CollectionChanged(object sender, ListCollectionChangeEventArgs e)
        {
            if (!isSorting)
            {
                SortItems(false);
            }
        }

        /// <summary>
        /// Keeps bound items' sub-items in step with column changes. It does nothing during XML
        /// loading or when unbound. Inserted columns are mapped to fields first. With no items,
        /// everything is rebuilt. Otherwise each item whose sub-item count differs from the column
        /// count is adjusted for the action. Items are locked at the end.
        /// </summary>
        private void _listColumns_CollectionChanged(object sender, ListCollectionChangeEventArgs e)
        {
            if (inDeserialize)
            {
                return;
            }
            if (DataSource == null)
            {
                return;
            }

            Items.IsLocked = false;
            int columnCount = ListColumns.Count;
            int startIndex = e.Index;
            // Example: inserting 2 columns at index 1 gives startIndex 1 and endIndex 3.
            int endIndex = e.Index + e.Length;
            ListColumnInfo column;
            if (e.Action == ListCollectionChangeAction.Insert && startIndex > -1 && endIndex - startIndex > 0)
            {
                for (int i = 0; i < endIndex - startIndex; ++i)
                {
                    column = ListColumns[startIndex + i];
                    if (!column.IsBinding)
                    {
                        MapListColumnToDataBoundField(column);
                    }
                }
            }
            if (Items.Count == 0)
            {
                UpdateItemsForDataBinding();
            }
            else
            {
                for (int row = 0; row < Items.Count; ++row)
                {
                    ListItemInfo item = Items[row];
                    // Items already matching the column count are taken as adjusted and skipped.
                    if (item.SubItems.Count == columnCount)
                    {
                        continue;
                    }
                    switch (e.Action)
                    {
                        case ListCollectionChangeAction.Reset:
                        case ListCollectionChangeAction.Clear:
                            item.SubItems.Clear();
                            break;
                        // Adds one sub-item per inserted column at the same position, filled from
                        // the source when that column is bound. Example: items with [A, B] and a
                        // bound column inserted at 1 become [A, value, B].
                        case ListCollectionChangeAction.Insert:
                            {
                                var newSubItems = new SubItemInfo[endIndex - startIndex];
                                for (int i = 0; i < newSubItems.Length; ++i)
                                {
                                    newSubItems[i] = new SubItemInfo();
                                }
                                if (startIndex <= -1 || newSubItems.Length == 0)
                                {
                                    break;
                                }
                                for (int i = 0; i < newSubItems.Length; ++i)
                                {
                                    column = ListColumns[startIndex + i];
                                    if (column.IsBinding)
                                    {
                                        newSubItems[i].Value = ListBindingManager.GetValue(column.BindColumnIndex, row);
                                    }
                                    item.SubItems.Insert(startIndex + i, newSubItems[i]);
                                }
                                break;
                            }
                        // Removes only the sub-item at startIndex, even when the removal covered
                        // several columns.
                        case ListCollectionChangeAction.Remove:
                            if (startIndex > -1 && startIndex < item.SubItems.Count)
                            {
                                item.SubItems.RemoveAt(startIndex);
                            }
                            break;
                    }
                }
            }
            Items.IsLocked = true;
        }
        #endregion
        #region public methods
        /// <summary>
        /// Exists for setting only. Any assignment, true or false, empties the columns, templates,
        /// items, side buttons and shortcut keys. Reading it always returns true.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ClearCollection
        {
            get { return true; }
            set
            {
                ListColumns.Clear();
                ListItemTemplates.Clear();
                Items.Clear();
                SideButtons.Clear();
                ShortcutKeys.Clear();
            }
        }
        /// <summary>
        /// With FocusPosition set to Inherit, the grid's selectAll request chooses select-all or
        /// caret-at-end. Any other FocusPosition overrides the request.
        /// </summary>
        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
            var gcComboBoxEditingControl = this.editBox as GcComboBoxEditingControl;

            if (gcComboBoxEditingControl == null)
            {
                return;
            }
            gcComboBoxEditingControl.AllowClipboard = autoClipboard;

            if ((this.FocusPosition == EditorBaseFocusCursorPosition.Inherit))
            {
                if (selectAll)
                {
                    gcComboBoxEditingControl.FocusPosition = EditorBaseFocusCursorPosition.SelectAll;
                }
                else
                {
                    gcComboBoxEditingControl.FocusPosition = EditorBaseFocusCursorPosition.End;
                }
            }
            else
            {
                gcComboBoxEditingControl.FocusPosition = this.FocusPosition;
            }

            base.StartEditing(e, selectAll, autoClipboard);
        }
        /// <summary>
        /// Copies the editor's resized drop-down, columns and sort back to the cell, disposes the
        /// editor zoom package (which restores the control), then raises the cancel event. Unless a
        /// value-change notification is running, the editor reference and this thread's paint
        /// helper are released.
        /// </summary>
        public override void CancelEditing()
        {
            if (this.editBox != null)
            {
                SavingProperties();
            }
            if (this._editorZoomPackage != null)
            {
                this._editorZoomPackage.Dispose();
                this._editorZoomPackage = null;
            }

            this.FireEditingCanceled();

            if (editorValueChangedNotifying)
            {
                return;
            }

            this.editBox = null;
            if (_gcPaintHelper != null)
            {
                _gcPaintHelper.Dispose();
                _gcPaintHelper = null;
            }
        }
        /// <summary>
        /// Same order as CancelEditing: save, roll back zoom, raise the event. The editor and paint
        /// helper are always released here, and the method always returns true.
        /// </summary>
        public override bool StopEditing()
        {
            if (this.editBox != null)
            {
                SavingProperties();
            }
            if (this._editorZoomPackage != null)
            {
                this._editorZoomPackage.Dispose();
                this._editorZoomPackage = null;
            }

            this.FireEditingStopped();

            this.editBox = null;
            if (_gcPaintHelper != null)
            {
                _gcPaintHelper.Dispose();
                _gcPaintHelper = null;
            }
            return true;
        }
        /// <summary>
        /// Brings user changes made in the editor back to the cell. The drop-down size and column
        /// widths are copied only at zoom 1 and when the drop-down was opened with the mouse, so
        /// zoomed or touch-scaled sizes are never stored. The assistant size and any sort chosen in
        /// the editor are kept as well.
        /// </summary>
        private void SavingProperties()
        {
            var gcComboBoxEditingControl = this.editBox as GcComboBoxEditingControl;

            if (gcComboBoxEditingControl != null)
            {
                if (_zoomFactor == 1.0f
                    && gcComboBoxEditingControl.DeviceTypeCauseDropDown == User32.MessageDeviceType.Mouse)
                {
                    var dropDownSize = this.DropDown.Size;
                    var editorDropDownSize = gcComboBoxEditingControl.DropDown.Size;
                    // A resized drop-down with no auto sizing is stored through the public Size.
                    // Otherwise the size goes through the internal setters.
                    if (!dropDownSize.Equals(editorDropDownSize) &&
                        !gcComboBoxEditingControl.DropDown.CanSupportAutoHeight && !gcComboBoxEditingControl.DropDown.CanSupportAutoWidth)
                    {
                        this.DropDown.Size = editorDropDownSize;
                    }
                    else
                    {
                        this.DropDown.SetInternalWidth(editorDropDownSize.Width);
                        this.DropDown.SetInternalHeight(editorDropDownSize.Height);
                    }

                    // Columns are matched by index between editor and cell. Each copied width is
                    // marked custom.
                    for (int i = 0; i < gcComboBoxEditingControl.ListColumns.Count; ++i)
                    {
                        var editorListColumn = gcComboBoxEditingControl.ListColumns[i];
                        var listColumn = this.ListColumns[i];

                        if (editorListColumn.InternalAutoWidth != null)
                        {
                            listColumn.AutoWidth = editorListColumn.AutoWidth;
                        }
                        listColumn.InternalWidth = editorListColumn.InternalWidth;
                        listColumn.AutoFitWidth = editorListColumn.AutoFitWidth;
                        listColumn._isCustomWidth = true;
                    }
                }

                if (gcComboBoxEditingControl.ComboPlusElement.AutoCompleteAssistant.DropDownSize != null)
                {
                    this._autoCompleteAssistantDropDownSize = gcComboBoxEditingControl.ComboPlusElement.AutoCompleteAssistant.DropDownSize.Value;
                }

                // An editor sort overrides the cell's index and also copies that column's sort
                // order.
                if (gcComboBoxEditingControl.ListSortColumnIndex != -1)
                {
                    var listSortColumnIndex = gcComboBoxEditingControl.ListSortColumnIndex;
                    ListSortColumnIndex = listSortColumnIndex;
                    _hasCustomListSortColumnIndex = true;
                    if (listSortColumnIndex > -1 && listSortColumnIndex < ListColumns.Count)
                    {
                        ListColumns[listSortColumnIndex].SortOrder =
                            gcComboBoxEditingControl.ListColumns[listSortColumnIndex].SortOrder;
                    }
                }
            }
        }
        /// <summary>
        /// Turns a cell value into display text for the current EditorValue mode. It then applies
        /// the format and space rules, the text format for matched items (except in Index mode),
        /// the length limit, and finally alternate text when the result is empty. A null value
        /// returns an empty string at once.
        /// </summary>
        private string Format(object obj, out bool useAlternateTextWithEmpty)
        {
            string text = string.Empty;
            ListItemInfo item = null;
            int index = -1;
            useAlternateTextWithEmpty = false;
            bool isTextFormat = !string.IsNullOrEmpty(TextFormat);
            bool found = false;

            if (obj == null)
            {
                return text;
            }

            ListItemCollectionInfo items = this.Items;
            switch (this._editorValue)
            {
                // Index mode: a string that parses as an integer selects that item. Example: value
                // "2", TextSubItemIndex 1, item 2 sub-items ["B2", "Beta"] gives "Beta".
                // Out-of-range or unparsable values give an empty string.
                case GcComboBoxEditorValue.Index:
                    {
                        index = -1;
                        if (obj == null)
                        {
                            index = -1;
                        }
                        else
                        {
                            int tempIndex;
                            if (int.TryParse(obj.ToString(), out tempIndex))
                            {
                                index = int.Parse(obj.ToString());
                            }
                            else
                            {
                                index = -1;
                            }
                        }

                        if (isTextFormat)
                        {
                            if (index > -1 && index < items.Count)
                            {
                                item = items[index];
                                text = GetCustomizedText(item, this._textFormatNodeList);
                            }
                        }
                        else
                        {
                            text = "";

                            if (index > -1 && index < items.Count && this._textSubItemIndex > -1)
                            {
                                item = items[index];
                                if (this._textSubItemIndex < item.SubItems.Count)
                                {
                                    text = item.SubItems[this._textSubItemIndex].Value == null ? "" : item.SubItems[this._textSubItemIndex].Value.ToString();
                                }
                            }
                        }
                        break;
                    }
                // Text mode: the value's own text is used, with a CalcError unparsed to its error
                // text. With TextFormat, an item matching under StringStartWithComparer triggers a
                // search for an exact selectable match, and the exact match is preferred.
                case GcComboBoxEditorValue.Text:
                    {
                        text = ((obj is CalcError) ? FormulaEngine.UnparseError((CalcError)obj) : obj.ToString());

                        if (isTextFormat)
                        {
                            found = false;
                            int foundIndex = this.FindWithTextFormat(text, new StringStartWithComparer(), 0,
                                Items.Count - 1, this._textFormatNodeList, true);

                            if (foundIndex != -1)
                            {
                                int index2 = FindFirstMatchedAndCanBeSelectedIndex(text, false);
                                if (index2 != -1)
                                {
                                    index = index2;
                                }
                                else
                                {
                                    index = foundIndex;
                                }
                                found = true;
                                item = this.Items[index];
                            }

                            if (found)
                            {
                                text = GetCustomizedText(item, this._textFormatNodeList);
                            }
                            else
                            {
                                text = obj.ToString();
                                item = null;
                            }
                        }
                        else
                        {
                            // Without TextFormat the value's text is kept whether or not an item
                            // matches.
                            if (this._textSubItemIndex > -1 && items.FindStringExact(text, -1, this._textSubItemIndex) == -1)
                            {
                                text = ((obj is CalcError) ? FormulaEngine.UnparseError((CalcError)obj) : obj.ToString());
                            }
                        }
                        break;
                    }

                // Value mode: with TextFormat, an item whose formatted text equals the value
                // (ignoring case) matches first. Otherwise the value is looked up in the value
                // sub-item by object and then by exact string, and the display comes from the text
                // sub-item. Example: value 7 in a sub-item with text "Seven" gives "Seven".
                case GcComboBoxEditorValue.Value:
                    {
                        text = null;

                        if (isTextFormat)
                        {
                            for (int i = 0; i < items.Count; ++i)
                            {
                                item = items[i];
                                if (GetCustomizedText(item, this._textFormatNodeList).Equals(obj.ToString(), StringComparison.CurrentCultureIgnoreCase))
                                {
                                    found = true;
                                    index = i;
                                    text = obj.ToString();
                                    break;
                                }
                            }
                        }

                        if (!found)
                        {
                            if (this._valueSubItemIndex <= -1)
                            {
                                break;
                            }

                            index = items.FindObject(obj, -1, this._valueSubItemIndex);
                            if (index == -1)
                            {
                                index = items.FindStringExact(obj.ToString(), -1, this._valueSubItemIndex);
                            }

                            if (index != -1)
                            {
                                item = items[index];
                                found = true;
                                if (this._textSubItemIndex > -1 && this._textSubItemIndex < item.SubItems.Count)
                                {
                                    text = item.SubItems[this._textSubItemIndex].Value != null
                                        ? item.SubItems[this._textSubItemIndex].Value.ToString()
                                        : "";
                                }
                                else
                                {
                                    text = "";
                                }
                            }
                        }

                        // No match leaves text null. It becomes alternate text below, and IsValid
                        // reports the value invalid when no alternate text exists.
                        if (!found)
                        {
                            text = null;
                            item = null;
                        }
                    }
                    break;
            }

            text = GetTextByFormatAndAllowSpace(text);

            // For matched items, formatted item text replaces the result of the format step.
            if (this._editorValue != GcComboBoxEditorValue.Index && isTextFormat && item != null)
            {
                text = GetCustomizedText(item, this._textFormatNodeList);
            }

            text = GetTextByMaxLength(text);

            if (string.IsNullOrEmpty(text))
            {
                // Tells callers such as GetPaintForeground that the text is alternate text and not
                // item text.
                useAlternateTextWithEmpty = true;
                text = this.GetAlternateText(text);
            }

            return text;
        }

        public override string Format(object obj)
        {
            bool useAlternateTextWithEmpty;
            return Format(obj, out useAlternateTextWithEmpty);
        }
        /// <summary>
        /// Gets formatted text by loading this thread's paint helper with an index (Index mode with
        /// a non-negative index) or text, and reading back its Text.
        /// </summary>
        private string GetTextByTextFormat(string text, int index)
        {
            if (string.IsNullOrEmpty(this.TextFormat))
            {
                return text;
            }

            GcComboBox gcComboBox = this.GetGcPaintHelper() as GcComboBox;
            if (index > -1 && this.EditorValue == GcComboBoxEditorValue.Index)
            {
                InitialPropertyForPaint(gcComboBox, index, null, 1.0f, false);
            }
            else
            {
                InitialPropertyForPaint(gcComboBox, text, null, 1.0f, false);
            }
            return gcComboBox.Text;
        }
        /// <summary>
        /// Null goes straight to alternate text, which can return null when no alternate text is
        /// set and the style is not DropDownList.
        /// </summary>
        public override string GetDisplayText(object value)
        {
            if (value == null)
            {
                return this.GetAlternateText(value as string);
            }
            return this.Format(value);
        }
        /// <summary>
        /// DropDownList styles never show alternate text and return the value, with null turned
        /// into an empty string. Otherwise DisplayNull text wins over Null text, and either
        /// replaces the input whatever it was. Without alternate text the original value is
        /// returned, null included.
        /// </summary>
        private string GetAlternateText(string value)
        {
            string text = value == null ? "" : value;
            bool findAlternateText = false;
            if (DropDownStyle == ComboBoxStyle.DropDownList)
            {
                return text;
            }

            var alternateText = AlternateText;
            if (alternateText != null)
            {
                if (alternateText.DisplayNull != null && !string.IsNullOrEmpty(alternateText.DisplayNull.Text))
                {
                    text = alternateText.DisplayNull.Text;
                    findAlternateText = true;
                }
                else if (alternateText.Null != null && !string.IsNullOrEmpty(alternateText.Null.Text))
                {
                    text = alternateText.Null.Text;
                    findAlternateText = true;
                }
            }
            if (!findAlternateText)
            {
                return value;
            }
            return text;
        }
        /// <summary>
        /// A new editing control is built on every call and kept in editBox, which GetEditorValue
        /// and SetEditorValue use.
        /// </summary>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            this.editBox = new GcComboBoxEditingControl();

            InitializeEditorControl(editBox, appearance, zoomFactor);

            return this.editBox;
        }

        /// <summary>
        /// Reads the edited value back in the form EditorValue selects. It returns null when there
        /// is no live editor.
        /// </summary>
        public override object GetEditorValue()
        {
            if (this.editBox != null && !this.editBox.IsDisposed)
            {
                var gcComboBox = this.editBox as GcComboBoxEditingControl;
                if (gcComboBox == null)
                {
                    return null;
                }
                ListItemCollectionInfo items = this.Items;

                switch (this._editorValue)
                {
                    case GcComboBoxEditorValue.Index:
                        {
                            bool isTextFormat = !string.IsNullOrEmpty(this.TextFormat);
                            // Typed text with no selection is matched against each item's
                            // formatted or text sub-item, ignoring case, and the first match's
                            // index is returned. Without a match the result is SelectedIndex,
                            // which is -1.
                            if (gcComboBox.SelectedIndex == -1 && !string.IsNullOrEmpty(gcComboBox.Text))
                            {
                                ListItemInfo item = null;
                                string subItemText = "";

                                for (int i = 0; i < items.Count; ++i)
                                {
                                    item = items[i];
                                    if (isTextFormat)
                                    {
                                        string tempText = GetCustomizedText(item, this._textFormatNodeList);
                                        if (tempText.Equals(gcComboBox.Text, StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            return i;
                                        }
                                    }
                                    else if ((this._textSubItemIndex > -1 && this._textSubItemIndex < item.SubItems.Count))
                                    {
                                        subItemText = item.SubItems[this._textSubItemIndex].Value == null ? "" : item.SubItems[this._textSubItemIndex].Value.ToString();
                                        if (subItemText.Equals(gcComboBox.Text, StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            return i;
                                        }
                                    }
                                }
                            }
                            return gcComboBox.SelectedIndex;
                        }
                    case GcComboBoxEditorValue.Text:
                        {
                            // Returns null only when nothing is selected and the text is empty.
                            // Otherwise it returns the typed text.
                            if (gcComboBox.SelectedIndex == -1 && gcComboBox.SelectedItem == null && string.IsNullOrEmpty(gcComboBox.Text))
                            {
                                return null;
                            }
                            return gcComboBox.Text;
                        }
                    case GcComboBoxEditorValue.Value:
                        {
                            // Typed text without a selected value goes through Parse, which
                            // returns the value sub-item of the matching item or null.
                            if (gcComboBox.SelectedValue == null)
                            {
                                if (string.IsNullOrEmpty(gcComboBox.Text) && gcComboBox.SelectedIndex == -1)
                                {
                                    return null;
                                }
                                return this.Parse(gcComboBox.Text);
                            }

                            return gcComboBox.SelectedValue;
                        }
                }
            }
            return null;
        }

        /// <summary>
        /// Measures a cell's ideal size. Space for side buttons, any image and padding is removed,
        /// the width is scaled by the DPI ratio, and the display text is measured. The result is
        /// scaled back and the removed space is added again. Example at ratio 1.5: width 100
        /// becomes 150 for measuring, and a measured width of 90 becomes 60.
        /// </summary>
        public override Size GetPreferredSize(Graphics g, System.Drawing.Size size, Appearance appearance, object value, float zoomFactor)
        {
            object tmpValue = value;

            tmpValue = this.GetDisplayText(tmpValue);

            if (appearance == null)
            {
                appearance = new Appearance();
            }

            int sideButtonsWidth = SideButtonHelper.GetSideButtonsPerferredWidth(SideButtons, new ZoomService(zoomFactor));
            int imagewith = 0;
            // The image width is reserved only when painting through the control with a style that
            // shows images.
            if (PaintByControl && this.TextBoxStyle != TextBoxStyle.TextOnly)
            {
                imagewith = ImageWidth;
            }
            size = GetContentRectangle(appearance.CellPadding, new Rectangle(Point.Empty, size), zoomFactor, false).Size;
            size.Width = Math.Max(0, size.Width - sideButtonsWidth - imagewith);
            // Only a positive indent counts, and centered or justified text gets no indent.
            int indent = appearance.TextIndent > 0 ? appearance.TextIndent : 0;
            if (appearance.HorizontalAlignment == CellHorizontalAlignment.Center || appearance.HorizontalAlignment == CellHorizontalAlignment.Justify)
            {
                indent = 0;
            }

            Font font = appearance.Font != null ? appearance.Font : new Font("System", 10f);

            IntPtr hDC = g.GetHdc();
            // When the device-caps check on this HDC is true, the graphics' DpiX is the divisor;
            // otherwise 96 is.
            bool needAdjust = (FarPoint.Win.VisualStyle.GetDeviceCaps(hDC, 2) == 1);
            g.ReleaseHdc(hDC);

            float ratio = FarPoint.Win.DPISupporting.DPIUtils.CurrentDPI.Width / (needAdjust ? g.DpiX : 96f);

            // A width that would overflow Int32 when multiplied becomes Int32.MaxValue instead.
            if (ratio > 1 && size.Width > Int32.MaxValue / ratio)
                size.Width = Int32.MaxValue;
            else if (ratio != 1)
                size.Width = (int)Math.Ceiling(size.Width * ratio);

            if (ratio > 1 && size.Height > Int32.MaxValue / ratio)
                size.Height = Int32.MaxValue;
            else if (ratio != 1)
                size.Height = (int)Math.Ceiling(size.Height * ratio);

            Size result = Size.Empty;
            // Distributed and justified layouts are measured by the renderer. Padding and indent
            // are removed from the shared appearance for that call and restored afterwards.
            if (appearance.HorizontalAlignment == CellHorizontalAlignment.Distributed ||
                appearance.HorizontalAlignment == CellHorizontalAlignment.Justify ||
                appearance.VerticalAlignment == CellVerticalAlignment.Distributed ||
                appearance.VerticalAlignment == CellVerticalAlignment.Justify)
            {
                string measureString = this.GetDisplayText(value);
                (this.PaintHelper as IPaintHelper).FormatText = measureString;

                CellPadding cellPadding = new CellPadding(appearance.CellPadding);
                appearance.CellPadding = null;
                int textIndent = appearance.TextIndent;
                int delta = 0;
                if (appearance.TextIndent != 0)
                {
                    if (appearance.HorizontalAlignment == CellHorizontalAlignment.Left ||
                        appearance.HorizontalAlignment == CellHorizontalAlignment.General ||
                        appearance.HorizontalAlignment == CellHorizontalAlignment.Right)
                    {
                        delta = appearance.TextIndent;
                    }
                }
                size.Width -= delta;
                appearance.TextIndent = 0;
                result = ((IEnhancedRenderer)PaintHelper).GetPreferredSize(g, size, appearance, measureString, zoomFactor, ExtraRendererSettings);
                result.Width += delta;
                appearance.CellPadding = cellPadding;
                appearance.TextIndent = textIndent;
            }
            else
            {
                size.Width -= indent;
                // Other layouts measure the display text directly, with the indent removed and
                // then added back.
                result = GetPreferredSize(tmpValue, font, size, zoomFactor);

                result.Width += indent;
            }

            if (ratio != 1)
            {
                result.Height = (int)(result.Height / ratio);
                result.Width = (int)(result.Width / ratio);
            }

            size = new Size(result.Width + sideButtonsWidth + imagewith, result.Height);

            size = GetIncludeCellPaddingPreferredSize(size, appearance.CellPadding, zoomFactor);

            // A conditional-format decorator, when present, may enlarge the final size.
            IPrePaintTextConditionalFormattingRule prePaintTextDecorator = ExtraRendererSettings != null ? ExtraRendererSettings.PrePaintTextDecorator : null;
            if (prePaintTextDecorator != null)
            {
                size = prePaintTextDecorator.GetPreferredSize(g, size, appearance, tmpValue, zoomFactor, prePaintTextDecorator.ShowConditionalFormatOnly);
            }
            return size;
        }

        /// <summary>
        /// Measures a live editor at zoom 1. Side-button width is removed before measuring the
        /// editor's text and added back to the result.
        /// </summary>
        public override Size GetPreferredSize(Control editor)
        {
            if (editor is GcComboBox)
            {
                int sideButtonsWidth = SideButtonHelper.GetSideButtonsPerferredWidth(SideButtons, new ZoomService(1));
                int imageWidth = 0;
                if (PaintByControl
                    && this.TextBoxStyle != TextBoxStyle.TextOnly)
                {
                    imageWidth = ImageWidth;
                }
                var size = editor.Size;
                size.Width -= sideButtonsWidth;
                Size result = GetPreferredSize(editor.Text, editor.Font, size, 1);
                result.Width += sideButtonsWidth;
                return result;
            }
            return base.GetPreferredSize(editor);
        }
        /// <summary>
        /// Measures the text as a single line, without word breaks, at the zoomed font. ImageOnly
        /// style painted through the control measures an empty string. The height gets 6 px extra
        /// when painted through the control, otherwise 4 px.
        /// </summary>
        private Size GetPreferredSize(object value, Font font, Size proposedSize, float zoomFacter)
        {
            string str = value as string;
            if (this.PaintByControl)
            {
                if (this.TextBoxStyle == TextBoxStyle.ImageOnly)
                {
                    str = "";
                }
            }
            var zoomService = new ZoomService(zoomFacter);
            var font2 = zoomService.Zoom(font);
            Size size = TextRenderer.MeasureText(str, font2, Size.Empty, CreateGdiTextFormatFlagsForMeasure(CellHorizontalAlignment.Left, CellVerticalAlignment.Top) & ~TextFormatFlags.WordBreak);
            size = new Size(size.Width, size.Height + (PaintByControl ? 6 : 4));
            return size;
        }
        /// <summary>
        /// The Simple style has no drop-down, so it gets an empty button collection.
        /// </summary>
        internal override SideButtonCollectionInfo GetSideButtons()
        {
            if (this.DropDownStyle != ComboBoxStyle.Simple)
            {
                return SideButtons;
            }
            return new SideButtonCollectionInfo();
        }
        /// <summary>
        /// Chooses the text colour. A value that is empty, invalid, or displays as empty or
        /// alternate text is painted as null. Then the DisplayNull colour applies when DisplayNull
        /// text is set, otherwise the Null colour when Null text is set, in each case only when
        /// that colour is not empty.
        /// </summary>
        internal override Color GetPaintForeground(object val, Color foreColor, bool isGrayScale)
        {
            object compResult;
            if ((val == null) || ((val is string) && ((string)val).Equals("")))
            {
                compResult = null;
            }
            else
            {
                compResult = val;
                if (!this.IsValid(compResult))
                {
                    compResult = null;
                }
                else
                {
                    bool useAlternateTextWithEmpty;
                    string text = Format(compResult, out useAlternateTextWithEmpty);
                    if (string.IsNullOrEmpty(text) || useAlternateTextWithEmpty)
                    {
                        compResult = null;
                    }
                }
            }
            if ((compResult == null) || Object.Equals(compResult, String.Empty) || (compResult == DBNull.Value))
            {
                if (!string.IsNullOrEmpty(this.AlternateText.DisplayNull.Text))
                {
                    if (!this.AlternateText.DisplayNull.ForeColor.IsEmpty)
                    {
                        foreColor = this.AlternateText.DisplayNull.ForeColor;
                    }
                }
                else if (!string.IsNullOrEmpty(this.AlternateText.Null.Text))
                {
                    if (!this.AlternateText.Null.ForeColor.IsEmpty)
                    {
                        foreColor = this.AlternateText.Null.ForeColor;
                    }
                }
            }

            return base.GetPaintForeground(compResult, foreColor, isGrayScale);
        }
        /// <summary>
        /// General alignments are replaced with this cell type's own choices for the base paint
        /// call, then restored in finally so the shared appearance is left as it was.
        /// </summary>
        internal override void PaintHighPerfermance(Graphics g, Rectangle contentBounds, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, bool toscreen)
        {
            CellHorizontalAlignment horizontalAlignment = appearance.HorizontalAlignment;
            CellVerticalAlignment verticalAlignment = appearance.VerticalAlignment;
            try
            {
                if (appearance.HorizontalAlignment == CellHorizontalAlignment.General)
                {
                    appearance.HorizontalAlignment = this.GetHorizontalAlignment(value);
                }
                if (appearance.VerticalAlignment == CellVerticalAlignment.General)
                {
                    appearance.VerticalAlignment = this.GetVerticalAlignment(value);
                }
                base.PaintHighPerfermance(g, contentBounds, appearance, value, isSelected, isLocked, zoomFactor, toscreen);
            }
            finally
            {
                appearance.HorizontalAlignment = horizontalAlignment;
                appearance.VerticalAlignment = verticalAlignment;
            }
        }
        /// <summary>
        /// Paints through the control. In Index mode, numeric strings become integers and negative
        /// indexes paint as empty. For grayscale, a temporary gray copy of the image list is
        /// swapped in. finally restores the alignments, disposes the gray list and its images, and
        /// gives the original list back to the field and the paint helper.
        /// </summary>
        internal override void PaintCellByControl(EditBase paintHelper, Graphics g, Rectangle bounds, object value, FarPoint.Win.Spread.Appearance appearance, float zoomFactor, bool toscreen)
        {
            CellHorizontalAlignment horizontalAlignment = appearance.HorizontalAlignment;
            CellVerticalAlignment verticalAlignment = appearance.VerticalAlignment;
            ImageList tempImageList = null;
            List<Image> tempGrayImageList = null;
            try
            {
                if (appearance.HorizontalAlignment == CellHorizontalAlignment.General)
                {
                    appearance.HorizontalAlignment = this.GetHorizontalAlignment(value);
                }
                if (appearance.VerticalAlignment == CellVerticalAlignment.General)
                {
                    appearance.VerticalAlignment = this.GetVerticalAlignment(value);
                }

                object valueTemp = value;
                int index;
                if (EditorValue == GcComboBoxEditorValue.Index && value != null && int.TryParse(value.ToString(), out index))
                {
                    valueTemp = int.Parse(value.ToString());
                    if ((int)valueTemp < 0)
                    {
                        valueTemp = "";
                    }
                }

                if (appearance.IsGrayscale && _imageList != null)
                {
                    tempImageList = _imageList;
                    tempGrayImageList = new List<Image>();
                    System.Windows.Forms.ImageList grayImageList = new ImageList();
                    foreach (Image image in _imageList.Images)
                    {
                        Image grayImage = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ImageRender.GrayImage(image);
                        tempGrayImageList.Add(grayImage);
                        grayImageList.Images.Add(grayImage);
                    }
                    _imageList = grayImageList;
                }

                base.PaintCellByControl(paintHelper, g, bounds, valueTemp, appearance, zoomFactor, toscreen);
            }
            finally
            {
                appearance.HorizontalAlignment = horizontalAlignment;
                appearance.VerticalAlignment = verticalAlignment;

                if (appearance.IsGrayscale && _imageList != null)
                {
                    var gcPaintHelper = paintHelper as GcComboBox;
                    // True only when the gray list was swapped in above.
                    if (tempImageList != _imageList)
                    {
                        _imageList.Dispose();

                        if (tempGrayImageList != null)
                        {
                            foreach (var gray in tempGrayImageList)
                            {
                                gray.Dispose();
                            }
                            tempGrayImageList.Clear();
                        }

                        _imageList = tempImageList;
                        gcPaintHelper.ImageList = _imageList;
                    }
                }
            }
        }
        /// <summary>
        /// Every value aligns left, whatever its type.
        /// </summary>
        public CellHorizontalAlignment GetHorizontalAlignment(object value)
        {
            return CellHorizontalAlignment.Left;
        }
        /// <summary>
        /// Always General, leaving vertical placement to the appearance default.
        /// </summary>
        public CellVerticalAlignment GetVerticalAlignment(object value)
        {
            return CellVerticalAlignment.General;
        }
        /// <summary>
        /// General alignment means Left for this cell type.
        /// </summary>
        internal override FarPoint.Win.HorizontalAlignment ToHorizontalAlignment(CellHorizontalAlignment alignment)
        {
            if (alignment == CellHorizontalAlignment.General)
            {
                return FarPoint.Win.HorizontalAlignment.Left;
            }
            return base.ToHorizontalAlignment(alignment);
        }
        /// <summary>
        /// Always single line. The end and path ellipsis modes add the matching flags.
        /// </summary>
        internal override System.Windows.Forms.TextFormatFlags CreateGdiTextFormatFlags(FarPoint.Win.Spread.CellHorizontalAlignment hAlignment, FarPoint.Win.Spread.CellVerticalAlignment vAlignment)
        {
            var textFormatFlags = base.CreateGdiTextFormatFlags(hAlignment, vAlignment);
            textFormatFlags |= TextFormatFlags.SingleLine;
            if (this.Ellipsis == EllipsisMode.EllipsisEnd)
            {
                textFormatFlags |= TextFormatFlags.EndEllipsis;
            }
            else if (this.Ellipsis == EllipsisMode.EllipsisPath)
            {
                textFormatFlags |= TextFormatFlags.PathEllipsis;
            }
            return textFormatFlags;
        }
        /// <summary>
        /// Same flags for measuring but without ellipsis, so the full text width is measured.
        /// </summary>
        internal TextFormatFlags CreateGdiTextFormatFlagsForMeasure(CellHorizontalAlignment hAlignment, CellVerticalAlignment vAlignment)
        {
            var textFormatFlags = base.CreateGdiTextFormatFlags(hAlignment, vAlignment);
            textFormatFlags |= TextFormatFlags.SingleLine;
            return textFormatFlags;
        }
        #region IPreferredSizeCellRenderer
        /// <summary>
        /// Any combo-box control can be reused as this cell's editor.
        /// </summary>
        public override bool IsReusable(Control control)
        {
            return control is GcComboBox;
        }
        #endregion
        /// <summary>
        /// Turns typed text into a cell value. Invalid text gives null. Otherwise the text is
        /// formatted and cut to MaxLength, then matched by mode, ignoring case: Text returns the
        /// text, Index returns the matching item's position, and Value returns the matching item's
        /// value sub-item. No match returns null. Example: "beta" against texts ["Alpha", "Beta"]
        /// gives 1 in Index mode.
        /// </summary>
        public override object Parse(string s)
        {
            string text = s == null ? "" : s.ToString();
            if (this.IsValid(s))
            {
                ListItemInfo item;
                bool isTextFormat = !string.IsNullOrEmpty(this.TextFormat);
                ListItemCollectionInfo items = this.Items;

                if (!string.IsNullOrEmpty(text))
                {
                    text = GetTextByFormatAndAllowSpace(text);
                    text = GetTextByMaxLength(text);
                }

                switch (this._editorValue)
                {
                    case GcComboBoxEditorValue.Text:
                        {
                            return text;
                        }
                    case GcComboBoxEditorValue.Index:
                        {
                            // Without TextFormat and without a text sub-item there is nothing to
                            // match against.
                            if (!isTextFormat && this._textSubItemIndex <= -1)
                            {
                                return null;
                            }

                            if (isTextFormat)
                            {

                                for (int i = 0; i < items.Count; ++i)
                                {
                                    item = items[i];
                                    string tempText = GetCustomizedText(items[i], this._textFormatNodeList);
                                    if (tempText.Equals(text, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        return i;
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < items.Count; ++i)
                                {
                                    item = items[i];
                                    if (this._textSubItemIndex < item.SubItems.Count)
                                    {
                                        string tempText = item.SubItems[this._textSubItemIndex].Value == null ? "" : item.SubItems[this._textSubItemIndex].Value.ToString();
                                        if (tempText.Equals(text, StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            return i;
                                        }
                                    }
                                }
                            }
                            break;
                        }
                    case GcComboBoxEditorValue.Value:
                        {
                            // Value mode also needs a value sub-item. Items too short to hold it
                            // are skipped.
                            if (this._valueSubItemIndex <= -1 || (!isTextFormat && this._textSubItemIndex <= -1))
                            {
                                return null;
                            }

                            if (isTextFormat)
                            {
                                for (int i = 0; i < items.Count; ++i)
                                {
                                    item = items[i];
                                    string tempText = GetCustomizedText(items[i], this._textFormatNodeList);
                                    if (tempText.Equals(text, StringComparison.CurrentCultureIgnoreCase) && this._valueSubItemIndex < item.SubItems.Count)
                                    {
                                        return item.SubItems[this._valueSubItemIndex].Value;
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < items.Count; ++i)
                                {
                                    item = items[i];
                                    if (this._textSubItemIndex < item.SubItems.Count)
                                    {
                                        string tempText = item.SubItems[this._textSubItemIndex].Value == null ? "" : item.SubItems[this._textSubItemIndex].Value.ToString();
                                        if (tempText.Equals(text, StringComparison.CurrentCultureIgnoreCase)
                                            && this._valueSubItemIndex < item.SubItems.Count)
                                        {
                                            return item.SubItems[this._valueSubItemIndex].Value;
                                        }
                                    }
                                }
                            }
                            break;
                        }
                }
            }

            return null;
        }
        /// <summary>
        /// A value is invalid when it cannot be displayed: Format returned null while the value was
        /// not. Alternate text is returned whatever the input once it is set, so a value displayed
        /// as alternate text compares equal and counts as valid. Otherwise the display text must
        /// fit MaxLength characters.
        /// </summary>
        public override bool IsValid(object value)
        {
            string displayValue = this.Format(value);
            if (displayValue == null && value != null)
            {
                return false;
            }

            string alternateText = this.GetAlternateText(((value is CalcError) ? FormulaEngine.UnparseError((CalcError)value) : (value != null ? value.ToString() : "")));
            if (alternateText.Equals(displayValue))
            {
                return true;
            }

            if (this.MaxLength != 0 && displayValue.Length > this.MaxLength)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies FormatString, AllowSpace and AutoConvert through the format helper. Null or
        /// empty text passes through unchanged.
        /// </summary>
        private string GetTextByFormatAndAllowSpace(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            string format = this.FormatString;
            var allowSpace = this._allowSpace;
            bool autoConvert = this.AutoConvert;
            bool isConvert;
            text = FormatHelper.FormatHelper.FormatText(format, allowSpace, text, autoConvert, out isConvert);
            return text;
        }

        /// <summary>
        /// Cuts text to MaxLength. In Byte units with a code page set, the byte length in that
        /// encoding is limited. Otherwise the length in the chosen unit is limited. Zero means no
        /// limit. Example: MaxLength 3 in characters turns "abcdef" into "abc".
        /// </summary>
        private string GetTextByMaxLength(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            int maxLength = this.MaxLength;
            LengthUnit lengthAsByte = this.MaxLengthUnit;

            if (maxLength != 0 && this.MaxLengthUnit == LengthUnit.Byte && this.MaxLengthCodePage != -1)
            {
                Encoding encoding = Encoding.GetEncoding(this.MaxLengthCodePage);
                text = GcTextBoxCellType.TextHelper.LimitTextByteLengthWithMaxLengthEncoding(text, maxLength, encoding);
            }
            else if (maxLength != 0 && GcTextBoxCellType.TextHelper.GetLength(text, lengthAsByte) > maxLength)
            {
                text = GcTextBoxCellType.TextHelper.SubString(text, 0, maxLength, lengthAsByte);
            }

            return text;
        }

        /// <summary>
        /// Scans items startIndex to endIndex inclusive, comparing each item's formatted text. With
        /// includeCanBeSelected, disabled matches are skipped and the first enabled match is
        /// returned. -1 means none.
        /// </summary>
        private int FindWithTextFormat(string s, IComparer comparer, int startIndex, int endIndex, List<TextFormatNode> textForamtNodeList, bool includeCanBeSelected)
        {

            for (int i = startIndex; i <= endIndex; ++i)
            {
                string text = GetCustomizedText(this.Items[i], textForamtNodeList);
                if (comparer.Compare(s, text) == 0)
                {
                    if (includeCanBeSelected)
                    {
                        if (CanBeSelected(i))
                        {
                            return i;
                        }
                    }
                    else
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Finds the first enabled item whose text matches exactly, with case ignored if requested.
        /// Without TextFormat it searches the text sub-item again from the previous hit until an
        /// enabled item is found or the search returns -1. With TextFormat it scans formatted
        /// texts.
        /// </summary>
        protected int FindFirstMatchedAndCanBeSelectedIndex(string text, bool ignoreCase)
        {
            if (Items.Count == 0)
            {
                return -1;
            }
            IComparer comparer;
            if (!ignoreCase)
            {
                comparer = new StringExactComparer();
            }
            else
            {
                comparer = new StringExactIgnoreCaseComparer();
            }

            if (string.IsNullOrEmpty(this.TextFormat))
            {
                if (this._textSubItemIndex < 0)
                {
                    return -1;
                }

                int index = -1;
                int startIndex = -1;
                while (true)
                {
                    index = this.Items.Find(text, comparer, startIndex, this._textSubItemIndex);
                    if (this.CanBeSelected(index) || index == -1)
                    {
                        break;
                    }
                    if(index != -1)
                        startIndex = index;
                }

                return index;
            }
            return FindWithTextFormat(text, comparer, 0, Items.Count - 1, this._textFormatNodeList, true);
        }

        /// <summary>
        /// Builds an item's display text by joining literal nodes and the values of column nodes.
        /// Missing columns and null values add nothing. Example: nodes [col 0, " - ", col 1] over
        /// ["01", "Apple"] give "01 - Apple". An empty node list gives an empty string.
        /// </summary>
        private string GetCustomizedText(ListItemInfo item, List<TextFormatNode> textFormatNodeList)
        {
            if (textFormatNodeList == null || textFormatNodeList.Count == 0)
                return string.Empty;

            var strBuilder = new System.Text.StringBuilder();

            for (int i = 0, len = textFormatNodeList.Count; i < len; ++i)
            {
                if (textFormatNodeList[i] is LiteralNode)
                {
                    strBuilder.Append((textFormatNodeList[i] as LiteralNode).LiteralText);
                }
                else if (textFormatNodeList[i] is ColumnNode)
                {
                    var columnIndex = (textFormatNodeList[i] as ColumnNode).ColumnIndex;
                    if (columnIndex < item.SubItems.Count)
                    {
                        object obj = item.SubItems[columnIndex].Value;
                        if (obj != null)
                        {
                            strBuilder.Append(obj.ToString());
                        }
                    }
                }
            }

            return strBuilder.ToString();
        }

        /// <summary>
        /// Out-of-range indexes, including -1, cannot be selected. Otherwise the item's Enabled
        /// flag decides.
        /// </summary>
        private bool CanBeSelected(int index)
        {
            if (index < 0 | index > Items.Count - 1)
            {
                return false;
            }
            var item = Items[index];
            return item.Enabled;
        }

        /// <summary>
        /// Sets back-references only for bound cells. Clone calls it after copying the source.
        /// </summary>
        private void SyncRefsForDataBinding()
        {
            if (DataSource == null)
            {
                return;
            }

            SyncRefs();
        }

        /// <summary>
        /// Points every sub-item and sub-item collection at its item, and every item at this Items
        /// collection. These links can otherwise refer to another collection after items are
        /// replaced or cloned.
        /// </summary>
        private void SyncRefs()
        {
            ListItemInfo information = null;
            for (int i = 0; i < Items.Count; i++)
            {
                information = Items[i];
                SubItemInfo item = null;
                for (int j = 0; j < information.SubItems.Count; j++)
                {
                    item = information.SubItems[j];
                    item.OwnerListItem = information;
                }
                information.SubItems.OwnerItem = information;
                information.ItemCollection = Items;
            }
        }
        /// <summary>
        /// Loads a cell value into the editor. ForceSelect stays on during the change and the text
        /// is cleared first. Null or DBNull clears the selection. Otherwise the value is matched by
        /// EditorValue mode. Before a binding context exists, or when the editor has no items, the
        /// text comes from Format instead of a selection.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Windows.Forms.ComboBox")]
        public override void SetEditorValue(object value)
        {
            if (editBox != null && !editBox.IsDisposed)
            {
                // Recorded so the binding-context handler can replay it once the list is bound.
                if (this.DataSource != null && this._bindingContext == null)
                {
                    preBindingEditingValue = value;
                }

                var gcComboBox = this.editBox as GcComboBoxEditingControl;
                if (gcComboBox == null)
                {
                    return;
                }

                gcComboBox.ForceSelect = true;
                gcComboBox.Text = string.Empty;
                bool isBinding = false;
                if (this.DataSource != null
                    && this.Items.Count > 0
                    && this._bindingContext != null)
                {
                    isBinding = true;
                }

                if (value == null || value == DBNull.Value)
                {
                    gcComboBox.SelectedIndex = -1;
                    gcComboBox.ForceSelect = false;
                    // An unbound null marks the editor modified. A bound null does not.
                    if (!isBinding)
                        gcComboBox.Modified = true;
                    return;
                }

                int index = -1;
                bool isTextFormat = !string.IsNullOrEmpty(this.TextFormat);
                bool found = false;
                string valueText = ((value is CalcError) ? FormulaEngine.UnparseError((CalcError)value) : (value != null ? value.ToString() : ""));
                ListItemInfo item = null;

                switch (this._editorValue)
                {
                    case GcComboBoxEditorValue.Index:
                        {
                            if (value == null)
                            {
                                index = -1;
                            }
                            else
                            {
                                int result;
                                if (int.TryParse(value.ToString(), out result))
                                {
                                    index = int.Parse(value.ToString());
                                }
                                else
                                {
                                    index = -1;
                                }
                            }
                            // An unparsable index on a bound list with items selects the first
                            // item.
                            if (index == -1 && isBinding)
                            {
                                gcComboBox.SelectedIndex = 0;
                                gcComboBox.ForceSelect = false;
                                return;
                            }

                            if (this._bindingContext == null && gcComboBox.Items.Count == 0)
                            {
                                gcComboBox.Text = this.Format(index);
                            }
                            else if (index > -2 && index < gcComboBox.Items.Count)
                            {
                                // Resetting to -1 first makes the second assignment differ from
                                // the current selection.
                                gcComboBox.SelectedIndex = -1;
                                gcComboBox.SelectedIndex = index;
                            }
                            break;
                        }
                    case GcComboBoxEditorValue.Text:
                        {
                            int tempIndex = -1;
                            if (isTextFormat)
                            {
                                tempIndex = this.FindWithTextFormat(valueText, new StringStartWithComparer(), 0, Items.Count - 1,
                                    this._textFormatNodeList, true);
                            }

                            // An exact selectable match wins over the TextFormat prefix match
                            // found above.
                            int index2 = this.FindFirstMatchedAndCanBeSelectedIndex(valueText, false);
                            if (index2 != -1)
                            {
                                index = index2;
                            }
                            else
                            {
                                index = tempIndex;
                            }

                            if (index != -1)
                            {
                                found = true;
                                item = this.Items[index];
                            }
                            if (found)
                            {
                                if (this._bindingContext != null && gcComboBox.Items.Count != 0)
                                {
                                    gcComboBox.SelectedIndex = index;
                                }

                                if (isTextFormat)
                                {
                                    string text = GetCustomizedText(item, this._textFormatNodeList);
                                    gcComboBox.Text = text;
                                }
                                else
                                {
                                    gcComboBox.Text = valueText;
                                }
                            }
                            else
                            {
                                gcComboBox.SelectedIndex = -1;
                                // No match: DropDownList shows nothing, and other styles keep the
                                // typed text.
                                if (gcComboBox.DropDownStyle == ComboBoxStyle.DropDownList)
                                {
                                    gcComboBox.Text = "";
                                }
                                else
                                {
                                    gcComboBox.Text = valueText;
                                }
                            }
                            break;
                        }

                    case GcComboBoxEditorValue.Value:
                        {
                            // Without a value sub-item nothing can be selected by value.
                            if (this._valueSubItemIndex < 0)
                            {
                                gcComboBox.SelectedIndex = -1;
                            }
                            else
                            {
                                gcComboBox.SelectedValue = value;
                                if (this._bindingContext == null && gcComboBox.Items.Count == 0)
                                {
                                    gcComboBox.Text = this.Format(value);
                                }
                                else if (gcComboBox.SelectedValue == null)
                                {
                                    if (value != null)
                                    {
                                        index = Items.FindObject(value, -1, this._valueSubItemIndex);
                                        if (index == -1)
                                        {
                                            index = Items.FindStringExact(value.ToString(), -1, this._valueSubItemIndex);
                                        }
                                        if (index == -1 && !string.IsNullOrEmpty(this.TextFormat))
                                        {
                                            // The loop does not stop at a match, so the last item
                                            // whose formatted text matches wins.
                                            for (int i = 0; i < Items.Count; ++i)
                                            {
                                                item = Items[i];
                                                if (GetCustomizedText(item, this._textFormatNodeList).Equals(value.ToString(), StringComparison.CurrentCultureIgnoreCase))
                                                {
                                                    index = i;
                                                }
                                            }
                                        }
                                        if (index != -1)
                                        {
                                            gcComboBox.SelectedIndex = -1;
                                            gcComboBox.SelectedIndex = index;
                                        }
                                    }
                                    else
                                    {
                                        gcComboBox.Text = "";
                                    }
                                }
                                else if (gcComboBox.SelectedValue != null && string.IsNullOrEmpty(gcComboBox.Text))
                                {
                                    // Selected value with empty text: selecting the same index
                                    // again makes the displayed text current.
                                    int oldIndex = gcComboBox.SelectedIndex;
                                    gcComboBox.SelectedIndex = -1;
                                    gcComboBox.SelectedIndex = oldIndex;
                                }
                            }
                            break;
                        }
                }
                gcComboBox.ForceSelect = false;
            }
        }

        /// <summary>
        /// F2 runs ShortcutClear and Ctrl+Enter runs ApplyRecommendedValue.
        /// </summary>
        protected override Dictionary<Keys, string> GetDefaultShortcuts()
        {
            var defaultShortcuts = new Dictionary<Keys, string>();
            defaultShortcuts.Add(Keys.F2, "ShortcutClear");
            defaultShortcuts.Add(Keys.Control | Keys.Enter, "ApplyRecommendedValue");
            return defaultShortcuts;
        }

        /// <summary>
        /// One drop-down button by default. The SideButtons getter creates each type listed here on
        /// first access.
        /// </summary>
        protected virtual List<Type> GetDefaultSideButtonTypes()
        {
            var typeList = new List<Type>();
            typeList.Add(typeof(DropDownButtonInfo));

            return typeList;
        }

        /// <summary>
        /// Hook for derived types to set up the default buttons before the getter adds them. It
        /// does nothing here.
        /// </summary>
        protected virtual void InitializeDefaultSideButtons(SideButtonBaseInfo[] defaultSideButtons)
        {
        }

        internal override System.Type EditType
        {
            get
            {
                return typeof(GcComboBoxEditingControl);
            }
        }
        /// <summary>
        /// Copies every cell setting onto the editing control. A bound cell binds immediately when
        /// the control already has a BindingContext. Otherwise binding waits for
        /// BindingContextChanged. The drop-down is set up last, then the assistant size, then the
        /// base settings.
        /// </summary>
        public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            GcComboBoxEditingControl combobox = control as GcComboBoxEditingControl;
            if (combobox == null)
            {
                return;
            }
            // Removed first, so initializing the same control again does not subscribe twice.
            combobox.BindingContextChanged -= GcComboBox_BindingContextChanged;
            // A scale of 0 means the appearance sets none, and the drop-down scale falls back to
            // 1.0.
            if (appearance.TouchDropDownScale != 0)
            {
                combobox.TouchDropDownScale = appearance.TouchDropDownScale;
                combobox.TouchContextMenuScale = appearance.TouchDropDownScale;
            }
            else
            {
                combobox.TouchDropDownScale = 1.0f;
            }
            combobox.AcceptsArrowKeys = this.AcceptsArrowKeys;
            combobox.AcceptsCrLf = this._acceptsCrLf;
            combobox.AcceptsTabChar = this._acceptsTabChar;
            combobox.AllowSpace = _allowSpace;

            this.AlternateText.InitializeEditingControl(combobox.AlternateText);

            this.AutoComplete.InitializeEditingControl(combobox.AutoComplete);
            // Null stays null. Otherwise the strings are copied, so editor edits do not reach the
            // cell's collection.
            if (this._autoCompleteCustomSource == null)
            {
                combobox.AutoCompleteCustomSource = this._autoCompleteCustomSource;
            }
            else
            {
                combobox.AutoCompleteCustomSource = new AutoCompleteStringCollection();
                for (int i = 0; i < this._autoCompleteCustomSource.Count; ++i)
                {
                    combobox.AutoCompleteCustomSource.Add(this._autoCompleteCustomSource[i]);
                }
            }
            combobox.AutoCompleteMode = this.AutoCompleteMode;
            combobox.AutoCompleteSource = this._autoCompleteSource;
            combobox.AutoConvert = this._autoConvert;
            combobox.AutoFilter.Enabled = this.AutoFilter.Enabled;
            combobox.AutoFilter.Interval = this.AutoFilter.Interval;
            combobox.AutoFilter.MatchingMode = this.AutoFilter.MatchingMode;
            combobox.AutoFilter.MatchingSource = this.AutoFilter.MatchingSource;
            combobox.AutoFilter.MaxFilteredItems = this.AutoFilter.MaxFilteredItems;
            combobox.AutoFilter.MinimumPrefixLength = this.AutoFilter.MinimumPrefixLength;
            combobox.AutoGenerateColumns = this._autoGenerateColumns;
            combobox.AutoSelect = this._autoSelect;
            this.ListDefaultColumn.InitializeEditingControl(combobox.ListDefaultColumn);
            this.ListColumns.InitializeEditingControl(combobox.ListColumns);
            if (this._dataSource != null)
            {
                // Binding waits for the control's context. The cell font is kept for the handler.
                if (combobox.BindingContext == null)
                {
                    combobox.BindingContextChanged += new EventHandler(GcComboBox_BindingContextChanged);
                    appearanceFont = appearance.Font;
                }
                else
                {
                    // Column generation is off while the source is assigned. It is then restored
                    // with ListData.IsBinding off, so restoring the flag does not rebind.
                    combobox.AutoGenerateColumns = false;
                    if (this._bindingContext == null)
                    {
                        this._bindingContext = combobox.BindingContext;
                    }
                    combobox.DataSource = this._dataSource;
                    if (this._dataMember != null && !this._dataMember.Equals(combobox.DataMember))
                    {
                        combobox.DataMember = this._dataMember;
                    }
                    var isBinding = combobox.ComboPlusElement.ListData.IsBinding;
                    combobox.ComboPlusElement.ListData.IsBinding = false;
                    combobox.AutoGenerateColumns = this._autoGenerateColumns;
                    combobox.ComboPlusElement.ListData.IsBinding = isBinding;
                }
            }

            if (this._dropDownMaxHeight.HasValue)
            {
                combobox.DropDownMaxHeight = this._dropDownMaxHeight.Value;
            }
            else
            {
                combobox.ResetDropDownMaxHeight();
            }
            combobox.DropDownStyle = this._dropDownStyle;
            combobox.Ellipsis = this._ellipsis;
            combobox.EllipsisString = this._ellipsisString;
            combobox.FocusPosition = this._focusPosition;
            combobox.Format = this._formatString;
            combobox.ImageAlign = this._imageAlign;
            combobox.ImageList = this._imageList;
            combobox.ImageWidth = this._imageWidth;
            // A custom sort index is copied once, then the flag is cleared.
            if (this._hasCustomListSortColumnIndex)
            {
                combobox.ListSortColumnIndex = this._listSortColumnIndex;
            }
            this._hasCustomListSortColumnIndex = false;
            // Unbound cells copy their items. Bound cells copy them only once a binding context
            // exists.
            if (this._dataSource == null)
            {
                combobox.DataSource = this._dataSource;
                this.Items.InitializeEditingControl(combobox.Items, true);
            }
            else if (this._bindingContext != null)
            {
                this.Items.InitializeEditingControl(combobox.Items, false);
            }

            combobox.ListDescriptionFormat = this._listDescriptionFormat;
            combobox.ListDescriptionSubItemIndex = this._listDescriptionSubItemIndex;
            combobox.ListGradientEffect = this._listGradientEffect;
            this.ListDisabledItemStyle.InitializeEditingControl(combobox.ListDisabledItemStyle);
            this.ListGridLines.InitializeEditingControl(combobox.ListGridLines);
            this.ListHeaderPane.InitializeEditingControl(combobox.ListHeaderPane);
            if (this._listItemTemplates != null && this._listItemTemplates.Count > 0)
            {
                this.ListItemTemplates.InitializeEditingControl(combobox.ListItemTemplates);
            }
            this.ListSelectedItemStyle.InitializeEditingControl(combobox.ListSelectedItemStyle);
            combobox.MaxDropDownItems = this._maxDropDownItems;
            combobox.MaxLength = this._maxLength;
            combobox.MaxLengthCodePage = this._maxLengthCodePage;
            combobox.MaxLengthUnit = this._maxLengthUnit;
            combobox.RecommendedValue = this._recommendedValue;
            combobox.ScrollBarMode = this._scrollBarMode;
            combobox.ScrollBars = this._scrollBars;
            combobox.ShowItemTip = this._showItemTip;
            combobox.ShowListBoxImage = this._showListBoxImage;
            combobox.ShowOverflowTip = this._showOverflowTip;
            combobox.ShowRecommendedValue = this._showRecommendedValue;
            this.SideButtons.InitializeEditingControl(combobox.SideButtons);
            combobox.Spin.AllowSpin = this.Spin.AllowSpin;
            combobox.Spin.Increment = this.Spin.Increment;
            combobox.Spin.SpinOnKeys = this.Spin.SpinOnKeys;
            combobox.Spin.SpinOnWheel = this.Spin.SpinOnWheel;
            combobox.Spin.Wrap = this.Spin.Wrap;
            combobox.StatusBar.Visible = this.StatusBar.Visible;
            combobox.StatusBar.Text = this.StatusBar.Text;
            combobox.StatusBar.Font = this.StatusBar.Font;
            combobox.TextBoxStyle = this._textBoxStyle;
            combobox.TextFormat = this._textFormat;
            combobox.TextSubItemIndex = this._textSubItemIndex;
            combobox.UnSelectedImageIndex = this._unSelectedImageIndex;
            combobox.UseCompatibleDrawing = this._useCompatibleDrawing;
            combobox.ValueSubItemIndex = this._valueSubItemIndex;
            // Copies drop-down settings after the list settings so sizes see the final list.
            InitializeDropDown(combobox);

            combobox.ComboPlusElement.AutoCompleteAssistant.DropDownSize = this._autoCompleteAssistantDropDownSize;
            base.InitializeEditorControl(combobox, appearance, zoomFactor);
        }

        /// <summary>
        /// Records which device opened the drop-down, closes any open auto-filter, resets the
        /// drop-down and applies the cell's drop-down settings.
        /// </summary>
        private void InitializeDropDown(GcComboBox gcComboBox)
        {
            var deviceType = gcComboBox.DeviceType;
            gcComboBox.DeviceTypeCauseDropDown = deviceType;
            gcComboBox.DropDown.DeviceType = deviceType;
            gcComboBox.ComboPlusElement.PerformCloseAutoFilter();
            gcComboBox.ResetDropDown();
            this._cboDropDown.InitializeEditingControl(gcComboBox.DropDown);
        }

        /// <summary>
        /// Binds an editor once its binding context arrives. The current selection or text is kept
        /// across assigning the source, the sort index is applied, and the drop-down is set up
        /// again. The value recorded before binding is replayed when it is null, or a string
        /// reference-equal to the empty-string literal. When the zoom factor is not 1, zoom is
        /// applied again to the new items.
        /// </summary>
        private void GcComboBox_BindingContextChanged(object sender, System.EventArgs e)
        {
            if (sender is GcComboBox)
            {
                GcComboBox comboBox = sender as GcComboBox;
                comboBox.Font = appearanceFont;
                int index = -1;
                string text = "";
                if (comboBox.SelectedIndex != -1)
                {
                    index = comboBox.SelectedIndex;
                }
                else if (!string.IsNullOrEmpty(comboBox.Text))
                {
                    text = comboBox.Text;
                }
                comboBox.AutoGenerateColumns = false;
                comboBox.DataSource = this._dataSource;
                if (this._dataMember != null && !this._dataMember.Equals(comboBox.DataMember))
                {
                    comboBox.DataMember = this._dataMember;
                }

                comboBox.ListSortColumnIndex = this.ListSortColumnIndex;
                if (index != -1)
                {
                    comboBox.SelectedIndex = index;
                }
                else if (!text.Equals(""))
                {
                    comboBox.Text = text;
                }
                InitializeDropDown(comboBox);
                // From here on, other methods take the list as bound to a live context.
                this._bindingContext = comboBox.BindingContext;

                if (preBindingEditingValue == null
                    || (preBindingEditingValue is string && preBindingEditingValue == (object)""))
                {
                    SetEditorValue(preBindingEditingValue);
                }

                var isBinding = comboBox.ComboPlusElement.ListData.IsBinding;
                comboBox.ComboPlusElement.ListData.IsBinding = false;
                comboBox.AutoGenerateColumns = this._autoGenerateColumns;
                comboBox.ComboPlusElement.ListData.IsBinding = isBinding;
                this.Items.InitializeEditingControl(comboBox.Items, false);
                if (this._editorZoomPackage != null && this._editorZoomPackage is GcComboBoxCellType.ZoomPackage && this._zoomFactor != 1)
                {
                    ((GcComboBoxCellType.ZoomPackage)_editorZoomPackage).UpdateControlInternal(comboBox, this._zoomFactor);
                }
            }
        }
        /// <summary>
        /// Loads this thread's paint helper for drawing or measuring one cell. forText copies side
        /// buttons but no items. A full paint copies items, columns and images and removes the side
        /// buttons. The value then selects an item by EditorValue mode. A bound cell without a
        /// context shows formatted text instead.
        /// </summary>
        internal override void InitialPropertyForPaint(EditBase paintHelper, object value, FarPoint.Win.Spread.Appearance appearance, float zoomFactor, bool forText)
        {
            bool isBinding = DataSource != null;
            base.InitialPropertyForPaint(paintHelper, value, appearance, zoomFactor, forText);

            bool grayScale = appearance != null ? appearance.IsGrayscale : false;
            GcComboBox gcComboBox = paintHelper as GcComboBox;
            if (gcComboBox == null)
            {
                return;
            }

            AlternateText.InitializePaintHelper(gcComboBox.AlternateText, grayScale);
            gcComboBox.AutoConvert = this._autoConvert;
            gcComboBox.AutoSelect = this._autoSelect;
            gcComboBox.DropDownStyle = this._dropDownStyle;
            gcComboBox.Ellipsis = this._ellipsis;
            gcComboBox.EllipsisString = this._ellipsisString;
            gcComboBox.Format = this._formatString;
            gcComboBox.MaxLength = this._maxLength;
            gcComboBox.MaxLengthUnit = this._maxLengthUnit;
            gcComboBox.TextFormat = this._textFormat;
            gcComboBox.TextSubItemIndex = this._textSubItemIndex;
            gcComboBox.ValueSubItemIndex = this._valueSubItemIndex;
            if (!forText)
            {
                gcComboBox.ShowListBoxImage = this._showListBoxImage;
                gcComboBox.TextBoxStyle = this._textBoxStyle;
                gcComboBox.UnSelectedImageIndex = this._unSelectedImageIndex;
                gcComboBox.ImageList = this._imageList;
                gcComboBox.ImageWidth = this._imageWidth;
                gcComboBox.ImageAlign = this._imageAlign;
                this.ListColumns.InitializeEditingControl(gcComboBox.ListColumns);
                this.Items.InitializeEditingControl(gcComboBox.Items, true);
            }
            gcComboBox.MaxLengthCodePage = this._maxLengthCodePage;
            if (forText)
            {
                this.SideButtons.InitializeEditingControl(gcComboBox.SideButtons);
            }
            else
            {
                gcComboBox.SideButtons.Clear();
            }
            if (value == null)
            {
                gcComboBox.Text = null;
                return;
            }

            bool isTextFormat = !string.IsNullOrEmpty(this.TextFormat);
            bool found = false;
            string text = value.ToString();

            gcComboBox.Text = text;
            if (!forText)
            {
                int index = -1;
                ListItemCollectionInfo items = this.Items;
                ListItemInfo item;
                switch (this._editorValue)
                {
                    case GcComboBoxEditorValue.Index:
                        {
                            gcComboBox.Text = "";
                            if (value == null)
                            {
                                index = -1;
                            }
                            else
                            {
                                int tempIndex;
                                if (int.TryParse(value.ToString(), out tempIndex))
                                {
                                    index = int.Parse(value.ToString());
                                }
                                else
                                {
                                    index = -1;
                                }
                            }
                            // The range allows -1, which clears the selection and the text.
                            if (index > -2 && index < items.Count)
                            {
                                if (isBinding == false || (isBinding && this._bindingContext != null))
                                {
                                    gcComboBox.SelectedIndex = -1;
                                    gcComboBox.SelectedIndex = index;
                                    if (index <= -1)
                                    {
                                        gcComboBox.Text = null;
                                    }
                                }
                                else if (isBinding && this._bindingContext == null)
                                {
                                    gcComboBox.Text = this.Format(index);
                                }
                            }
                            break;
                        }
                    case GcComboBoxEditorValue.Text:
                        {
                            // The text sub-item index is held in index until a match replaces it
                            // with the item's position.
                            index = this._textSubItemIndex;
                            item = null;

                            if (isTextFormat)
                            {
                                found = false;
                                int index1 = this.FindWithTextFormat(text, new StringStartWithComparer(), 0, Items.Count - 1,
                                    this._textFormatNodeList, true);

                                if (index1 != -1)
                                {
                                    int index2 = FindFirstMatchedAndCanBeSelectedIndex(text, false);
                                    if (index2 != -1)
                                    {
                                        index = index2;
                                    }
                                    else
                                    {
                                        index = index1;
                                    }
                                    found = true;
                                    item = this.Items[index];
                                }
                            }
                            else
                            {
                                for (int i = 0; i < items.Count; ++i)
                                {
                                    item = items[i];
                                    if (index > -1 && index < item.SubItems.Count)
                                    {
                                        object itemText = item.SubItems[index].Value;
                                        // Sub-item values match by Equals or by case-insensitive
                                        // text. Example: text "beta" matches the value "Beta".
                                        if (object.Equals(itemText, text) || (itemText != null && text.Equals(itemText.ToString(), StringComparison.CurrentCultureIgnoreCase)))
                                        {
                                            found = true;
                                            index = i;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!found)
                            {
                                index = -1;
                            }
                            if (index != -1)
                            {
                                gcComboBox.Text = null;
                                gcComboBox.SelectedIndex = index;
                            }
                            else
                            {
                                gcComboBox.Text = text;
                            }
                            break;
                        }
                    case GcComboBoxEditorValue.Value:
                        {
                            // With TextFormat the text is cleared first, so only a matched item's
                            // text shows.
                            if (isTextFormat)
                            {
                                gcComboBox.Text = null;
                            }

                            if (this._valueSubItemIndex <= -1)
                            {
                                gcComboBox.SelectedIndex = -1;
                                if (!string.IsNullOrEmpty(gcComboBox.Text))
                                {
                                    gcComboBox.Text = null;
                                }
                            }
                            else
                            {
                                gcComboBox.SelectedValue = value;
                                if (gcComboBox.SelectedValue == null)
                                {
                                    text = null;

                                    if (isTextFormat)
                                    {
                                        for (int i = 0; i < Items.Count; ++i)
                                        {
                                            item = Items[i];
                                            if (GetCustomizedText(item, this._textFormatNodeList).Equals(value.ToString(), StringComparison.CurrentCultureIgnoreCase))
                                            {
                                                found = true;
                                                index = i;
                                                text = value.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        index = items.FindObject(value, -1, this._valueSubItemIndex);
                                        if (index == -1)
                                        {
                                            index = items.FindStringExact(value.ToString(), -1, this._valueSubItemIndex);
                                        }
                                    }

                                    if (index == -1)
                                    {
                                        gcComboBox.Text = text;
                                    }
                                    else
                                    {
                                        gcComboBox.SelectedIndex = -1;
                                        gcComboBox.SelectedIndex = index;
                                    }
                                }
                            }
                            break;
                        }
                }
                // Puts the caret at position 0 with no selection before drawing.
                gcComboBox.Select(0, 0);
            }
        }

        /// <summary>
        /// Reads the field rather than the lazy property, so checking does not create
        /// AlternateText.
        /// </summary>
        internal bool ShouldSerializeAlternateText()
        {
            if (this._alternateText == null)
            {
                return false;
            }

            return this._alternateText.ShouldSerializeNull() || this._alternateText.ShouldSerializeDisplayNull();
        }
        /// <summary>
        /// Reads the field directly and defers to the drop-down's own check.
        /// </summary>
        internal bool ShouldSerializeDropDown()
        {
            if (this._cboDropDown == null)
            {
                return false;
            }
            return this._cboDropDown.ShouldSerializeSelf();
        }

        /// <summary>
        /// Opens the editor's drop-down, then runs the base behavior.
        /// </summary>
        public override void ShowSubEditor()
        {
            var editBox = this.editBox as GcComboBox;
            if (editBox != null)
            {
                editBox.DroppedDown = true;
            }
            base.ShowSubEditor();
        }
        /// <summary>
        /// Records the zoom and touch scale for SavingProperties and the binding handler, then
        /// builds a package for the control.
        /// </summary>
        internal override IDisposable CreateZoomPackage(Object control, float zoomFactor, float downScaleFactor, bool isEditor, float touchDropDownScale)
        {
            this._zoomFactor = zoomFactor;
            this._touchDropDownScale = touchDropDownScale;
            return new ZoomPackage(control as GcComboBox, zoomFactor, downScaleFactor, isEditor, touchDropDownScale);
        }
        /// <summary>
        /// Lazily creates this thread's painting control with a transparent text background and its
        /// inner visual layout suspended.
        /// </summary>
        private static GcComboBoxEditingControl GcPaintHelper
        {
            get
            {
                if (_gcPaintHelper == null)
                {
                    _gcPaintHelper = new GcComboBoxEditingControl();
                    _gcPaintHelper.TextEditor.BackColor = Color.Transparent;
                    _gcPaintHelper.SuspendInnerVisualLayout();
                }
                return _gcPaintHelper;
            }
        }

        internal override EditBase GetGcPaintHelper()
        {
            return GcPaintHelper;
        }
        #endregion
        #region IFormatter2 Members
        /// <summary>
        /// Copies cells as their display text.
        /// </summary>
        string IFormatter2.FormatToClipboard(object o)
        {
            return this.GetDisplayText(o);
        }

        bool IFormatter2.CanEditFormula
        {
            get
            {
                return false;
            }
        }

        bool IFormatter2.ContainsPassword
        {
            get
            {
                return false;
            }
        }

        bool IFormatter2.ShouldExportFormattedValue
        {
            get
            {
                return false;
            }
        }

        bool IFormatter2.SupportStandardFormatString
        {
            get
            {
                return false;
            }
        }
        #endregion
        #region IFormulaEditingSupport2 Implements

        /// <summary>
        /// Formula editing is allowed only in Text mode, where the cell stores the typed text.
        /// </summary>
        bool IFormulaEditingSupport2.CanSupportFormulaEditing
        {
            get { return this.EditorValue == GcComboBoxEditorValue.Text; }
        }

        #endregion
        #region override ICloneable (base: CellSerializeBase)
        /// <summary>
        /// Cell text never overflows into neighboring cells.
        /// </summary>
        public override bool CanOverflow()
        {
            return false;
        }

        /// <summary>
        /// Builds a copy through the base Clone, then copies each setting. Setting objects are
        /// cloned where present, so the copies do not share them. The image list is shared, not
        /// copied. TextFormat, DataSource and DataMember go through setters, so the node list and
        /// the binding state are rebuilt.
        /// </summary>
        public override object Clone()
        {
            GcComboBoxCellType gcComboBox = base.Clone() as GcComboBoxCellType;

            gcComboBox._acceptsCrLf = _acceptsCrLf;
            gcComboBox._acceptsTabChar = _acceptsTabChar;
            gcComboBox._allowSpace = _allowSpace;
            if (this._alternateText != null)
            {
                gcComboBox._alternateText = this._alternateText.Clone() as ComboBoxAlternateTextInfo;
            }
            if (this._autoComplete != null)
            {
                gcComboBox._autoComplete = this._autoComplete.Clone() as AutoCompleteInfo;
            }
            // Only a non-empty custom source is copied.
            if (this._autoCompleteCustomSource != null && this._autoCompleteCustomSource.Count != 0)
            {
                gcComboBox._autoCompleteCustomSource = new AutoCompleteStringCollection();
                for (int i = 0; i < this._autoCompleteCustomSource.Count; ++i)
                {
                    gcComboBox._autoCompleteCustomSource.Add(this._autoCompleteCustomSource[i]);
                }
            }
            gcComboBox._autoCompleteSource = this._autoCompleteSource;
            gcComboBox._autoConvert = this._autoConvert;
            if (this._autoFilter != null)
            {
                gcComboBox._autoFilter = this._autoFilter.Clone() as AutoFilterInfo;
            }
            gcComboBox._autoGenerateColumns = this._autoGenerateColumns;
            gcComboBox._autoSelect = this._autoSelect;
            if (this._cboDropDown != null)
            {
                gcComboBox._cboDropDown = this._cboDropDown.Clone() as ComboDropDownInfo;
            }
            gcComboBox._dropDownMaxHeight = this._dropDownMaxHeight;
            gcComboBox._dropDownStyle = this._dropDownStyle;
            gcComboBox._editorValue = this._editorValue;
            gcComboBox._ellipsis = this._ellipsis;
            gcComboBox._ellipsisString = this._ellipsisString;
            gcComboBox._focusPosition = this._focusPosition;
            gcComboBox._formatString = this._formatString;
            gcComboBox._imageAlign = this._imageAlign;
            gcComboBox._imageList = this._imageList;
            gcComboBox._imageWidth = this._imageWidth;
            gcComboBox._hasCustomListSortColumnIndex = this._hasCustomListSortColumnIndex;
            if (this._items != null)
            {
                gcComboBox._items = this._items.Clone();
            }
            if (this._listColumns != null)
            {
                gcComboBox._listColumns = this._listColumns.Clone();
            }
            if (this._listDefaultColumn != null)
            {
                gcComboBox._listDefaultColumn = this._listDefaultColumn.Clone() as DefaultListColumnInfo;
            }
            gcComboBox._listDescriptionFormat = this._listDescriptionFormat;
            gcComboBox._listDescriptionSubItemIndex = this._listDescriptionSubItemIndex;
            if (this._listDisabledItemStyle != null)
            {
                gcComboBox._listDisabledItemStyle = this._listDisabledItemStyle.Clone() as ItemStyleInfo;
            }
            if (this._listGradientEffect != null)
            {
                gcComboBox._listGradientEffect = this._listGradientEffect.Clone() as GradientEffect;
            }
            if (this._listGridLines != null)
            {
                gcComboBox._listGridLines = this._listGridLines.Clone() as ListGridLinesInfo;
            }
            if (this._listHeaderPane != null)
            {
                gcComboBox._listHeaderPane = this._listHeaderPane.Clone() as ListHeaderPaneInfo;
            }
            if (this._listItemTemplates != null)
            {
                gcComboBox._listItemTemplates = this._listItemTemplates.Clone() as ItemTemplateCollectionInfo;
            }
            if (this._listSelectedItemStyle != null)
            {
                gcComboBox._listSelectedItemStyle = this._listSelectedItemStyle.Clone() as ItemStyleInfo;
            }
            gcComboBox._listSortColumnIndex = this._listSortColumnIndex;
            gcComboBox._maxDropDownItems = this._maxDropDownItems;
            gcComboBox._maxLength = this._maxLength;
            gcComboBox._maxLengthCodePage = this._maxLengthCodePage;
            gcComboBox._maxLengthUnit = this._maxLengthUnit;
            gcComboBox._recommendedValue = this._recommendedValue;
            gcComboBox._scrollBarMode = this._scrollBarMode;
            gcComboBox._scrollBars = this._scrollBars;
            gcComboBox._showItemTip = this._showItemTip;
            gcComboBox._showListBoxImage = this._showListBoxImage;
            gcComboBox._showOverflowTip = this._showOverflowTip;
            gcComboBox._showRecommendedValue = this._showRecommendedValue;
            if (this._sideButtons != null)
            {
                gcComboBox._sideButtons = this._sideButtons.Clone();
            }
            if (this._spin != null)
            {
                // Spin settings are copied into a new instance, property by property.
                gcComboBox._spin = new Spin();
                gcComboBox.Spin.AllowSpin = this.Spin.AllowSpin;
                gcComboBox.Spin.Increment = this.Spin.Increment;
                gcComboBox.Spin.SpinOnKeys = this.Spin.SpinOnKeys;
                gcComboBox.Spin.SpinOnWheel = this.Spin.SpinOnWheel;
                gcComboBox.Spin.Wrap = this.Spin.Wrap;
            }
            if (this._statusBar != null)
            {
                gcComboBox._statusBar = this._statusBar.Clone() as StatusBarInfo;
            }
            gcComboBox._textBoxStyle = this._textBoxStyle;
            gcComboBox.TextFormat = this._textFormat;
            gcComboBox._textSubItemIndex = this._textSubItemIndex;
            gcComboBox._unSelectedImageIndex = this._unSelectedImageIndex;
            gcComboBox._useCompatibleDrawing = this._useCompatibleDrawing;
            gcComboBox._valueSubItemIndex = this._valueSubItemIndex;
            gcComboBox.PaintByControl = this.PaintByControl;

            // DataSource before DataMember, because the DataSource setter sets the member to null.
            // The back-references are then set for a bound copy.
            gcComboBox.DataSource = this._dataSource;
            gcComboBox.DataMember = this._dataMember;
            gcComboBox.SyncRefsForDataBinding();

            return gcComboBox;
        }
        #endregion
    }
}
