using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using System;
using System.Xml;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Surrogates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	internal sealed class ShapeSurrogate : RectangleSurrogateBase
	{
		#region Public properties

		/// <summary>
		/// Gets the XML element Name
		/// </summary>
		public override string ElementName { get { return "Shape"; } }

		/// <summary>
		/// Gets the object type the class handles.
		/// </summary>
		public override Type ObjectType { get { return typeof(Shape); } }

		#endregion Public properties

		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="ShapeSurrogate"/> Class.
		/// </summary>
		/// <param name="manager">Manager which instantiated the surrogate.</param>
		public ShapeSurrogate(Manager manager) : base(manager) { }

		#endregion Constructors

		#region SurrogateBase implementation
		/// <summary>
		/// Writes ShapeStyle in the extension namespace with the "dd" prefix, after the base class
		/// has written the shared rectangle content.
		/// </summary>
		protected override void OnWriteInternal(XmlWriter writer, ShapeBase rectangleBase, SurrogateBase surrogate)
		{
			Shape shape = (Shape)rectangleBase;
			writer.WriteStartElement("dd", "ShapeStyle", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
			writer.WriteString((string)shape.ShapeStyle);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Only ShapeStyle is handled here; any other name returns without consuming input and is
		/// left to the base class.
		/// </summary>
		protected override void OnReadElement(string localName, ManagedXmlReader reader, ShapeBase rectangleBase)
		{
			Shape shape = (Shape)rectangleBase;
			switch (localName)
			{
				case "ShapeStyle":
					shape.ShapeStyle = ExpressionInfo.Parse(reader.ReadString());
					return;
			}
		}
		#endregion
	}
}
