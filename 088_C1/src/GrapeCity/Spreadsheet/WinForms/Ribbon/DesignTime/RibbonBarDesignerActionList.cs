using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Resources;
using FarPoint.Win.Spread;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.DesignTime
{
	/// <summary>
	/// Actions provided for <see cref="RibbonBar"/> controls.
	/// </summary>
	internal class RibbonBarDesignerActionList : DesignerActionList
	{
		/// <summary>
		/// Constructs a new <see cref="RibbonBarDesignerActionList"/> object.
		/// </summary>
		/// <param name="component">The underlying ribbon bar.</param>
		public RibbonBarDesignerActionList(IComponent component)
			: base(component)
		{
		}

		/// <summary>
		/// Gets and sets the RalraNo reference.
		/// </summary>
		public RalraNo Spread
		{
			get
			{
				return this.Owner.Spread;
			}
			set
			{
				// A null value detaches the ribbon from its spreadsheet. Any other value first
				// detaches from the current spreadsheet, so the ribbon is never attached to two at
				// once.
				if (value == null)
				{
					this.Owner.Detach();
				}
				else
				{
					if (this.Owner.Spread != null)
					{
						this.Owner.Detach();
					}

					this.Owner.Attach(value, true);
				}

				// Raises the changing and changed notifications so the designer marks the form as
				// modified and the change is serialized. This assumes the service is present; a
				// missing service would throw here.
				IComponentChangeService designer = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				designer.OnComponentChanging(this.Component, null);
				designer.OnComponentChanged(this.Component, null, null, null);
			}
		}

		private RibbonBar Owner
		{
			get
			{
				return (RibbonBar)this.Component;
			}
		}

		/// <summary>
		/// Gets an array of designer action items.
		/// </summary>
		/// <returns>An array of designer action items.</returns>
		public override DesignerActionItemCollection GetSortedActionItems()
		{
			DesignerActionItemCollection items = new DesignerActionItemCollection();
			// The caption comes from the Spread design-time resources and reuses the formula text
			// box's attach-to string.
			System.Resources.ResourceManager manager = new System.Resources.ResourceManager("FarPoint.Win.Spread.DesignTime.Description", typeof(RalraNo).Assembly);
			items.Add(new DesignerActionPropertyItem("Spread", manager.GetString("FormulaTextBoxDesignerActionList.AttachTo")));
			return items;
		}

		internal static ResourceManager GetCommonResourceManager()
		{
			ResourceManager manager = new ResourceManager("GrapeCity.Spreadsheet.WinForms.Ribbon.Resources.Strings.CommonStrings", typeof(RibbonBar).Assembly);
			return manager;
		}
	}
}
