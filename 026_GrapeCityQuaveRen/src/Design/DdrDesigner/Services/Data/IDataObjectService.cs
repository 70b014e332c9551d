using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data
{
    /// <summary>
    /// Wraps an QuaveRen.IServiceProvider and provides helper functionality for adding and extracting objects from
    /// the System.Windows.Forms.IDataObject.
    /// </summary>
    /// <remarks>
    /// In reality, we really just wrap a System.Windows.Forms.IDataObject instance for our consumption with a few extra
    /// static methods for requesting data, checking data object states, etc.
    /// </remarks>
    internal interface IDataObjectService
    {
        /// <summary>
        /// Create a data object navigator that references this data object.
        /// </summary>
        /// <param name="forObject">The object that this navigator is for.</param>
        DataObjectNavigator CreateDataObjectNavigator(object forObject);

        /// <summary>
        /// Create a data object navigator that references this data object using the supplied data category.
        /// </summary>
        /// <param name="forObject">The object that this navigator is for.</param>
        /// <param name="category">The data object category to use when wrappting the dataObject.</param>
        /// <returns>The DataObjectNavigator created.</returns>
        DataObjectNavigator CreateDataObjectNavigator(DataObjectNavigator.Category category, object forObject);

        /// <summary>
        /// Create a data object navigator from a serialized representation of an object.
        /// </summary>
        /// <param name="category">The data object category to use when wrapping the dataObject.</param>
        /// <param name="forObjectType">The object type that serializedData represents.</param>
        /// <param name="serializedData">The serialized representation of the object of type forObjectType.</param>
        /// <returns>The DataObjectNavigator created.</returns>
        DataObjectNavigator CreateDataObjectNavigator(DataObjectNavigator.Category category, Type forObjectType, object serializedData);

        /// <summary>
        /// Get a data object navigator from the object passed in. Since the objects being passed in may or may not have
        /// been created by us, we have to do a few things to be able to be sure we're setting everything up right.
        /// </summary>
        /// <param name="fromDataObject">An object whose data includes data that was placed on the system clipboard by a data provider,
        /// data consumer, and associated mechanics (usually used for Drag-Drop and Clipboard Copy-Paste).</param>
        /// <returns>The DataObjectNavigator created.</returns>
        DataObjectNavigator GetDataObjectNavigator(IDataObject fromDataObject);

        /// <summary>
        /// Checks a System.Windows.Forms.IDataObject from drag-drop or the clipboard for toolbox
        /// data. It returns only a flag, so callers can test an incoming object before building a
        /// navigator for it with GetDataObjectNavigator.
        /// </summary>
        bool IsToolboxData(IDataObject dataObject);

        /// <summary>
        /// Determine if the specific data object is the same specified in the category.
        /// </summary>
        /// <param name="dataObject">The data object to check.</param>
        /// <param name="category">The data object category to compare with.</param>
        /// <returns>True if the data object belongs to the category.</returns>
        bool CheckDataObjectCategory(IDataObject dataObject, DataObjectNavigator.Category category);
    }
}
