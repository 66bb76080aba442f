using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace welnoRen.Tests
{
    /// <summary>
    /// The site as start.sh serves it (fastcgi-mono-server4 behind nginx, the repository's
    /// nginx.conf), on free ports, over the settings of the ServerFixture and its sign-in user
    /// welnoren/welnoren. Started by the first test that asks, stopped with the test class.
    /// </summary>
    public sealed class SiteFixture : IDisposable
    {
        private Process _fastcgi;
        private string _nginxConf;

        public static bool Available
        {
            get { return File.Exists("/usr/bin/fastcgi-mono-server4") && File.Exists("/usr/sbin/nginx"); }
        }

        public string Url { get; private set; }

        public void Start(ServerFixture server)
        {
            if (Url != null)
                return;
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "welnoRen.sln")))
                repo = Path.GetDirectoryName(repo.TrimEnd('/'));
            string webroot = Path.Combine(repo, "003_welnoRenUIWeb", "src");
            // web.config takes the model's settings from App_Data/settings.config, which start.sh writes; with none yet, the defaults.
            if (!File.Exists(Path.Combine(webroot, "App_Data", "settings.config")))
                File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(webroot, "App_Data")).FullName, "settings.config"), "<welnoRen.Model.Properties.Settings />");
            string data = Path.Combine(server.Root, "site");
            foreach (string dir in new[] { "body", "fastcgi", "proxy" })
                Directory.CreateDirectory(Path.Combine(data, "nginx", dir));
            string registry = Path.Combine(server.Root, "registry");
            string users = Path.Combine(registry, "LocalMachine", "software", "active+", "welnoren", "users");
            Directory.CreateDirectory(users);
            File.WriteAllText(Path.Combine(users, "values.xml"), "<values><value name=\"welnoren\" type=\"string\">welnoren</value></values>");

            int port = FreePort(), fastcgiPort = FreePort();
            _nginxConf = Path.Combine(data, "nginx", "nginx.conf");
            File.WriteAllText(_nginxConf, File.ReadAllText(Path.Combine(repo, "nginx.conf")).Replace("@DATA@", data)
                .Replace("@WEBROOT@", webroot).Replace("@PORT@", port.ToString()).Replace("@FASTCGI@", fastcgiPort.ToString()));
            ProcessStartInfo fastcgi = new ProcessStartInfo("fastcgi-mono-server4", "/applications=/:" + webroot + ",/OptInService/:" + Path.Combine(repo, "stubs", "OptInService")
                + ",/Shop/:" + Path.Combine(repo, "stubs", "Shop") + " /socket=tcp:127.0.0.1:" + fastcgiPort) { UseShellExecute = false };
            // The data of the opt-in service and shop stand-ins, which the tests that use them write.
            fastcgi.EnvironmentVariables["OPTIN_DATA"] = Path.Combine(server.Root, "optin");
            fastcgi.EnvironmentVariables["SHOP_DATA"] = Path.Combine(server.Root, "shop.xml");
            fastcgi.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            fastcgi.EnvironmentVariables["MONO_IOMAP"] = "all";
            _fastcgi = Process.Start(fastcgi);
            Nginx("-g \"daemon on;\"");
            Url = "http://127.0.0.1:" + port + "/";

            // The first request compiles the pages.
            using (HttpClient client = new HttpClient())
                for (int i = 0; ; i++)
                {
                    try
                    {
                        if (client.GetAsync(Url + "login.aspx").Result.StatusCode == HttpStatusCode.OK)
                            break;
                    }
                    catch (AggregateException) when (i < 60) { }
                    Assert.True(i < 60, "The site does not answer at " + Url);
                    Thread.Sleep(1000);
                }
        }

        /// <summary>
        /// Signs in as start.sh's user, or with another password; answers the sign-in's response,
        /// which the client does not follow.
        /// </summary>
        public HttpResponseMessage SignIn(HttpClient client, string password)
        {
            return PostBack(client, Url + "login.aspx", client.GetStringAsync(Url + "login.aspx").Result, "$sb$ctl00", "txtLogin", "welnoren", "txtPassword", password);
        }

        public HttpClient NewClient()
        {
            return new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Url) };
        }

        /// <summary>
        /// A new client signed in as start.sh's user.
        /// </summary>
        public HttpClient SignedInClient()
        {
            HttpClient client = NewClient();
            SignIn(client, "welnoren");
            return client;
        }

        /// <summary>
        /// The fields a browser posts back from a page: its inputs (boxes and radio buttons only when
        /// ticked, a box with no value as "on"), text areas, and the chosen option of each list (else
        /// its first).
        /// </summary>
        public static Dictionary<string, string> Form(string page)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(page, "<input [^>]*>"))
            {
                string type = Regex.Match(input.Value, "type=\"([^\"]*)\"").Groups[1].Value, value = Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value;
                Match name = Regex.Match(input.Value, "name=\"([^\"]*)\"");
                if (name.Success && (type != "checkbox" && type != "radio" || input.Value.Contains("checked=\"checked\"")))
                    form[WebUtility.HtmlDecode(name.Groups[1].Value)] = WebUtility.HtmlDecode(value.Length == 0 && type == "checkbox" ? "on" : value);
            }
            foreach (Match area in Regex.Matches(page, "<textarea [^>]*name=\"([^\"]*)\"[^>]*>\r?\n?([^<]*)</textarea>"))
                form[WebUtility.HtmlDecode(area.Groups[1].Value)] = WebUtility.HtmlDecode(area.Groups[2].Value);
            foreach (Match select in Regex.Matches(page, "<select [^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                Match option = Regex.Match(select.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                form[WebUtility.HtmlDecode(select.Groups[1].Value)] = WebUtility.HtmlDecode((option.Success ? option : Regex.Match(select.Groups[2].Value, "value=\"([^\"]*)\"")).Groups[1].Value);
            }
            return form;
        }

        /// <summary>
        /// Posts a page back as a click on the control whose postback name ends with target, with the
        /// fields named by the end of their names (name, value, name, value...) set; a null value
        /// leaves the field out, as an unticked box. Answers the response, which the client does not
        /// follow.
        /// </summary>
        public static HttpResponseMessage PostBack(HttpClient client, string url, string page, string target, params string[] fields)
        {
            Dictionary<string, string> form = Form(page);
            form["__EVENTTARGET"] = Regex.Match(page, @"__doPostBack\(&#39;([^&]*" + Regex.Escape(target) + ")&#39;").Groups[1].Value;
            for (int i = 0; i < fields.Length; i += 2)
            {
                foreach (string key in form.Keys.Where(k => k.EndsWith(fields[i])).ToList())
                    form.Remove(key);
                if (fields[i + 1] != null)
                    form[WebUtility.HtmlDecode(Regex.Match(page, "name=\"([^\"]*" + Regex.Escape(fields[i]) + ")\"").Groups[1].Value)] = fields[i + 1];
            }
            return client.PostAsync(url, new FormUrlEncodedContent(form)).Result;
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private void Nginx(string arguments)
        {
            string prefix = Path.GetDirectoryName(_nginxConf);
            Process.Start(new ProcessStartInfo("nginx", "-e " + prefix + "/error.log -p " + prefix + " -c " + _nginxConf + " " + arguments) { UseShellExecute = false }).WaitForExit();
        }

        public void Dispose()
        {
            if (_fastcgi == null)
                return;
            Nginx("-s stop");
            _fastcgi.Kill();
            _fastcgi.WaitForExit();
        }
    }

    /// <summary>
    /// A test that needs the site; skipped where its host programs are not installed.
    /// </summary>
    public sealed class SiteFactAttribute : FactAttribute
    {
        public SiteFactAttribute()
        {
            if (!SiteFixture.Available)
                Skip = "fastcgi-mono-server4 and nginx are needed to serve the site (Debian: mono-fastcgi-server4, nginx-light)";
        }
    }
}
