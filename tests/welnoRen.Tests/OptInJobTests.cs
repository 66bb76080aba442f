using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Mail;
using System.Text.RegularExpressions;
using welnoRen.Model;
using Xunit;

namespace welnoRen.Tests
{
    [Collection("Server")]
    public class OptInJobTests : IClassFixture<SiteFixture>
    {
        private readonly SiteFixture _site;

        public OptInJobTests(ServerFixture server, SiteFixture site)
        {
            _site = site;
            if (SiteFixture.Available)
                site.Start(server);
        }

        /// <summary>
        /// The fields a browser posts from a page: hidden and text inputs, checked radio buttons,
        /// text areas.
        /// </summary>
        private static List<KeyValuePair<string, string>> Form(string page)
        {
            List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
            foreach (Match input in Regex.Matches(page, "<input [^>]*>"))
            {
                string type = Regex.Match(input.Value, "type=\"([^\"]*)\"").Groups[1].Value;
                if (type == "hidden" || type == "text" || type == "radio" && input.Value.Contains("checked=\"checked\""))
                    form.Add(new KeyValuePair<string, string>(Regex.Match(input.Value, "name=\"([^\"]*)\"").Groups[1].Value,
                        System.Net.WebUtility.HtmlDecode(Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value)));
            }
            foreach (Match area in Regex.Matches(page, "<textarea [^>]*name=\"([^\"]*)\"[^>]*>\r?\n?([^<]*)</textarea>"))
                form.Add(new KeyValuePair<string, string>(area.Groups[1].Value, System.Net.WebUtility.HtmlDecode(area.Groups[2].Value)));
            return form;
        }

        private static void Set(List<KeyValuePair<string, string>> form, string nameEnd, string value)
        {
            int i = form.FindIndex(f => f.Key.EndsWith(nameEnd));
            form[i] = new KeyValuePair<string, string>(form[i].Key, value);
        }

        [SiteFact]
        public void J28_TheOptInFormComesWithItsSubscribeAndUnsubscribeRules()
        {
            using (Server server = ServerManager.CreateInstance())
                server.Accounts["acme"].CreateMailing("Club", false, true, false, false, new MailAddress("club@shop.example"), "Club news", null);
            using (HttpClient client = _site.NewClient())
            {
                _site.SignIn(client, "welnoren");
                string url = "optinoptout.aspx?mlg=acme%5cClub&listname=Receivers+list&type=receiver";
                string page = client.GetStringAsync(url).Result;
                List<KeyValuePair<string, string>> form = Form(page);
                Set(form, "_txtRedirectionUrl", "http://127.0.0.1/thanks.html");
                Set(form, "__EVENTTARGET", Regex.Match(page, @"__doPostBack\(&#39;([^&]*\$_sb\$[^&]*)&#39;").Groups[1].Value);

                HttpResponseMessage generated = client.PostAsync(url, new FormUrlEncodedContent(form)).Result;
                Assert.StartsWith("/optingenerated.aspx?", generated.Headers.Location.OriginalString);
                string html = System.Net.WebUtility.HtmlDecode(client.GetStringAsync(generated.Headers.Location).Result);
                Assert.Contains("<form name=\"OptIn\" method=\"post\" accept-charset=\"utf-8\" action=\"" + Server.OptInWebSiteUrl + "\"", html);
                Assert.Contains("<input type=\"text\" name=\"Email\">", html);
            }

            using (Server server = ServerManager.CreateInstance())
            {
                IncomingRuleCollection rules = server.Accounts["acme"].Mailings["Club"].MessageProcessor.IncomingRules;
                IncomingRule subscribe = rules.Cast<IncomingRule>().Single(r => r.Name == "Subscribe");
                IncomingRule unsubscribe = rules.Cast<IncomingRule>().Single(r => r.Name == "Unsubscribe");
                Assert.Equal(new[] { typeof(BodyCondition), typeof(SubjectCondition), typeof(RecordMissingCondition) }, subscribe.Conditions.Cast<object>().Select(c => c.GetType()));
                Assert.Equal(new[] { typeof(MoveMessageAction), typeof(AddRecordAction) }, subscribe.Actions.Cast<object>().Select(a => a.GetType()));
                Assert.Equal(new[] { typeof(SubjectCondition), typeof(SubjectCondition) }, unsubscribe.Conditions.Cast<object>().Select(c => c.GetType()));
                Assert.Equal(new[] { typeof(DeleteRecordAction), typeof(MoveMessageAction) }, unsubscribe.Actions.Cast<object>().Select(a => a.GetType()));
                Assert.Equal("Receivers list", ((AddRecordAction) subscribe.Actions[1]).ListName);
            }
        }
    }
}
