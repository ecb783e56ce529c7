/*
 * Exposes the workflow item's author and two more of its fields as public strings for the markup
 * to show. It reads ProjectItem, so the page must set that before this Page_Load runs.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.WebControls;

namespace Dralelix.AspxWorkflow.Forms
{
    public class ItemInfo : TaskBase
    {

        public string UserName;
        public string UserMsg;
        public string Days;

        protected void Page_Load(object sender, EventArgs e)
        {
            UserName = ProjectItem["Author"].ToString();
            UserMsg = ProjectItem["请假原因"].ToString();
            Days = ProjectItem["请假天数"].ToString();
        }
    }
}
