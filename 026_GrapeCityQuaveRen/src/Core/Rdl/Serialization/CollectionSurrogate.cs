/*
 * Writes a list-typed report collection to RDL XML as one wrapping element, whose name each
 * subclass supplies. Each item goes to the surrogate registered for that item's own runtime type.
 * ReportItemsSurrogate uses the wrapper name ReportItems.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	#region ReportItemCollection Surrogate
	
	internal sealed class ReportItemsSurrogate : CollectionSurrogate<ReportItemCollection, ReportItem>
	{
		public ReportItemsSurrogate(RdlManager manager) : base(manager)
		{
		}
		
		/// <summary>
		/// Gets the rdl element name for this surrogate.
		/// </summary>
		public override string ElementName
		{
			get { return "ReportItems"; }
		}
	}

	#endregion

	/// <summary>
	/// TCollection must be a reference-type list with a parameterless constructor, and ObjectType
	/// reports it as the handled type.
	/// </summary>
	internal abstract class CollectionSurrogate<TCollection, TItem> : ReportObjectSerializer
		where TCollection : class, IList<TItem>, new()
		where TItem : class
	{
		protected CollectionSurrogate(RdlManager manager) : base(manager)
		{
		}

		public override Type ObjectType
		{
			get { return typeof(TCollection); }
		}

		protected override void WriteObject(object itemsObject, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin Collection Surrogate OnWrite");

			var items = (TCollection)itemsObject;

			// An empty collection writes nothing, not even an empty wrapper element.
			if (items.Count == 0)
				return;

			writer.WriteStartElement(ElementName);

			foreach (TItem item in items)
			{
				Type itemType = item.GetType();
				// The lookup uses the item's runtime type rather than TItem, so each derived item
				// is written by its own surrogate.
				ReportObjectSerializer surrogate = Manager.Surrogates.GetSurrogate(itemType);
				if (surrogate == null)
				{
					// An item with no surrogate is logged and skipped, and the remaining items are
					// still written.
					Manager.RegisterWarning("Surrogate not found for the item Type '{0}'.", itemType);
					continue;
				}
				surrogate.Write(item, writer);
			}
			writer.WriteEndElement();
			Manager.RegisterVerbose("End Collection Surrogate OnWrite");
		}
	}
}
