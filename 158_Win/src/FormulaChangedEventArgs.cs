using System;
using GrapeCity.Win.Calculations;

/// <summary>Provides data for the formula changed event.</summary>
internal class FormulaChangedEventArgs : EventArgs
{
	#region [Fields]

	/// <summary>
	/// These fields are readonly and only set in the constructor, so every handler of one change
	/// notice sees the same values.
	/// </summary>
	private readonly string category;
	private readonly string from;
	private readonly string to;
	private readonly FormulaChangedType formulaChangedType;
	#endregion

	#region [Constructor]

	/// <summary>Initializes a new instance of the <see cref="FormulaChangedEventArgs"/> class.</summary>
	/// <param name="category">Category name of the changed formula.</param>
	/// <param name="from">The <see cref="String"/> before the category in the changed formula.</param>
	/// <param name="to">The <see cref="String"/> after the category in the changed formula.</param>
	/// <param name="formulaChangedType">Kind of the change.</param>
	public FormulaChangedEventArgs(string category, string from, string to, FormulaChangedType formulaChangedType)
	{
		// Values are stored as given, with no null check, so a handler may receive null for any of
		// the three strings.
		this.category = category;
		this.from = from;
		this.to = to;
		this.formulaChangedType = formulaChangedType;
	}
	#endregion

	#region [Properties]

	/// <summary>Gets the category name of the changed formula.</summary>
	public string Category
	{
		get { return this.category; }
	}

	/// <summary>Gets the <see cref="String"/> before the category in the changed formula.</summary>
	public string From
	{
		get { return this.from; }
	}

	/// <summary>Gets the <see cref="String"/> after the category in the changed formula.</summary>
	public string To
	{
		get { return this.to; }
	}

	/// <summary>Gets the kind of the change.</summary>
	public FormulaChangedType FormulaChangedType
	{
		get { return this.formulaChangedType; }
	}
	#endregion
}
