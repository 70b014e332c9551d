/*
 * Copies a library item's dependencies into a target page report, renaming any that collide, then
 * rewrites references inside the inserted report item tree. The dependencies are data sources,
 * data sets, embedded images, embedded stylesheets and report parameters. Each Add method
 * deserializes the dependency with a serializer from the report's site, picks a free name, and
 * records a RenameInfo. It then adds the object to the Report inside a ComponentUpdate for the
 * matching property. The rename list is shared and grows in dependency order, so fix-ups inside an
 * Add method see only dependencies handled before it. DependenciesRenaming then walks the item
 * tree once after all dependencies are added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
	internal static class PageReportExtension
	{
		#region Dependencies

		/// <summary>
		/// Pairs a dependency's name from the library data with the name it got in the target
		/// report. WasRenamed is true only when GetNewName changed it.
		/// </summary>
		class RenameInfo
		{
			public RenameInfo(ReportsLibraryItemDependencyType type, string newName, string oldName)
			{
				this.Type = type;
				NewName = newName;
				this.OldName = oldName;
			}
			public ReportsLibraryItemDependencyType Type { get; private set; }
			public bool WasRenamed => this.NewName != this.OldName;
			public string NewName { get; private set; }
			public string OldName { get; private set; }
		}

		internal static void AddDependencies(this PageReport pageReport, PageReportItem pageReportItem, ReportItem reportItem)
		{
			// Without a site there is no service to get serializers from, so nothing is added and
			// the item keeps its original references.
			if (pageReport == null || pageReport.Report == null || pageReport.Report.Site == null)
			{
				return;
			}

			// One list is shared by every Add call in this loop and by the final renaming pass.
			var renameInfos = new List<RenameInfo>();

			foreach (ReportsLibraryItemDependency dependency in pageReportItem.Dependencies)
			{
				// Dependency types not listed here are skipped and produce no RenameInfo.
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

			// The item's static type is ReportItem, so this calls the ReportItem overload, which
			// handles the item itself before recursing into its children.
			DependenciesRenaming(renameInfos, reportItem);
		}

		private static void AddReportParameter(this PageReport pageReport, ReportsLibraryItemDependency dependency, List<RenameInfo> renameInfos)
		{
			// If no serializer is available the dependency is skipped and records no RenameInfo,
			// so references to it keep their old name.
			var serializationService = pageReport.Report.Site.GetService<IComponentSerializationProvider>().GetSerializer<ReportParameter>();
			if (serializationService == null)
			{
				return;
			}

			using (var stream = dependency.Data.ToStream())
			{
				var reportParameter = (ReportParameter)serializationService.Deserialize(stream);
				// The predicate passed to GetNewName is true when no existing report parameter
				// already uses the candidate name.
				var newName = ReportsLibraryHelper.GetNewName(reportParameter.Name, s => pageReport.Report.ReportParameters.OfType<ReportParameter>().All(rp => rp.Name != s));
				// The RenameInfo is recorded before the object's Name is overwritten, so OldName
				// holds the name from the library data. The same pattern recurs in each Add
				// method.
				renameInfos.Add(new RenameInfo(dependency.Type, newName, reportParameter.Name));
				reportParameter.Name = newName;

				// The valid-values query is retargeted only when its data set was renamed by an
				// earlier dependency in this call.
				if (reportParameter.ValidValues != null && reportParameter.ValidValues.DataSetReference != null && !string.IsNullOrEmpty(reportParameter.ValidValues.DataSetReference.DataSetName))
				{
					var renameInfo = renameInfos.FirstOrDefault(i => i.Type == ReportsLibraryItemDependencyType.DataSet && i.WasRenamed && i.OldName == reportParameter.ValidValues.DataSetReference.DataSetName);
					if (renameInfo != null)
					{
						reportParameter.ValidValues.DataSetReference.DataSetName = renameInfo.NewName;
					}
				}

				if (reportParameter.ValidValues != null && reportParameter.ValidValues.ParameterValues != null)
				{
					foreach (ParameterValue parameterValue in reportParameter.ValidValues.ParameterValues.Cast<ParameterValue>())
					{
						// Label and Value are checked separately. For example, a label referencing
						// parameter A, which was renamed to B, becomes "=Parameters!B.Value". This
						// parameter's own RenameInfo is already in the list, so a reference to
						// itself is also updated.
						string labelName = ReportsLibraryModel.GetParameterName(parameterValue.Label);
						if (!string.IsNullOrEmpty(labelName))
						{
							var renameInfo = renameInfos.FirstOrDefault(i => i.Type == ReportsLibraryItemDependencyType.ReportParameter && i.WasRenamed && i.OldName == labelName);
							if (renameInfo != null)
							{
								parameterValue.Label = $"=Parameters!{renameInfo.NewName}.Value";
							}
						}

						string valueName = ReportsLibraryModel.GetParameterName(parameterValue.Value);
						if (!string.IsNullOrEmpty(valueName))
						{
							var renameInfo = renameInfos.FirstOrDefault(i => i.Type == ReportsLibraryItemDependencyType.ReportParameter && i.WasRenamed && i.OldName == valueName);
							if (renameInfo != null)
							{
								parameterValue.Value = $"=Parameters!{renameInfo.NewName}.Value";
							}
						}
					}
				}

				if (reportParameter.DefaultValue != null && reportParameter.DefaultValue.Values != null)
				{
					// ToArray takes a snapshot because the loop body removes and inserts entries
					// in Values.
					foreach (ExpressionInfo expressionInfo in reportParameter.DefaultValue.Values.ToArray())
					{
						string defaultValueName = ReportsLibraryModel.GetParameterName(expressionInfo);
						if (!string.IsNullOrEmpty(defaultValueName))
						{
							var renameInfo = renameInfos.FirstOrDefault(i => i.Type == ReportsLibraryItemDependencyType.ReportParameter && i.WasRenamed && i.OldName == defaultValueName);
							if (renameInfo != null)
							{
								// The old expression is replaced at the same index, so the order
								// of the default values is preserved.
								int index = reportParameter.DefaultValue.Values.IndexOf(expressionInfo);
								reportParameter.DefaultValue.Values.RemoveAt(index);
								reportParameter.DefaultValue.Values.Insert(index, ExpressionInfo.FromString($"=Parameters!{renameInfo.NewName}.Value"));
							}
						}
					}
				}

				// The property descriptor is looked up by its string name, which must match a
				// Report property.
				var reportProperty = TypeDescriptor.GetProperties(typeof(Report))["ReportParameters"];
				using (new ComponentUpdate(pageReport.Report, reportProperty))
				{
					pageReport.Report.ReportParameters.Add(reportParameter);
				}
			}
		}

		private static void AddEmbeddedStylesheet(this PageReport pageReport, ReportsLibraryItemDependency dependency, List<RenameInfo> renameInfos)
		{
			var serializationService = pageReport.Report.Site.GetService<IComponentSerializationProvider>().GetSerializer<EmbeddedStyleSheet>();
			if (serializationService == null)
			{
				return;
			}

			using (var stream = dependency.Data.ToStream())
			{
				var styleSheet = (EmbeddedStyleSheet)serializationService.Deserialize(stream);
				// EmbeddedStyleSheets is enumerated directly, without the OfType filter used for
				// the other collections.
				string newName = ReportsLibraryHelper.GetNewName(styleSheet.Name, s => pageReport.Report.EmbeddedStyleSheets.All(es => es.Name != s));
				renameInfos.Add(new RenameInfo(dependency.Type, newName, styleSheet.Name));
				styleSheet.Name = newName;

				var reportProperty = TypeDescriptor.GetProperties(typeof(Report))["EmbeddedStyleSheets"];
				using (new ComponentUpdate(pageReport.Report, reportProperty))
				{
					pageReport.Report.EmbeddedStyleSheets.Add(styleSheet);
				}
			}
		}

		private static void AddEmbeddedImage(this PageReport pageReport, ReportsLibraryItemDependency dependency, List<RenameInfo> renameInfos)
		{
			var serializationService = pageReport.Report.Site.GetService<IComponentSerializationProvider>().GetSerializer<EmbeddedImage>();
			if (serializationService == null)
			{
				return;
			}

			using (var stream = dependency.Data.ToStream())
			{
				var embeddedImage = (EmbeddedImage)serializationService.Deserialize(stream);
				string newName = ReportsLibraryHelper.GetNewName(embeddedImage.Name, s => pageReport.Report.EmbeddedImages.OfType<EmbeddedImage>().All(ei => ei.Name != s));
				renameInfos.Add(new RenameInfo(dependency.Type, newName, embeddedImage.Name));
				embeddedImage.Name = newName;

				var reportProperty = TypeDescriptor.GetProperties(typeof(Report))["EmbeddedImages"];
				using (new ComponentUpdate(pageReport.Report, reportProperty))
				{
					pageReport.Report.EmbeddedImages.Add(embeddedImage);
				}
			}
		}

		private static void AddDataSet(this PageReport pageReport, ReportsLibraryItemDependency dependency, List<RenameInfo> renameInfos)
		{
			var serializationService = pageReport.Report.Site.GetService<IComponentSerializationProvider>().GetSerializer<DataSet>();
			if (serializationService == null)
			{
				return;
			}

			using (var stream = dependency.Data.ToStream())
			{
				var dataSet = (DataSet)serializationService.Deserialize(stream);
				string newName = ReportsLibraryHelper.GetNewName(dataSet.Name, s => pageReport.Report.DataSets.OfType<DataSet>().All(ds => ds.Name != s));
				renameInfos.Add(new RenameInfo(dependency.Type, newName, dataSet.Name));
				dataSet.Name = newName;

				// This finds a renamed data source only if its dependency came before this data
				// set in Dependencies. Otherwise the query keeps the old data source name.
				var srenameInfo = renameInfos.FirstOrDefault(i => i.Type == ReportsLibraryItemDependencyType.DataSource && i.WasRenamed && i.OldName == dataSet.Query.DataSourceName);
				if (srenameInfo != null)
				{
					dataSet.Query.DataSourceName = srenameInfo.NewName;
				}

				foreach (QueryParameter queryParameter in dataSet.Query.QueryParameters.OfType<QueryParameter>())
				{
					// Unlike the other lookups, this checks only for null, so an empty name still
					// goes through the search and simply matches no RenameInfo.
					var name = ReportsLibraryModel.GetParameterName(queryParameter.Value);
					if (name != null)
					{
						var prenameInfo = renameInfos.FirstOrDefault(i => i.Type == ReportsLibraryItemDependencyType.ReportParameter && i.WasRenamed && i.OldName == name);
						if (prenameInfo != null)
						{
							queryParameter.Value = $"=Parameters!{prenameInfo.NewName}.Value";
						}
					}
				}

				var reportProperty = TypeDescriptor.GetProperties(typeof(Report))["DataSets"];
				using (new ComponentUpdate(pageReport.Report, reportProperty))
				{
					pageReport.Report.DataSets.Add(dataSet);
				}
			}
		}

		private static void AddDataSource(this PageReport pageReport, ReportsLibraryItemDependency dependency, List<RenameInfo> renameInfos)
		{
			var serializationService = pageReport.Report.Site.GetService<IComponentSerializationProvider>().GetSerializer<DataSource>();
			if (serializationService == null)
			{
				return;
			}

			using (var stream = dependency.Data.ToStream())
			{
				var dataSource = (DataSource)serializationService.Deserialize(stream);
				string newName = ReportsLibraryHelper.GetNewName(dataSource.Name, s => pageReport.Report.DataSources.OfType<DataSource>().All(ds => ds.Name != s));
				renameInfos.Add(new RenameInfo(dependency.Type, newName, dataSource.Name));
				dataSource.Name = newName;

				var reportProperty = TypeDescriptor.GetProperties(typeof(Report))["DataSources"];
				using (new ComponentUpdate(pageReport.Report, reportProperty))
				{
					pageReport.Report.DataSources.Add(dataSource);
				}
			}
		}

		/// <summary>
		/// Walks the container's components. Report items go to the ReportItem overload; other
		/// objects are recursed into as containers. An object that is not a container arrives as
		/// null and stops the recursion there.
		/// </summary>
		private static void DependenciesRenaming(List<RenameInfo> renameInfos, IReportComponentContainer reportComponentContainer)
		{
			if (reportComponentContainer == null)
			{
				return;
			}

			foreach (object obj in reportComponentContainer.Components)
			{
				if (obj is ReportItem)
				{
					DependenciesRenaming(renameInfos, (ReportItem)obj);
				}
				else
				{
					DependenciesRenaming(renameInfos, obj as IReportComponentContainer);
				}
			}
		}

		private static void DependenciesRenaming(List<RenameInfo> renameInfos, ReportItem reportItem)
		{
			// Only renamed dependencies matter. An unchanged name needs no reference rewriting.
			foreach (RenameInfo renameInfo in renameInfos.Where(renameInfo => renameInfo.WasRenamed))
			{
				switch (renameInfo.Type)
				{
					case ReportsLibraryItemDependencyType.DataSet:
						// Data set references are updated in three places: a data region's
						// DataSetName, a custom item's CustomData when it acts as a data region,
						// and each data region of a map.
						var dataRegion = reportItem as DataRegion;
						if (dataRegion != null && dataRegion.DataSetName == renameInfo.OldName)
						{
							dataRegion.DataSetName = renameInfo.NewName;
						}

						var customReportItem = reportItem as CustomReportItem;
						if (customReportItem != null && customReportItem.IsDataRegion && customReportItem.CustomData != null && customReportItem.CustomData.DataSetName == renameInfo.OldName)
						{
							customReportItem.CustomData.DataSetName = renameInfo.NewName;
						}

						var mapItem = reportItem as Map;
						if (mapItem != null)
						{
							foreach (MapDataRegion mapDataRegion in mapItem.MapDataRegions)
							{
								if (mapDataRegion.DataSetName == renameInfo.OldName)
								{
									mapDataRegion.DataSetName = renameInfo.NewName;
								}
							}
						}

						break;

					case ReportsLibraryItemDependencyType.EmbeddedImage:
						// The Image item's Value is compared by name alone. The background image
						// is updated only when its source is Embedded.
						var imageItem = reportItem as Image;
						if (imageItem != null && imageItem.Value == renameInfo.OldName)
						{
							imageItem.Value = renameInfo.NewName;
						}

						var bgImage = reportItem.Style.BackgroundImage;
						if (bgImage.Source == ImageSource.Embedded && bgImage.Value == renameInfo.OldName)
						{
							bgImage.Value = renameInfo.NewName;
						}

						break;

					case ReportsLibraryItemDependencyType.ReportParameter:
						var textItem = reportItem as TextItem;
						if (textItem != null)
						{
							// A text value is rewritten only when GetParameterName yields the old
							// name. The whole value then becomes a plain reference to the new
							// name.
							string name = ReportsLibraryModel.GetParameterName(textItem.Value);
							if (name != null && name == renameInfo.OldName)
							{
								textItem.Value = $"=Parameters!{renameInfo.NewName}.Value";
							}
						}

						break;
				}
			}

			// Recursion into nested items happens after this item's own references are rewritten.
			// A non-container item yields null here, which ends the walk.
			DependenciesRenaming(renameInfos, reportItem as IReportComponentContainer);
		}

		#endregion
	}
}
