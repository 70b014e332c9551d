using System;
using System.Collections;
using System.Runtime.ExceptionServices;
using GrapeCity.Framework;
using GrapeCity.Framework.Resources;
using GrapeCity.Win.Calculations;

/// <summary>Represents a collection of formulas grouped by category.</summary>
internal class FormulaCollection : IEnumerable
{
	#region [Constructor]

	/// <summary>Initializes a new instance of the <see cref="FormulaCollection"/> class which uses the specified formula manager.</summary>
	/// <param name="owner">Object to be used by reference.</param>
	internal FormulaCollection(FormulaManager owner)
	{
		// The owner is not null-checked; every member dereferences it, so a null owner makes every
		// later call throw NullReferenceException.
		this.Owner = owner;
	}
	#endregion

	#region [Properties]

	/// <summary>Gets the number of items in this FormulaCollection.</summary>
	public int Count
	{
		// This reads the owner's count on each access, so it reflects changes made through the
		// owner directly.
		get { return this.Owner.Count; }
	}

	/// <summary>Gets the owner of the FormulaCollection.</summary>
	private FormulaManager Owner { get; }
	#endregion

	#region [Events]

	/// <summary>Occurs when the collection is changed.</summary>
	internal event EventHandler Changed
	{
		// Changed is wired to the owner's Cleared event, not to FormulaChanged, so its handlers
		// run only when the owner raises Cleared.
		add { this.Owner.Cleared += value; }
		remove { this.Owner.Cleared -= value; }
	}

	/// <summary>Occurs when the formula collection is changed.</summary>
	internal event EventHandler<FormulaChangedEventArgs> FormulaChanged
	{
		// Handlers are kept on the owner rather than on this wrapper, so they stay attached until
		// removed through this event.
		add { this.Owner.FormulaChanged += value; }
		remove { this.Owner.FormulaChanged -= value; }
	}
	#endregion

	#region [Methods]

	/// <summary>Adds the finished formula definition.</summary>
	/// <param name="formula">Formula to add.</param>
	/// <returns>true if the formula was added; otherwise, false.</returns>
	/// <exception cref="ArgumentNullException">The <paramref name="formula"/> is null.</exception>
	/// <exception cref="ArgumentException">A problem occurs in what is added.</exception>
	public bool AddFormula(Formula formula)
	{
	    try
	    {
	        return this.Owner.Add(formula);
	    }
	    catch (ArgumentException e)
	    {
	        // This catches ArgumentException and its subclasses, including ArgumentNullException
	        // and ArgumentOutOfRangeException. The same exception object is rethrown, so callers
	        // see the owner's type and message, and any other exception passes through untouched.
	        throw ExceptionDispatchInfo.Capture(e).SourceException;
	    }
    }

	/// <summary>Deletes all formulas that belong to the <paramref name="category"/> and match the <paramref name="from"/> and <paramref name="to"/> in the FormulaCollection at once by category, from and to.</summary>
	/// <param name="category">The category name of the deleted formula and is case sensitive.</param>
	/// <param name="from">The <see cref="String"/> before the category in the deleted formula and is case sensitive.</param>
	/// <param name="to">The <see cref="String"/> after the category in the deleted formula and is case sensitive.</param>
	/// <exception cref="ArgumentNullException">The <paramref name="category"/>, <paramref name="from"/>, or <paramref name="to"/> is null.</exception>
	/// <exception cref="ArgumentOutOfRangeException">There is no formula to which the deleted category matches.</exception>
	public void RemoveFormula(string category, string from, string to)
	{
	    try
	    {
	        // On failure the owner's ArgumentException-derived exception is rethrown as the same
	        // object.
	        this.Owner.Remove(category, from, to);
	    }
	    catch (ArgumentException e)
	    {
	        throw ExceptionDispatchInfo.Capture(e).SourceException;
	    }
    }

	/// <summary>Deletes all formulas that belong to the <paramref name="category"/> in the FormulaCollection at once by category.</summary>
	/// <param name="category">The category name of the deleted formula and is case sensitive.</param>
	/// <exception cref="ArgumentNullException">The value of <paramref name="category"/> is null</exception>
	/// <exception cref="ArgumentOutOfRangeException">There is no formula to which the deleted category matches.</exception>
	public void RemoveFormula(string category)
	{
	    try
	    {
	        // Only ArgumentException and its subclasses are caught and rethrown here; all other
	        // exceptions propagate unchanged.
	        this.Owner.Remove(category);
	    }
	    catch (ArgumentException e)
	    {
	        throw ExceptionDispatchInfo.Capture(e).SourceException;
	    }
    }

	/// <summary>Tells you whether there is a formula that belongs to the category specified by the argument in the FormulaCollection.</summary>
	/// <param name="category">Category name of the judged formula and case sensitivity.</param>
	/// <param name="from">The <see cref="String"/> before the category in the formula, and case sensitiveness.</param>
	/// <param name="to">The <see cref="String"/> after the category in the formula, and case sensitiveness.</param>
	/// <returns>true if a formula matching the arguments exists; otherwise, false.</returns>
	public bool ContainsFormula(string category, string from, string to)
	{
	    try
	    {
	        return this.Owner.Contains(category, from, to);
	    }
	    catch
	    {
	        // A bare throw rethrows with the original stack, so this behaves as if the call were
	        // not wrapped.
	        throw;
	    }
    }

	/// <summary>Tells you whether there is a formula that belongs to the category specified by the argument in the FormulaCollection.</summary>
	/// <param name="category">Category name of the judged formula.</param>
	/// <returns>true if a formula of the category exists; otherwise, false.</returns>
	public bool ContainsFormula(string category)
	{
	    try
	    {
	        return this.Owner.Contains(category);
	    }
	    catch
	    {
	        throw;
	    }
    }

	/// <summary>Resets the current active formula.</summary>
	public void Reset()
	{
		this.Owner.Reset();
	}

	/// <summary>Deletes all formulas that are in the FormulaCollection.</summary>
	public void Clear()
	{
		this.Owner.Clear();
	}
	#endregion

	#region [Indexer]

	/// <summary>Gets the formula collection that belongs to the specified category.</summary>
	/// <param name="category">Specified category name and case sensitive.</param>
	/// <returns>The formula collection that agrees with the specified condition.</returns>
	/// <exception cref="ArgumentNullException">The <paramref name="category"/> is null.</exception>
	/// <exception cref="ArgumentOutOfRangeException">There is no formula that agrees with the specified condition.</exception>
	public Formula[] this[string category]
	{
		get
		{
		    try
		    {
		        // Whatever the owner throws for a null or unknown category propagates unchanged
		        // through the bare rethrow.
		        return this.Owner[category];
		    }
		    catch
		    {
		        throw;
		    }
        }
	}

	/// <summary>Gets the formula of the specified position.</summary>
	/// <param name="index">Specified starting position, and zero source.</param>
	/// <returns>Specified formula.</returns>
	/// <exception cref="ArgumentOutOfRangeException">The value of <paramref name="index"/> is less than 0, or equal to or greater than <see cref="Count"/>.</exception>
	public Formula this[int index]
	{
		get
		{
		    try
		    {
		        // Range checking of index is left to the owner; valid values run from 0 to Count -
		        // 1.
		        return this.Owner[index];
		    }
		    catch
		    {
		        throw;
		    }
        }
	}

	/// <summary>Gets one formula information.</summary>
	/// <param name="category">Specified category.</param>
	/// <param name="from">The character sequence that specifies the first string of the category.</param>
	/// <param name="to">The character sequence that specifies the second string of the category.</param>
	/// <returns>The <see cref="Formula"/> that matches all conditions.</returns>
	/// <exception cref="ArgumentNullException">The <paramref name="category"/> is null.</exception>
	/// <exception cref="ArgumentOutOfRangeException">There is no formula that agrees with the specified condition.</exception>
	public Formula this[string category, string from, string to]
	{
		get
		{
		    try
		    {
		        return this.Owner[category, from, to];
		    }
		    catch (ArgumentOutOfRangeException e)
		    {
		        // Only ArgumentOutOfRangeException is caught here, so an ArgumentNullException
		        // from the owner passes through directly.
		        throw ExceptionDispatchInfo.Capture(e).SourceException;
		    }
        }
	}
	#endregion

	#region IEnumerable メンバ

	/// <summary>Return the enumerator to enumerate all information formula includes.</summary>
	/// <returns>Enumerator to return IEnumerator.</returns>
	public IEnumerator GetEnumerator()
	{
		// The owner's enumerator is returned as is, so it enumerates whatever the owner holds at
		// the time.
		return this.Owner.GetEnumerator();
	}
	#endregion

	#region [Active formula]

	/// <summary>Returns the present active formula.</summary>
	/// <returns>Present active formula.</returns>
	public Formula GetActiveFormula()
	{
		return this.Owner.ActiveFormula;
	}

	/// <summary>Sets active formula.</summary>
	/// <param name="category">Category name to set to active.</param>
	/// <param name="from">Where to set to active. from string.</param>
	/// <param name="to">The character string after the set part made active.</param>
	/// <exception cref="ArgumentOutOfRangeException">The category value of 3 items with a formula and parameter do not agree.</exception>
	public void SetActiveFormula(string category, string from, string to)
	{
	    try
	    {
	        // Only ArgumentOutOfRangeException is caught and rethrown as the same object; other
	        // exceptions from the owner propagate unchanged.
	        this.Owner.SetActiveFormula(category, from, to);
	    }
	    catch (ArgumentOutOfRangeException e)
	    {
	        throw ExceptionDispatchInfo.Capture(e).SourceException;
	    }
    }
	#endregion
}
