using Newtonsoft.Json;
using System.Reflection;
using Microsoft.Owin;
using Newtonsoft.Json.Serialization;
using Owin.Routing;
using System.Linq;
using System;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/serverinfo")]
    internal class ServerInfoApi : BaseApi
    {

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerInfoApi" /> class.
        /// </summary>
        /// <param name="owinContext">The owin context.</param>
        public ServerInfoApi(IOwinContext owinContext) : base (owinContext) { }

        #endregion Constructors 

        #region Properties (1) 

        /// <summary>
        /// Gets the json settings.
        /// </summary>
        /// <value>
        /// The json settings.
        /// </value>
        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

        #endregion Properties 

        #region Methods (1) 

        /// <summary>
        /// Gets the server information.
        /// </summary>
        /// <returns>The object with server info.</returns>
        [Route("/")]
        public object GetServerInfo()
        {
            // This is the assembly holding this API, not the host's entry assembly.
            var serverAssembly = Assembly.GetExecutingAssembly();

            var version = serverAssembly.GetName().Version.ToString();

            var attribute = serverAssembly.GetCustomAttributes(false).FirstOrDefault(x => x is AssemblyProductAttribute) as AssemblyProductAttribute;
            // An assembly without AssemblyProductAttribute reports an empty ServerType.
            var serverType = attribute != null ? attribute.Product : string.Empty;

            // This is fixed and depends on neither the request nor the configuration.
            var defaultContentLanguage = "en-us";

            // Member names differ in case. Renaming one changes the response unless the serializer
            // settings rewrite the names.
            return new
            {
                version = version,
                ServerType = serverType,
                DefaultContentLanguage = defaultContentLanguage
            };
        }

        #endregion Methods 
    }
     
}
