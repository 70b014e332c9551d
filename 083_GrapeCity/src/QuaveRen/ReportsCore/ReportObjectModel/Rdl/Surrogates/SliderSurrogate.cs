using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates;
using System;
using System.Xml;

namespace GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Surrogates
{
	/// <summary>
	/// SliderSurrogate Class
	/// </summary>
	internal sealed class SliderSurrogate : SurrogateBase
	{
		#region Public properties

		/// <summary>
		/// Gets the XML element Name
		/// </summary>
		public override string ElementName { get { return "Slider"; } }

		/// <summary>
		/// Gets the object type the class handles.
		/// </summary>
		public override Type ObjectType { get { return typeof(Slider); } }

		#endregion Public properties

		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="SliderSurrogate"/> Class.
		/// </summary>
		/// <param name="manager">Manager which instantiated the surrogate.</param>
		public SliderSurrogate(Manager manager) : base(manager) { }

		#endregion Constructors

		#region SurrogateBase implementation
		/// <summary>
		/// Overrides the OnRead method of the SurrogateBase class.  This
		/// method is called from the Read method.  Starting at this method
		/// reader XmlTextReader must be positioned on the first xml element.
		/// </summary>
		/// <param name="reader">XmlTextReader ready to read the slider element.</param>
		/// <returns></returns>
		protected override object OnRead(ManagedXmlReader reader)
		{
			// Reads child elements until the Slider end tag; a self-closing Slider has no children
			// to read.
			Manager.RegisterVerbose("Begin Slider surrogate OnRead");

			Slider sliderObject = new Slider();
			if (reader.IsEmptyElement)
			{
				Manager.RegisterVerbose("End Slider surrogate OnRead");
				return sliderObject;
			}
			var skipped = false;
			while (skipped || reader.Read())
			{
				skipped = false;
				System.Xml.XmlNodeType nodeType = reader.NodeType;
				if (nodeType == System.Xml.XmlNodeType.Element)
				{

					switch (reader.LocalName)
					{
						case nameof(Slider.Hidden):
							sliderObject.Hidden = reader.ReadBool();
							break;
						case nameof(Slider.LabelData):
							// LabelData is read by its own surrogate, which consumes the whole
							// subtree.
							sliderObject.LabelData = ReadUsingSurrogate<LabelData>(reader.LocalName, reader);
							break;
						default:
							Manager.RegisterWarning("Unexpected node for Slider: {0},", reader.LocalName);
							reader.Skip();
							skipped = true;
							break;
					}

				}
				else if (nodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == ElementName)
					break;
			}

			Manager.RegisterVerbose("End Slider surrogate OnRead");

			return sliderObject;
		}

		protected override void OnWrite(object sliderObject, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin Slider surrogate OnWrite");
			Slider slider = sliderObject as Slider;

			if (slider == null)
			{
				Manager.RegisterVerbose("Slider object passing in is null.");
				return;
			}

			// LabelData is written before Hidden; reading accepts the children in either order.
			writer.WriteStartElement(nameof(Slider));

			if (slider.LabelData != null)
				WriteUsingSurrogate(slider.LabelData, nameof(LabelData), writer);

			// Hidden is left out when it matches the manager's default, so reading it back gives
			// the same value.
			if (slider.Hidden != Manager.Defaults.SliderHiddenDefault)
				writer.WriteElementString(nameof(Slider.Hidden), XmlConvert.ToString(slider.Hidden));

			writer.WriteEndElement();
			Manager.RegisterVerbose("End Slider surrogate OnWrite");

		}
		#endregion
	}
}
