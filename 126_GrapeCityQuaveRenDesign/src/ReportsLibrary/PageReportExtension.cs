/*
 * Copies a library item's dependencies into a page report. Each dependency's serialized data is
 * read with a serializer from the report site's IComponentSerializationProvider and given a name
 * that is unique in the matching report collection. It is then added to the report inside a
 * ComponentUpdate scope. Every rename is recorded in one shared list, and later dependencies check
 * earlier records to fix their own references, so the order of the dependencies matters. Once all
 * are added, the inserted report item and its nested components are walked so their references use
 * the new names.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
	internal static class PageReportExtension
	{
		/// <summary>
		/// Holds one dependency's name before and after GetNewName made it unique; WasRenamed is
		/// true only when a suffix was appended, e.g. "Sales" becoming "Sales_1".
		/// </summary>
		private class RenameInfo
		{
			public RenameInfo(ReportsLibraryItemDependencyType type, string newName, string oldName)
			{
				Type = type;
				NewName = newName;
				OldName = oldName;
			}

			public ReportsLibraryItemDependencyType Type { get; private set; }

			public bool WasRenamed { get { return NewName != OldName; } }

			public string NewName { get; private set; }

			public string OldName { get; private set; }
		}

		/// <summary>
		/// Returns silently when there is no report or site. Dependency types without a case in the
		/// switch are skipped and leave no rename record.
		/// </summary>
		internal static void AddDependencies(this PageReport pageReport, PageReportItem pageReportItem, ReportItem reportItem)
		{
			if (pageReport == null || pageReport.Report == null || pageReport.Report.Site == null)
				return;
			// Shared by every Add* call. A dependency can only fix references to dependencies that
			// appear before it in pageReportItem.Dependencies, because later ones are not yet
			// recorded.
			var renameInfos = new List<RenameInfo>();
			foreach (ReportsLibraryItemDependency dependency in pageReportItem.Dependencies)
			{
				switch (dependency.Type)
				{
					case ReportsLibraryItemDependencyType.DataSource:
						AddDataSource(pageReport, dependency, renameInfos);
						break;
					case ReportsLibraryItemDependencyType.DataSet:
						AddDataSet(pageReport, dependency, renameInfos);
						break;
					case ReportsLibraryItemDependencyType.EmbeddedImage:
						AddEmbeddedImage(pageReport, dependency, renameInfos);
						break;
					case ReportsLibraryItemDependencyType.EmbeddedStylesheet:
						AddEmbeddedStylesheet(pageReport, dependency, renameInfos);
						break;
					case ReportsLibraryItemDependencyType.ReportParameter:
						AddReportParameter(pageReport, dependency, renameInfos);
						break;
				}
			}
			// Runs only after every dependency is added, so the item sees the complete list of
			// renames.
			DependenciesRenaming(renameInfos, reportItem);
		}

		/// <summary>
		/// Example: if the report already has "Region", the incoming parameter becomes "Region_1".
		/// Its own record is added before its values are scanned, so references to its own old name
		/// are rewritten as well.
		/// </summary>
		private static void AddReportParameter(this PageReport pageReport, ReportsLibraryItemDependency dependency, List<RenameInfo> renameInfos)
		{
			// With no serializer the dependency is skipped and leaves no record, so references to
			// it elsewhere keep the old name.
			var serializer = pageReport.Report.Site.GetService<IComponentSerializationProvider>().GetSerializer<ReportParameter>();
			if (serializer == null)
				return;
			using (Stream stream = ReportsLibraryHelper.ToStream(dependency.Data))
			{
				var reportParameter = (ReportParameter)serializer.Deserialize(stream);

				var newName = ReportsLibraryHelper.GetNewName(reportParameter.Name, (string s) => pageReport.Report.ReportParameters.OfType<ReportParameter>().All<ReportParameter>((Func<ReportParameter, bool>)((ReportParameter rp) => rp.Name != s)));
				renameInfos.Add(new RenameInfo(dependency.Type, newName, reportParameter.Name));
				reportParameter.Name = newName;

				if (reportParameter.ValidValues != null && reportParameter.ValidValues.DataSetReference != null &&
					!string.IsNullOrEmpty(reportParameter.ValidValues.DataSetReference.DataSetName))
				{
					// Matches only a DataSet record that was renamed and whose old name equals the
					// referenced data set name.
					var info = renameInfos.FirstOrDefault((Func<RenameInfo, bool>)(i => i.Type == ReportsLibraryItemDependencyType.DataSet && i.WasRenamed && i.OldName == reportParameter.ValidValues.DataSetReference.DataSetName));
					if (info != null)
						reportParameter.ValidValues.DataSetReference.DataSetName = info.NewName;
				}
				if (reportParameter.ValidValues != null && reportParameter.ValidValues.ParameterValues != null)
				{
					foreach (ParameterValue parameterValue in reportParameter.ValidValues.ParameterValues.Cast<ParameterValue>())
					{
						// A label or value is rewritten only when GetParameterName yields a name;
						// other expressions are left as they are.
						var labelName = ReportsLibraryModel.GetParameterName(parameterValue.Label);
						if (!string.IsNullOrEmpty(labelName))
						{
							var info = renameInfos.FirstOrDefault((Func<RenameInfo, bool>)(i => i.Type == ReportsLibraryItemDependencyType.ReportParameter && i.WasRenamed && i.OldName == labelName));
							if (info != null)
								parameterValue.Label = (ExpressionInfo)("=Parameters!" + info.NewName + ".Value");
						}
						var valueName = ReportsLibraryModel.GetParameterName(parameterValue.Value);
						if (!string.IsNullOrEmpty(valueName))
						{
							var info = renameInfos.FirstOrDefault((Func<RenameInfo, bool>)(i => i.Type == ReportsLibraryItemDependencyType.ReportParameter && i.WasRenamed && i.OldName == valueName));
							if (info != null)
								parameterValue.Value = (ExpressionInfo)("=Parameters!" + info.NewName + ".Value");
						}
					}
				}
				if (reportParameter.DefaultValue != null && reportParameter.DefaultValue.Values != null)
				{
					// Iterates over a ToArray snapshot because the Values list is changed inside
					// the loop. RemoveAt followed by Insert at the same index keeps the
					// replacement in the original position.
					foreach (var expression in reportParameter.DefaultValue.Values.ToArray())
					{
						var name = ReportsLibraryModel.GetParameterName(expression);
						if (!string.IsNullOrEmpty(name))
						{
							var info = renameInfos.FirstOrDefault((Func<RenameInfo, bool>)(i => i.Type == ReportsLibraryItemDependencyType.ReportParameter && i.WasRenamed && i.OldName == name));
							if (info != null)
							{
								var index = reportParameter.DefaultValue.Values.IndexOf(expression);
								reportParameter.DefaultValue.Values.RemoveAt(index);
								reportParameter.DefaultValue.Values.Insert(index, ExpressionInfo.FromString("=Parameters!" + info.NewName + ".Value"));
							}
						}
					}
				}

				// The add is scoped to the Report's ReportParameters property descriptor; each
				// Add* method below uses the same pattern for its own collection.
				using (new ComponentUpdate(pageReport.Report, TypeDescriptor.GetProperties(typeof(Report))["ReportParameters"]))
				{
					pageReport.Report.ReportParameters.Add(reportParameter);
					return;
				}
			}
		}

		/// <summary>
		/// Only the style sheet's name is adjusted; nothing inside it is rewritten.
		/// </summary>
		private static void AddEmbeddedStylesheet(this PageReport pageReport, ReportsLibraryItemDependency dependency, List<RenameInfo> renameInfos)
		{
			var serializer = pageReport.Report.Site.GetService<IComponentSerializationProvider>().GetSerializer<EmbeddedStyleSheet>();
			if (serializer == null)
				return;
			using (Stream stream = ReportsLibraryHelper.ToStream(dependency.Data))
			{
				var embeddedStyleSheet = (EmbeddedStyleSheet)serializer.Deserialize(stream);
				var newName = ReportsLibraryHelper.GetNewName(embeddedStyleSheet.Name, (string s) => pageReport.Report.EmbeddedStyleSheets.All<EmbeddedStyleSheet>((Func<EmbeddedStyleSheet, bool>)(es => es.Name != s)));
				renameInfos.Add(new RenameInfo(dependency.Type, newName, embeddedStyleSheet.Name));
				embeddedStyleSheet.Name = newName;
				using (new ComponentUpdate(pageReport.Report, TypeDescriptor.GetProperties(typeof(Report))["EmbeddedStyleSheets"]))
				{
					pageReport.Report.EmbeddedStyleSheets.Add(embeddedStyleSheet);
					return;
				}
			}
		}

		/// <summary>
		/// Only the image's name is adjusted; references to it are fixed later by
		/// DependenciesRenaming.
		/// </summary>
		private static void AddEmbeddedImage(this PageReport pageReport, ReportsLibraryItemDependency dependency, List<RenameInfo> renameInfos)
		{
			var serializer = pageReport.Report.Site.GetService<IComponentSerializationProvider>().GetSerializer<EmbeddedImage>();
			if (serializer == null)
				return;
			using (Stream stream = ReportsLibraryHelper.ToStream(dependency.Data))
			{
				var embeddedImage = (EmbeddedImage)serializer.Deserialize(stream);
				var newName = ReportsLibraryHelper.GetNewName(embeddedImage.Name, (string s) => pageReport.Report.EmbeddedImages.OfType<EmbeddedImage>().All<EmbeddedImage>((Func<EmbeddedImage, bool>)(ei => ei.Name != s)));
				renameInfos.Add(new RenameInfo(dependency.Type, newName, embeddedImage.Name));
				embeddedImage.Name = newName;
				using (new ComponentUpdate(pageReport.Report, TypeDescriptor.GetProperties(typeof(Report))["EmbeddedImages"]))
				{
					pageReport.Report.EmbeddedImages.Add(embeddedImage);
					return;
				}
			}
		}

		private static void AddDataSet(this PageReport pageReport, ReportsLibraryItemDependency dependency, List<RenameInfo> renameInfos)
		{
			var serializer = pageReport.Report.Site.GetService<IComponentSerializationProvider>().GetSerializer<DataSet>();
			if (serializer == null)
				return;
			using (Stream stream = ReportsLibraryHelper.ToStream(dependency.Data))
			{
				var dataSet = (DataSet)serializer.Deserialize(stream);
				var newName = ReportsLibraryHelper.GetNewName(dataSet.Name, (string s) => pageReport.Report.DataSets.OfType<DataSet>().All<DataSet>((Func<DataSet, bool>)(ds => ds.Name != s)));
				renameInfos.Add(new RenameInfo(dependency.Type, newName, dataSet.Name));
				dataSet.Name = newName;
				// Points the query at the renamed data source, but only when that DataSource
				// dependency came earlier in the list.
				var info1 = renameInfos.FirstOrDefault((Func<RenameInfo, bool>)(i => i.Type == ReportsLibraryItemDependencyType.DataSource && i.WasRenamed && i.OldName == dataSet.Query.DataSourceName));
				if (info1 != null)
					dataSet.Query.DataSourceName = info1.NewName;
				// Query parameter values that reference an earlier renamed report parameter are
				// rewritten to "=Parameters!NewName.Value".
				foreach (QueryParameter queryParameter in dataSet.Query.QueryParameters.OfType<QueryParameter>())
				{
					var name = ReportsLibraryModel.GetParameterName(queryParameter.Value);
					if (name != null)
					{
						var info2 = renameInfos.FirstOrDefault((Func<RenameInfo, bool>)(i => i.Type == ReportsLibraryItemDependencyType.ReportParameter && i.WasRenamed && i.OldName == name));
						if (info2 != null)
							queryParameter.Value = (ExpressionInfo)("=Parameters!" + info2.NewName + ".Value");
					}
				}
				using (new ComponentUpdate(pageReport.Report, TypeDescriptor.GetProperties(typeof(Report))["DataSets"]))
				{
					pageReport.Report.DataSets.Add(dataSet);
					return;
				}
			}
		}

		/// <summary>
		/// Data sources carry no references that need rewriting, so only the name is adjusted.
		/// </summary>
		private static void AddDataSource(this PageReport pageReport, ReportsLibraryItemDependency dependency, List<RenameInfo> renameInfos)
		{
			var serializer = pageReport.Report.Site.GetService<IComponentSerializationProvider>().GetSerializer<DataSource>();
			if (serializer == null)
				return;
			using (Stream stream = ReportsLibraryHelper.ToStream(dependency.Data))
			{
				var dataSource = (DataSource)serializer.Deserialize(stream);
				var newName = ReportsLibraryHelper.GetNewName(dataSource.Name, (string s) => pageReport.Report.DataSources.OfType<DataSource>().All<DataSource>((Func<DataSource, bool>)(ds => ds.Name != s)));
				renameInfos.Add(new RenameInfo(dependency.Type, newName, dataSource.Name));
				dataSource.Name = newName;
				using (new ComponentUpdate(pageReport.Report, TypeDescriptor.GetProperties(typeof(Report))["DataSources"]))
				{
					pageReport.Report.DataSources.Add(dataSource);
					return;
				}
			}
		}

		/// <summary>
		/// Applies each actual rename to this item, then to its nested components through the
		/// container overload. Records whose names did not change are filtered out.
		/// </summary>
		private static void DependenciesRenaming(List<RenameInfo> renameInfos, ReportItem reportItem)
		{
			foreach (RenameInfo item in from renameInfo in renameInfos
										where renameInfo.WasRenamed
										select renameInfo)
			{
				switch (item.Type)
				{
					case ReportsLibraryItemDependencyType.DataSet:
						// A data set rename reaches data regions, custom items flagged as data
						// regions, and every MapDataRegion of a map.
						var dataRegion = reportItem as DataRegion;
						if (dataRegion != null && dataRegion.DataSetName == item.OldName)
							dataRegion.DataSetName = item.NewName;
						var customReportItem = reportItem as CustomReportItem;
						if (customReportItem != null && customReportItem.IsDataRegion && customReportItem.CustomData != null && customReportItem.CustomData.DataSetName == item.OldName)
							customReportItem.CustomData.DataSetName = item.NewName;
						var map = reportItem as Map;
						if (map != null)
						{
							foreach (MapDataRegion mapDataRegion in map.MapDataRegions)
							{
								if (mapDataRegion.DataSetName == item.OldName)
									mapDataRegion.DataSetName = item.NewName;
							}
							break;
						}
						break;
					case ReportsLibraryItemDependencyType.EmbeddedImage:
						var image = reportItem as Image;
						// Compares against the old name as a plain expression, so an image value
						// that refers to the image in any other form is not updated.
						if (image != null && image.Value == (ExpressionInfo)item.OldName)
							image.Value = (ExpressionInfo)item.NewName;
						BackgroundImage backgroundImage = reportItem.Style.BackgroundImage;
						// A background image is updated only when its source is Embedded, since
						// only then does the value name an embedded image.
						if (backgroundImage.Source == ImageSource.Embedded && backgroundImage.Value == (ExpressionInfo)item.OldName)
							backgroundImage.Value = (ExpressionInfo)item.NewName;
						break;
					case ReportsLibraryItemDependencyType.ReportParameter:
						var textItem = reportItem as TextItem;
						if (textItem != null)
						{
							// Rewritten only when GetParameterName finds the old parameter name in
							// the text value; any other text is left as it is.
							var name = ReportsLibraryModel.GetParameterName(textItem.Value);
							if (name != null && name == item.OldName)
								textItem.Value = (ExpressionInfo)("=Parameters!" + item.NewName + ".Value");
							break;
						}
						break;
				}
			}
			// Recurses into children after the item itself; a non-container item yields null and
			// ends the recursion there.
			DependenciesRenaming(renameInfos, reportItem as IReportComponentContainer);
		}

		/// <summary>
		/// Report items go back through the item overload so they are renamed and then recursed
		/// into; other components are tried as containers, and null ends the walk.
		/// </summary>
		private static void DependenciesRenaming(List<RenameInfo> renameInfos, IReportComponentContainer reportComponentContainer)
		{
			if (reportComponentContainer == null)
				return;
			foreach (object component in reportComponentContainer.Components)
			{
				if (component is ReportItem)
					DependenciesRenaming(renameInfos, component as ReportItem);
				else
					DependenciesRenaming(renameInfos, component as IReportComponentContainer);
			}
		}
	}
}
