namespace GrapeCity.QuaveRen.Samples.EndUserDesigner.My {
    using System.ComponentModel.Design;
    using System.Diagnostics;

    internal sealed partial class MyProject {

        private static MyProject.ThreadSafeObjectProvider<MyProject.MyForms> m_MyFormsObjectProvider = new MyProject.ThreadSafeObjectProvider<MyProject.MyForms>();

        [HelpKeyword("My.Forms")]
        internal static MyProject.MyForms Forms {
            [DebuggerHidden()]
            get {
                return m_MyFormsObjectProvider.GetInstance;
            }
        }
    }
}
