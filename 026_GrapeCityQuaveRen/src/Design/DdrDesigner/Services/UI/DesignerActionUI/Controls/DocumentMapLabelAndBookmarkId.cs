/*
 * Groups two editors that show their labels above them: one is bound to the component's "Label"
 * property and the other to its "Bookmark" property. InitializeComponent adds them in that order
 * after the base setup.
 */
using System;
using GrapeCity.QuaveRen.Design.Resources;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal class DocumentMapLabelAndBookmarkId : SmartPanelControlGroupingBase
	{
		private TypedValueEditor _documentMapLabelEditor;
		private TypedValueEditor _bookmarkIdEditor;

		#region Constructors
		public DocumentMapLabelAndBookmarkId(IServiceProvider serviceProvider, object component)
			: base(serviceProvider, component)
		{
		}
		#endregion
		#region Initialize
		protected override void InitializeComponent()
		{
			base.InitializeComponent();
			_documentMapLabelEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.DocumentMapLabel, _component, "Label");
			_bookmarkIdEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.BookmarkId, _component, "Bookmark");
			Controls.Add(_documentMapLabelEditor);
			Controls.Add(_bookmarkIdEditor);
		}

		#endregion
	}
}
