/*
 * Provides the date field for the era, which offers Japanese-calendar eras as a fixed list of
 * choices with keyboard shortcuts and a drop-down. GetKeyEnumItems builds the choices from
 * CalendarHelper.JapaneseCalendar.ErasInfo, formatted according to the EraPattern, and stores them
 * in a KeyEnumSegment. The Pattern setter rebuilds that list, and so does attaching to an owner.
 * While attached, the field listens to the owner's TextChanged and raises SelectedIndexChanged
 * when it is the field the owner's FieldDropDownAssistant currently tracks. The drop-down members
 * read item texts from the segment, route selection changes through SegmentsActionExecutor, and
 * delegate showing and hiding to that assistant.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using GrapeCity.Win.Spread.InputMan;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Text;
using GrapeCity.Win.Value.Date;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Each era is an item whose key is the era number, so the selected index and the stored era
    /// value both come from the same KeyEnumSegment.
    /// </summary>
    class DateEraField : DateInputField, IInternalDropDown, IDropDown
    {
        /// <summary>
        /// Defaults to showing full era names.
        /// </summary>
        public DateEraField()
            : this(EraPattern.EraName)
        {
        }

        public DateEraField(EraPattern pattern)
            : base()
        {
            this._pattern = pattern;
            // The item list is built here even before an owner exists, and OnOwnerAttach builds it
            // again.
            this._segment = new KeyEnumSegment(this.GetKeyEnumItems(pattern));
        }

        /// <summary>
        /// Its Items array is replaced whenever Pattern changes or the field attaches to an owner.
        /// </summary>
        private KeyEnumSegment _segment;
        private EraPattern _pattern;

        #region override

        internal override ISegment Segment
        {
            get { return this._segment; }
        }

        /// <summary>
        /// Null until OnOwnerAttach has created the entity, and also null if the entity is not an
        /// EraEntity.
        /// </summary>
        internal EraEntity EraEntity
        {
            get { return this.DateTimeEntity as EraEntity; }
        }

        public EraPattern Pattern
        {
            get 
            {
                return this._pattern;
            }
            set 
            {
                // Setting the same pattern returns without rebuilding items or redrawing.
                if (this._pattern != value)
                {
                    if (this.SegmentsActionExecutor != null)
                    {
                        // The pattern and items are swapped inside the action, and the default
                        // selection is then reset so it is computed against the new item list.
                        this.SegmentsActionExecutor.ExecuteAction((segments, context) =>
                        {
                            this._pattern = value;
                            this._segment.Items = this.GetKeyEnumItems(value);
                            ((Segments)segments).ResetDefaultSelection();
                        }, false, true, false);
                    }
                    else
                    {
                        // Without an executor, only the stored pattern and items change and no
                        // selection reset happens.
                        this._pattern = value;
                        this._segment.Items = this.GetKeyEnumItems(value);
                    }
                    // ShowRecommendedValue is true only when an owner exists, so Owner is non-null
                    // here. The displayed text depends on the item texts, so the owner is
                    // remeasured, laid out again and repainted.
                    if (this.ShowRecommendedValue)
                    {
                        this.Owner.NotifyPreferredSizeChanged();
                        this.Owner.PerformLayout();
                        this.Owner.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Returns one item per era that overlaps the calendar's supported range, in ErasInfo
        /// order. Each item carries the text for the pattern, the era number as its key, and its
        /// shortcut strings.
        /// </summary>
        private KeyEnumSegment.KeyEnumItem[] GetKeyEnumItems(EraPattern pattern)
        {
            List<KeyEnumSegment.KeyEnumItem> items = new List<KeyEnumSegment.KeyEnumItem>();
            foreach (EraInfo info in CalendarHelper.JapaneseCalendar.ErasInfo)
            {
                // Keeps an era when it starts no later than MaxSupportedDateTime and ends no
                // earlier than MinSupportedDateTime, meaning it overlaps the supported range at
                // least partly.
                if (info.StartTime <= CalendarHelper.JapaneseCalendar.MaxSupportedDateTime &&
                    info.EndTime >= CalendarHelper.JapaneseCalendar.MinSupportedDateTime)
                {
                    string s = null;
                    // A pattern other than these three leaves the item text null.
                    switch (pattern)
                    {
                        case EraPattern.EraName: s = info.EraName; break;
                        case EraPattern.AbbreviatedEraName: s = info.AbbreviatedEraName; break;
                        case EraPattern.Symbol: s = info.SymbolEraName.ToString(); break;
                    }

                    List<string> shortcutList = new List<string>();
                    // Duplicate shortcuts are dropped and first-seen order is kept. For example,
                    // ["a", "b", "a"] becomes ["a", "b"].
                    var shortcuts = CalendarHelper.GetEraShortcuts(info);
                    if (shortcuts != null)
                    {
                        foreach (var shortcut in shortcuts)
                        {
                            if (!shortcutList.Contains(shortcut))
                            {
                                shortcutList.Add(shortcut);
                            }
                        }
                    }
                    else
                    {
                        // When CalendarHelper has no shortcuts for the era, its era number,
                        // formatted with the current culture, becomes the first shortcut.
                        shortcutList.Add(info.Era.ToString(CultureInfo.CurrentCulture));
                        // add the era symbol as a shortcut
                        if (!shortcutList.Contains(info.SymbolEraName))
                        {
                            shortcutList.Add(info.SymbolEraName);
                        }
                    }
                    items.Add(new KeyEnumSegment.KeyEnumItem(s, info.Era, shortcutList.ToArray()));
                }
            }
            return items.ToArray();
        }

        /// <summary>
        /// Returns null without an owner; the base OnOwnerAttach calls this only after checking
        /// that Owner is set.
        /// </summary>
        internal override DateTimeEntity CreateDateTimeEntity()
        {
            if (this.Owner == null)
            {
                return null;
            }
            return new EraEntity(this.Owner.DateTimeEntitySet);
        }

        /// <summary>
        /// The base runs first so that the entity exists before the items are refreshed and the
        /// handler is hooked.
        /// </summary>
        protected override void OnOwnerAttach()
        {
            base.OnOwnerAttach();

            if (this.Owner != null)
            {
                this._segment.Items = this.GetKeyEnumItems(this.Pattern);
                // This is paired with the unsubscription in OnOwnerDetach. A new delegate for the
                // same method and instance compares equal, so the removal matches.
                this.Owner.TextChanged += new EventHandler(Owner_TextChanged);
            }
        }

        /// <summary>
        /// Unsubscribes before the base detach, while Owner is still set.
        /// </summary>
        protected override void OnOwnerDetach()
        {
            if (this.Owner != null)
            {
                this.Owner.TextChanged -= new EventHandler(Owner_TextChanged);
            }

            base.OnOwnerDetach();
        }

        private void Owner_TextChanged(object sender, EventArgs e)
        {
            // Raises the event only for the field whose drop-down the assistant currently tracks,
            // so other fields on the same owner stay silent.
            if (this.Owner != null && this.Owner.FieldDropDownAssistant.CurrentDropDownField == this)
            {
                this.OnSelectedIndexChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region IInternalDropDown

        /// <summary>
        /// Item texts in segment order, so position i here corresponds to SelectedIndex i.
        /// </summary>
        string[] IInternalDropDown.DropDownItems
        {
            get
            {
                List<string> items = new List<string>();
                foreach (KeyEnumSegment.KeyEnumItem enumItem in _segment.Items)
                {
                    items.Add(enumItem.Text);
                }
                return items.ToArray();
            }
        }

        int IInternalDropDown.SelectedIndex
        {
            get
            {
                return this._segment.SelectedIndex;
            }
            set
            {
                // An index of -1 and a missing executor are both ignored. Otherwise the segment
                // selection changes and, for DateSegments, the validation result is ORed into the
                // operation result.
                if (value != -1 && this.SegmentsActionExecutor != null)
                {
                    this.SegmentsActionExecutor.ExecuteAction((segments, operationContext) =>
                    {
                        this._segment.SelectedIndex = value;
                        var dateSegments = segments as DateSegments;
                        if (dateSegments != null)
                        {
                            operationContext.OperationResult |= dateSegments.ValidateAndUpdate();
                        }
                    }, true, true, false);
                }
            }
        }

        Font IInternalDropDown.Font { get { return this.Font; } }

        #region public

        /// <summary>
        /// Handlers are kept in the component's Events list under a shared static key, and
        /// OnSelectedIndexChanged invokes them.
        /// </summary>
        event EventHandler IInternalDropDown.SelectedIndexChanged
        {
            add { this.Events.AddHandler(SelectedIndexChangeddKey, value); }
            remove { this.Events.RemoveHandler(SelectedIndexChangeddKey, value); }
        }

        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            EventHandler handler = this.Events[SelectedIndexChangeddKey] as EventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        #endregion

        #region IDropDown

        public bool AutoDropDown
        {
            get
            {
                return this._autoDropDown;
            }
            set
            {
                this._autoDropDown = value;
            }
        }

        public bool DroppedDown
        {
            get
            {
                // Reports true only when the assistant tracks this field and its drop-down is
                // open.
                if (this.Owner != null && this.Owner.FieldDropDownAssistant.CurrentDropDownField == this)
                {
                    return this.Owner.FieldDropDownAssistant.DroppedDown;
                }

                return false;
            }
            // Ignored without an owner. When this field is tracked, the drop-down is shown or
            // hidden only if its state differs. When another field is tracked, true shows this
            // field's drop-down and false does nothing.
            set
            {
                if (this.Owner == null)
                {
                    return;
                }

                FieldDropDownAssistant assistant = this.Owner.FieldDropDownAssistant;
                if (assistant.CurrentDropDownField == this)
                {
                    if (value)
                    {
                        if (!assistant.DroppedDown)
                        {
                            assistant.Show(this);
                        }
                    }
                    else
                    {
                        if (assistant.DroppedDown)
                        {
                            assistant.Hide();
                        }
                    }
                }
                else
                {
                    if (value)
                    {
                        assistant.Show(this);
                    }
                }
            }
        }

        public bool DropDownEnabled
        {
            get
            {
                return this._dropDownEanbled;
            }
            set
            {
                this._dropDownEanbled = value;
            }
        }
        #endregion

        #region private fields

        /// <summary>
        /// This single object is shared by all instances and identifies the SelectedIndexChanged
        /// handlers in Events.
        /// </summary>
        private static readonly object SelectedIndexChangeddKey = new object();

        private bool _autoDropDown;
        private bool _dropDownEanbled;

        #endregion
    }
}
