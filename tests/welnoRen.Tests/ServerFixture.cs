using System;
using System.IO;
using Xunit;

namespace welnoRen.Tests
{
    /// <summary>
    /// Settings and a data folder for the model, made once for the test run: the engine's root
    /// (with bin\Milset.vbs), the publishing folder with the account "acme", and the registry
    /// values pointing at them. MONO_REGISTRY_PATH is set before the process reads the registry.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public ServerFixture()
        {
            Root = Path.Combine(Path.GetTempPath(), "welnoRen-tests-" + Guid.NewGuid().ToString("N"));
            PubDir = Path.Combine(Root, "pub");
            string registry = Path.Combine(Root, "registry");
            string key = Path.Combine(registry, "LocalMachine", "software", "active+", "welnoren");
            Directory.CreateDirectory(key);
            Directory.CreateDirectory(Path.Combine(Root, "bin"));
            // The character sets the model reads from the engine's root, as start.sh copies them.
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "welnoRen.sln")))
                repo = Path.GetDirectoryName(repo.TrimEnd('/'));
            File.Copy(Path.Combine(repo, "engine", "bin", "charsets.xml"), Path.Combine(Root, "bin", "charsets.xml"));
            Directory.CreateDirectory(Path.Combine(PubDir, "acme"));
            File.WriteAllText(Path.Combine(Root, "bin", "Milset.vbs"), "' The mailing's global script\r\n");
            File.WriteAllText(Path.Combine(key, "values.xml"),
                "<values><value name=\"RootDir\" type=\"string\">" + Root + "</value><value name=\"PubDir\" type=\"string\">" + PubDir + "</value></values>");
            Directory.CreateDirectory(Path.Combine(key, "mailer"));
            File.WriteAllText(Path.Combine(key, "mailer", "values.xml"),
                "<values><value name=\"SMTPServers\" type=\"string\">Outgoing 1;Outgoing 2</value><value name=\"IncomingQueues\" type=\"string\">Replies;Bounces</value></values>");
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
        }

        public string Root { get; }

        public string PubDir { get; }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }

    [CollectionDefinition("Server")]
    public sealed class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
