using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents layer for report items.
	/// </summary>
	public class Layer : IValidateable
	{
		/// <summary>
		/// Represents default layer
		/// </summary>
		public const string DefaultLayerName = "default";

		/// <summary>
		/// Initialize new instance
		/// </summary>
		public Layer()
		{
			// Must match the constants in Defaults.
			TargetDevice = TargetDevices.All;
			DesignerVisible = true;
			DesignerLock = false;
			DesignerTransparency = 0;
		}

		/// <summary>Instantiates a new instance of the <see cref="Layer" /> class with the specified name.</summary>
		/// <param name="name">The name of the layer.</param>
		public Layer(string name) : this()
		{
			// Null and empty names are rejected here, but the parameterless constructor and the
			// Name setter allow them; Validate reports that case.
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("Name can not be empty");
			Name = name;
		}

		/// <summary>
		/// Name of the layer
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Types of the target device
		/// </summary>
		public TargetDevices TargetDevice { get; set; }

		/// <summary>
		/// Whether item locked on designer
		/// </summary>
		public bool DesignerLock { get; set; }

		/// <summary>
		/// Whether item visible on designer
		/// </summary>
		public bool DesignerVisible { get; set; }

		/// <summary>
		/// Determines designer's layer transparency. In range [0,1]
		/// </summary>
		public float DesignerTransparency { get; set; }

		/// <summary>
		/// Defaults values for Layer
		/// </summary>
		public class Defaults
		{
			/// <summary>
			/// Default target device setting
			/// </summary>
			public const TargetDevices TargetDevice = TargetDevices.All;

			/// <summary>
			/// Default designer lock setting
			/// </summary>
			public const bool DesignerLock = false;

			/// <summary>
			/// Default visibility on designer
			/// </summary>
			public const bool DesignerVisible = true;

			/// <summary>
			/// Default designer layer transparency
			/// </summary>
			public const float DesignerTransparency = 0f;
		}

		#region Validate
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

			List<ValidationEntry> result = new List<ValidationEntry>();
			if (string.IsNullOrEmpty(Name))
				result.Add(new ValidationEntry(Severity.Error, GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources.InvalidLayerName, this));
			// Runs even when Name is empty, so an empty name can yield two InvalidLayerName
			// entries.
			if (!ExpressionValidator.IsValidCLRIdentifier(Name))
				result.Add(new ValidationEntry(Severity.Error, GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources.InvalidLayerName, this));
			// Transparency must lie in the closed range 0 to 1; 0 and 1 are both valid.
			if (0 > DesignerTransparency || 1 < DesignerTransparency)
				result.Add(new ValidationEntry(Severity.Error, GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources.InvalidLayerTransparency, this));

			return result.ToArray();
		}
		#endregion
	}
}
