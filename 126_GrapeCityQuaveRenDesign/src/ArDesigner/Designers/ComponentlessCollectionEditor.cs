using System;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	/// <summary>
	/// Represents editor for component less collections.
	/// </summary>
	internal class ComponentlessCollectionEditor : CollectionEditor
	{
		/// <summary>
		/// Creates new instance of ComponentlessCollectionEditor.
		/// </summary>
		public ComponentlessCollectionEditor(Type type) : base(type) { }

		/// <summary>
		/// Creates Instance for component less collection editor.
		/// </summary>
		/// <param name="itemType"></param>
		/// <returns></returns>
		protected override object CreateInstance(Type itemType)
		{
			// Builds the item through its public parameterless constructor instead of the designer
			// host, so no component is created or sited; a type without such a constructor throws
			// here.
			return Activator.CreateInstance(itemType);
		}
	}
}
