using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.Help
{
	/// <summary>
    /// This class contains well-known GUIDs used as a user context IDs.
    /// These context IDs can be passed to the GetContext method.
	/// </summary>
	/// <see cref="M:GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils.ICoreUserContexProvider.GetContext(System.Guid)"/>
    static internal class UserContexts
	{
        /// <summary>
        /// QuaveRen designer UI context, primary purpose is bring up the designer help page.
        /// </summary>
        public static Guid DesignerUIContext
        {
            get { return new Guid("fd4e3323-97eb-4110-b0d5-967e76a4ccf0"); }
        }

        /// <summary>
        /// Data tab in QuaveRen designer, primary purpose is bring up the designer property help page while in Data tab.
        /// </summary>
        public static Guid DataUIContext
        {
            get { return new Guid("95323EC1-4921-4696-80A4-F38E26C7F9D7"); }
        }

        /// <summary>
        /// Script tab in QuaveRen designer, primary purpose is bring up the property page for the application class while in script tab active.
        /// </summary>
        public static Guid CodeUIContext
        {
            get { return new Guid("3074D6AC-FFA3-47de-8EBF-65C5C85706BD"); }
        }

        /// <summary>
        /// Preview tab in QuaveRen designer, primary purpose is bring up the preview property page while in preview tab.
        /// </summary>
        public static Guid PreviewUIContext
        {
            get { return new Guid("A0F5C384-2AFB-4669-8633-FD8F97F1B0D2"); }
        }

        /// <summary>
        /// Data explorer UI context, primary purpose is bring up the data explorer help page while in data explorer window.
        /// </summary>
        public static Guid DataExplorerUIContext
        {
            get { return new Guid("1BD9A2DC-7FD6-4b1a-90F7-5E311CB2E944"); }
        }
	}
}
