using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Surrogates.Common;

namespace GrapeCity.QuaveRen.Rdl.Surrogates.SharedReportParts
{
	/// <summary>
	/// Builds surrogates for report parts, for their properties, and for the two lists that hold
	/// them, all in the namespace from manager.GetArNamespace(). A report part writes Name as an
	/// attribute, leaves out a null DisplayName or Description, and defaults SizeMode to Resizable.
	/// It writes its properties through the surrogate registered as "ReportPartProperties", which
	/// ReportPartPropertiesSurrogate supplies. Each property keeps Name as an attribute, omits null
	/// texts, leaves out a null DefaultValue expression and reads a missing one as null, and
	/// defaults PropertyType to String. Empty lists write nothing.
	/// </summary>
	internal static  class ReportPartSurrogate
	{
		public static SurrogateBase Collection(Manager manager)
		{
			return SurrogateBuilder.Collection<ReportPartsCollection, ReportPart>(manager, "ReportParts", manager.GetArNamespace());
		}

		public static SurrogateBase Create(Manager manager)
		{
			return SurrogateBuilder.Class<ReportPart>(manager.GetArNamespace())
				.Attr("Name", x=>x.Name)
				.Prop("DisplayName", x=>x.DisplayName, Coders.OptionalString)
				.Prop("Description", x=>x.Description, Coders.OptionalString)
				.Prop("ReportItemName", x=>x.ReportItemName)
				.Prop("SizeMode", x=>x.SizeMode, ReportPartSizeMode.Resizable)
				.Prop("ReportPartProperties", x=>x.Properties, Coders.Surrogate<ReportPartPropertiesCollection>(manager, "ReportPartProperties"))
				.End()
				.Invoke(manager);
		}

		public static SurrogateBase ReportPartPropertySurrogate(Manager manager)
		{
			return SurrogateBuilder.Class<ReportPartProperty>(manager.GetArNamespace())
							.Attr("Name", x => x.Name)
							.Prop("Category", x => x.Category, Coders.OptionalString)
							.Prop("Description", x => x.Description, Coders.OptionalString)
							.Prop("DisplayName", x => x.DisplayName, Coders.OptionalString)
							.Prop("DefaultValue", x => x.DefaultValue, Coders.Default(Coders.Expression, null))
							.Prop("PropertyType", x => x.PropertyType, ReportPartPropertyType.String)
							.End()
							.Invoke(manager);
		}

		public static SurrogateBase ReportPartPropertiesSurrogate(Manager manager)
		{
			return SurrogateBuilder.Collection<ReportPartPropertiesCollection, ReportPartProperty>(manager, "ReportPartProperties", manager.GetArNamespace());
		}
	}
}
