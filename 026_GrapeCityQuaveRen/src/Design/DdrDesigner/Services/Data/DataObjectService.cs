/*
 * Turns clipboard or drag-and-drop data objects into DataObjectNavigator instances by probing
 * formats in a fixed priority: the report-item GUID format, then a toolbox item, a stored
 * navigator, a serialized report item collection, a library page report item, and finally the raw
 * data of the first listed format as BLOB. A private category check repeats the same priority, so
 * CheckDataObjectCategory classifies a data object as GetDataObjectNavigator would wrap it. The
 * factory overloads forward straight to DataObjectNavigator constructors.
 */
using System;
using System.Diagnostics;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data
{
	/// <summary>
	/// Defines private GDDR-specific representation for clipboard data.
	/// Can be serialized to and deserialized from <see cref="System.Windows.Forms.IDataObject"/>.
	/// </summary>
	internal sealed class DataObjectService : IDataObjectService
	{
		/// <summary>
		/// Clipboard format name for a stream that holds a report item's GUID; it is tested before
		/// every other format in both lookups below.
		/// </summary>
		private const string ReportsReportItemGuid = "532E2120-DBDE-4158-A264-3DFB87B24FD6";

		#region IDataObjectService Members

		/// <summary>
		/// Creates <see cref="DataObjectNavigator"/> from provided generic object.
		/// </summary>
		public DataObjectNavigator CreateDataObjectNavigator(object forObject)
		{
			return new DataObjectNavigator(forObject);
		}

		/// <summary>
		/// Wraps already-serialized data with an explicit category and type, matching how the
		/// format branches of GetDataObjectNavigator build navigators.
		/// </summary>
		public DataObjectNavigator CreateDataObjectNavigator(DataObjectNavigator.Category category, Type forObjectType, object serializedData)
		{
			return new DataObjectNavigator(category, forObjectType, serializedData);
		}

		public DataObjectNavigator CreateDataObjectNavigator(DataObjectNavigator.Category category, object forObject)
		{
			return new DataObjectNavigator(category, forObject);
		}

		/// <summary>
		/// Retrieves GDDR-specific data from <see cref="System.Windows.Forms.IDataObject"/>.
		/// </summary>
		/// <param name="fromDataObject"><see cref="System.Windows.Forms.IDataObject"/> to use.</param>
		/// <returns><see cref="DataObjectNavigator"/> created from data contained in provided <see cref="System.Windows.Forms.IDataObject"/>.</returns>
		public DataObjectNavigator GetDataObjectNavigator(System.Windows.Forms.IDataObject fromDataObject)
		{
			if (fromDataObject == null)
			{
				throw new ArgumentNullException("fromDataObject");
			}
			DataObjectNavigator dataObjectNavigator;
			// The GUID format wins over all others, so a data object that also holds a toolbox
			// item is still read through the GUID; the GUID maps to a type through the global
			// TypeResolver, and null is returned when that service is absent.
			if (fromDataObject.GetDataPresent(DataObjectService.ReportsReportItemGuid))
			{
                Guid guid = Utils.ReadGuidFromStream(fromDataObject.GetData(ReportsReportItemGuid) as System.IO.Stream);
				TypeResolver typeResolver = GlobalServices.Instance.GetService(typeof (TypeResolver)) as TypeResolver;
				if (typeResolver == null)
				{
					return null;
				}
				Type reportItem = typeResolver.GetReportItem(guid);
				// Only the type is carried, with no serialized data.
				dataObjectNavigator = new DataObjectNavigator(DataObjectNavigator.Category.ReportItem, reportItem, null);
			}
			else if (fromDataObject.GetDataPresent(typeof (System.Drawing.Design.ToolboxItem)))
			{
				System.Drawing.Design.ToolboxItem toolboxItem = fromDataObject.GetData(typeof (System.Drawing.Design.ToolboxItem)) as System.Drawing.Design.ToolboxItem;
				if (toolboxItem == null)
				{
					return null;
				}
				// A toolbox item whose type Utils cannot resolve yields null rather than a
				// navigator.
				Type type = Utils.GetType(toolboxItem);
				if (type == null)
				{
					return null;
				}
				dataObjectNavigator = new DataObjectNavigator(DataObjectNavigator.Category.ReportItem, type, null);
			}
			else
			{
                if (fromDataObject.GetDataPresent(typeof(DataObjectNavigator)))
				{
					// A navigator stored directly is returned as is; if the stored object is not a
					// navigator, the as-cast yields null.
					dataObjectNavigator = (fromDataObject.GetData(typeof (DataObjectNavigator)) as DataObjectNavigator);
				}
				else
				{
					if (fromDataObject.GetDataPresent(typeof (SerializedReportItemCollection)))
					{
						dataObjectNavigator = new DataObjectNavigator(DataObjectNavigator.Category.ReportItem, typeof (SerializedReportItemCollection), fromDataObject.GetData(typeof (SerializedReportItemCollection)));
					}
					else
					{
						if (fromDataObject.GetDataPresent(typeof(GrapeCity.QuaveRen.Design.ReportsLibrary.PageReportItem)))
						{
							dataObjectNavigator = new DataObjectNavigator(DataObjectNavigator.Category.ReportsLibraryReportItem, typeof(GrapeCity.QuaveRen.Design.ReportsLibrary.PageReportItem), fromDataObject.GetData(typeof(GrapeCity.QuaveRen.Design.ReportsLibrary.PageReportItem)));
						}
						else
						{
							// Only the first listed format is read; data offering "Text" then
							// "Rtf" becomes a BLOB navigator holding the "Text" data.
							string[] formats = fromDataObject.GetFormats();
							if (formats == null || formats.Length == 0)
							{
								Trace.TraceWarning("Failed to obtain data object formats");
								return null;
							}
							dataObjectNavigator = new DataObjectNavigator(DataObjectNavigator.Category.BLOB, fromDataObject.GetData(formats[0]));
						}
					}
				}
			}
			return dataObjectNavigator;
		}

		/// <summary>
		/// Follows the same order as GetDataObjectNavigator but only classifies: an unusable
		/// toolbox item gives Empty where that method gives null, the GUID case does not consult
		/// TypeResolver, and anything unmatched is BLOB even when no formats exist.
		/// </summary>
		private static DataObjectNavigator.Category GetDataObjectNavigatorCategory(System.Windows.Forms.IDataObject fromDataObject)
		{
			if (fromDataObject.GetDataPresent(DataObjectService.ReportsReportItemGuid))
			{
				return DataObjectNavigator.Category.ReportItem;
			}
			if (fromDataObject.GetDataPresent(typeof (System.Drawing.Design.ToolboxItem)))
			{
				System.Drawing.Design.ToolboxItem toolboxItem = fromDataObject.GetData(typeof (System.Drawing.Design.ToolboxItem)) as System.Drawing.Design.ToolboxItem;
				if (toolboxItem == null)
				{
					return DataObjectNavigator.Category.Empty;
				}
				if (Utils.GetType(toolboxItem) == null)
				{
					return DataObjectNavigator.Category.Empty;
				}
				return DataObjectNavigator.Category.ReportItem;
			}
			else
			{
				if (fromDataObject.GetDataPresent(typeof (DataObjectNavigator)))
				{
					// The category is taken from the stored navigator itself.
					return (fromDataObject.GetData(typeof (DataObjectNavigator)) as DataObjectNavigator).ObjectCategory;
				}
				if (fromDataObject.GetDataPresent(typeof (SerializedReportItemCollection)))
				{
					return DataObjectNavigator.Category.ReportItem;
				}
				if (fromDataObject.GetDataPresent(typeof(GrapeCity.QuaveRen.Design.ReportsLibrary.PageReportItem)))
				{
					return DataObjectNavigator.Category.ReportsLibraryReportItem;
				}
			}
			return DataObjectNavigator.Category.BLOB;
		}

		public bool IsToolboxData(System.Windows.Forms.IDataObject dataObject)
		{
			// True for either toolbox form, a ToolboxItem or the GUID format; a null data object
			// gives false.
			return dataObject != null && (dataObject.GetDataPresent(typeof (System.Drawing.Design.ToolboxItem)) || dataObject.GetDataPresent(DataObjectService.ReportsReportItemGuid));
			}

		public bool CheckDataObjectCategory(System.Windows.Forms.IDataObject dataObject, DataObjectNavigator.Category category)
		{
			// A data object holding only a SerializedReportItemCollection matches ReportItem but
			// not BLOB.
			return category == DataObjectService.GetDataObjectNavigatorCategory(dataObject);
		}
		#endregion
	}
}
