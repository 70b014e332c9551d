/*
 * Collects workbook metadata: feature properties, parts, and the links that point from values to
 * part entries. AddDynamicArrayPart and AddRichValuePart each add at most one part of their kind.
 * Each also adds a matching FeatureProperty and records links whose PartIndex is the property
 * count after that add.
 */
namespace GrapeCity.Documents.Excel
{
	internal class MetadataBuilder
	{
		public System.Collections.Generic.List<FeatureProperty> FeatureProperties = new System.Collections.Generic.List<FeatureProperty>();

		public StyleTable2 Styles;

		public CellMetadataBlock CellMetadata;

		public System.Collections.Generic.List<MetadataPart> Parts = new System.Collections.Generic.List<MetadataPart>();

		public System.Collections.Generic.List<PartLink> PartLinks = new System.Collections.Generic.List<PartLink>();

		public System.Collections.Generic.List<PartLink> ValueLinks = new System.Collections.Generic.List<PartLink>();

		public GrapeCity.Documents.Excel.Core.Style.StylePropertyList DefaultStyle;

		public System.Collections.Generic.List<object> Extras = new System.Collections.Generic.List<object>();

		/// <summary>
		/// Returns at once if a DynamicArrayPart is already in Parts, so a repeated call adds
		/// nothing.
		/// </summary>
		public void AddDynamicArrayPart()
		{
			foreach (MetadataPart item in this.Parts)
			{
				bool flag = item is DynamicArrayPart;
				if (flag)
				{
					return;
				}
			}
			FeatureProperty property = new FeatureProperty();
			property.Name = "XLDAPR";
			property.Version = 120000;
			property.IsEnabled = true;
			property.IsRequired = true;
			property.IsHidden = true;
			property.IsReadOnly = true;
			property.IsRecalculated = true;
			property.IsSaved = true;
			property.IsSupported = true;
			property.IsExported = true;
			property.IsDefault = true;
			property.IsInternal = true;
			property.IsLegacy = true;
			this.FeatureProperties.Add(property);
			DynamicArrayPart part = new DynamicArrayPart();
			DynamicArrayFlags flags = new DynamicArrayFlags();
			flags.IsDynamic = true;
			flags.IsAnchor = false;
			part.Entries.Add(flags);
			this.Parts.Add(part);
			PartLink link = new PartLink();
			// Count is read after the property was added, which makes PartIndex one-based: with no
			// earlier properties it is 1.
			link.PartIndex = this.FeatureProperties.Count;
			link.Position = 0;
			this.PartLinks.Add(link);
		}

		/// <summary>
		/// Uses the same guard as AddDynamicArrayPart, adds one entry per index in order, and adds
		/// one ValueLink per index with Position i. Example: indices [4, 7] with one property
		/// already present give entries 4 and 7 and links (2, 0) and (2, 1). Empty indices add the
		/// part with no entries and no links.
		/// </summary>
		public void AddRichValuePart(System.Collections.Generic.IList<int> indices)
		{
			foreach (MetadataPart item in this.Parts)
			{
				bool flag = item is RichValuePart;
				if (flag)
				{
					return;
				}
			}
			// IsLegacy is left false here, unlike on the dynamic-array property.
			FeatureProperty property = new FeatureProperty();
			property.Name = "XLRICHVALUE";
			property.Version = 120000;
			property.IsEnabled = true;
			property.IsRequired = true;
			property.IsHidden = true;
			property.IsReadOnly = true;
			property.IsRecalculated = true;
			property.IsSaved = true;
			property.IsSupported = true;
			property.IsExported = true;
			property.IsDefault = true;
			property.IsInternal = true;
			this.FeatureProperties.Add(property);
			RichValuePart part = new RichValuePart();
			foreach (int value in indices)
			{
				RichValueEntry entry = new RichValueEntry();
				entry.Index = value;
				part.Entries.Add(entry);
			}
			this.Parts.Add(part);
			int count = this.FeatureProperties.Count;
			for (int i = 0; i < indices.Count; i++)
			{
				PartLink link = new PartLink();
				link.PartIndex = count;
				link.Position = i;
				this.ValueLinks.Add(link);
			}
		}
	}
}
