/*
 * Shows the approval form for one workflow task. Page_Load finds the task from the List and ID
 * query values, reads its step, and follows its workflow instance to the item that workflow runs
 * on. LoadTaskControl then puts the matching step control into TaskPanel. The info control and the
 * step control get the same list, task and item.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Workflow;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.Utilities;

namespace Dralelix.AspxWorkflow.Forms
{
    public class Approve : LayoutsPageBase
    {
        SPList taskList;
        SPListItem taskItem;
        SPListItem projectItem;
        int step;

        protected ItemInfo ItemInfoControl;
        protected Panel TaskPanel;

        protected void Page_Load(object sender, EventArgs e)
        {
            string myStrGuid;

            myStrGuid = Request.QueryString["List"];

            // Without a List value nothing is loaded and TaskPanel stays empty.
            if (null != myStrGuid)
            {
                taskList = base.Web.Lists[new Guid(myStrGuid)];
                taskItem = taskList.GetItemById(Convert.ToInt32(Request.Params["ID"]));
                // The step may sit in a column or only in the task's extended properties; an empty
                // result makes int.Parse throw.
                step = int.Parse(GetExtendedProperties("step", taskItem));
                Guid workflowGuid = new Guid((string)taskItem["WorkflowInstanceID"]);

                SPWorkflow parentWorkflow = new SPWorkflow(base.Web, workflowGuid);

                projectItem = parentWorkflow.ParentItem;

                // ASP.NET runs the info control's Page_Load after this one, so these values are
                // already set when it reads ProjectItem.
                ItemInfoControl.TaskItem = taskItem;
                ItemInfoControl.TaskList = taskList;
                ItemInfoControl.ProjectItem = projectItem;
                LoadTaskControl();


            }

        }

        protected void LoadTaskControl()
        {

            TaskBase task = null;
            try
            {

                // Step 2, for example, loads ~/_layouts/MyAspxTask/Task2.ascx. The properties are
                // set before the control is added, so its handlers see them.
                task = (TaskBase)Page.LoadControl(string.Format("~/_layouts/MyAspxTask/Task{0}.ascx", step));

                if (task != null)
                {
                    task.ProjectItem = projectItem;
                    task.TaskItem = taskItem;
                    task.TaskList = taskList;
                    TaskPanel.Controls.Add(task);
                }
            }
            catch (Exception e)
            {
                Response.Write(e.Message);
            }

        }

        public string GetExtendedProperties(string fieldName, SPListItem item)
        {
            if (item.Fields.ContainsField(fieldName) && item[fieldName] != null)
            {
                return item[fieldName].ToString();
            }
            else
            {
                // Extended properties hold pairs like ows_step='2'. The search key becomes
                // ows_step=', which is 10 characters long, so start moves 10 characters past it,
                // and the text up to the next quote, here 2, is returned.
                string extendedProperties = item["ows_ExtendedProperties"].ToString();
                fieldName = "ows_" + fieldName + "='";
                int start = extendedProperties.IndexOf(fieldName);
                if (start >= 0)
                {
                    start += fieldName.Length;
                    int end = extendedProperties.IndexOf('\'', start);
                    return extendedProperties.Substring(start, end - start);
                }
                else
                    return string.Empty;
            }
        }
    }
}
