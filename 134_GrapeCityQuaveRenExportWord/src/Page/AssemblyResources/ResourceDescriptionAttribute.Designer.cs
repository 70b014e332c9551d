namespace GrapeCity.QuaveRen.Export.Word.Page.AssemblyResources
{
	using System;

	#region ResourceAttribute

	/// <summary>
	///  Represents localizable resource description attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	internal sealed class ResourceDescriptionAttribute : System.ComponentModel.DescriptionAttribute
	{
		private readonly ResourceKey _resourceKey;

		public ResourceDescriptionAttribute(ResourceKey resourceKey)
		{
			this._resourceKey = resourceKey;
		}

		public override string Description
		{
			get
			{
				return Resources.GetString(this._resourceKey);
			}
		}
	}

	#endregion
}
