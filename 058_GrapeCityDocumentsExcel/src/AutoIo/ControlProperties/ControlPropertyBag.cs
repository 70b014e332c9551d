/*
 * A flat record of control property values wrapped in a bag: ControlPropertyBag holds one
 * ControlPropertySet reference, and the set stores strings, IntegerValue references and one
 * integer list. Each setter stores what it is given with no parsing or validation, and any
 * property left unassigned reads as null.
 */
using System.Collections.Generic;

#pragma warning disable

namespace GrapeCity.Documents.Excel.AutoIo.ControlProperties
{
    /// <summary>
    /// Properties stays null until assigned, so callers must create and assign a ControlPropertySet
    /// before reading fields through the bag.
    /// </summary>
    class ControlPropertyBag
    {
        private ControlPropertySet _Properties;
        public ControlPropertySet Properties
        {
            get { return _Properties; }
            set { _Properties = value; }
        }
    }

    /// <summary>
    /// Twenty fields, each with a matching property, and none depends on another. Formula, Linked
    /// and Source, for example, are kept as raw strings that nothing here evaluates or
    /// cross-checks.
    /// </summary>
    class ControlPropertySet
    {
        private string _Name;
        private string _Title;
        private IntegerValue _Font;
        private string _Text;
        private IntegerValue _Border;
        private string _Tag;
        private string _Label;
        private string _Formula;
        private string _Format;
        private IntegerValue _Fill;
        private string _Value;
        private IntegerValue _Line;
        private IntegerValue _Shadow;
        /// <summary>
        /// Unlike the read-only lists in the comment classes, this is a mutable List&lt;int&gt;.
        /// The getter hands out the stored list itself, so adding to it changes this set. Nothing
        /// here checks that indices are in range or unique.
        /// </summary>
        private List<int> _SelectedIndices;
        private string _Linked;
        private string _Source;
        private IntegerValue _Alignment;
        private IntegerValue _Margin;
        /// <summary>
        /// Placeholder is separate from Text and Value; setting one leaves the others unchanged.
        /// </summary>
        private string _Placeholder;
        private IntegerValue _Effects;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        public IntegerValue Font
        {
            get { return _Font; }
            set { _Font = value; }
        }
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }
        public IntegerValue Border
        {
            get { return _Border; }
            set { _Border = value; }
        }
        public string Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }
        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
        public string Formula
        {
            get { return _Formula; }
            set { _Formula = value; }
        }
        public string Format
        {
            get { return _Format; }
            set { _Format = value; }
        }
        public IntegerValue Fill
        {
            get { return _Fill; }
            set { _Fill = value; }
        }
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
        public IntegerValue Line
        {
            get { return _Line; }
            set { _Line = value; }
        }
        public IntegerValue Shadow
        {
            get { return _Shadow; }
            set { _Shadow = value; }
        }
        public List<int> SelectedIndices
        {
            get { return _SelectedIndices; }
            set { _SelectedIndices = value; }
        }
        public string Linked
        {
            get { return _Linked; }
            set { _Linked = value; }
        }
        public string Source
        {
            get { return _Source; }
            set { _Source = value; }
        }
        public IntegerValue Alignment
        {
            get { return _Alignment; }
            set { _Alignment = value; }
        }
        public IntegerValue Margin
        {
            get { return _Margin; }
            set { _Margin = value; }
        }
        public string Placeholder
        {
            get { return _Placeholder; }
            set { _Placeholder = value; }
        }
        public IntegerValue Effects
        {
            get { return _Effects; }
            set { _Effects = value; }
        }
    }
}
