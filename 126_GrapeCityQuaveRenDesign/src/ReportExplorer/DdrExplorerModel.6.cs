using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Rdl;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Design.Win.ReportExplorer.ToolTips;
using DataRegion = GrapeCity.QuaveRen.PageReportModel.DataRegion;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Common;
using GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.TypeConverters;
using GrapeCity.QuaveRen.Design.ReportExplorer;
using GrapeCity.QuaveRen.Design.Win.Common;
#if !GCEF_PACKAGES
using GrapeCity.Data;
#endif
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Themes;
using GrapeCity.Enterprise.Data.DataEngine.InfoSchemas;
using GrapeCity.Enterprise.Data.DataProvider;
using GrapeCity.Enterprise.Data.Expressions;
using Image = System.Drawing.Image;
using ThemeImage = GrapeCity.QuaveRen.Rdl.Themes.Image;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;

using DataSource = GrapeCity.QuaveRen.PageReportModel.DataSource;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
	internal partial class DdrExplorerModel : ExplorerModelBase
	{
		private static bool EndsWithRdsx(string dataSourceName)
		{
			if (string.IsNullOrEmpty(dataSourceName))
				return false;
			return string.Compare(".rdsx", Path.GetExtension(dataSourceName), true, CultureInfo.InvariantCulture) == 0;
		}

		#region Image command support

		private void RemoveEmbeddedImage()
		{
			var image = SelectedItem.Tag as EmbeddedImage;
			if (image == null)
				return;
			var index = Report.EmbeddedImages.IndexOf(image);
			if (index == -1)
				return;

			using (new ComponentUpdate(Report, EmbeddedImageDescriptor))
				Report.EmbeddedImages.RemoveAt(index);
			SelectedItem = _imagesRoot;
		}

		private void AddEmbeddedImage()
		{
			using (var dialog = new OpenFileDialog())
			{
				dialog.Filter = CommonResources.ImageFilesFilter;
				dialog.Multiselect = false;
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					var report = Report;
					if (report == null)
						return;
					var imageName = Path.GetFileNameWithoutExtension(dialog.FileName);
					if (report.EmbeddedImages.Any(image => image.Name == imageName))
					{
						MessageBox.Show(string.Format(CommonResources.ErrorDublicateImageName, imageName), CommonResources.ErrorString, MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					var fileInfo = new FileInfo(dialog.FileName);
					var embeddedImage = new EmbeddedImage()
					{
						ImageData = GetImageData(fileInfo),
						Name = ToFileName(fileInfo),
						MIMEType = MimeHelper.FromExtension(fileInfo.Extension)
					};
					var fontsFactory = ServiceProvider.GetService(typeof(IFontsFactory)) as IFontsFactory ??
						DesignTimeFontFactory.Instance;
					if (!ImageValidator.IsValid(embeddedImage, fontsFactory))
					{
						ImageValidator.ShowInvalidImageMsgBox();
						return;
					}

					using (new ComponentUpdate(report, EmbeddedImageDescriptor))
						report.EmbeddedImages.Add(embeddedImage);

					var item = BreadthFirstFind(_imagesRoot.Children, embeddedImage);
					SelectedItem = item;

				}
			}
		}

		private static PropertyDescriptor EmbeddedImageDescriptor => TypeDescriptor.GetProperties(typeof(Report))["EmbeddedImages"];

		private static string ToFileName(FileSystemInfo fileInfo)
		{
			var fileName = fileInfo.Name;
			var index = fileName.LastIndexOf('.');
			return fileName.Substring(0, index);
		}

		private static string GetImageData(FileSystemInfo fileInfo)
		{
			string imageData;
			if (fileInfo.Exists)
			{
				using (var fileStream = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read))
				{
					var buff = new byte[fileStream.Length];
					fileStream.Read(buff, 0, (int)fileStream.Length);
					fileStream.Close();
					imageData = Convert.ToBase64String(buff);
				}
			}
			else
			{
				throw new FileNotFoundException("Image file not found");
			}
			return imageData;
		}

		#endregion

		#region StyleSheet command support
		private void AddEmbeddedStyleSheet()
		{
			var uiservice = GetService<IUIService>("Unable to retrieve UIService");
			var report = PageReport.Report;
			var dialog = new StyleSheetEditorForm(report, StyleSheetSource.Embedded, ExpressionInfo.EmptyString);
			if (uiservice.ShowDialog(dialog) == DialogResult.OK)
			{
				EmbeddedStyleSheet embedded = report.EmbeddedStyleSheets.
					FirstOrDefault(item => string.Compare(item.Name, dialog.Value, true, CultureInfo.InvariantCulture) == 0);
				var styleSheetItem = BreadthFirstFind(_styleSheetsRoot.Children, embedded);
				SelectedItem = styleSheetItem;
			}
			GrapeCity.QuaveRen.Design.DdrDesigner.Designers.StyleSheetDesigner.UpdateReport(report);
		}

		private void EditEmbeddedStyleSheet()
		{
			var item = SelectedItem.Tag as EmbeddedStyleSheet;
			var uiservice = GetService<IUIService>("Unable to retrieve UIService");
			var report = PageReport.Report;
			var editor = new StyleSheetEditorForm(report, StyleSheetSource.Embedded, item.Name);
			uiservice.ShowDialog(editor);
			GrapeCity.QuaveRen.Design.DdrDesigner.Designers.StyleSheetDesigner.UpdateReport(report);
		}

		private void RemoveEmbeddedStyleSheet()
		{
			var item = SelectedItem.Tag as EmbeddedStyleSheet;
			if (item == null)
				return;
			var index = Report.EmbeddedStyleSheets.IndexOf(item);
			if (index == -1)
				return;

			using (new ComponentUpdate(Report, EmbeddedStyleSheetDescriptor))
				Report.EmbeddedStyleSheets.RemoveAt(index);
			int newIndex = Math.Min(index, Report.EmbeddedStyleSheets.Count - 1);
			var selectedItem = newIndex == -1 ? _styleSheetsRoot : FindElementByTag(Report.EmbeddedStyleSheets[newIndex]);
			SelectedItem = selectedItem;
            GrapeCity.QuaveRen.Design.DdrDesigner.Designers.StyleSheetDesigner.UpdateReport(Report);
		}

		private static PropertyDescriptor EmbeddedStyleSheetDescriptor => TypeDescriptor.GetProperties(typeof(Report))["EmbeddedStyleSheets"];

		#endregion

		#region ReportParameter command Support

		private static PropertyDescriptor ReportParametersDescriptor => TypeDescriptor.GetProperties(typeof(Report))["ReportParameters"];

		/// <summary>
		/// Creates new and adds to the report model new <see cref="GrapeCity.QuaveRen.PageReportModel.ReportParameter"/>
		/// </summary>
		private void AddParameter()
		{
			var parameter = new ReportParameter
			{
				Name = GetDefaultParameterName(Report),
			};
			parameter.Prompt = parameter.Name;
			using (var transaction = new ComponentUpdate(Report, ReportParametersDescriptor))
			{
				var lastSelectedItemTag = SelectedItem?.Tag;
				try
				{
					Report.ReportParameters.Add(parameter);
					_parametersRoot.Children = CreateParametersSubtree(Report.ReportParameters);

					var item = BreadthFirstFind(_parametersRoot.Children, parameter);
					SelectedItem = item;

					_reportDesigner.SupressReportChanged = true;
					OpenSmartPanel();
					_reportDesigner.SupressReportChanged = false;
				}
				finally
				{
					if (LastTransactionCommitted)
					{
						transaction.Commit();
					}
					else
					{
						transaction.Rollback();
						_parametersRoot.Children = CreateParametersSubtree(Report.ReportParameters);
						var item = BreadthFirstFind(Roots, lastSelectedItemTag) ?? _parametersRoot;
						SelectedItem = item;
					}
				}
			}
		}

		private static string GetDefaultParameterName(Report report)
		{
			int i = 0;
			string name;
			do
			{
				i++;
				name = string.Format(CommonResources.DefaultReportParameterName, i);
			} while (ParameterExists(report, name));

			return name;
		}

		private static bool ParameterExists(Report report, string name)
		{
			return report.ReportParameters.Cast<ReportParameter>().Any(param => string.Equals(param.Name, name));
		}
		/// <summary>
		/// Removes selected parameter, for testing only!
		/// </summary>
		public void FOR_TESTS_ONLY_RemoveSelectedParameter()
		{
			if (_selectedItem == null || !(_selectedItem.Tag is ReportParameter))
			{
				throw new InvalidOperationException("no parameter is selected");
			}
			RemoveReportParameter();

		}

		/// <summary>
		/// Removes selected <see cref="GrapeCity.QuaveRen.PageReportModel.ReportParameter"/>
		/// </summary>
		private void RemoveReportParameter()
		{
			var parameter = SelectedItem.Tag as ReportParameter;
			if (parameter == null)
				return;
			var index = Report.ReportParameters.IndexOf(parameter);
			if (index == -1)
				return;

			using (new ComponentUpdate(Report, ReportParametersDescriptor))
				Report.ReportParameters.RemoveAt(index);
			int next = Math.Min(index, Report.ReportParameters.Count - 1);
			var selectedItem = next == -1 ? _parametersRoot : FindElementByTag(Report.ReportParameters[next]);
			SelectedItem = selectedItem;
		}

		/// <summary>
		/// Updates _selectedItem when item is changed in the explorer
		/// </summary>
		/// <param name="selectedItemLabel">selected item name</param>
		private void SelectParameterItem(string selectedItemLabel)
		{
			foreach (var item in _parametersRoot.Children.ToArray())
			{
				if (item.Label == selectedItemLabel)
				{
					SelectedItem = item;
				}
			}
		}

		#endregion	
		/// <summary>
		/// Updates nodes when report parameters are changed
		/// </summary>
		/// <param name="e"></param>
		private void HandleReportParameters(ComponentChangedEventArgs e)
		{
			var newValue = e.NewValue as Collection<ReportParameter>;
			var oldValue = e.OldValue as Collection<ReportParameter>;

			_parametersRoot.Children = CreateParametersSubtree(newValue);
			//to update selected item do it through selectedItem (not in a tree node)
			if (oldValue != null && newValue != null && newValue.Count < oldValue.Count)
			{
				_selectedItem = _parametersRoot;
				RaiseSelectionChangedEvent();
			}
			else if (oldValue != null && (newValue.Count > oldValue.Count || (newValue.Count > 0 && newValue.Count == oldValue.Count)))
			{ //for copy/paste operations
				if (newValue.Count - oldValue.Count > 1)
				{
					_selectedItem = _parametersRoot;
					RaiseSelectionChangedEvent();
					return;
				}
				//select new item
				var parameter = newValue.Except(oldValue, ReportParameterComparer.Instance).FirstOrDefault();
				_selectedItem = parameter != null
					? _parametersRoot.Children.FirstOrDefault(x => x.Label == parameter.Name)
					: _selectedItem;

				RaiseSelectionChangedEvent();
			}
		}

		/// <summary>
		/// Works as <see cref="CreateParametersSubtree()"/>
		/// </summary>
		/// <returns>IExlorerItem collection with new report parameters</returns>
		/// <remarks>Created for testing this method only</remarks>
		internal IEnumerable<IExplorerItem> FOR_TESTS_ONLY_CreateParmetersSubtee()
		{
			return CreateParametersSubtree();
		}

		/// <summary>
		/// Created new subtree with repotr parameters
		/// </summary>
		/// <returns>IExlporerItems collection</returns>
		private IEnumerable<IExplorerItem> CreateParametersSubtree()
		{
			return CreateParametersSubtree(Report.ReportParameters);
		}

		/// <summary>
		/// Created new subtree with repotr parameters
		/// </summary>
		/// <param name="reportParameterCollection">collection of report parameters</param>
		/// <returns>IExlporerItems collection</returns>
		private IList<IExplorerItem> CreateParametersSubtree(Collection<ReportParameter> reportParameterCollection)
		{
			var resultList = new List<IExplorerItem>(reportParameterCollection.Count);
			resultList.AddRange(reportParameterCollection.Cast<ReportParameter>().Select(
				(parameter) => CreateDraggableTreeNode(parameter, parameter.Name, ParametersNodeImage)));
			return resultList;
		}

		/// <summary>
		/// Updates slicers node
		/// </summary>
		private void RefreshSlicersNode()
		{
			_slicersRoot.Children = CreateSlicersSubtree(Report.ReportSlicers);
		}

		/// <summary>
		/// Creates a collection of items for the slicers in the report model
		/// </summary>
		/// <returns></returns>
		private IList<IExplorerItem> CreateSlicersSubtree()
		{
			return CreateSlicersSubtree(Report.ReportSlicers);
		}

		/// <summary>
		/// Creates a collection of items for the given enumerable collection of slicers
		/// </summary>
		/// <param name="slicers"></param>
		/// <returns></returns>
		private IList<IExplorerItem> CreateSlicersSubtree(IEnumerable<ReportSlicer> slicers)
		{
			return slicers.Select(CreateSlicerNode).ToList();
		}

		/// <summary>
		/// Creates one item for the given slicer
		/// </summary>
		/// <param name="slicer"></param>
		/// <returns></returns>
		private IExplorerItem CreateSlicerNode(ReportSlicer slicer) =>
			CreateDraggableTreeNode(slicer, slicer.Name, SlicersNodeImage);

		private ReportDesigner GetReportDesigner()
		{
			return (ReportDesigner)DesignerHost.GetDesigner(Report);
		}

		private void AddSlicer()
		{
			var slicers = GetReportDesigner().DesignerProperties.ReportSlicers;

			DesignerTransaction transaction = (ServiceProvider.GetService(typeof(CoreTransactionService)) as CoreTransactionService).CreateTransaction(Guid.NewGuid().ToString());
			var lastSelectedItemTag = SelectedItem?.Tag;
			try
			{
				slicers.AddWithNotify();
				_reportDesigner.SupressReportChanged = true;
				OpenSmartPanel();
				_reportDesigner.SupressReportChanged = false;
			}
			finally
			{
				if (LastTransactionCommitted)
				{
					transaction.Commit();
				}
				else
				{
					transaction.Cancel();
					RefreshSlicersNode();
					var item = BreadthFirstFind(Roots, lastSelectedItemTag) ?? _slicersRoot;
					SelectedItem = item;
				}
			}
		}

		private void RemoveSlicer()
		{
			var removeSlicer = SelectedItem.Tag as ReportSlicer;
			if (removeSlicer == null)
			{
				return;
			}
			var index = Report.ReportSlicers.IndexOf(removeSlicer);
			var collection = GetReportDesigner().DesignerProperties.ReportSlicers;
			collection.RemoveWithNotify(collection[index]);
			var nextIndex = Math.Min(index, Report.ReportSlicers.Count - 1);
			var items = nextIndex == -1 ? _slicersRoot : FindElementByTag(Report.ReportSlicers[nextIndex]);
			SelectItem(items);
		}

		/// <summary>
		/// Updates slicers node and selected slicer when using Undo or Redo operations
		/// </summary>
		private void HandleReportSlicersCollectionChanged(ComponentChangedEventArgs e)
		{
			var newValue = (object[])e.NewValue;
			var oldValue = (object[])e.OldValue;

			_slicersRoot.Children = CreateSlicersSubtree(newValue.OfType<ReportSlicer>());

			//to update selected item do it through selectedItem (not in a tree node)
			if (newValue.Length < oldValue.Length)
			{
				_selectedItem = _slicersRoot;
				RaiseSelectionChangedEvent();
			}
			else if (newValue.Length > oldValue.Length || (newValue.Length > 0 && newValue.Length == oldValue.Length))
			{
				if (newValue.Length - oldValue.Length > 1)
				{
					SelectItem(_slicersRoot);
					return;
				}
				//select new item
				var slicer = newValue.Except(oldValue).FirstOrDefault();
				SelectItem(_slicersRoot.Children.FirstOrDefault(x => x.Tag == slicer));
			}
		}

		/// <summary>
		/// Updates slicers node and selected slicer when using (re)-Do, Cut or Paste operations
		/// </summary>
		private void HandleReportSlicerChanged(ComponentChangedEventArgs e)
		{
			RefreshSlicersNode();

			var item = _slicersRoot.Children.FirstOrDefault(x => x.Tag == e.Component);
			SelectItem(item);
		}

		private void SelectItem(IExplorerItem item)
		{
			_selectedItem = item;
			UpdateCommandsState();
			RaiseSelectionChangedEvent();
		}

		private sealed partial class ReportExplorerCommandProcessor : StandardCommandProcessor
		{
			private readonly DdrExplorerModel _model;

			public ReportExplorerCommandProcessor(DdrExplorerModel ddrExplorerModel)
			{
				_model = ddrExplorerModel;
				InitializeHandlersMap();
			}
		}

		#region Private values

		private static readonly Type[] UnselectableTypes =
		{
			typeof (ExpressionInfo),
			typeof (GrapeCity.QuaveRen.PageReportModel.ReportParameter),
			typeof (ReportSlicer),
			typeof (EmbeddedImage),
			typeof (DataSource),
			typeof (GrapeCity.QuaveRen.PageReportModel.DataSet),
			typeof (SchemaFieldImp),
			typeof (ThemeImage),
			typeof (RootTag),
			typeof (StyleSheet),
			typeof (EmbeddedStyleSheet)
		};

		private static readonly string SharedDataSourceFileDialogTitle = CommonResources.SharedDataSourceFileDialogTitle;

		private static readonly PropertyDescriptor ReportSlicersDescriptor = TypeDescriptor.GetProperties(typeof(Report))["ReportSlicers"];

		#endregion
	}
}
