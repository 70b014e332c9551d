/*
 * Turns a report Action into a short localized label for the property grid. It classifies the
 * action through DesignAction.GetActionType and returns the matching CommonResources string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Root converter for the Action shadow property.
    /// </summary>
    internal sealed class ActionRootConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            // Only Action values are classified. destinationType is not checked, so whatever type
            // is requested, the result is the label string.
            if (value is Action action)
            {
                switch (DesignAction.GetActionType(action))
                {
                    case DesignActionType.Bookmark:
                        return CommonResources.ActionRootConverter_Bookmark;
                    case DesignActionType.Drillthrough:
                        return CommonResources.ActionRootConverter_Drillthrough;
                    case DesignActionType.Slice:
                        return CommonResources.ActionRootConverter_Slice;
                    case DesignActionType.Hyperlink:
                        return CommonResources.ActionRootConverter_Hyperlink;
                    case DesignActionType.ApplyParameters:
                        return CommonResources.ActionRootConverter_ApplyParameters;
                    // Any action type without its own case falls back to the None label.
                    default:
                        return CommonResources.ActionRootConverter_None;
                }
            }
            // Values that are not an Action, including null, show the fixed text "(Action)".
            return "(Action)";
        }
    }
}
