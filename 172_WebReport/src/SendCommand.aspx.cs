/*
 * Lets a logged-in user queue history requests. The unit list comes from DBHelper.GetUnitList.
 * Each line of the time box that parses as a date and time is passed to DBHelper.AddCommand, with
 * a command code chosen by the selected data type.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebReport
{
    public partial class SendCommand : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            // Login is required here whatever the Login setting says.
            if ((Session["user"] == null))
            {
                Response.Redirect("login.html");
            }
        }



        protected void typeSelect_Init(object sender, EventArgs e)
        {

            DropDownList d = sender as DropDownList;
            // LinkButton1_Click compares against these two labels literally, so renaming one here
            // means changing it there too.
            d.Items.Add("小时数据");
            d.Items.Add("日数据");
            d.SelectedIndex = 0;
        }

        protected void LinkButton1_Click(object sender, EventArgs e)
        {
            var type = typeSelect.SelectedValue;
            var times = timeTextBox.Text;
            var unit = unitSelect.SelectedValue;
            if (times != "")
            {
                System.IO.StringReader reader = new System.IO.StringReader(times);
                var line = reader.ReadLine();
                int count = 0;
                while (line != null)
                {
                    DateTime t;
                    // Blank or unparseable lines are skipped without notice.
                    if (!string.IsNullOrEmpty(line) && DateTime.TryParse(line, out t))
                    {
                        if (type == "小时数据")
                        {
                            count += DBHelper.AddCommand("2061", unit, t);
                        }
                        else if (type == "日数据")
                        {
                            count += DBHelper.AddCommand("2031", unit, t);
                        }
                    }
                    line = reader.ReadLine();
                }
                // count adds up the rows actually inserted. Pending duplicates add nothing, so the
                // message appears only when at least one row was added.
                if (count > 0)
                {
                    Literal1.Text = "增加" + count.ToString() + "历史补充记录";
                }
            }
        }

        protected void unitSelect_Init(object sender, EventArgs e)
        {
            DropDownList d = sender as DropDownList;
            d.Items.AddRange(WebReport.DBHelper.GetUnitList());
            d.SelectedIndex = 0;
        }
    }
    
}
