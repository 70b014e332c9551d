/*
 * Handle to shared number-format data owned by a NumberFormatTable. Every handle, including
 * clones, registers a reference with the table when built.
 */
using System;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.SharpCells.Implementation
{
	internal sealed class NumberFormat : ICloneable
	{
		private NumberFormatTable table;

		internal NumberFormatTable.NumberFormatData impl;

		internal NumberFormat(NumberFormatTable table, NumberFormatTable.NumberFormatData impl)
		{
			this.impl = impl;
			this.table = table;
			table.AddReference(impl);
		}

		object ICloneable.Clone()
		{
			return new NumberFormat(table, impl);
		}

		public NumberFormat Clone()
		{
			return new NumberFormat(table, impl);
		}

		public string Format
		{
			get { return impl.Format; }
			// Setting Format asks the table for data matching the new string, which may move this
			// handle to another shared entry.
			set { impl = table.SetFormat(impl, value); }
		}

		public int Index
		{
			get { return impl.Index; }
		}

		public override int GetHashCode()
		{
			return impl.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			NumberFormat nf = obj as NumberFormat;
			if (nf == null)
			{
				return false;
			}
			// Equality compares only the format strings.
			return impl.Format.Equals(nf.impl.Format);
		}
	}
}
