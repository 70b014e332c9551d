/*
 * Base for donut attachment agents, sharing one type key used in manager lookup, accepting every
 * object, and ignoring attachment unless overridden.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public abstract class _DonutAttachmentAgent : AttachmentAgent
	{
			
		public abstract DonutAttachInfo donutAttachmentInfo(IQueryInterface obj);

		public override string _type()
		{
			return "attachmentAgent/DonutAttachmentAgent";
		}

		public override bool _filter(IQueryInterface obj)
		{
			return true;
		}

		public override void _onAttached(IOverlayItemView overlayItemView)
		{
		}
	}
}
