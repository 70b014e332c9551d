/*
 * Adapts an IDrillthrough target into a report action. The report name and parameters are read
 * from the wrapped object on each access rather than copied. Through IAction it reports a
 * DrillThrough action whose bookmark and hyperlink are empty strings.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// 別レポート連携を実装しています
    /// </summary>
    internal sealed class DrillthroughActionImpl : DrillthroughAction, IAction
    {
        private readonly IDrillthrough _drillthrough;

        /// <summary>
        /// 必要なパラメータを持つ<see cref="Drillthrough">Drillthrough</see>のインスタンスからDrillThroughActionImplの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="drillthrough">ドリルスルー</param>
        public DrillthroughActionImpl(IDrillthrough drillthrough)
        {
            // A null target is rejected here, so the members below read _drillthrough without null
            // checks.
            _drillthrough = drillthrough ?? throw new ArgumentNullException(nameof(drillthrough));
        }

        public override DrillthroughParameter[] Parameters => _drillthrough.Parameters;

        public override string? ReportName => _drillthrough.ReportName;

        string IAction.BookmarkLink => string.Empty;

        string IAction.HyperLink => string.Empty;

        IDrillthrough? IAction.Drillthrough => _drillthrough;

        ActionType IAction.ActionType => ActionType.DrillThrough;

        /// <summary>
        /// The action counts as empty when the report name is null or empty, whatever the
        /// parameters hold.
        /// </summary>
        internal override bool IsEmpty => string.IsNullOrEmpty(ReportName);
    }
}
