/*
 * These tests request help/default.aspx for every help id the pages use, plus once with no id, and
 * follow each redirect to its topic. The condition ids are asked both as "condition." and as
 * "rule.condition." ids, and the action ids as "rule.action." ids. Each topic must resolve outside
 * error.aspx, answer 200 and contain an h1.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace welnoRen.Tests
{
    /// <summary>
    /// J41: the help icon of a page opens help/default.aspx?id=..., which redirects to the topic
    /// that help.config lists for the id.
    /// </summary>
    [Collection("Server")]
    public class HelpJobTests : IClassFixture<SiteFixture>
    {
        private readonly SiteFixture _site;

        public HelpJobTests(ServerFixture server, SiteFixture site)
        {
            _site = site;
            if (SiteFixture.Available)
                site.Start(server);
        }

        /// <summary>
        /// Each of these names is asked both with the "condition." prefix and with the
        /// "rule.condition." prefix.
        /// </summary>
        private static readonly string[] Conditions = { "new", "recordexists", "recordmissing", "namedcomparable", "comparable", "dsn", "schedule", "date", "smime", "size", "priority" };

        private static readonly string[] Actions = { "new", "log", "forward", "callurl", "move", "reply", "recordinsert", "recordupdate", "recorddelete",
            "recordupdatefield", "recordconditionadd", "recordconditiondelete", "recordconditionupdate" };

        /// <summary>
        /// The ids the headers of the pages give (Header, HeaderAccount, HeaderOptInOptOut,
        /// HeaderFormProperties, the preview's error, ConditionBase, ActionBase, conditionadd).
        /// </summary>
        private static readonly string[] HelpIds = new[] { "default.account", "error.general", "optinoptout.form", "optinoptout.general", "rule", "rule.test" }
            .Concat(Conditions.Select(c => "condition." + c)).Concat(Conditions.Select(c => "rule.condition." + c)).Concat(Actions.Select(a => "rule.action." + a)).ToArray();

        [SiteFact]
        public void J41_EveryHelpIdOpensItsTopic()
        {
            using (HttpClient client = _site.SignedInClient())
            {
                // A null id is added at the end, so help/default.aspx is also requested with no
                // query string and must still redirect to a topic.
                foreach (string id in HelpIds.Concat(new string[] { null }))
                {
                    HttpResponseMessage redirect = client.GetAsync("help/default.aspx" + (id == null ? "" : "?id=" + Uri.EscapeDataString(id))).Result;
                    Assert.Equal(HttpStatusCode.Found, redirect.StatusCode);
                    // The Location may be relative, so it is resolved against the help folder of
                    // the site.
                    Uri topic = new Uri(new Uri(_site.Url + "help/"), redirect.Headers.Location);
                    Assert.DoesNotContain("error.aspx", topic.AbsolutePath);
                    HttpResponseMessage page = client.GetAsync(topic).Result;
                    // The message names the id and the topic, so a failure shows which entry of
                    // help.config is broken.
                    Assert.True(page.StatusCode == HttpStatusCode.OK, id + ": " + topic + " answered " + page.StatusCode);
                    Assert.Contains("<h1>", page.Content.ReadAsStringAsync().Result);
                }
            }
        }
    }
}
