using System;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The button group styles of a number cell's drop-down calculator, as the calculator page edits them
    /// (each group's colors and text effect); the defaults are the drop-down calculator's own.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DropDownCalculatorInfo
    {
        private CalculatorButtonStyleInfo _numericButtons = CalculatorButtonStyleInfo.Normal;
        private CalculatorButtonStyleInfo _memoryButtons = CalculatorButtonStyleInfo.Memory;
        private CalculatorButtonStyleInfo _mathButtons = CalculatorButtonStyleInfo.Math;
        private CalculatorButtonStyleInfo _resetButtons = CalculatorButtonStyleInfo.Normal;
        private CalculatorButtonStyleInfo _editButtons = CalculatorButtonStyleInfo.Normal;
        private CalculatorButtonStyleInfo _output = CalculatorButtonStyleInfo.Output;
        private CalculatorButtonStyleInfo _memoryStatus = CalculatorButtonStyleInfo.Normal;

        public CalculatorButtonStyleInfo NumericButtons
        {
            get { return _numericButtons; }
            set { _numericButtons = value ?? CalculatorButtonStyleInfo.Normal; }
        }

        public CalculatorButtonStyleInfo MemoryButtons
        {
            get { return _memoryButtons; }
            set { _memoryButtons = value ?? CalculatorButtonStyleInfo.Memory; }
        }

        public CalculatorButtonStyleInfo MathButtons
        {
            get { return _mathButtons; }
            set { _mathButtons = value ?? CalculatorButtonStyleInfo.Math; }
        }

        public CalculatorButtonStyleInfo ResetButtons
        {
            get { return _resetButtons; }
            set { _resetButtons = value ?? CalculatorButtonStyleInfo.Normal; }
        }

        public CalculatorButtonStyleInfo EditButtons
        {
            get { return _editButtons; }
            set { _editButtons = value ?? CalculatorButtonStyleInfo.Normal; }
        }

        public CalculatorButtonStyleInfo Output
        {
            get { return _output; }
            set { _output = value ?? CalculatorButtonStyleInfo.Output; }
        }

        public CalculatorButtonStyleInfo MemoryStatus
        {
            get { return _memoryStatus; }
            set { _memoryStatus = value ?? CalculatorButtonStyleInfo.Normal; }
        }

        /// <summary>Gives the editor's drop-down calculator each group's colors and text effect.</summary>
        internal void InitializeEditingControl(DropDownCalculator calculator)
        {
            _numericButtons.InitializeEditingControl(calculator.NumericButtons);
            _memoryButtons.InitializeEditingControl(calculator.MemoryButtons);
            _mathButtons.InitializeEditingControl(calculator.MathButtons);
            _resetButtons.InitializeEditingControl(calculator.ResetButtons);
            _editButtons.InitializeEditingControl(calculator.EditButtons);
            _output.InitializeEditingControl(calculator.Output);
            _memoryStatus.InitializeEditingControl(calculator.MemoryStatus);
        }

        internal DropDownCalculatorInfo Clone()
        {
            DropDownCalculatorInfo clone = (DropDownCalculatorInfo)MemberwiseClone();
            clone._numericButtons = (CalculatorButtonStyleInfo)_numericButtons.Clone();
            clone._memoryButtons = (CalculatorButtonStyleInfo)_memoryButtons.Clone();
            clone._mathButtons = (CalculatorButtonStyleInfo)_mathButtons.Clone();
            clone._resetButtons = (CalculatorButtonStyleInfo)_resetButtons.Clone();
            clone._editButtons = (CalculatorButtonStyleInfo)_editButtons.Clone();
            clone._output = (CalculatorButtonStyleInfo)_output.Clone();
            clone._memoryStatus = (CalculatorButtonStyleInfo)_memoryStatus.Clone();
            return clone;
        }
    }
}
