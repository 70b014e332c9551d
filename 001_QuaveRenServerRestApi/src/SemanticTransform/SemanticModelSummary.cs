/*
 * Builds a lightweight listing of a semantic model's entities, with only id, name and hidden flag,
 * and serializes it into a UTF-8 JSON stream. Create maps each entity in model order. CreateStream
 * serializes the result to a string and wraps its bytes in a new MemoryStream positioned at the
 * start. Relations, attributes and parameters are left out.
 */
using System;
using System.Collections.Generic;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.RestApi.Extensions;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace QuaveRen.Server.RestApi.SemanticTransform
{
    /// <summary>
    /// Contains semantic model information required to retrieve the semantic details.
    /// </summary>
    internal class SemanticModelSummary
    {
        private SemanticModelSummary()
        {
            Entities = new Collection<Entity>();
        }

        public ICollection<Entity> Entities { get; private set; }

        public static SemanticModelSummary Create(SemanticModel model)
        {
            var semanticDetails = new SemanticModelSummary();
            // Entities keep the enumeration order of model.Entities.
            semanticDetails.Entities.AddRange(model.Entities.Select(e => new Entity(e.Id, e.Name, e.Hidden)));
            return semanticDetails;
        }
        public static Stream CreateStream(SemanticModel model)
        {
            var summary = Create(model);
            // The same settings as the detailed view: no type metadata, and null properties such
            // as a null Name are dropped.
            var json = JsonConvert.SerializeObject(summary, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None, NullValueHandling = NullValueHandling.Ignore });
            // Encoding.UTF8.GetBytes writes no byte-order mark, so the stream starts directly with
            // the JSON text.
            return new MemoryStream(Encoding.UTF8.GetBytes(json));
        }

        internal class Entity
        {
            public Entity(Guid id, string name, bool hidden)
            {
                Name = name;
                Id = id;
                Hidden = hidden;
            }
            public Guid Id { get; private set; }
            public string Name { get; private set; }
            public bool Hidden { get; private set; }
        }
    }
}
