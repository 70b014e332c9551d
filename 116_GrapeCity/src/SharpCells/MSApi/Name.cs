using GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal;

namespace GrapeCity.SharpCells.MSApi
{
	/// <summary>
	/// Represents a defined name for a range of cells. 
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class Name
	{
		/// <summary>
		/// The names dictionary is keyed by TheName, so each key must match the name it holds.
		/// </summary>
		GrapeCity.SharpCells.Implementation.Name name;
		GrapeCity.SharpCells.Implementation.WorkbookData workbook;
		System.Collections.IDictionary names;
		GrapeCity.SharpCells.MSApi.Range _refersToRange;
		bool visible = true;

		internal Name(GrapeCity.SharpCells.Implementation.Name name, System.Collections.IDictionary names, GrapeCity.SharpCells.Implementation.WorkbookData workbook)
		{
			this.name = name;
			this.names = names;
			this.workbook = workbook;
		}

		/// <summary>
		/// Gets the index number of the object in its collection.
		/// </summary>
		public int Index
		{
			// The position in the dictionary's key order; -1 when neither the full name nor the
			// name without its sheet prefix is a key.
			get
			{
				int i=0;
				foreach(string key in names.Keys)
				{
					if(key == this.TheName || key == this.NameLocal)
						return i;
					i++;
				}
				return -1;
			}
		}

		/// <summary> 
		/// Gets or sets the name of an object.
		/// </summary>
		/// <remarks>
		/// Example:
		/// <code>
		/// wb.Workbook.Names.Add("name","= range");
		/// wb.Workbook.Names[0].TheName = "MyRange";
		/// </code>
		/// </remarks>
		public string TheName
		{
			get
			{
				return name.TheName;
			}
			set
			{
				// The old key is taken out before the rename and the new one added after, so the
				// dictionary key keeps matching; Add throws if the new name is already a key.
				names.Remove(name.TheName);
				name.TheName = value;
				names.Add(value, name);
			}
		}

		/// <summary>
		/// Gets or sets a formula, or text of a defined name. 
		/// </summary>
		public string RefersTo
		{
			get
			{
				return name.Formula.ToString();
			}
			set
			{
				name.Formula = GrapeCity.SharpCells.Implementation.Formula.Parse(value,workbook,null,ReferenceStyle.A1,0,0);
				// The cached range is dropped so the next read parses it from the new formula.
				_refersToRange = null;
			}
		}
		/// <summary>
		/// Represents the range referred to by the defined name.
		/// </summary>
		public GrapeCity.SharpCells.MSApi.Range RefersToRange
		{
			get
			{
				// Parsed once from the formula without its leading '='; a formula that is not a
				// plain reference raises ArgumentException and gives null.
				try{
					if(_refersToRange == null)
					{
						_refersToRange = GrapeCity.SharpCells.MSApi.Range.Parse(this.workbook,
							name.Formula.ToString().Substring(1),
							GrapeCity.SharpCells.Implementation.CellReference.Cell.TopLeft);
					}
				}
				catch(System.ArgumentException){return null;}
				return _refersToRange;
			}
			set
			{
				// The address is written absolute in both directions and with its sheet, so the
				// name keeps pointing at the same cells.
				name.Formula = GrapeCity.SharpCells.Implementation.Formula.Parse("="+value.Address(true,true,ReferenceStyle.A1,true,null),workbook,null,ReferenceStyle.A1,0,0);
				_refersToRange = value;
			}
		}

		internal void UpdateFormula(ShiftDirection shift, GrapeCity.SharpCells.Implementation.CellReference cr)
		{
			// Right and Down are insertions and Left and Up are deletions; any other direction
			// leaves the formula as it is.
			switch(shift)
			{
				case ShiftDirection.Right:
				case ShiftDirection.Down:
					name.Formula.Insert(cr,shift);
					break;
				case ShiftDirection.Left:
				case ShiftDirection.Up:
					name.Formula.Delete(cr,shift);
					break;
				default:
					break;
			}
			_refersToRange = null; //clear the cached value.
		}

		/// <summary>
		/// Visible property is set to true by default. 
		/// </summary>
		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				this.visible = value;
			}
		}

		/// <summary>
		/// Deletes the name.
		/// </summary>
		public void Delete()
		{
			names.Remove(this.TheName);
		}

		/// <summary>
		/// Gets the name without its sheet prefix.
		/// </summary>
		public string NameLocal
		{
			get
			{
				// With no '!' IndexOf returns -1, so the whole name is returned; "Sheet1!Total"
				// gives "Total".
				return TheName.Substring(TheName.IndexOf('!')+1);
			}
		}

		internal string SheetName
		{
			get
			{
				// Empty for a workbook-level name, one whose full and local names are the same.
				return TheName!=NameLocal?
					TheName.Substring(0,TheName.IndexOf('!')):
					string.Empty;
			}
		}

		internal GrapeCity.SharpCells.Implementation.Formula Formula
		{
			get
			{
				return name.Formula;
			}
		}
	}
}
