/*
 * Looks up the attachment agent that matches a type string and a queryable object.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
    * @export
   */
    public interface IAttachmentAgentManager
    {
        IAttachmentAgent _queryAttachmentAgent(string type, IQueryInterface obj);
    }
}
