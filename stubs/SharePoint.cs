// Stand-in for SharePoint's server object model (the host, not to be had here): only the members that src/ calls.
// The site (lists with their fields and items, workflow instances) is the XML file named by the SP_SITE_FILE
// setting, read anew for each request; AlterTask writes it back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Xml;

namespace Microsoft.SharePoint
{
    public class SPContext
    {
        public SPWeb Web { get; private set; }

        public static SPContext Current
        {
            get
            {
                IDictionary items = HttpContext.Current.Items;
                if (items[typeof(SPContext)] == null)
                    items[typeof(SPContext)] = new SPContext { Web = new SPWeb(Environment.GetEnvironmentVariable("SP_SITE_FILE")) };
                return (SPContext)items[typeof(SPContext)];
            }
        }
    }

    public class SPWeb
    {
        internal readonly string Path;
        internal readonly XmlDocument Site = new XmlDocument();

        internal SPWeb(string path)
        {
            Path = path;
            Site.Load(path);
            foreach (XmlElement list in Site.SelectNodes("/web/list"))
                Lists[new Guid(list.GetAttribute("id"))] = new SPList(this, list);
        }

        /// <summary>
        /// Only stored in this stub; SharePoint uses this flag to allow or refuse writes during GET
        /// requests.
        /// </summary>
        public bool AllowUnsafeUpdates { get; set; }
        public Dictionary<Guid, SPList> Lists { get; } = new Dictionary<Guid, SPList>();
    }

    public class SPList
    {
        internal readonly SPWeb Web;
        internal readonly XmlElement Element;

        internal SPList(SPWeb web, XmlElement element)
        {
            Web = web;
            Element = element;
        }

        public string DefaultViewUrl => Element.GetAttribute("DefaultViewUrl");

        public SPListItem GetItemById(int id)
        {
            return new SPListItem(this, (XmlElement)Element.SelectSingleNode("item[@ID='" + id + "']") ?? throw new ArgumentException("No item " + id));
        }
    }

    public class SPListItem
    {
        internal readonly SPList ParentList;
        internal readonly XmlElement Element;

        internal SPListItem(SPList list, XmlElement element)
        {
            ParentList = list;
            Element = element;
        }

        public SPFieldCollection Fields => new SPFieldCollection { Names = ParentList.Element.GetAttribute("fields").Split(' ') };
        /// <summary>
        /// A field the item has no value for, or one the list does not define, gives null here,
        /// whereas SharePoint throws ArgumentException for a field name the list lacks.
        /// </summary>
        public object this[string fieldName] => Element.HasAttribute(fieldName) ? Element.GetAttribute(fieldName) : null;
    }

    public class SPFieldCollection
    {
        internal string[] Names;

        public bool ContainsField(string fieldName) => Array.IndexOf(Names, fieldName) >= 0;
    }
}

namespace Microsoft.SharePoint.Workflow
{
    public class SPWorkflow
    {
        public SPWorkflow(SPWeb web, Guid instanceId)
        {
            XmlElement workflow = (XmlElement)web.Site.SelectSingleNode("/web/workflow[@id='" + instanceId + "']");
            ParentItem = web.Lists[new Guid(workflow.GetAttribute("list"))].GetItemById(int.Parse(workflow.GetAttribute("item")));
        }

        public SPListItem ParentItem { get; private set; }
    }

    public static class SPWorkflowTask
    {
        // Each entry goes into the task's field of that name, else into its extended properties as ows_<key>='<value>'.
        public static bool AlterTask(SPListItem task, Hashtable htData, bool fSynchronous)
        {
            // Here the changes are written and the whole site file is saved at once, fSynchronous
            // is ignored and true is always returned, whereas SharePoint hands the changes to the
            // running workflow to process.
            foreach (DictionaryEntry entry in htData)
            {
                string key = (string)entry.Key, value = Convert.ToString(entry.Value);
                if (task.Fields.ContainsField(key))
                {
                    task.Element.SetAttribute(key, value);
                    continue;
                }
                string properties = task.Element.GetAttribute("ows_ExtendedProperties"), name = "ows_" + key + "='";
                int start = properties.IndexOf(name);
                if (start < 0)
                    properties += name + value + "'";
                else
                {
                    start += name.Length;
                    properties = properties.Remove(start, properties.IndexOf('\'', start) - start).Insert(start, value);
                }
                task.Element.SetAttribute("ows_ExtendedProperties", properties);
            }
            task.ParentList.Web.Site.Save(task.ParentList.Web.Path);
            return true;
        }
    }
}

namespace Microsoft.SharePoint.WebControls
{
    public class LayoutsPageBase : Page
    {
        public SPWeb Web => SPContext.Current.Web;
    }
}

namespace Microsoft.SharePoint.Utilities
{
    public enum SPRedirectFlags
    {
        DoNotEndResponse = 4
    }

    public static class SPUtility
    {
        public static void Redirect(string url, SPRedirectFlags flags, HttpContext context)
        {
            context.Response.Redirect(url, flags != SPRedirectFlags.DoNotEndResponse);
        }
    }
}
