/*
 * Maps a text box's toggle image between the design model and the page report model, keeping the
 * default initial state implicit on the design side and explicit on the model side.
 */
using static GrapeCity.QuaveRen.Rdl.Json.Design;
using PRM = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static partial class TextBoxConverter2
    {
        private static PRM.ToggleImage CreateToggleImage(ToggleImage image)
        {
            // A missing design image still yields a model toggle image that holds the default
            // state.
            if (image == null)
            {
                return new PRM.ToggleImage
                {
                    InitialState = ReportDefaults2.InitialToggleState
                };
            }
            return new PRM.ToggleImage
            {
                InitialState = image.InitialState ?? ReportDefaults2.InitialToggleState
            };
        }

        private static ToggleImage ConvertToggleImage(PRM.ToggleImage image)
        {
            if (image == null) return null;
            // The default state is dropped here, so writing out and reading back restores the same
            // value.
            if (ReportDefaults2.InitialToggleState.Equals(image.InitialState)) return null;
            return new ToggleImage
            {
                InitialState = image.InitialState
            };
        }
    }
}
