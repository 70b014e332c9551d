using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	/// <summary>
	/// Specifies property description that is stored in the dashboard designer resources.
	/// </summary>
	/// <remarks>
	/// <see cref="DescriptionAttribute"/>
	/// </remarks>
	[AttributeUsage(AttributeTargets.Property)]
	internal sealed class LocalizedDescriptionAttribute : DescriptionAttribute
	{
		private readonly string _resourceKey;
		/// <summary>Initializes a new instance of the
		///    <see cref="LocalizedDescriptionAttribute"/> class with the specified
		///    resource key to be looked up in a <see cref="System.Resources.ResourceManager" />.</summary>
		/// <param name="resourceKey">The key of the description resource.</param>
		public LocalizedDescriptionAttribute (string resourceKey)
		{
			// Only the key is kept, and the text is resolved when it is read.
			_resourceKey = resourceKey;
		}

		/// <summary>
		/// Gets the description stored in the resources under the resource key.
		/// </summary>
		public override string Description
		{
			get
			{
				// Looked up on every read rather than cached, so the text follows the current UI
				// culture. A key missing from the resources yields null.
				return GrapeCity.QuaveRen.Design.Resources.Dashboard.Resources.ResourceManager.GetString(_resourceKey);
			}
		}
	}
}
