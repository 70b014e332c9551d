using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Drawing;
using System;
using System.Drawing;
using System.Xml;

namespace GrapeCity.QuaveRen.Controls.Design
{
  /// <summary>
  /// Support interface the <see cref="ARControl"/> class has in design form.
  /// </summary>
  public interface IARControlSite
  {
    /// <summary>
    /// Converts the size from model to device dimensions.
    /// </summary>
    /// <param name="size">The size to convert.</param>
    Size  ToDevice(SizeF size);
    /// <summary>
    /// Converts the size from model to device dimensions without rounding.
    /// </summary>
    /// <param name="size">The size to convert.</param>
    SizeF ToDeviceF(SizeF size);
    /// <summary>
    /// Converts the rect from model to device dimensions.
    /// </summary>
    /// <param name="r">The rectangle to convert.</param>
    Rectangle  ToDevice(RectangleF r);
    /// <summary>
    /// Converts the rect from model to device dimensions without rounding.
    /// </summary>
    /// <param name="r">The rectangle to convert.</param>
    RectangleF ToDeviceF(RectangleF r);

    /// <summary>
    /// Returns the named page modifier value.
    /// </summary>
    /// <param name="name">Name of the property.</param>
    short GetModifier(string name);

    /// <summary>
    /// Sets the named page modifier value.
    /// </summary>
    /// <param name="name">Name of the property.</param>
    /// <param name="val">Value to be set.</param>
    void  SetModifier(string name, short val);

    /// <summary>
    /// Returns a dataset assembly given its full name.
    /// </summary>
    /// <param name="fullName">Full name of DataSet assembly.</param>
    /// <param name="assemblyName">Assembly name.</param>
    /// <param name="version">Assembly version.</param>
    /// <param name="publicKey">Assembly public key.</param>
    Object LoadDTAssembly(string fullName, string assemblyName, string version, string publicKey);

    /// <summary>
    /// Returns the design width of the <see cref="ARControl"/>, used for positioning.
    /// </summary>
    int  Width { get; }
  }

  // we start slow, define interfaces that force the control implementer to implement them
  /// <summary>
  /// Provides functions which are used to serialize/deserialize 
  /// QuaveRen controls.
  /// </summary>
  public interface IPersistControl
  {
    /// <summary>
    /// Does store the object in xml format.
    /// </summary>
    /// <param name="controlNode">The XmlElement to store the control data in.</param>
    /// <returns>
    /// True if everything has been stored without errors or false if the object 
    /// does not want to be persisted.
    /// </returns>
    /// <remarks>
    /// Objects that own the control (a Band, the report) call this method to 
    /// persist their controls.
    /// </remarks>
    bool WriteXml(XmlElement controlNode);

    /// <summary>
    /// Loads the object from xml format.
    /// </summary>
    /// <param name="controlNode">The XmlNode containing the control data.</param>
    /// <returns>
    /// True if everything has been loaded without errors or false if the object 
    /// did not take the data.
    /// </returns>
    /// <remarks>
    /// Objects that own the control (a Band, the report) call this method to 
    /// load their controls.
    /// </remarks>
    bool ReadXml(XmlNode controlNode);
  }
}
