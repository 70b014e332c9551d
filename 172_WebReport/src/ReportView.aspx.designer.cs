namespace WebReport
{
    public partial class ReportView
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Literal js;
    }
}
