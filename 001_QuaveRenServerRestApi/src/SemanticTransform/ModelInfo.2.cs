/*
 * Pairs a semantic model with an id and integer version in a mutable struct.
 */
using QuaveRen.DataModel.SemanticModeling.Definition;

namespace QuaveRen.Server.RestApi.SemanticTransform
{
	internal struct ModelInfo
	{	
		public SemanticModel Model;
		public string Id;
		public int Version;

	}
}
