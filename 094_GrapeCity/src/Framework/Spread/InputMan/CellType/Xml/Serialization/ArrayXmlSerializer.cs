/*
 * Adds array support to the shared XmlSerializer by overriding four of its hooks, passing every
 * other type to the base class. An array is written as an "array" element that carries the element
 * type and a rank string of per-dimension sizes, followed by one child per element in row-major
 * order. Reading parses those attributes, creates an array with the same bounds, collects the
 * children into a list and copies them back in the same order. Class instances other than strings
 * are written as references from context.ReferObject and resolved on reading through
 * context.GetReferencedObject.
 */
using System;
using System.Xml;
using System.Collections;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Xml.Serialization
{
	internal class ArrayXmlSerializer : Xml.Serialization.XmlSerializer
	{
		public const string xml_array_element_name = "array";
		public const string xml_itemtype_attribute_name = "item-type";
		public const string xml_rank_attribute_name = "rank";
		public const string xml_item_element_name = "item";

		protected override void ImplementSerialize(object o, System.Xml.XmlWriter writer, XmlWriterContext context, TypeAnalysis typeAnalysis, AttributeAnalysis customAttributeAnalysis)
		{
			if(typeAnalysis == null)
			{
				// A null analysis is built from the runtime type, so o must not be null here.
				typeAnalysis = TypeAnalysis.GetTypeAnalysis(o.GetType());
			}

			Type type = typeAnalysis.Type;
			if(type.IsArray)
			{
				Array array = o as Array;

				writer.WriteStartElement(
                context.Helper.MakeXmlName(
                        context.XmlKeywordPrefix, 
                        ArrayXmlSerializer.xml_array_element_name));
                writer.WriteStartAttribute(
                context.Helper.MakeXmlName(
                        context.XmlKeywordPrefix, 
                        ArrayXmlSerializer.xml_itemtype_attribute_name));
				// The element type is written through context.ImportType and read back with
				// context.GetImportedType.
				writer.WriteValue(context.ImportType(type.GetElementType()));
				writer.WriteEndAttribute();
                
				string rank = string.Empty;

				// Builds the rank text: a dimension with lower bound 0 writes its length, and any
				// other writes "lower_upper". Example: int[2,3] gives "2,3", and a one-dimensional
				// array with bounds 1..3 gives "1_3". Each part gets a trailing comma, and the
				// last one is cut off before writing.
				for(int i=0; i < array.Rank; i++)
				{
					if(array.GetLowerBound(i) != 0)
					{
						rank += array.GetLowerBound(i) + "_" + array.GetUpperBound(i);
					}
					else
					{
						rank += array.GetLength(i);
					}

					rank += ",";
				}
                
				writer.WriteStartAttribute(
                context.Helper.MakeXmlName(
                    context.XmlKeywordPrefix, 
                    ArrayXmlSerializer.xml_rank_attribute_name));
                writer.WriteValue((string)rank.Substring(0,rank.Length - 1));
				writer.WriteEndAttribute();

				// Element content comes after both attributes, because an XmlWriter needs
				// attributes written before any child content.
				ImplementSerializeContent(o, writer, context, typeAnalysis, customAttributeAnalysis);

				writer.WriteEndElement();
			}
			else
			{
				base.ImplementSerialize(o, writer, context, typeAnalysis, customAttributeAnalysis);
			}
		}
        
		protected override void ImplementSerializeContent(object o, System.Xml.XmlWriter writer, XmlWriterContext context, TypeAnalysis typeAnalysis, AttributeAnalysis customAttributeAnalysis)
		{
			if(typeAnalysis == null)
			{
				typeAnalysis = TypeAnalysis.GetTypeAnalysis(o.GetType());
			}

			Type type = typeAnalysis.Type;
			if(type.IsArray)
			{
				Array array = o as Array;
                
				// The indices start at each dimension's lower bound and act as an odometer whose
				// last dimension turns fastest.
				int[] indices = new int[array.Rank];
				int dim = indices.Length - 1;
				for(int i=0; i < array.Rank; i++)
				{
					indices[i] = array.GetLowerBound(i);
				}
				// The Length check skips arrays with any zero-length dimension, since they have
				// nothing to visit.
				while(array.Length > 0)
				{
					// When the last index runs past its bound, the code moves left to the nearest
					// dimension still below its upper bound, steps it, and resets every later
					// index to its lower bound. If no such dimension remains, every element has
					// been written. Example 2x2: (0,0), (0,1), then (1,0), (1,1), then stop.
					if(indices[dim] > array.GetUpperBound(dim))
					{
						dim--;
						while(dim >= 0 && indices[dim] >= array.GetUpperBound(dim))
						{
							dim--;
						}
						if(dim < 0)
						{
							break;
						}

						indices[dim]++;
						dim++;
						for(int i=dim; i < indices.Length; i++)
						{
							indices[i] = array.GetLowerBound(i);
						}
						dim = indices.Length - 1;
					}
					else
					{
						object value = array.GetValue(indices);
						// A null element becomes an empty item element with no ref attribute,
						// which reading turns back into null.
						if(value == null)
						{
							writer.WriteStartElement(
                            context.Helper.MakeXmlName(
                                context.XmlKeywordPrefix, 
                                ArrayXmlSerializer.xml_item_element_name));
							writer.WriteEndElement();
						}
						else if(!(value is string) && value.GetType().IsClass)
						{
							// Class instances other than strings are written by reference: an
							// empty item element whose ref attribute holds the prefixed name of
							// "ref " plus the key from context.ReferObject.
							writer.WriteStartElement(
                            context.Helper.MakeXmlName(
                                context.XmlKeywordPrefix, 
                                ArrayXmlSerializer.xml_item_element_name));
                            writer.WriteStartAttribute(
                            context.Helper.MakeXmlName(
                                    context.XmlKeywordPrefix, 
                                    "ref"));
                                    writer.WriteValue(context.Helper.MakeXmlName(
                                     context.XmlKeywordPrefix, 
                                     "ref " + context.ReferObject(value)));
                            writer.WriteEndAttribute();
							writer.WriteEndElement();
						}
						else
						{
							// Value types and strings are serialized in full, with no type or
							// member analysis passed.
							Serialize(value, writer, context, null, null);
						}
						indices[dim]++;
					}
				}
			}
			else
			{
				base.ImplementSerializeContent(o, writer, context, typeAnalysis, customAttributeAnalysis);
			}
		}
        
		protected override object ImplementDeserialize(XmlReader reader, XmlReaderContext context, AttributeAnalysis customAttributeAnalysis)
		{
			if(reader.Name == 
            context.Helper.MakeXmlName(
                context.XmlKeywordPrefix, 
                ArrayXmlSerializer.xml_array_element_name))
            {
				Type type = context.GetImportedType(
                            reader.GetAttribute(
                                context.Helper.MakeXmlName(
                                    context.XmlKeywordPrefix, 
                                    ArrayXmlSerializer.xml_itemtype_attribute_name)));
				string rank = reader.GetAttribute(
                context.Helper.MakeXmlName(
                    context.XmlKeywordPrefix,
                    ArrayXmlSerializer.xml_rank_attribute_name));

				// Parses the rank text written above. A part containing "_" gives lower and upper
				// bounds, so "1_3" means lower bound 1 and length 3; a plain number is a length
				// with lower bound 0.
				string[] ranks = rank.Split(',');

				int[] lowerBound = new int[ranks.Length];
				int[] lengths = new int[ranks.Length];
				for(int i=0; i < ranks.Length; i++)
				{
					if(ranks[i].Contains("_"))
					{
						string[] bounds = ranks[i].Split(new string[]{"_"}, StringSplitOptions.None);
						lowerBound[i] = int.Parse(bounds[0]);
						lengths[i] = int.Parse(bounds[1]) - lowerBound[i] + 1;
					}
					else
					{
						lowerBound[i] = 0;
						lengths[i] = int.Parse(ranks[i]);
					}
				}

				// The array gets the stored element type with the parsed lengths and lower bounds,
				// and DeserializeContent then fills it.
				object array = Array.CreateInstance(type, lengths, lowerBound);
				DeserializeContent(array, reader, context, customAttributeAnalysis);
				// Moves the reader past the array element once its content has been read.
				context.Helper.SkipWhitespaceAndRead(reader);

				return array;
			}
            
			return base.ImplementDeserialize(reader, context, customAttributeAnalysis);
		}
        
		protected override void ImplementDeserializeContent(object o, XmlReader reader, XmlReaderContext context, AttributeAnalysis customAttributeAnalysis)
		{
			Type type = o.GetType();
			if(!type.IsArray)
			{
				base.ImplementDeserializeContent(o, reader, context, customAttributeAnalysis);
				return;
			}

			string name = reader.Name;
			// An empty array element leaves every slot at its default value.
			if(reader.IsEmptyElement)
			{
				return;
			}

			ArrayList list = new ArrayList();
			if(!reader.IsEmptyElement)
			{
				context.Helper.SkipWhitespaceAndRead(reader);
				// Reads children until the closing tag with the array element's own name;
				// non-element nodes in between are skipped.
				while(reader.NodeType != XmlNodeType.EndElement || reader.Name != name)
				{
					while(reader.NodeType != XmlNodeType.Element)
					{
						context.Helper.SkipWhitespaceAndRead(reader);
					}

					if(reader.Name == 
                       context.Helper.MakeXmlName(
                            context.XmlKeywordPrefix, 
                            ArrayXmlSerializer.xml_item_element_name))
                    {
                        string refString = reader.GetAttribute(
                            context.Helper.MakeXmlName(
                                context.XmlKeywordPrefix, 
                                "ref"));
                        // An item with no ref attribute is the null element. With one, the
                        // prefixed "ref " text written on output is cut off and the rest is looked
                        // up.
                        if(refString == null)
                        {
                            list.Add(null);
                        }
                        else 
                        {
                            refString = refString.Substring(
                                context.Helper.MakeXmlName(
                                        context.XmlKeywordPrefix, 
                                        "ref ").Length);
                            list.Add(context.GetReferencedObject(refString));
                        }
                        context.Helper.SkipWhitespaceAndRead(reader);
                    }
					else
					{
						// Any other element is an inline value, such as a value type or string,
						// and goes through the general Deserialize.
						list.Add(this.Deserialize(reader, context, null));
					}
				}
			}
            
			Array array = o as Array;
			int[] indices = new int[array.Rank];
			int dim = indices.Length - 1;
			for(int i=0; i < array.Rank; i++)
			{
				indices[i] = array.GetLowerBound(i);
			}
			int count = 0;
			// Fills slots in the same row-major order used for writing, so positions match. If
			// there are fewer items than slots, the rest keep their defaults; items beyond the
			// last slot are dropped when the odometer runs out.
			while(count < list.Count)
			{
				if(indices[dim] > array.GetUpperBound(dim))
				{
					dim--;
					while(dim >= 0 && indices[dim] >= array.GetUpperBound(dim))
					{
						dim--;
					}
					if(dim < 0)
					{
						break;
					}

					indices[dim]++;
					dim++;
					for(int i=dim; i < indices.Length; i++)
					{
						indices[i] = array.GetLowerBound(i);
					}
					dim = indices.Length - 1;
				}
				else
				{
					array.SetValue(list[count], indices);
					count++;
					indices[dim]++;
				}
			}
		}
	}
}
