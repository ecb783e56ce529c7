/*
 * Holds the task list, task item and workflow item shared by each step control and the info
 * control. The hosting page assigns them before loading or adding the controls, and the subclasses
 * shown only read them.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Microsoft.SharePoint;

namespace Dralelix.AspxWorkflow.Forms
{
    /// <summary>
    /// Plain get and set with no checks, so any value stays null if the page never assigns it.
    /// </summary>
    public class TaskBase : System.Web.UI.UserControl
    {

         private SPList taskList;
         public SPList TaskList
         {
             get
             {
                 return this.taskList;
             }
             set
             {
                 this.taskList = value;
             }
         }
         private SPListItem taskItem;
         public SPListItem TaskItem
         {
             get
             {
                 return this.taskItem;
             }
             set
             {
                 this.taskItem = value;
             }
         }
         private SPListItem projectItem;
         public SPListItem ProjectItem
         {
             get
             {
                 return this.projectItem;
             }
             set
             {
                 this.projectItem = value;
             }
         }

    }
}
