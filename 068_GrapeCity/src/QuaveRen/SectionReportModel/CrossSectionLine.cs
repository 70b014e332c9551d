using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;

using System.Xml;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Specifies QuaveRen cross-section line control which is used to show
	/// dynamically computed lines.
	/// </summary>
	[ToolboxItem(false)]
	[DefaultProperty("Enabled")]
	[DescriptionRes("Desc_CrossSectionLine")]
	[DisplayNameFromResource("CrossSectionLineDisplayName")]
	[ToolboxBitmap(typeof(Resources), "Resources.CrossSectionLine.bmp")]
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.CrossSectionLineDesigner, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner))]
	public sealed class CrossSectionLine : CrossSectionControl
	{

		#region Overridden Methods

		/// <inheritdoc />
		protected override void SetStartImpl(PointF start)
		{
			base.SetStartImpl(start);
			if (End.X != start.X)
			{
				End = new PointF(start.X, End.Y);
			}
		}

		/// <inheritdoc />
		protected override void SetEndImpl(PointF end)
		{
			base.SetEndImpl(end);
			if (end.X != Start.X)
			{
				Start = new PointF(end.X, Start.Y);
			}
		}

		/// <summary>
		/// Used to write XML layout for CrossSectionLine control.
		/// </summary>
		/// <param name="controlNode">Control XmlElement</param>
		/// <returns>True if writing succeeded, else false</returns>
		protected override bool WriteXml(XmlElement controlNode)
		{
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.CrossSectionLine");
			return base.WriteXml(controlNode);
		}

		#endregion

		#region Hidden Designer Properties

		/// <summary>
		/// Border is ignored for this control.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Border Border
		{
			get { return base.Border; }
		}

		#endregion

		protected override ControlType ControlType => ControlType.CrossSectionLine;
	}
}
