/*
 * Replaces a resource designer class's cached ResourceManager with one that looks strings up in a
 * JSON tree first and falls back to the compiled resources. Until LocalizationData is assigned,
 * every lookup uses the base manager.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Text.Json;
using System.Reflection;
namespace GrapeCity.QuaveRen.Web
{
	public class JsonResourceManager: ResourceManager
	{
		public static void InjectTo( Type resourceDesignerType)
		{			
			var resourceManagerProperty = resourceDesignerType.GetProperty("ResourceManager", 
				BindingFlags.Public|BindingFlags.Static|BindingFlags.NonPublic);
			if (resourceManagerProperty == null)
				throw new ArgumentOutOfRangeException("resourceDesignerType", "Specified type '"+resourceDesignerType.Name+"' does not contain "+
				"ResourceManager property.");
			FieldInfo resourceManField = resourceDesignerType.GetField("resourceMan", 
			    BindingFlags.Static|BindingFlags.NonPublic);
            if (resourceManField == null)
                throw new ArgumentOutOfRangeException("resourceDesignerType", "Specified type '"+resourceDesignerType.Name+"' does not contain "+
                    "resourceMan private field");       
			// Reading the property yields the designer's existing manager, whose BaseName is
			// reused; the resourceMan field is then overwritten with the replacement.
			resourceManField.SetValue(null, new JsonResourceManager(((ResourceManager)resourceManagerProperty.GetValue(null,null)).BaseName, resourceDesignerType.Assembly));
		}
		public JsonResourceManager( string baseName, Assembly assembly):base(baseName, assembly)
		{
		}
		public JsonElement? LocalizationData { get; set; }
		public override string GetString(string name)
		{
			// JSON text is used regardless of the requested culture; only a null result falls
			// through.
			return GetJsonString(name) ?? base.GetString(name);
		}
		public override string GetString(string name, CultureInfo culture)
		{
			return GetJsonString(name) ?? base.GetString(name,culture);
		}

        private string GetJsonString(string name)
        {
            var element = LocalizationData;
            if (element != null)
			     if (element.Value.TryGetProperty("WebViewer",out JsonElement value))
			     {
				     // A name like Errors_WebCache becomes the path WebViewer → Errors → WebCache;
				     // any missing segment yields null.
				     var path = name.Split( '_' );
				     for (var i = 0; i < path.Length; i++)
				     {
					     if (!value.TryGetProperty(path[i], out JsonElement next))
						     return null;
					     value = next;
				     }
				     // This throws if the final element is not a string, for example an object
				     // reached when the name is only a prefix.
				     return value.GetString();
                }
			return null;
        }
	}
}
