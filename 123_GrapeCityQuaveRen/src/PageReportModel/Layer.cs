using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Validation;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

	/// <summary>
	/// Represents the unit of reporting model's organization.
	/// </summary>
	public class Layer : IValidateable
	{
		/// <summary>
		/// The layer name that associated both with items and impressions per-default
		/// </summary>
		public const string DefaultLayerName = "default";

		/// <summary>
		/// Initializes a new instance of the <see cref="Layer"/> class.
		/// </summary>
		public Layer()
		{
			// These values match the Layer.Defaults constants, and the two must be kept in step.
			TargetDevice = TargetDevices.All;
			DesignerVisible = true;
			DesignerLock = false;
			DesignerTransparency = 0.0f;
			DesignerDataFieldVisible = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Layer"/> class.
		/// </summary><param name="name">Layer name.</param>
		public Layer(string name) : this()
		{
			// Only this constructor rejects a null or empty name. The parameterless constructor
			// and the Name setter accept one, which is why Validate checks the name again.
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("Name can not be empty");

			Name = name;
		}

		/// <summary>
		/// Gets or sets the name of the layer.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets a value indicating which device the layer targeted for.
		/// </summary>
		public TargetDevices TargetDevice { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the report items which belong to this layer are locked.
		/// </summary>
		public bool DesignerLock { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether the layer and its contents are visible in the designer.
		/// </summary>
		public bool DesignerVisible { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether the data fields of the report items which belong
		/// to this layer are visible in the designer.
		/// </summary>
		public bool DesignerDataFieldVisible { get; set; }
		/// <summary>
		/// Gets or sets the level of opacity the designer uses for rendering the items belonging to this layer.
		/// </summary>
		public float DesignerTransparency { get; set; }

		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			var result = new List<ValidationEntry>();

			if (string.IsNullOrEmpty(Name))
				result.Add(new ValidationEntry(Severity.Error, AssemblyResources.Resources.ENC15, this));

			// Both name checks report ENC15, so a name failing both yields two identical entries.
			if(!GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportComponentChecks.IsValidCLRIdentifier(Name))
				result.Add(new ValidationEntry(Severity.Error, AssemblyResources.Resources.ENC15, this));

			// Transparency must lie between 0 and 1 inclusive, so 0.5 passes and 1.2 fails.
			if ((0.0 > DesignerTransparency) || (1.0 < DesignerTransparency))
				result.Add(new ValidationEntry(Severity.Error, AssemblyResources.Resources.ENC16, this));

			return result.ToArray();
		}

		/// <summary>
		/// Defaults for the Layer properties.
		/// </summary>
		public class Defaults
		{
			/// <summary>
			/// Default value of the <see cref="Layer.TargetDevice"/> property.
			/// </summary>
			public const TargetDevices TargetDevice = TargetDevices.All;
			/// <summary>
			/// Default value of the <see cref="Layer.DesignerLock"/> property.
			/// </summary>
			public const bool DesignerLock = false;
			/// <summary>
			/// Default value of the <see cref="Layer.DesignerVisible"/> property.
			/// </summary>
			public const bool DesignerVisible = true;
			/// <summary>
			/// Default value of the <see cref="Layer.DesignerDataFieldVisible"/> property.
			/// </summary>
			public const bool DesignerDataFieldVisible = true;
			/// <summary>
			/// Default value of the <see cref="Layer.DesignerTransparency"/> property.
			/// </summary>
			public const float DesignerTransparency = 0.0f;
		}
	}

	/// <summary>
	/// Collection of layer instances.
	/// </summary>
	public class LayerCollection : System.Collections.CollectionBase, IList<Layer>, IValidateable
	{
		private readonly Report _report;

		/// <summary>
		/// Initializes a new instance of the <see cref="LayerCollection"/> class.
		/// </summary>
		/// <param name="report">Report instance that own this collection.</param>
		public LayerCollection(Report report)
		{
			if (report == null)
				throw new ArgumentNullException("report");

			_report = report;
			// Every new collection starts with the default layer at index 0. DefaultLayer keeps
			// that instance even if it is later removed or replaced in the list.
			DefaultLayer = new Layer(Layer.DefaultLayerName);
			Add(DefaultLayer);
		}

		/// <summary>
		/// Gets the layer item which is default for items and impressions.
		/// </summary>
		public Layer DefaultLayer { get; private set; }

		public new IEnumerator<Layer> GetEnumerator()
		{
			// Casting the inner list lets foreach over this collection yield Layer rather than
			// object.
			return InnerList.Cast<Layer>().GetEnumerator();
		}

		public void Add(Layer item)
		{
			List.Add(item);
		}

		public bool Contains(Layer item)
		{
			return List.Contains(item);
		}

		public void CopyTo(Layer[] array, int arrayIndex)
		{
			List.CopyTo(array, arrayIndex);
		}

		public bool Remove(Layer item)
		{
			// The Contains check lets Remove return false for an absent layer instead of doing
			// nothing silently.
			if (List.Contains(item))
			{
				List.Remove(item);
				return true;
			}

			return false;
		}

		public bool IsReadOnly { get; private set; }

		public int IndexOf(Layer item)
		{
			return List.IndexOf(item);
		}

		public void Insert(int index, Layer item)
		{
			List.Insert(index, item);
		}

		public Layer this[int index]
		{
			get
			{
				return (Layer)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			var results = new List<ValidationEntry>();
			// Names compare case-insensitively, so "Default" and "default" count as duplicates. A
			// layer named "DEFAULT" also satisfies the default-layer check below.
			var layerNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
			foreach (var layer in this)
			{
				// A duplicate is reported once per extra occurrence, and that layer's own
				// validation still runs.
				if (!layerNames.Add(layer.Name))
					results.Add(new ValidationEntry(Severity.Error, string.Format(AssemblyResources.Resources.LayerNameNotUnique, layer.Name), this));
				results.AddRange(layer.Validate(context));
			}

			if (!layerNames.Contains(Layer.DefaultLayerName))
				results.Add(new ValidationEntry(Severity.Error, AssemblyResources.Resources.DefaultLayerMissing, this));

			// Without a body, the layer references of report items are not checked at all.
			if (_report.Body != null) // If the report body is present, 'Layer' elements shall refer to existing layers.
				results.AddRange(ValidateReportItemsReferences(layerNames, _report.Body.ReportItems));

			return results.ToArray();
		}

		/// <summary>
		/// Items with a null or empty layer name pass. The result is lazy and is evaluated only
		/// when AddRange enumerates it.
		/// </summary>
		private IEnumerable<ValidationEntry> ValidateReportItemsReferences(HashSet<string> layers, IEnumerable<ReportItem> reportItems)
		{
			// Validate that all items refer to existing layers
			return TraverseReportItems(reportItems.Cast<IReportComponent>())
				.Where(x => !string.IsNullOrEmpty(x.LayerName) && !layers.Contains(x.LayerName))
				.Select(x => new ValidationEntry(Severity.Error, string.Format(AssemblyResources.Resources.LayerNotFound, x.LayerName), x));
		}

		/// <summary>
		/// Walks depth first, yielding a report item before the items inside it. A container that
		/// is not itself a report item contributes only its children.
		/// </summary>
		private IEnumerable<ReportItem> TraverseReportItems(IEnumerable<IReportComponent> components)
		{
			foreach (var component in components)
			{
				if (component is ReportItem reportItem)
				{
					yield return reportItem;
				}

				if (component is PageReportModel.IReportComponentContainer container)
				{
					foreach (var item in TraverseReportItems(container.Components.Cast<IReportComponent>()))
					{
						yield return item;
					}
				}
			}
		}
	}
}
