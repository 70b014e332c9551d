/*
 * Typed list of WizardStep objects built on CollectionBase, offering Add, read-only indexing and
 * IndexOf.
 */
using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	sealed class WizardStepCollection : CollectionBase
	{
		public int Add(WizardStep step)
		{
			return List.Add(step);
		}

		public WizardStep this[int index]
		{
			get { return (WizardStep)List[index]; }
		}

		public int IndexOf(WizardStep step)
		{
			return List.IndexOf(step);
		}

		/// <summary>
		/// CollectionBase calls this before list changes; a null or non-WizardStep value throws.
		/// </summary>
		protected override void OnValidate(object value)
		{
			if (!(value is WizardStep))
			{
				throw new InvalidOperationException(string.Format("Expected type '{0}'.", typeof(WizardStep)));
			}
		}
	}
}
