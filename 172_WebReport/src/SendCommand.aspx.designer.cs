namespace WebReport
{
    public partial class SendCommand
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.DropDownList unitSelect;

        protected global::System.Web.UI.WebControls.DropDownList typeSelect;

        protected global::System.Web.UI.WebControls.TextBox timeTextBox;

        protected global::System.Web.UI.WebControls.Literal Literal1;

        protected global::System.Web.UI.WebControls.LinkButton LinkButton1;
    }
}
