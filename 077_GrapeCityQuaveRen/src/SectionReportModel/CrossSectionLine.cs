/*
 * Keeps a cross-section line vertical: when the X of either endpoint changes, the other endpoint
 * is moved to the same X while its Y is kept. It also hides the inherited border and adds a type
 * tag to its XML output.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Xml;
using GrapeCity.QuaveRen.Design.Properties;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	[ToolboxItem(false), Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.CrossSectionLineDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner)), DefaultProperty("Enabled")]
	[ToolboxBitmap(typeof(Resources), "Resources.CrossSectionLine.bmp")]
	[DisplayNameFromResource("CrossSectionLineDisplayName"), DescriptionRes("Desc_CrossSectionLine")]
	public sealed class CrossSectionLine : CrossSectionControl
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Border Border { get { return base.Border; } }

		public CrossSectionLine() { }

		/// <summary>
		/// The call to the End setter ends the chain: with Start now (2,1) and End (3,5), End
		/// becomes (2,5), and SetEndImpl sees matching X values and does not call back.
		/// </summary>
		protected override void SetStartImpl(PointF start)
		{
			base.SetStartImpl(start);
			if (End.X != start.X)
				End = new PointF(start.X, End.Y);
		}

		protected override void SetEndImpl(PointF end)
		{
			base.SetEndImpl(end);
			if (end.X != Start.X)
				Start = new PointF(end.X, Start.Y);
		}

		/// <summary>
		/// The Type attribute is written before the base class adds its attributes.
		/// </summary>
		protected override bool WriteXml(XmlElement controlNode)
		{
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.CrossSectionLine");
			return base.WriteXml(controlNode);
		}
	}
}
