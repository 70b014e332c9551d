/*
 * Resolves a tag's value by raising the template processor's tag-not-found event with the tag name
 * and argument values, then returning whatever a handler stored in the event's Value.
 */
using System.Collections;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// Represents a custom template tag whose value is supplied by the template processor.
	/// </summary>
	internal class CustomTag
	{
		private TemplateProcessingContext context;
		private string tagName;
		public ArrayList Parameters= new ArrayList();

		public CustomTag(TemplateProcessingContext context, string tagName)
		{
			this.context= context;			
			this.tagName= tagName;
		}

		public virtual object Value
		{
			get
			{
				GrapeCity.SharpCells.Templates.TagNotFoundEventArgs e= new GrapeCity.SharpCells.Templates.TagNotFoundEventArgs();
				e.TagName= tagName;
				// Each parameter is itself a tag, so nested tags are resolved depth first before
				// the event is raised.
				foreach (CustomTag arg in Parameters)
				{
					e.TagArguments.Add(arg.Value);
				}
				context.TemplateProcessor.OnTagNotFound(e);
				return e.Value;
			}
		}
	}
}
