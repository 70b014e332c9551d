/*
 * Base for contracts that carry a model item's name and description.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{

    abstract class ModelItemContract
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
