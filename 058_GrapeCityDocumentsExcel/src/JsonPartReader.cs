/*
 * Reads one JSON part into a model by walking a JsonReaderBase token by token, and stops at the
 * closing brace found at the depth held in Index. WriteTo sends the reserved property names "c_",
 * "rels" and "lossless" to ReadChildren, ReadRelationships and ReadLosslessProperties, and hands
 * any other name to ReadUnknownProperty, which subclasses override to fill their own models.
 * Children and LosslessChildren hold nested readers that receive the same reader. A stream is
 * therefore read once, depth-first, and each nested reader ends at its own depth. OnBeforeLoad and
 * OnAfterLoad bracket every WriteTo(JsonReaderBase) call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GrapeCity.Documents.Excel
{
    internal abstract class JsonPartReader : IExcelStreamWriter
    {
        private WorkbookContext workbook;
        private string partName;
        private int index;
        /// <summary>
        /// Filled by ReadRelationships and not cleared here, so loading twice with the same
        /// instance appends a second set. Callers look entries up by Id and may remove the ones
        /// they have consumed.
        /// </summary>
        private List<Relationship> relationships = new List<Relationship>();

        public WorkbookContext Workbook { get => workbook; set => workbook = value; }

        public string PartName { get => partName; set => partName = value; }

        /// <summary>
        /// Depth at which this part's closing EndObject appears. WriteTo stops there, so this value
        /// must match where the part's object ends in the stream.
        /// </summary>
        public int Index { get => index; set => index = value; }

        public List<Relationship> Relationships => relationships;

        /// <summary>
        /// Sets the reader's ResolveStrings value while this part is read. It is true by default
        /// and is set to false on a lossless child before that child is read.
        /// </summary>
        private bool preserveRaw = true;
        
        /// <summary>
        /// Nested readers chosen by part name. ReadChildren matches them through MatchesPartName,
        /// and ReadLosslessProperties compares their PartName ordinally with the property name.
        /// </summary>
        private readonly List<JsonPartReader> children = new List<JsonPartReader>();
        private readonly List<JsonPartReader> losslessChildren = new List<JsonPartReader>();

        public bool PreserveRaw { get => preserveRaw; set => preserveRaw = value; }

        /// <summary>
        /// Wraps the raw stream in a reader from ReaderFactory and disposes that reader once the
        /// part has been read.
        /// </summary>
        public virtual void WriteTo(Stream stream)
        {
            using (JsonReaderBase reader = ReaderFactory.Create(stream))
            {
                this.WriteTo(reader);
            }
        }

        /// <summary>
        /// Compares the current element's name entry with PartName. The property name and its value
        /// are cached in reader.Pending. When Children.Find asks several readers about the same
        /// property, only the first call consumes tokens and the rest compare against the cache.
        /// Any name other than XmlNames.NumberPrefix yields false without reading the value.
        /// </summary>
        public virtual bool MatchesPartName(JsonReaderBase reader)
        {
            if (reader.Pending.Name == null)
            {
                reader.Pending.Name = reader.ReadRaw() as string;
            }
            if (reader.Pending.Name == XmlNames.NumberPrefix)
            {
                if (reader.Pending.Value == null)
                {
                    // Moves from the name to its value token before ReadObject reads it.
                    reader.Read();
                    reader.Pending.Value = reader.ReadObject();
                }

                // object.Equals compares strings by value, and a boxed non-string value does not
                // equal a string PartName.
                return object.Equals(reader.Pending.Value, this.PartName);
            }
            return false;
        }

        public virtual void WriteTo(JsonReaderBase reader)
        {
            this.OnBeforeLoad();
            // Lossless data is read with string resolution off, then the setting is restored; it
            // is set back to its earlier value when the part is done.
            var previousResolveStrings = reader.ResolveStrings;
            reader.ResolveStrings = PreserveRaw;
            // Each pass sees one token. Only PropertyName tokens are dispatched; the handlers
            // consume nested values or the loop passes over them token by token.
            while (reader.Read())
            {
                // Ends at this part's own closing brace. Closing braces of nested objects sit at
                // other depths and do not stop the loop.
                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject &&
                    Index == reader.GetDepth())
                {
                    // finish internal block.
                    break;
                }

                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // ReadRaw returns the current property name, and each handler starts with the
                    // reader still on that name.
                    switch (reader.ReadRaw() as string)
                    {
                        case "c_":
                            ReadChildren(reader);
                            break;
                        case "rels":
                            ReadRelationships(reader);
                            break;
                        case "lossless":
                            // Lossless properties are read with string resolution off. Afterwards
                            // this part's own setting is put back for the rest of its properties.
                            reader.ResolveStrings = false;
                            this.ReadLosslessProperties(reader);
                            reader.ResolveStrings = PreserveRaw;
                            break;
                        default:
                            this.ReadUnknownProperty(reader);
                            break;
                    }
                }
            }
            reader.ResolveStrings = previousResolveStrings;
            this.OnAfterLoad();
        }

        /// <summary>
        /// Hook for property names without a fixed handler. The base version does nothing, and the
        /// loop resumes from wherever an override leaves the reader.
        /// </summary>
        public virtual void ReadUnknownProperty(JsonReaderBase reader)
        {
        }

        public List<JsonPartReader> Children => children;

        public List<JsonPartReader> LosslessChildren => losslessChildren;

        /// <summary>
        /// Reads the "c_" array. The array closes at the depth of the "c_" name and each element
        /// object closes one level deeper, which is what the two depth checks test. Within an
        /// element, the first child whose MatchesPartName accepts the current property takes over.
        /// That child's Index must be the element's closing depth, because this loop breaks right
        /// after the child returns without seeing the EndObject itself. Elements that no child
        /// claims are read property by property and then flushed.
        /// </summary>
        public virtual void ReadChildren(JsonReaderBase reader)
        {
            int level = reader.GetDepth();
            while (reader.Read())
            {
                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && level == reader.GetDepth())
                {
                    break;
                }
                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                {
                    // Buffering is off while scanning for a match and on only while a matched
                    // child reads.
                    reader.IsBuffering = false;
                    while (reader.Read())
                    {
                        if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && reader.GetDepth() == level + 1)
                        {
                            reader.Flush();
                            break;
                        }

                        // List order settles ties, because Find returns the first child that
                        // matches.
                        var target = Children.Find(m => m.MatchesPartName(reader));
                        if (target != null)
                        {
                            // Clears the cached name and value so the next element's
                            // MatchesPartName reads its own instead of reusing these.
                            reader.Pending.Reset();

                            reader.IsBuffering = true;
                            target.WriteTo(reader);
                            reader.IsBuffering = false;
                            break;
                        }

                        reader.ReadProperty();
                    }
                }
            }
        }

        /// <summary>
        /// Each property name of the "lossless" object is an id, matched ordinally against the
        /// PartName of LosslessChildren. A matching child is read with PreserveRaw turned off, and
        /// it stays off on that child afterwards. Any other name goes to ReadUnmatchedProperty. The
        /// object ends at the depth recorded on entry.
        /// </summary>
        public virtual void ReadLosslessProperties(JsonReaderBase reader)
        {
            int level = reader.GetDepth();
            while (reader.Read())
            {
                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && level == reader.GetDepth())
                {
                    break;
                }

                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    var id = reader.ReadRawString();
                    var target = LosslessChildren.Find(m => string.Equals(m.PartName, id));
                    if (target != null)
                    {
                        target.PreserveRaw = false;
                        target.WriteTo(reader);
                    }
                    else
                    {
                        this.ReadUnmatchedProperty(reader);
                    }
                }
            }
        }
        public virtual void ReadUnmatchedProperty(JsonReaderBase reader)
        {
        }

        /// <summary>
        /// Reads a "rels" object whose "c_" array holds objects with Id, Target and Type; other
        /// keys are passed over. Every element adds a Relationship, and fields missing from it are
        /// not assigned. For example, {"Id":"rId1"} adds a relationship with only Id set.
        /// </summary>
        public virtual void ReadRelationships(JsonReaderBase reader)
        {
            int level = reader.GetDepth();
            while (reader.Read())
            {
                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && level == reader.GetDepth())
                {
                    break;
                }

                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName && reader.ReadRaw() as string == "c_")
                {
                    int level1 = reader.GetDepth();
                    while (reader.Read())
                    {
                        if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray && level1 == reader.GetDepth())
                        {
                            break;
                        }

                        if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                        {
                            var relation = new Relationship();
                            while (reader.Read())
                            {
                                // An element object ends one level below the array's depth.
                                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject && reader.GetDepth() == level1 + 1)
                                {
                                    break;
                                }

                                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
                                {
                                    switch (reader.ReadRaw() as string)
                                    {
                                        case "Id":
                                            relation.Id = reader.ReadString();
                                            break;
                                        case "Target":
                                            relation.Target = reader.ReadString();
                                            break;
                                        case "Type":
                                            relation.Type = reader.ReadString();
                                            break;
                                    }
                                }
                            }
                            this.Relationships.Add(relation);
                        }
                    }
                }
            }
        }

        public virtual void OnBeforeLoad()
        {
        }
        public virtual void OnAfterLoad()
        {
        }

        /// <summary>
        /// The second argument becomes Index, the depth at which WriteTo stops.
        /// </summary>
        public void SetPartInfo(string id, int type)
        {
            this.PartName = id;
            this.Index = type;
        }
    }
}
