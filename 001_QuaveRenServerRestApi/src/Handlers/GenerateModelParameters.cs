/*
 * Holds the JSON body that both generate endpoints bind and pass to CreateGenerateModelTask, where
 * Name and ConnectionString must be non-blank.
 */
namespace QuaveRen.Server.RestApi.Handlers
{
	internal class GenerateModelParameters
	{
		public string Name { get; set; }

		public string ConnectionString { get; set; }

		public bool FindRelations { get; set; }

		public string[] Units { get; set; }

		public string Comment { get; set; }

		public int? CommandTimeout { get; set; }

		public int? Timeout { get; set; }
	}
}
