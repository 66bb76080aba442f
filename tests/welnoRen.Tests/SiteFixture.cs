using System;
using System.Diagnostics;
using System.IO;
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
            string page = client.GetStringAsync(Url + "login.aspx").Result;
            FormUrlEncodedContent form = new FormUrlEncodedContent(new[]
            {
                Field(page, "__VIEWSTATE"), Field(page, "__EVENTVALIDATION"),
                new System.Collections.Generic.KeyValuePair<string, string>("__EVENTTARGET", Regex.Match(page, @"__doPostBack\(&#39;([^&]*\$sb\$[^&]*)&#39;").Groups[1].Value),
                new System.Collections.Generic.KeyValuePair<string, string>(Regex.Match(page, "name=\"([^\"]*txtLogin)\"").Groups[1].Value, "welnoren"),
                new System.Collections.Generic.KeyValuePair<string, string>(Regex.Match(page, "name=\"([^\"]*txtPassword)\"").Groups[1].Value, password),
            });
            return client.PostAsync(Url + "login.aspx", form).Result;
        }

        public HttpClient NewClient()
        {
            return new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Url) };
        }

        private static System.Collections.Generic.KeyValuePair<string, string> Field(string page, string name)
        {
            return new System.Collections.Generic.KeyValuePair<string, string>(name, Regex.Match(page, "name=\"" + name + "\" id=\"" + name + "\" value=\"([^\"]*)\"").Groups[1].Value);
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
