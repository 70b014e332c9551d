
/*
 * Declares contracts for named expression sources, for reading and writing objects through XML
 * readers and writers, and for item-added events.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  internal interface IExpressionSource
  {
    string Name { get; }
    GrapeCity.Enterprise.Data.Expressions.ExpressionInfo[] GetExpressions();
  }
  internal interface IXmlNodeSerializer
  {
    /// <summary>
    /// Takes an untyped object, so each implementation must check the object's type itself.
    /// </summary>
    void Read( System.Xml.XmlReader reader, object obj );
    void Write( System.Xml.XmlWriter writer, object obj );
  }
  internal delegate void ItemAddedHandler<T>(object sender, ItemEventArgs<T> e);
}
