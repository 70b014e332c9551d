/*
 * Defines the sealed Shape report item on top of ShapeBase, whose constructor gives the border a
 * solid style by default, plus designer and toolbox attributes.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Design;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel {

	/// <summary>
	/// Represents the <see cref="Shape"/> report item.
	/// </summary>
	[ResourceDisplayName(DdrResources.ResourceKey.ShapeDisplayName)]
	[Guid("B882FB7F-A6F0-400e-B8AF-5454A672F777")]
	[Designer("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ShapeDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner))]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(DdrResources), "rectangle.bmp")]
	public sealed class Shape : ShapeBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Shape"/> class.
		/// </summary>
		public Shape()
			: base()
		{
			// This runs after the base constructor, so the Style that the base constructor builds
			// is in place before its border default is written.
			this.Style.BorderStyle.Default = ExpressionInfo.FromString("Solid");
		}
	}
}
