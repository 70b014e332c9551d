/*
 * Smart tag command item bound to a method handler: both constructors pass their arguments
 * unchanged to the base command item, the longer one adding a status updater, and the item also
 * carries a parent command id and an icon image for callers to set and read.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal sealed class DesignerActionMethodItem : DesignerActionCommandItem
    {
		int _parentCommandID;
		System.Drawing.Image _image;

		public DesignerActionMethodItem(GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionList actionList, string memberName, string displayName, Guid guidCommandGroup, int id, DesignerActionMethodHandler methodHandler)
			: base(actionList, memberName, displayName, guidCommandGroup, id, methodHandler)
		{

		}

		public DesignerActionMethodItem(GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionList actionList,
			string memberName, string displayName, Guid guidCommandGroup, int id, DesignerActionMethodHandler methodHandler, DesignerActionStatusUpdater statusUpdater)
			: base(actionList, memberName, displayName, guidCommandGroup, id, methodHandler, statusUpdater)
		{

		}

		/// <summary>
		/// Holds 0 until assigned, and the icon stays null until set.
		/// </summary>
		public int ParentCommandID { get => _parentCommandID; set => _parentCommandID = value; }
		public Image Icon { get => _image; set => _image = value; }
	}
}
