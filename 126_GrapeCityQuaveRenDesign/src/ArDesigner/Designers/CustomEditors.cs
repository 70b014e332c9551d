using System;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Chart;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	/// <summary>
	/// Represents editor class for ChartArea collection
	/// </summary>
	internal sealed class ChartAreasEditor : ComponentlessCollectionEditor
	{
		/// <summary>
		/// Creates new instance of ChartAreasEditor
		/// </summary>
		public ChartAreasEditor(Type type) : base(type) { }
		/// <summary>
		/// Creates instance for ChartAreas collection editor
		/// </summary>
		/// <inheritdoc />
		protected override object CreateInstance(Type itemType)
		{
			// The requested item type is ignored; every new entry is a ChartArea built with the
			// true argument.
			return new ChartArea(true);
		}

		/// <inheritdoc />
		protected override void DestroyInstance(object instance)
		{
			(instance as Item)?.Destroy(true);
			// Destroy runs first on the item itself; the base call then does the standard editor
			// cleanup.
			base.DestroyInstance(instance);
		}
	}

	/// <summary>
	/// Represents editor class for Legends collection
	/// </summary>
	internal sealed class LegendsEditor : ComponentlessCollectionEditor
	{
		/// <summary>
		/// Creates new instance of LegendsEditor
		/// </summary>
		public LegendsEditor(Type type) : base(type) { }
		/// <inheritdoc />
		protected override void DestroyInstance(object instance)
		{
			// The loop body runs at most once because of the break, so this acts as a type check
			// that calls Destroy(false) a single time.
			while (instance is Item)
			{
				(instance as Item).Destroy(false);
				break;
			}
			// Reached for every instance, Item or not.
			base.DestroyInstance(instance);
		}

	}
}
