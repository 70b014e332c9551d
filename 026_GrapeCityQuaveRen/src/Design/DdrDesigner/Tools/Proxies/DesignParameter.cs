using System.ComponentModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Proxies
{
	/// <summary>
	/// One drill-through parameter in the parameters grid: Name, Value and Omit of the wrapped
	/// <see cref="Parameter"/>, written through the base under their public names, so each edit is an
	/// undoable change of the owning collection's property.
	/// </summary>
	internal sealed class DesignParameter : CompositeDesignPropertyBase
	{
		public DesignParameter(Parameter parameter, IComponent ownerComponent, DesignParameterCollection collection)
			: base(parameter, "Parameter", collection)
		{
			base.AddReflectedShadowProperty("NameImpl", "Name");
			base.AddReflectedShadowProperty("ValueImpl", "Value");
			base.AddReflectedShadowProperty("OmitImpl", "Omit");
		}

		public static explicit operator Parameter(DesignParameter designParameter)
		{
			return designParameter.WrappedParameter;
		}

		private Parameter WrappedParameter
		{
			get { return (Parameter)base.WrappedInstance; }
		}

		private string NameImpl
		{
			get { return WrappedParameter.Name; }
			set { WrappedParameter.Name = value; }
		}

		private ExpressionInfo ValueImpl
		{
			get { return WrappedParameter.Value; }
			set { WrappedParameter.Value = value; }
		}

		private ExpressionInfo OmitImpl
		{
			get { return WrappedParameter.Omit; }
			set { WrappedParameter.Omit = value; }
		}

		public string Name
		{
			get { return NameImpl; }
			set { base.SetValue("Name", value, true); }
		}

		public ExpressionInfo Value
		{
			get { return ValueImpl; }
			set { base.SetValue("Value", value, true); }
		}

		public ExpressionInfo Omit
		{
			get { return OmitImpl; }
			set { base.SetValue("Omit", value, true); }
		}
	}
}
