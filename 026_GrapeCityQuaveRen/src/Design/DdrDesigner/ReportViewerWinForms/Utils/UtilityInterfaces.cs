/*
 * Contracts for context-sensitive help. Context bags have a Guid, subcontexts, attributes and a
 * priority, providers fetch a bag by id or without one, and help shows topics by F1 keyword.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils
{
	public enum ContextAttributeUsage
	{
		/// <summary>
		/// UsageHelpTopic is -1, outside the 0 to 4 range of the filter and lookup usages.
		/// </summary>
		UsageHelpTopic = -1,
		UsageFilter = 0,
		UsageLookup = 1,
		UsageLookupF1 = 2,
		UsageLookupCaseSensitive = 3,
		UsageLookupF1CaseSensitive = 4
	}

	public interface IContextSelector
	{
		Guid UserContext { get; }
	}

	public interface ICoreContextBag
	{
		Guid ContextID { get; }
		ContextBagCollection Subcontexts { get; }
		ContextAttributeCollection Attributes { get; }
		int Priority { get; }
	}

	public interface ICoreUserContexProvider
	{
		ICoreContextBag GetContext(Guid contextID);
		ICoreContextBag GetContext();
	}

	public interface IEnvironmentHelp
	{
		string HelpEntity { get; }
		void DisplayTopicFromF1Keyword(string keyword);
	}

}
