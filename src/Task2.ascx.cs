/*
 * Runs the form for step 2. It works the same way as the first step: the comment text and the
 * selected pass value go into the task through AlterTask, and then the user is sent back to the
 * list.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Security.Permissions;
using System.Xml.Serialization;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.WebControls;
namespace Dralelix.AspxWorkflow.Forms
{
    public class Task2 : TaskBase
    {
        protected TextBox txtMsg;
        protected RadioButtonList radioPass;
        protected Button BtnSubmit;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void BtnSubmit_Click(object sender, EventArgs e)
        {
            try
            {
                // If no task was assigned by the hosting page, nothing is changed or redirected.
                if (TaskItem != null)
                {

                    SPWeb web = SPContext.Current.Web;
                    web.AllowUnsafeUpdates = true;
                    Hashtable ht = new Hashtable();
                    ht["ApproveMsg"] = txtMsg.Text;
                    ht["approved"] = radioPass.SelectedValue;

                    // The last argument, true, requests a synchronous update of the task.
                    SPWorkflowTask.AlterTask(TaskItem, ht, true);



                    // Because the response is not ended here, no thread abort is raised for the
                    // catch block to print.
                    SPUtility.Redirect(TaskList.DefaultViewUrl, SPRedirectFlags.DoNotEndResponse, HttpContext.Current);

                }
            }
            catch (Exception ex)
            {

                Response.Write(ex.ToString());
            }
        }
    }
}
