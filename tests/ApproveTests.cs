/*
 * Starts the site host as a child bash process on a temporary copy of the sample site file and
 * polls until it answers. The tests then fetch approval pages over HTTP and check the text they
 * render. They also post the form back and read the saved site file to check what was written. One
 * Site instance is shared by every test in ApproveTests, so the posts from one test change the
 * file that later requests read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Xunit;

namespace Dralelix.AspxWorkflow.Forms.Tests
{
    // The site started as the README starts it (stubs/start.sh), on a copy of the sample site file.
    public class Site : IDisposable
    {
        public readonly string SiteFile = Path.GetTempFileName();
        /// <summary>
        /// Automatic redirects are off so that a test can check the 302 status and its Location
        /// header itself, instead of being sent on to the list page.
        /// </summary>
        public readonly HttpClient Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri("http://127.0.0.1:8090/_layouts/MyAspxTask/") };
        readonly Process host;

        public Site()
        {
            string root = Path.GetFullPath("../../../..", AppContext.BaseDirectory);
            File.Copy(Path.Combine(root, "stubs/site.xml"), SiteFile, true);
            ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(root, "stubs/start.sh"));
            start.Environment["SP_SITE_FILE"] = SiteFile;
            start.Environment["PORT"] = "8090";
            host = Process.Start(start);
            // Polls up to 60 times, once a second. A refused connection surfaces through .Result
            // as an AggregateException and is swallowed, and a 502 Bad Gateway means the host is
            // not ready yet. Any other status ends the wait. If all 60 tries fail, the constructor
            // returns anyway and the tests fail on their own requests.
            for (int tries = 0; tries < 60; tries++, Thread.Sleep(1000))
                try { if (Client.GetAsync("Approve.aspx").Result.StatusCode != HttpStatusCode.BadGateway) break; }
                catch (AggregateException) { }
        }

        public void Dispose()
        {
            // Kills the whole process tree, not just bash, so the server that the script started
            // does not keep holding port 8090.
            host.Kill(true);
            File.Delete(SiteFile);
        }
    }

    public class ApproveTests : IClassFixture<Site>
    {
        /// <summary>
        /// The task ID is appended to this, so Page(3) requests ...&amp;ID=3.
        /// </summary>
        const string TaskPage = "Approve.aspx?List=6f1c2a90-0c1e-4f2b-9a51-3d1e8b7c4a01&ID=";
        readonly Site site;

        public ApproveTests(Site site)
        {
            this.site = site;
        }

        string Page(int id)
        {
            return site.Client.GetStringAsync(TaskPage + id).Result;
        }

        [Fact]
        public void ShowsTheLeaveRequestAndTheStepForm()
        {
            string page = Page(1);
            Assert.Contains("申请人: 张三", page);
            Assert.Contains("请假原因: 回老家探亲", page);
            Assert.Contains("请假天数: 3", page);
            Assert.Contains("Task1: 第1步审批", page);
            Assert.Contains("name=\"ctl00$txtMsg\"", page);
        }

        [Fact]
        public void StepOnlyInExtendedPropertiesGetsItsForm()
        {
            Assert.Contains("Task2: 第2步审批", Page(2));
        }

        [Fact]
        public void StepWithoutFormWritesTheError()
        {
            string page = Page(4);
            // The missing form's error text must be the very start of the response, and the step
            // form must not be rendered after it.
            Assert.StartsWith("The file '/_layouts/MyAspxTask/Task4.ascx' does not exist.", page);
            Assert.DoesNotContain("txtMsg", page);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public async Task SubmitAltersThatTaskAndReturnsToTheList(int id)
        {
            // Posts twice to the same task, pass and then fail, so the saved file shows whether
            // the second post replaced the first post's values or added to them.
            foreach (string choice in new[] { "pass", "fail" })
            {
                string page = Page(id);
                Dictionary<string, string> form = new Dictionary<string, string>
                {
                    ["__VIEWSTATE"] = Regex.Match(page, "id=\"__VIEWSTATE\" value=\"([^\"]*)").Groups[1].Value,
                    ["__EVENTVALIDATION"] = Regex.Match(page, "id=\"__EVENTVALIDATION\" value=\"([^\"]*)").Groups[1].Value,
                    ["ctl00$txtMsg"] = "意见 " + id + " " + choice,
                    ["ctl00$radioPass"] = choice,
                    ["ctl00$BtnSubmit"] = "提交"
                };
                HttpResponseMessage answer = await site.Client.PostAsync(TaskPage + id, new FormUrlEncodedContent(form));
                Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
                Assert.Equal("/Lists/Tasks/AllItems.aspx", answer.Headers.Location.OriginalString);
            }
            XmlDocument saved = new XmlDocument();
            saved.Load(site.SiteFile);
            // The item is found by the second post's message, and its ID must be the task that was
            // posted to.
            XmlElement task = (XmlElement)saved.SelectSingleNode("//item[@ApproveMsg='意见 " + id + " fail']");
            Assert.Equal(id.ToString(), task.GetAttribute("ID"));
            // Task 2 keeps its existing ows_step entry. For each task, ows_approved must hold only
            // fail, so the first post's ows_approved='pass' was replaced in place rather than
            // appended.
            Assert.Equal((id == 2 ? "ows_step='2'" : "") + "ows_approved='fail'", task.GetAttribute("ows_ExtendedProperties"));
            // Exactly one item may carry this task's messages, so neither post wrote to another
            // item.
            Assert.Single(saved.SelectNodes("//item[contains(@ApproveMsg, '意见 " + id + "')]"));
        }
    }
}
