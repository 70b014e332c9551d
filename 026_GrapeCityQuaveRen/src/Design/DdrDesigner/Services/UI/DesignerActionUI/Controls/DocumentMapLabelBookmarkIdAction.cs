/*
 * For a ReportItem component, stacks an action editor over a DesignAction built from the item and
 * its Action, followed by the document map label and bookmark group for the same item. Any other
 * component gets only the base setup.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal class DocumentMapLabelBookmarkIdAction : SmartPanelControlGroupingBase
	{
		private DocumentMapLabelAndBookmarkId _documentmapBookmarkEditor;

		#region Constructors

		public DocumentMapLabelBookmarkIdAction(IServiceProvider serviceProvider, ReportItem component)
			: base(serviceProvider, component)
		{
		}

		#endregion

		#region Initalize

		protected override void InitializeComponent()
		{
			base.InitializeComponent();
			if (_component is ReportItem)
			{
				ActionEditor propertyCollectionEditor = new ActionEditor(ServiceProvider, new DesignAction((ReportItem)Component, ((ReportItem)Component).Action));
				_documentmapBookmarkEditor = new DocumentMapLabelAndBookmarkId(ServiceProvider, (ReportItem)Component);
				Controls.Add(propertyCollectionEditor);
				Controls.Add(_documentmapBookmarkEditor);
			}
		}
		#endregion
	}
}
