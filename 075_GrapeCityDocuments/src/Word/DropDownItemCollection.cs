using System.Collections.Generic;
using System.Xml.Serialization;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents an individual item in a drop-down list or combo box content control.
	/// </summary>
	public class DropDownItem
	{
		string _value;
		string _text;

		internal DropDownItem()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DropDownItem"/> class.
		/// </summary>
		/// <param name="value">Value of the drop-down.</param>
		/// <param name="text">Text of the drop-down. It can be null or empty.</param>
		public DropDownItem(string value, string text = null)
		{
			Value = value;
			Text = text;
		}

		/// <summary>
		/// Gets or sets the value of the drop-down.
		/// </summary>
		/// <remarks>The default value is the same as the <see cref="Text"/>.</remarks>
		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Gets or sets the text of the drop-down.
		/// It can be null or empty if the <see cref="Value"/> property is specified.
		/// </summary>
		public string Text
		{
			// A null, empty or whitespace-only explicit text falls back to Value, so Text can
			// differ from what was set.
			get
			{
				if (!string.IsNullOrWhiteSpace(ExplicitText))
					return ExplicitText;
				else
					return Value;
			}
			set
			{
				ExplicitText = value;
			}
		}

		// must not have documentation
		internal string ExplicitText
		{
			get { return _text; }
			set { _text = value; }
		}
	}

	/// <summary>
	/// Represents a collection of drop-down items in a content control.
	/// </summary>
	public class DropDownItemCollection : List<DropDownItem>
	{
		string _selectedValue;

		internal DropDownItemCollection()
			: base()
		{
		}

		/// <summary>
		/// Copies Text, not ExplicitText, so an item whose text fell back to its value gets that
		/// value stored as explicit text.
		/// </summary>
		internal DropDownItemCollection(DropDownItemCollection items)
			: this()
		{
			SelectedValue = items.SelectedValue;
			foreach (var i in items)
			{
				this.Add(new DropDownItem(i.Value, i.Text));
			}
		}

		/// <summary>
		/// Gets or sets the value of the initially selected item.
		/// </summary>
		public string SelectedValue
		{
			get { return _selectedValue; }
			set { _selectedValue = value; }
		}

		// must not have documentation
		public override bool Equals(object obj)
		{
			var other = obj as DropDownItemCollection;
			if (other == null)
				return false;

			if (SelectedValue != other.SelectedValue)
				return false;
			if (this.Count != other.Count)
				return false;
			for (var i = 0; i < Count; i++)
			{
				var left = other[i];
				var right = this[i];
				if (right.Value != left.Value)
					return false;
				if (right.Text != left.Text)
					return false;
			}
			return true;
		}

		// must not have documentation
		public override int GetHashCode()
		{
			// Hash uses only SelectedValue, so it agrees with Equals, which requires the same
			// SelectedValue.
			if (SelectedValue == null) return 0;
			return SelectedValue.GetHashCode();
		}
	}
}
