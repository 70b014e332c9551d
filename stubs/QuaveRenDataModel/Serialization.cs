// Stand-in for the semantic-model library's model file (QuaveRen.DataModel.SemanticModeling
// .SemanticModelDefinition): a model saved as JSON, the references between its items kept.
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using QuaveRen.DataModel.SemanticModeling.Definition;

namespace QuaveRen.DataModel.SemanticModeling
{
    public class SemanticModelDefinition
    {
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            TypeNameHandling = TypeNameHandling.Auto,
            SerializationBinder = new ModelTypes(),
            ObjectCreationHandling = ObjectCreationHandling.Reuse
        };

        public SemanticModelDefinition(SemanticModel model)
        {
            Model = model;
        }

        /// <summary>Reads a saved model.</summary>
        public SemanticModelDefinition(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
                Model = JsonConvert.DeserializeObject<SemanticModel>(reader.ReadToEnd(), Settings);
            if (Model == null)
                throw new InvalidDataException("The stream holds no semantic model.");
        }

        public SemanticModel Model { get; }

        public void Save(Stream stream)
        {
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(Model, Settings));
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Names only this library's types in the file, and reads no others.</summary>
        sealed class ModelTypes : ISerializationBinder
        {
            public Type BindToType(string assemblyName, string typeName)
            {
                var type = typeof(SemanticModel).Assembly.GetType(typeName);
                if (type == null)
                    throw new JsonSerializationException("Unknown model item type '" + typeName + "'.");
                return type;
            }

            public void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                assemblyName = null;
                typeName = serializedType.FullName;
            }
        }
    }
}

namespace QuaveRen.DataModel.SemanticModeling.Serialization
{
    public class SemanticModelSerializationManager
    {
        public QuaveRen.DataModel.SemanticModeling.Definition.SemanticModel Read(Stream stream) => new SemanticModelDefinition(stream).Model;
    }
}
