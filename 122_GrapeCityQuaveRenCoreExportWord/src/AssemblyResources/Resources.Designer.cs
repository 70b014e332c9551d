namespace GrapeCity.QuaveRen.Core.Export.Word.AssemblyResources {
    internal class Resources {
        
        private static readonly global::System.Resources.ResourceManager Manager = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Core.Export.Word.AssemblyResources.Strings", typeof(Resources).Assembly);

        public static string GetString(string id) => Manager.GetString(id);
    }
}
