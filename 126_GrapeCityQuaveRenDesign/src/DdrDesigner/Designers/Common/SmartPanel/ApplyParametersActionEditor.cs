/*
 * Popup smart panel that edits an apply-parameters action's parameter collection in a data grid
 * with Name, Type and Value columns, bound to the action's Parameters.
 */
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel.Base;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel
{
	internal class ApplyParametersActionEditor : PopupSmartPanel
	{
		private readonly DataGridCollectionEditor<ApplyParameter, DesignApplyParameter> _grid;

		public ApplyParametersActionEditor(System.IServiceProvider serviceProvider, DesignApplyParametersAction action) : base(serviceProvider)
		{
			_grid = new DataGridCollectionEditor<ApplyParameter, DesignApplyParameter>(serviceProvider, action.Parameters, CommonSmartPanel.ApplyParametersActionEditor_ParametersTitle);
			_grid.AddColumn("Name", CommonSmartPanel.ApplyParametersActionEditor_ParameterName);
			_grid.AddColumn("Type", CommonSmartPanel.ApplyParametersActionEditor_ParameterType);
			_grid.AddColumn("Value", CommonSmartPanel.ApplyParametersActionEditor_ParameterValue);

			Controls.Add(_grid);
		}

		/// <summary>
		/// The grid is stretched over the whole client area on every layout pass, so it follows the
		/// popup's size.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			Rectangle clientRectangle = ClientRectangle;
			int width = clientRectangle.Width;
			int height = ClientRectangle.Height;
			_grid.SetBounds(0, 0, width, height);
		}
	}
}
