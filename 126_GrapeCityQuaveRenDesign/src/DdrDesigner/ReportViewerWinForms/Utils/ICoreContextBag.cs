using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils
{
	/// <summary>
	/// ALL TYPES OF CONTEXT ATTRIBUTES
	/// </summary>
	public enum ContextAttributeUsage
	{
		/// <summary>
		/// Only the help-topic usage carries an explicit value of -1; the rest count up from 0.
		/// </summary>
		UsageHelpTopic = -1,
		UsageFilter,
		UsageLookup,
		UsageLookupF1,
		UsageLookupCaseSensitive,
		UsageLookupF1CaseSensitive
	}

	/// <summary>
	/// Core implementation of user context descriptor bag and user context 
	/// tracking service store.
	/// </summary>
	public interface ICoreContextBag
	{
		Guid ContextID { get; }
		ContextBagCollection Subcontexts { get; }
		ContextAttributeCollection Attributes { get; }
		/// <summary>
		/// Ordering weight among context bags.
		/// </summary>
		int Priority { get; }
	}
}
