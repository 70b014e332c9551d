/*
 * A modal dialog that collects a new style's name, type and optional parent for a given style
 * sheet. On load, the type combo is bound to a label-to-type map, and a type change refills the
 * parent list with the sheet's styles of that type. Every name edit revalidates, and OK is enabled
 * only for a nonblank name the sheet doesn't already hold. OK copies the choices into the public
 * properties and closes with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using Style = GrapeCity.QuaveRen.PageReportModel.Style;
using StyleSheet = GrapeCity.QuaveRen.PageReportModel.StyleSheet;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs
{
	internal partial class NewStyleDialog : Form
	{
		private readonly StyleSheet _styleSheet;
		/// <summary>
		/// Keys are the labels shown in cbType, matched ignoring case; values are boxed StyleType
		/// values, cast back when read.
		/// </summary>
		private static readonly Dictionary<string, object> StyleTypeLabels = 
			new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase)
			{
				{StyleSheetResources.StyleTypeCommon, StyleType.Common},
				{StyleSheetResources.StyleTypeText, StyleType.Text},
				{StyleSheetResources.StyleTypeTableOfContent, StyleType.TableOfContent},
				{StyleSheetResources.StyleTypeTableOfContentLevel, StyleType.TableOfContentLevel}
			};
		public string StyleName { get; private set; }
		public StyleType StyleType { get; private set; }
		public Style StyleParent { get; private set; }
		public NewStyleDialog(StyleSheet styleSheet)
		{
			InitializeComponent();
			_styleSheet = styleSheet;
		}

		/// <summary>
		/// Index 0 is always "(None)" and is reselected, which bOk_Click reads as no parent; a null
		/// type leaves only that entry.
		/// </summary>
		private void FillParents(StyleType? styleType)
		{
			cbParent.Items.Clear();
			cbParent.Items.Add("(None)");
			cbParent.SelectedIndex = 0;
			if (!styleType.HasValue)
				return;

			foreach (var style in _styleSheet.Where(style => style.Type == styleType.Value))
				cbParent.Items.Add(style.Name);
		}

		private void CheckStyleName()
		{
			string styleName = tbName.Text;
			string error = string.Empty;
			// Checks run in order: empty, then whitespace only (e.g. "  " gives the invalid-name
			// message), then a name already in the sheet.
			if (string.IsNullOrEmpty(styleName))
				error = StyleSheetResources.ErrorEmptyStyleName;
			else if (string.IsNullOrEmpty(styleName.Trim()))
				error = string.Format(StyleSheetResources.ErrorInvalidStyleName, styleName);
			else if (_styleSheet[styleName] != null)
				error = StyleSheetResources.ErrorDuplicateStyleName;

			// An empty error string both enables OK and clears the error icon.
			bOk.Enabled = error == string.Empty;
			errorProvider.SetError(tbName, error);
		}

		private void NewStyleDialog_Load(object sender, EventArgs e)
		{
			FillParents(null);
			cbType.DataSource = new BindingSource(StyleTypeLabels, null);
			cbType.ValueMember = "Value";
			cbType.DisplayMember = "Key";
			cbType.SelectedIndex = 0;
			CheckStyleName();
		}

		private void bOk_Click(object sender, EventArgs e)
		{
			string styleName = tbName.Text;
			// The parent is looked up by its displayed name; StyleParent stays null when "(None)"
			// is chosen.
			if (cbParent.SelectedIndex > 0)
				StyleParent = _styleSheet[cbParent.Text];

			StyleName = styleName;
			StyleType = (StyleType)((KeyValuePair<string, object>)cbType.SelectedItem).Value;
			DialogResult = DialogResult.OK;
			Close();
		}

		private void tbName_TextChanged(object sender, EventArgs e)
		{
			CheckStyleName();
		}

		private void cbType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Index -1 means no type is selected, so the parent list is disabled and reset to
			// "(None)".
			cbParent.Enabled = cbType.SelectedIndex > -1;
			if (!cbParent.Enabled)
			{
				FillParents(null);
				return;
			}
			var styleType = (StyleType)((KeyValuePair<string, object>)cbType.SelectedItem).Value;
			FillParents(styleType);
		}
	}
}
