using System.ComponentModel;
using System.Drawing;
using System.Xml;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Internal;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Represents a cross section line on a section report.
	/// </summary>
	[DefaultProperty("Enabled")]
	[DescriptionResource("Desc_CrossSectionLine")]
	[ToolboxItem(false)]
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.CrossSectionLineDesigner, GrapeCity.QuaveRen.Design.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
		typeof (System.ComponentModel.Design.IDesigner)), ResourceDisplayName("CrossSectionLineDisplayName")]
	public sealed class CrossSectionLine : CrossSectionControl
	{
		#region constructor
		/// <summary>
		/// Constructor. Creates a new instance of the control
		/// </summary>
		public CrossSectionLine()
		{}
		#endregion

		#region Bound properties

		#region ISerializable
		/// <summary>
		/// Saves the control to an XML element
		/// </summary>
		/// <returns>Returns whether the control was written successfully</returns>
		protected override bool WriteXml(XmlElement controlNode)
		{
			ControlAttributeWriter.WriteStringAttr(controlNode, "Type", "AR.CrossSectionLine");
			return base.WriteXml(controlNode);
		}
		#endregion

		/// <summary>
		/// Gets or sets the border color
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override Border Border => base.Border;

		#endregion

		#region Drawing functions
		/// <summary>
		/// Sets the start point.
		/// </summary>
		/// <param name="start">The start point.</param>
		protected override void SetStartImpl(PointF start)
		{
			base.SetStartImpl(start);
			if (End.X != start.X)
				End = new PointF(start.X, End.Y);
		}

		/// <summary>
		/// Sets the end point.
		/// </summary>
		/// <param name="end">The end point.</param>
		protected override void SetEndImpl(PointF end)
		{
			base.SetEndImpl(end);
			if (end.X != Start.X)
				Start = new PointF(end.X, Start.Y);
		}
		#endregion

		#region Protected methods

		#region Control implementation
		/// <summary>
		/// Returns type of control
		/// </summary>
		protected override ControlType ControlType => ControlType.CrossSectionLine;
		#endregion
		#endregion
	}
}
