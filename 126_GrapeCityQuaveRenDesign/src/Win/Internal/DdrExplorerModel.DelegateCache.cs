/*
 * Holds one shared instance and a set of static delegate slots typed for explorer-tree,
 * XML-to-expression, data set and report-item queries. No field is assigned here, so each slot is
 * null until assigned, and callers must assign or check a slot before invoking it.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing.Preprocessing;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	partial class DdrExplorerModel
	{
		[Serializable]
		private sealed class DelegateCache
		{
			/// <summary>
			/// The single instance, created once when the type is first used.
			/// </summary>
			public static readonly DelegateCache Instance2 = new DelegateCache();
			public static Action<ExplorerItem> ExpandItemAction;
			public static Action<ExplorerItem> CollapseItemAction;
			public static Func<ExplorerTreeNode, bool> ExplorerItemPredicate;
			/// <summary>
			/// The next three slots chain by type: an XmlNode is paired with a string, the pair is
			/// wrapped in a PairChain with an XmlNode, and the chain becomes an ExpressionInfo
			/// factory.
			/// </summary>
			public static Func<XmlNode, Pair<XmlNode, string>> XmlNodeToNamePair;
			public static Func<Pair<XmlNode, string>, PairChain<Pair<XmlNode, string>, XmlNode>> NamePairToChain;
			public static Func<PairChain<Pair<XmlNode, string>, XmlNode>, ExpressionInfoFactory<PairChain<Pair<XmlNode, string>, XmlNode>, ExpressionInfo>> ChainToExpressionInfo;
			public static Func<IDataSet, string> DataSetNameSelector;
			public static Func<ExplorerItem, IEnumerable<ExplorerItem>> ExplorerItemChildren;
			public static Func<CellContents, ReportItem> CellToReportItem;
			public static Func<ReportItem, bool> IsReportItemMatch;
			/// <summary>
			/// The predicate and selector form a filter-then-project pair over matrix cells that
			/// yields report items.
			/// </summary>
			public static Func<MatrixCell2, bool> ReportItemContainerPredicate;
			public static Func<MatrixCell2, ReportItem> ReportItemContainerSelector;
			public static Func<ReportItem, bool> IsReportItemSelected;
			public static Func<CellContents, ReportItem> CellToReportItemAlt;
			public static Func<ReportItem, bool> IsReportItemSelectedAlt;
			public static Func<ExplorerItem, bool> IsExplorerItemEnabled;
			public static Func<ExplorerItem, bool> IsExplorerItemVisible;
			public static Func<ExplorerItem, bool> IsExplorerItemExpanded;
			public static Func<ExplorerItem, bool> IsExplorerItemSelected;
			public static Func<ExplorerItem, bool> IsExplorerItemRoot;
			public static Func<ExplorerItem, bool> IsExplorerItemLeaf;
			public static Func<ExplorerItem, bool> IsExplorerItemEditable;
			public static Func<Field, bool> IsFieldMatch;
		}
	}
}
