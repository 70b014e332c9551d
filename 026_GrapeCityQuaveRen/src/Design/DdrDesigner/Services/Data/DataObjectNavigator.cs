using PM = GrapeCity.QuaveRen.PageReportModel;

using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data
{
	/// <summary>
	/// Provides accessibility for the complex objects, such as DataSet+DataSetElements, ReportItems, etc.
	/// </summary>
	[Serializable]
	internal sealed class DataObjectNavigator : IDataFieldValueResolver
	{
		/// <summary>
		/// Specifies target object category.
		/// </summary>
		public enum Category : int
		{
			/// <summary>
			/// Object contains layout data.
			/// </summary>
			BLOB = 0,
			/// <summary>
			/// Object contains data fields to represent an object.
			/// </summary>
			ReportData,
			/// <summary>
			/// Object contains layout information.
			/// </summary>
			ReportItem,
			ReportsLibraryReportItem,
			Empty = 0xff
		}

		#region serializer-aware constructors

		/// <summary>
		/// Default constructor defines several inner properties to be in their initial state defined with Category.Empty.
		/// Used by a Serializer to process related pre-built byte array data, i.e. to instantiate an object of this class.
		/// </summary>
		private DataObjectNavigator()
		{
			Nodes = new DataObjectNavigatorCollection();
		}
		#endregion

		#region public constructors

		/// <summary>
		/// Instantiate a DataObjectNavigator, which can host any object data serialized to byte array
		/// along with definitions of the object category, type of the object and parsing behavior.
		/// Use this one to bind some packed byte array stream data, like one processed by .NET serializers.
		/// </summary>
		/// <param name="category">Category of the object, can define a target operation.</param>
		/// <param name="objectType">Type of the serialized object.</param>
		/// <param name="serializedData">Byte array containing data serialized by design-time serializer.</param>
		internal DataObjectNavigator(Category category, Type objectType, object serializedData)
			: this()
		{
			if (objectType == null)
			{
				throw new ArgumentNullException("objectType");
			}
			if (serializedData == null)
			{
				Trace.TraceWarning("Serialized object has not been supplied: assuming a GUID for new object");
			}
			ObjectCategory = category;
			ObjectType = objectType;
			SerializedData = serializedData;
		}

		/// <summary>
		/// Binds a specified object with this DataObjectNavigator guessing the object category by its type.
		/// Use this method if you need to handle some known object without worrying of Category property.
		/// </summary>
		/// <param name="forObject">An object to bind with.</param>
		internal DataObjectNavigator(object forObject)
			: this()
		{
			if (forObject == null)
			{
				throw new ArgumentNullException("forObject");
			}
			_rawObject = forObject;
			ObjectType = forObject.GetType();
			if (forObject is PM.IDataSet || forObject is PM.Field)
			{
				ObjectCategory = Category.ReportData;
			}
			else if (forObject is PM.ReportItem || forObject is SerializedReportItemCollection)
			{
				ObjectCategory = Category.ReportItem;
			}
			else
			{
				ObjectCategory = Category.BLOB;
			}
		}

		/// <summary>
		/// Binds a specified object with this DataObjectNavigator and overrides an object category detection.
		/// </summary>
		/// <param name="category">Category of an object to be bound.</param>
		/// <param name="forObject">An object to bind with.</param>
		internal DataObjectNavigator(Category category, object forObject)
			: this()
		{
			if (forObject == null)
			{
				Trace.TraceError("Invalid object in the keyboard");
			}
			ObjectCategory = category;
			_rawObject = forObject;
			ObjectType = forObject != null ? forObject.GetType() : typeof(object);
		}
		#endregion

		#region types and inner fields declaration

		/// <summary>
		/// Collection of the sub-navigators to navigate a collection or to browse a sequence querying an element type.
		/// </summary>
		internal DataObjectNavigatorCollection Nodes
		{
			get;
			private set;
		}

		private object _rawObject;
		#endregion

		#region properties

		public Category ObjectCategory
		{
			get;
			private set;
		}

		public Type ObjectType
		{
			get;
			private set;
		}

		public bool CanDeserialize
		{
			get
			{
				return (_rawObject != null) || (SerializedData != null);
			}
		}
		#endregion

		#region methods

		/// <summary>
		/// Gets deserialized object, can raise an exception if bounded byte array is invalid.
		/// </summary>
		/// <returns>Instance of object bound to this navigator as raw object or deserialized object.</returns>
		/// <exception cref="SerializationException"/>
		public object GetObject()
		{
			if (this._rawObject != null)
			{
				return _rawObject;
			}
			if (SerializedData == null)
			{
				Trace.TraceError("Can't deserialize object");
				return null;
			}
			var mem = SerializedData as Stream;
			if (mem != null)
				_rawObject = new BinaryFormatter().Deserialize(mem);
			return _rawObject;
		}

		public object SerializedData
		{
			get;
			private set;
		}
		#endregion

		bool IDataFieldValueResolver.IsDataField()
		{
			return ObjectCategory == Category.ReportData;
		}

		ExpressionInfo IDataFieldValueResolver.ResolveDataFieldValue(PM.ReportItem reportItem, bool aggregate, bool isNumeral, out ExpressionInfo label, out string dataSetName)
		{
			if (ObjectCategory != Category.ReportData)
			{
				throw new InvalidOperationException();
			}
			return Utils.GetFieldValueForCustomReportItem(reportItem, this, aggregate, isNumeral, out label, out dataSetName);
		}
	}
}
