/*
 * Returns the license state as JSON shaped as {"reportreg":"..."}. The static Softkey that
 * ReportView also checks decides between the registered and unregistered text.
 */
using System.Web;
using System.Web.SessionState;

namespace WebReport
{
    /// <summary>
    /// 让Load页面，能读取到服务器的所有状态
    /// </summary>
    public class status : IHttpHandler, IRequiresSessionState
    {
        // 状态数据 
        class statusdata
        {
            public string reportreg = "";
        }

        /// <summary>
        /// 返回恰当的格式到页面
        /// </summary>
        /// <param name="context"></param>
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "application/json";
            context.Response.StatusCode = 200;
            statusdata status = new statusdata();
            // When no key object exists, reportreg stays empty.
            if (Global.licenseKey != null)
            {
                if (Global.licenseKey.ReportKey)
                {
                    status.reportreg = "已经注册";

                }
                else
                {
                    // The text carries HTML markup plus this machine's registration code. The code
                    // is empty when no qualifying adapter is found.
                    status.reportreg = "<font color='red'>未注册</font> &nbsp;&nbsp;注册码:" + Global.licenseKey.ReportRegCode;
                }

            }
            // 操作Json序列化的类
            System.Web.Script.Serialization.JavaScriptSerializer s = new System.Web.Script.Serialization.JavaScriptSerializer();
            // 序列化没有最大长度处理
            s.MaxJsonLength = int.MaxValue;
            // 生成Json串
            string txt = s.Serialize(status);
            // 写入响应中
            context.Response.Write(txt);
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
