/*
 * Keeps the styles for seven calculator button groups in one fixed array and pushes each one to a
 * CalculatorView when an owner is present. Each public setter stores a CalculatorButtonStyle in
 * its slot and moves a PropertyChanged subscription from the old style object to the new one. On
 * each assignment or change notification, the slot's colors and text effect go to the owner
 * through SetElementInfo, followed by a repaint of the owner's whole client area. Without an owner
 * the values are only stored. Reset and the per-group ShouldSerialize/Reset pairs compare against
 * or restore fixed defaults, and the converter lets the object expand into its public properties.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The converter ties this type to CalculatorStyleConverter, which reports its properties as
    /// expandable sub-properties.
    /// </summary>
    [TypeConverter(typeof(CalculatorStyleConverter))]
    internal class CalculatorStyle
    {
        /// <summary>
        /// Stays null for instances built by the parameterless constructor or Default; every push
        /// to a view is skipped while it is null.
        /// </summary>
        private GrapeCity.Win.Views.CalculatorView _owner;

        /// <summary>
        /// Builds an owner-less style. The setters still run and attach change handlers, but the
        /// owner block in each setter is skipped, so nothing is drawn.
        /// </summary>
        internal CalculatorStyle()
        {
            NumericButtons = CalculatorButtonStyle.Normal;
            MemoryButtons = CalculatorButtonStyle.Memory;
            MathButtons = CalculatorButtonStyle.Math;
            ResetButtons = CalculatorButtonStyle.Normal;
            EditButtons = CalculatorButtonStyle.Normal;
            Output = CalculatorButtonStyle.Output;
            MemoryStatus = CalculatorButtonStyle.Normal;
        }

        /// <summary>
        /// The owner is assigned before the seven setters run. As a result, each initial assignment
        /// already calls SetElementInfo and Refresh, giving seven repaints during construction.
        /// Swapping the order would leave the view without the initial group styles.
        /// </summary>
        internal CalculatorStyle(GrapeCity.Win.Views.CalculatorView owner)
        {
            _owner = owner;
            NumericButtons = CalculatorButtonStyle.Normal;
            MemoryButtons = CalculatorButtonStyle.Memory;
            MathButtons = CalculatorButtonStyle.Math;
            ResetButtons = CalculatorButtonStyle.Normal;
            EditButtons = CalculatorButtonStyle.Normal;
            Output = CalculatorButtonStyle.Output;
            MemoryStatus = CalculatorButtonStyle.Normal;
        }

        /// <summary>
        /// A fresh owner-less instance is built on every read, so changes made to the returned
        /// object never reach a shared default or any view.
        /// </summary>
        internal static CalculatorStyle Default { get { return new CalculatorStyle(); } }

        /// <summary>
        /// Slot layout used by the properties and handlers: 0 numeric, 1 memory, 2 math, 3 reset, 4
        /// edit, 5 output, 6 memory status. The array is filled by the constructor, so slots start
        /// non-null.
        /// </summary>
        private CalculatorButtonStyle[] _buttonGroups = new CalculatorButtonStyle[7];

        /// <summary>
        /// Returns the live array rather than a copy. Writing a slot directly bypasses the
        /// subscription swap and the owner update that the property setters perform.
        /// </summary>
        internal CalculatorButtonStyle[] ButtonGroups
        {
            get
            {
                return _buttonGroups;
            }
        }

        /// <summary>
        /// Slot 6, drawn by the owner as KeyGroups.Indicator; its default is
        /// CalculatorButtonStyle.Normal. The setter pattern here is repeated by every other group
        /// property.
        /// </summary>
        public CalculatorButtonStyle MemoryStatus
        {
            get
            {
                return _buttonGroups[6];
            }
            set
            {
                // Assigning null to an already-null slot is a no-op, so no handler churn or
                // repaint happens.
                if (_buttonGroups[6] == null && value == null)
                    return;
                // Re-assigning the same object also returns early. This keeps the single
                // subscription intact and avoids a redundant repaint.
                if (_buttonGroups[6] != null && value != null && ReferenceEquals(_buttonGroups[6], value))
                    return;

                // The handler is detached from the outgoing object first, so later edits to that
                // object no longer repaint this owner.
                if (_buttonGroups[6] != null)
                {
                    _buttonGroups[6].PropertyChanged -= new PropertyChangedEventHandler(IndicatorButtonStylePropertyChanged);
                }

                _buttonGroups[6] = value;

                // Subscribing to the new object is what makes in-place edits, such as changing its
                // BackColor, reach the view later through IndicatorButtonStylePropertyChanged.
                if (_buttonGroups[6] != null)
                {
                    _buttonGroups[6].PropertyChanged += new PropertyChangedEventHandler(IndicatorButtonStylePropertyChanged);
                }

                if (_owner != null)
                {
                    // A null slot is drawn with CalculatorButtonStyle.Normal, so the owner always
                    // receives concrete colors and a text effect.
                    var style = _buttonGroups[6] == null ? CalculatorButtonStyle.Normal : _buttonGroups[6];
                    _owner.SetElementInfo(KeyGroups.Indicator, style.ForeColor, style.BackColor, style.TextEffect);
                    // Passing the whole ClientRectangle with false repaints the entire control,
                    // even though only one group changed.
                    _owner.Refresh(_owner.ClientRectangle, false);
                }
            }
        }

        /// <summary>
        /// Slot 4, sent to the owner as KeyGroups.EditKeys; its default is Normal. Otherwise it
        /// behaves like MemoryStatus.
        /// </summary>
        public CalculatorButtonStyle EditButtons
        {
            get
            {
                return _buttonGroups[4];
            }
            set
            {
                if (_buttonGroups[4] == null && value == null)
                    return;
                if (_buttonGroups[4] != null && value != null && ReferenceEquals(_buttonGroups[4], value))
                    return;

                if (_buttonGroups[4] != null)
                {
                    _buttonGroups[4].PropertyChanged -= new PropertyChangedEventHandler(EditButtonStylePropertyChanged);
                }

                _buttonGroups[4] = value;

                if (_buttonGroups[4] != null)
                {
                    _buttonGroups[4].PropertyChanged += new PropertyChangedEventHandler(EditButtonStylePropertyChanged);
                }

                if (_owner != null)
                {
                    var style = _buttonGroups[4] == null ? CalculatorButtonStyle.Normal : _buttonGroups[4];
                    _owner.SetElementInfo(KeyGroups.EditKeys, style.ForeColor, style.BackColor, style.TextEffect);
                    _owner.Refresh(_owner.ClientRectangle, false);
                }
            }
        }

        /// <summary>
        /// Slot 2, sent as KeyGroups.MathKeys; unlike most groups, its default is
        /// CalculatorButtonStyle.Math.
        /// </summary>
        public CalculatorButtonStyle MathButtons
        {
            get
            {
                return _buttonGroups[2];
            }
            set
            {
                if (_buttonGroups[2] == null && value == null)
                    return;
                if (_buttonGroups[2] != null && value != null && ReferenceEquals(_buttonGroups[2], value))
                    return;

                if (_buttonGroups[2] != null)
                {
                    _buttonGroups[2].PropertyChanged -= new PropertyChangedEventHandler(MathButtonStylePropertyChanged);
                }

                _buttonGroups[2] = value;

                if (_buttonGroups[2] != null)
                {
                    _buttonGroups[2].PropertyChanged += new PropertyChangedEventHandler(MathButtonStylePropertyChanged);
                }

                if (_owner != null)
                {
                    var style = _buttonGroups[2] == null ? CalculatorButtonStyle.Normal : _buttonGroups[2];
                    _owner.SetElementInfo(KeyGroups.MathKeys, style.ForeColor, style.BackColor, style.TextEffect);
                    _owner.Refresh(_owner.ClientRectangle, false);
                }
            }
        }

        /// <summary>
        /// Slot 1, sent as KeyGroups.MemoryKeys with the Memory default. Note that MemoryStatus,
        /// slot 6, is a separate group.
        /// </summary>
        public CalculatorButtonStyle MemoryButtons
        {
            get
            {
                return _buttonGroups[1];
            }
            set
            {
                if (_buttonGroups[1] == null && value == null)
                    return;
                if (_buttonGroups[1] != null && value != null && ReferenceEquals(_buttonGroups[1], value))
                    return;

                if (_buttonGroups[1] != null)
                {
                    _buttonGroups[1].PropertyChanged -= new PropertyChangedEventHandler(MemoryButtonStylePropertyChanged);
                }

                _buttonGroups[1] = value;

                if (_buttonGroups[1] != null)
                {
                    _buttonGroups[1].PropertyChanged += new PropertyChangedEventHandler(MemoryButtonStylePropertyChanged);
                }

                if (_owner != null)
                {
                    var style = _buttonGroups[1] == null ? CalculatorButtonStyle.Normal : _buttonGroups[1];
                    _owner.SetElementInfo(KeyGroups.MemoryKeys, style.ForeColor, style.BackColor, style.TextEffect);
                    _owner.Refresh(_owner.ClientRectangle, false);
                }
            }
        }

        /// <summary>
        /// Slot 0, sent as KeyGroups.NumKeys; its default is Normal, and its handler is named
        /// NumberButtonStylePropertyChanged.
        /// </summary>
        public CalculatorButtonStyle NumericButtons
        {
            get
            {
                return _buttonGroups[0];
            }
            set
            {
                if (_buttonGroups[0] == null && value == null)
                    return;
                if (_buttonGroups[0] != null && value != null && ReferenceEquals(_buttonGroups[0], value))
                    return;

                if (_buttonGroups[0] != null)
                {
                    _buttonGroups[0].PropertyChanged -= new PropertyChangedEventHandler(NumberButtonStylePropertyChanged);
                }

                _buttonGroups[0] = value;

                if (_buttonGroups[0] != null)
                {
                    _buttonGroups[0].PropertyChanged += new PropertyChangedEventHandler(NumberButtonStylePropertyChanged);
                }

                if (_owner != null)
                {
                    var style = _buttonGroups[0] == null ? CalculatorButtonStyle.Normal : _buttonGroups[0];
                    _owner.SetElementInfo(KeyGroups.NumKeys, style.ForeColor, style.BackColor, style.TextEffect);
                    _owner.Refresh(_owner.ClientRectangle, false);
                }
            }
        }

        /// <summary>
        /// Slot 5, sent as KeyGroups.Output, with the CalculatorButtonStyle.Output default.
        /// </summary>
        public CalculatorButtonStyle Output
        {
            get
            {
                return _buttonGroups[5];
            }
            set
            {
                if (_buttonGroups[5] == null && value == null)
                    return;
                if (_buttonGroups[5] != null && value != null && ReferenceEquals(_buttonGroups[5], value))
                    return;

                if (_buttonGroups[5] != null)
                {
                    _buttonGroups[5].PropertyChanged -= new PropertyChangedEventHandler(OutputButtonStylePropertyChanged);
                }

                _buttonGroups[5] = value;

                if (_buttonGroups[5] != null)
                {
                    _buttonGroups[5].PropertyChanged += new PropertyChangedEventHandler(OutputButtonStylePropertyChanged);
                }

                if (_owner != null)
                {
                    var style = _buttonGroups[5] == null ? CalculatorButtonStyle.Normal : _buttonGroups[5];
                    _owner.SetElementInfo(KeyGroups.Output, style.ForeColor, style.BackColor, style.TextEffect);
                    _owner.Refresh(_owner.ClientRectangle, false);
                }
            }
        }

        /// <summary>
        /// Slot 3, sent as KeyGroups.ResetKeys with the Normal default. It is unrelated to the
        /// Reset method, which restores every group.
        /// </summary>
        public CalculatorButtonStyle ResetButtons
        {
            get
            {
                return _buttonGroups[3];
            }
            set
            {
                if (_buttonGroups[3] == null && value == null)
                    return;
                if (_buttonGroups[3] != null && value != null && ReferenceEquals(_buttonGroups[3], value))
                    return;

                if (_buttonGroups[3] != null)
                {
                    _buttonGroups[3].PropertyChanged -= new PropertyChangedEventHandler(ResetButtonStylePropertyChanged);
                }

                _buttonGroups[3] = value;

                if (_buttonGroups[3] != null)
                {
                    _buttonGroups[3].PropertyChanged += new PropertyChangedEventHandler(ResetButtonStylePropertyChanged);
                }

                if (_owner != null)
                {
                    var style = _buttonGroups[3] == null ? CalculatorButtonStyle.Normal : _buttonGroups[3];
                    _owner.SetElementInfo(KeyGroups.ResetKeys, style.ForeColor, style.BackColor, style.TextEffect);
                    _owner.Refresh(_owner.ClientRectangle, false);
                }
            }
        }

        /// <summary>
        /// Equality is value-based over the seven groups, using each CalculatorButtonStyle's own
        /// Equals. Owners are not compared, so an owned style can equal Default.
        /// </summary>
        public override bool Equals(object obj)
        {
            var style = obj as CalculatorStyle;
            if (style == null)
                return false;

            bool equal = false;
            // The single & operator does not short-circuit, so all seven comparisons run even
            // after one of them returns false.
            equal =
                style.EditButtons.Equals(EditButtons) &
                style.MathButtons.Equals(MathButtons) &
                style.MemoryButtons.Equals(MemoryButtons) &
                style.MemoryStatus.Equals(MemoryStatus) &
                style.NumericButtons.Equals(NumericButtons) &
                style.Output.Equals(Output) &
                style.ResetButtons.Equals(ResetButtons);
            return equal;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Restores the constructor defaults through the setters. With an owner, each group that
        /// actually changes triggers SetElementInfo and a repaint. Groups already holding the
        /// default object are skipped by the reference check.
        /// </summary>
        internal void Reset()
        {
            NumericButtons = CalculatorButtonStyle.Normal;
            MemoryButtons = CalculatorButtonStyle.Memory;
            MathButtons = CalculatorButtonStyle.Math;
            ResetButtons = CalculatorButtonStyle.Normal;
            EditButtons = CalculatorButtonStyle.Normal;
            Output = CalculatorButtonStyle.Output;
            MemoryStatus = CalculatorButtonStyle.Normal;
        }

        /// <summary>
        /// Invoked when the subscribed memory-status style raises PropertyChanged. The sender and
        /// the property name are ignored, and the current slot is re-read and pushed as a whole.
        /// </summary>
        private void IndicatorButtonStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_owner == null)
                return;
            // Re-reading slot 6, rather than using the sender, sends the style the slot holds now,
            // with the same Normal fallback the setter uses.
            var style = _buttonGroups[6] == null ? CalculatorButtonStyle.Normal : _buttonGroups[6];
            _owner.SetElementInfo(KeyGroups.Indicator, style.ForeColor, style.BackColor, style.TextEffect);
            _owner.Refresh(_owner.ClientRectangle, false);
        }

        /// <summary>
        /// Same refresh as the indicator handler, but for slot 4 and KeyGroups.EditKeys.
        /// </summary>
        private void EditButtonStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_owner == null)
                return;
            var style = _buttonGroups[4] == null ? CalculatorButtonStyle.Normal : _buttonGroups[4];
            _owner.SetElementInfo(KeyGroups.EditKeys, style.ForeColor, style.BackColor, style.TextEffect);
            _owner.Refresh(_owner.ClientRectangle, false);
        }

        /// <summary>
        /// Re-pushes slot 2 as KeyGroups.MathKeys after any property change on the math style.
        /// </summary>
        private void MathButtonStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_owner == null)
                return;
            var style = _buttonGroups[2] == null ? CalculatorButtonStyle.Normal : _buttonGroups[2];
            _owner.SetElementInfo(KeyGroups.MathKeys, style.ForeColor, style.BackColor, style.TextEffect);
            _owner.Refresh(_owner.ClientRectangle, false);
        }

        /// <summary>
        /// Re-pushes slot 1 as KeyGroups.MemoryKeys; it is attached only through the MemoryButtons
        /// setter.
        /// </summary>
        private void MemoryButtonStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_owner == null)
                return;
            var style = _buttonGroups[1] == null ? CalculatorButtonStyle.Normal : _buttonGroups[1];
            _owner.SetElementInfo(KeyGroups.MemoryKeys, style.ForeColor, style.BackColor, style.TextEffect);
            _owner.Refresh(_owner.ClientRectangle, false);
        }

        /// <summary>
        /// Re-pushes slot 0 as KeyGroups.NumKeys whenever the numeric style changes in place.
        /// </summary>
        private void NumberButtonStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_owner == null)
                return;
            var style = _buttonGroups[0] == null ? CalculatorButtonStyle.Normal : _buttonGroups[0];
            _owner.SetElementInfo(KeyGroups.NumKeys, style.ForeColor, style.BackColor, style.TextEffect);
            _owner.Refresh(_owner.ClientRectangle, false);
        }

        /// <summary>
        /// Re-pushes slot 5 as KeyGroups.Output.
        /// </summary>
        private void OutputButtonStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_owner == null)
                return;
            var style = _buttonGroups[5] == null ? CalculatorButtonStyle.Normal : _buttonGroups[5];
            _owner.SetElementInfo(KeyGroups.Output, style.ForeColor, style.BackColor, style.TextEffect);
            _owner.Refresh(_owner.ClientRectangle, false);
        }

        /// <summary>
        /// Re-pushes slot 3 as KeyGroups.ResetKeys. Unlike the other handlers it is internal, but
        /// it does the same thing.
        /// </summary>
        internal void ResetButtonStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_owner == null)
                return;
            var style = _buttonGroups[3] == null ? CalculatorButtonStyle.Normal : _buttonGroups[3];
            _owner.SetElementInfo(KeyGroups.ResetKeys, style.ForeColor, style.BackColor, style.TextEffect);
            _owner.Refresh(_owner.ClientRectangle, false);
        }

        /// <summary>
        /// Reports true only when the memory-status style differs by value from Normal. A freshly
        /// built instance therefore reports false.
        /// </summary>
        internal bool ShouldSerializeMemoryStatus()
        {
            return !MemoryStatus.Equals(CalculatorButtonStyle.Normal);
        }

        /// <summary>
        /// Goes through the setter, so the subscription swap and owner repaint happen just as with
        /// a normal assignment.
        /// </summary>
        internal void ResetMemoryStatus()
        {
            MemoryStatus = CalculatorButtonStyle.Normal;
        }

        /// <summary>
        /// True when the edit group no longer equals Normal by value.
        /// </summary>
        internal bool ShouldSerializeEditButtons()
        {
            return !EditButtons.Equals(CalculatorButtonStyle.Normal);
        }

        internal void ResetEditButtons()
        {
            EditButtons = CalculatorButtonStyle.Normal;
        }

        /// <summary>
        /// Compared against Math rather than Normal, matching the default this group receives in
        /// the constructor and in Reset.
        /// </summary>
        internal bool ShouldSerializeMathButtons()
        {
            return !MathButtons.Equals(CalculatorButtonStyle.Math);
        }

        internal void ResetMathButtons()
        {
            MathButtons = CalculatorButtonStyle.Math;
        }

        /// <summary>
        /// Compared against the Memory default for slot 1.
        /// </summary>
        internal bool ShouldSerializeMemoryButtons()
        {
            return !MemoryButtons.Equals(CalculatorButtonStyle.Memory);
        }

        internal void ResetMemoryButtons()
        {
            MemoryButtons = CalculatorButtonStyle.Memory;
        }

        /// <summary>
        /// True when the numeric group differs from its Normal default.
        /// </summary>
        internal bool ShouldSerializeNumericButtons()
        {
            return !NumericButtons.Equals(CalculatorButtonStyle.Normal);
        }

        internal void ResetNumericButtons()
        {
            NumericButtons = CalculatorButtonStyle.Normal;
        }

        /// <summary>
        /// True when the reset-key group differs from its Normal default.
        /// </summary>
        internal bool ShouldSerializeResetButtons()
        {
            return !ResetButtons.Equals(CalculatorButtonStyle.Normal);
        }

        internal void ResetResetButtons()
        {
            ResetButtons = CalculatorButtonStyle.Normal;
        }

        /// <summary>
        /// Compared against the Output default used for slot 5.
        /// </summary>
        internal bool ShouldSerializeOutput()
        {
            return !Output.Equals(CalculatorButtonStyle.Output);
        }

        internal void ResetOutput()
        {
            Output = CalculatorButtonStyle.Output;
        }
    }

    /// <summary>
    /// Makes CalculatorStyle expandable, so its groups appear as individual sub-properties instead
    /// of a single opaque value.
    /// </summary>
    internal class CalculatorStyleConverter : TypeConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Returning true tells callers that GetProperties can supply sub-properties for any
            // value of this type.
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Properties are looked up by type rather than on the passed value, filtered by the
            // caller's attributes. Only public members appear, so the internal ButtonGroups array
            // is not listed.
            return TypeDescriptor.GetProperties(typeof(CalculatorStyle), attributes);
        }
    }
}
