/*
 * Saves a SharpGraph's settings to XML and loads them back by reflecting over the public instance
 * properties declared on SharpGraph. Each property value goes to Util.ToXml or Util.FromXml under
 * one GraphXmlSerializationContext. Both directions visit properties in the same order, with
 * DataSeries first and the rest by name. Because of that order, components written in full under
 * DataSeries are registered with their ids before later properties refer to them by reference-id.
 * Loading runs between BeginInit and EndInit, skips failing properties unless the root carries
 * strict="true", and calls FixReferences at the end.
 */
using System;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Graphics;
using System.Globalization;
namespace GrapeCity.QuaveRen.Chart.Exchange
{
	/// <summary>
	/// Handles xml-persistence of SharpGraph object
	/// </summary>
    [System.Reflection.Obfuscation(Feature = "renaming",Exclude=true)]
	internal sealed class Persistence
	{
        private Persistence() { }

		/// <summary>
		/// Puts DataSeries ahead of every other property and compares the remaining names with
		/// String.CompareTo.
		/// </summary>
		internal class PropertiesComparer : IComparer
		{
			public int Compare(object x, object y)
			{
                if (((PropertyInfo)x).Name == "DataSeries" && ((PropertyInfo)y).Name != "DataSeries")
                    return -1;
                if (((PropertyInfo)y).Name == "DataSeries" && ((PropertyInfo)x).Name != "DataSeries")
                    return 1;
				return ((PropertyInfo)x).Name.CompareTo(((PropertyInfo)y).Name);
			}
		}

        public static void ToXml(SharpGraph sharpChartControl, XmlElement rootElement, bool includeData)
        {
            Type graphCntrlType = typeof(SharpGraph);
            XmlNode currentNode;

            GraphXmlSerializationContext context =
                new GraphXmlSerializationContext(sharpChartControl,
                GraphXmlSerializationContext.DirectionType.ToXml, rootElement.OwnerDocument, includeData);

            // DeclaredOnly limits this to properties defined on SharpGraph itself, leaving out
            // inherited control properties.
            PropertyInfo[] properties = graphCntrlType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

            ArrayList propList = new ArrayList(properties);
            propList.Sort(new PropertiesComparer());
            foreach (PropertyInfo info in propList)
            {
                if (Attribute.GetCustomAttribute(info, typeof(GraphXmlNonSerializableAttribute)) != null)
                    continue;

                object Ovalue = info.GetValue(sharpChartControl, null);
                // A property whose value cannot be written is dropped from the output with no
                // error, so the saved XML simply lacks it.
                try
                {
                    currentNode = Util.ToXml(Ovalue, info.Name, context);
                    rootElement.AppendChild(currentNode);
                }
                catch
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Saves xml-document with SharpGraph properties
        /// </summary>
        public static void ToXml(SharpGraph sharpChartControl, string fileName)
        {
            // Saving leaves data out by default, while the FromXml overloads default to reading
            // it.
            ToXml(sharpChartControl, fileName, false);
        }

        public static void ToXml(SharpGraph sharpChartControl, string fileName, bool includeData)
        {
            XmlDocument document = new XmlDocument();
            XmlElement rootElement = document.CreateElement("SharpGraph");
            document.AppendChild(rootElement);
            ToXml(sharpChartControl, rootElement, includeData);

            document.Save(fileName);
        }

        public static void FromXml(SharpGraph sharpChartControl, XmlElement rootElement)
        {
            FromXml(sharpChartControl, rootElement, true);
        }

        /// <summary>
        /// Configures control with the properties stored in <paramref name="rootElement"/>
        /// </summary>
        public static void FromXml(SharpGraph sharpChartControl, XmlElement rootElement, bool includeData)
        {
            ((ISupportInitialize)sharpChartControl).BeginInit();

            Type sharpGraphControlType = typeof(SharpGraph);

            GraphXmlSerializationContext context =
                new GraphXmlSerializationContext(sharpChartControl,
                GraphXmlSerializationContext.DirectionType.FromXml, rootElement.OwnerDocument, includeData);

            // Strict mode is turned on only by a strict attribute equal to true, compared
            // case-insensitively; it makes property failures propagate.
            XmlAttribute strictAtrib = rootElement.Attributes["strict"];
            if (strictAtrib != null)
                if (string.Compare(strictAtrib.Value, "true", true, CultureInfo.InvariantCulture) == 0)
                    context.StrictImport = true;

            PropertyInfo[] properties = sharpGraphControlType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

            ArrayList propList = new ArrayList(properties);
            propList.Sort(new PropertiesComparer());
            foreach (PropertyInfo info in propList)
            {
                if (Attribute.GetCustomAttribute(info, typeof(GraphXmlNonSerializableAttribute)) != null)
                    continue;

                // A property with no child element of the same name keeps its current value.
                XmlNode currentNode = rootElement.SelectSingleNode(info.Name);
                if (currentNode == null) continue;
                try
                {
                    // The current value is passed in so Util.FromXml can fill existing objects and
                    // lists in place.
                    object Ovalue = info.GetValue(sharpChartControl, null);

                    Util.FromXml(ref Ovalue, currentNode, info.PropertyType, context);

                    // Lists have already been refilled in place, so only non-list results go back
                    // through the setter.
                    if (!(Ovalue is IList))
                        info.SetValue(sharpChartControl, Ovalue, null);
                }
                catch (Exception e)
                {
                    // Outside strict mode a failing property is skipped and the remaining
                    // properties still load.
                    if (context.StrictImport)
                        throw e;
                }
            }

            // FixReferences runs once every property has loaded and before EndInit.
            sharpChartControl.FixReferences();

            ((ISupportInitialize)sharpChartControl).EndInit();
        }

        public static void FromXml(SharpGraph sharpChartControl, string fileName)
        {
            FromXml(sharpChartControl, fileName, true);
        }

        public static void FromXml(SharpGraph sharpChartControl, string fileName, bool includeData)
        {
            XmlDocument document = new XmlDocument();
            // A null resolver stops the load from fetching external entities or DTDs.
            document.XmlResolver = null;
            document.Load(fileName);

            // The document element is the root, whatever declaration or comment precedes it.
            XmlElement rootElement = document.DocumentElement;
            FromXml(sharpChartControl, rootElement, includeData);
        }
	}
}
