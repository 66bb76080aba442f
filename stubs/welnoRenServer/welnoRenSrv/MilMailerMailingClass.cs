// Stand-in for the welnoRen mail engine: one mailing as the mailer serves it, opened by its id
// "account\name": its project files, message store, log, statistics, render and mailer. Rendering
// runs to its end within StartRender; the mailer sends nothing, it moves the messages of the outbox
// to the sent folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace welnoRenSrv
{
    public class MilMailerMailingClass
    {
        private static readonly string[] Counters =
        {
            "totalMessagesRendered", "totalMessagesSent", "totalMessagesAborted", "totalMessagesReceived", "totalBytesRendered",
            "totalBytesSent", "totalBytesReceived", "totalRenderTime", "totalSendingTime", "totalMXLookupTime"
        };

        private string _id;

        public event _IMilMailerMailingEvents_OnXmlResultEventHandler OnXmlResult;

        public void Open(string mailingId)
        {
            if (!Directory.Exists(Engine.MailingDir(mailingId)))
                throw Engine.Error("Unknown mailing: " + mailingId);
            _id = mailingId;
            Engine.Register(this);
        }

        /// <summary>
        /// The message store of a mailing folder changed: the client of this mailing drops what it
        /// keeps of the message folders.
        /// </summary>
        internal void StoreChanged(string dir)
        {
            if (_id != null && Dir == dir)
                Changed("QueryStore");
        }

        private string Dir => Engine.MailingDir(_id);

        private string ProjectFile(string relativeName)
        {
            return Engine.ProjectFile(Dir, relativeName);
        }

        private T Use<T>(Func<Store, T> action)
        {
            List<int> events;
            T result = Store.Use(Dir, action, out events);
            foreach (int status in events.Distinct())
                Engine.Raise(status, _id);
            return result;
        }

        private void Use(Action<Store> action)
        {
            Use(store =>
            {
                action(store);
                return 0;
            });
        }

        private void Changed(string what)
        {
            object cookie = null;
            object xml = new XElement("xemill", new XAttribute("type", what)).ToString();
            _IMilMailerMailingEvents_OnXmlResultEventHandler handler = OnXmlResult;
            if (handler != null)
                handler(ref cookie, ref xml);
        }

        public object GetProjectFiles(string fileName, int flags)
        {
            string file = ProjectFile(fileName);
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        /// <summary>
        /// Writes each source (bytes, or the path of a file) to its destination, in order, so a
        /// later entry overwrites an earlier one; a null source makes a folder.
        /// </summary>
        public void PublishFiles(object[] sources, object[] destinations)
        {
            lock (Engine.Lock)
            {
                for (int i = 0; i < sources.Length; i++)
                {
                    string destination = ProjectFile((string) destinations[i]);
                    if (sources[i] == null)
                    {
                        Directory.CreateDirectory(destination);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(destination));
                    File.WriteAllBytes(destination, sources[i] as byte[] ?? File.ReadAllBytes(Engine.Local((string) sources[i])));
                }
            }
            Changed("PublishFiles");
        }

        public void DeleteFiles(object files)
        {
            lock (Engine.Lock)
            {
                foreach (object name in files as object[] ?? new[] { files })
                {
                    string path = ProjectFile((string) name);
                    if (Directory.Exists(path))
                        Directory.Delete(path, true);
                    else
                        File.Delete(path);
                }
            }
            Changed("DeleteFiles");
        }

        public object GetProjectTree()
        {
            return new XElement("xemill", new XAttribute("type", "ProjectTree"), Tree(Engine.ProjectDir(Dir))).ToString();
        }

        private static XElement Tree(string dir)
        {
            return new XElement("folder", new XAttribute("name", Path.GetFileName(dir)),
                Directory.GetDirectories(dir).Select(Tree),
                Directory.GetFiles(dir).Select(f => new XElement("file", new XAttribute("name", Path.GetFileName(f)), new XAttribute("size", new FileInfo(f).Length),
                    new XAttribute("modified", XmlConvert.ToString(File.GetLastWriteTimeUtc(f), XmlDateTimeSerializationMode.Utc)))));
        }

        public void AddMessage(byte[] message, long folderId)
        {
            Use(store =>
            {
                store.Add(folderId, message, "received", null);
                store.Count("totalMessagesReceived", 1);
                store.Count("totalBytesReceived", message.Length);
            });
            Changed("AddMessage");
        }

        public object QueryStore(object query)
        {
            string xml = query as string ?? Encoding.UTF8.GetString((byte[]) query);
            return Use(store => store.Query(xml));
        }

        public IMilStream QueryStoreStream(string query)
        {
            return new StoreStream(Use(store => store.Csv(query)));
        }

        public object GetMessage(long messageId, int flags)
        {
            byte[] source = Use(store => store.Source(messageId));
            if (source == null)
                throw Engine.Error("Message not found: " + messageId);
            return source;
        }

        /// <summary>
        /// Drops the message files that no longer belong to a message.
        /// </summary>
        public void PackStore()
        {
            Use(store =>
            {
                string dir = Path.Combine(store.Dir, "messages");
                if (!Directory.Exists(dir))
                    return;
                HashSet<string> kept = new HashSet<string>(store.Messages.Select(m => (string) m.Attribute("MessageID") + ".eml"));
                foreach (string file in Directory.GetFiles(dir).Where(f => !kept.Contains(Path.GetFileName(f))))
                    File.Delete(file);
            });
        }

        public string GetLog(int maxBytes)
        {
            byte[] log;
            lock (Engine.Lock)
            {
                string file = Path.Combine(Dir, "log.txt");
                log = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
            }
            int length = Math.Min(maxBytes, log.Length);
            return new XElement("xemill", new XElement("text", Encoding.UTF8.GetString(log, 0, length)), new XElement("size", log.Length),
                new XElement("truncated", length < log.Length ? "yes" : "no")).ToString();
        }

        public void ClearLog()
        {
            lock (Engine.Lock)
                File.Delete(Path.Combine(Dir, "log.txt"));
            Engine.Raise(39, _id);
        }

        public string GetStatistics()
        {
            return Use(store => new XElement("xemill", new XAttribute("type", "Statistics"),
                Counters.Select(c => new XElement(c, (long?) store.Stats.Attribute(c) ?? 0))).ToString());
        }

        public void ResetStats()
        {
            Use(store => store.Stats.Remove());
        }

        /// <summary>
        /// The states the model reads through MailingInfos: render status (the model's
        /// RenderStatus), mailer status (1 stopped, 2 started), whether message statistics are
        /// recorded and the tracking mode, as the project says.
        /// </summary>
        public string GetInfos()
        {
            XElement statistics = Engine.LoadMil(_id).Element("Statistics");
            return Use(store => new XElement("xemill", new XAttribute("type", "Infos"),
                new XElement("renderStatus", store.Render), new XElement("mailerStatus", store.Mailer),
                new XElement("statistics", statistics != null && (string) statistics.Element("Enabled") == "1" ? "yes" : "no"),
                new XElement("trackingMode", statistics == null ? null : (string) statistics.Element("TrackingMode"))).ToString());
        }

        public void StartRender()
        {
            Use(store => Renderer.Render(store, _id, false));
        }

        /// <summary>
        /// Renders again, leaving out the receivers that have a message already.
        /// </summary>
        public void ResumeRender()
        {
            Use(store => Renderer.Render(store, _id, true));
        }

        public void PauseRender()
        {
            Use(store =>
            {
                if (store.Render == 51)
                    store.Render = 52;
            });
        }

        public void ContinueRender()
        {
            Use(store =>
            {
                if (store.Render == 52)
                    Renderer.Render(store, _id, true);
            });
        }

        public void StopRender(int deleteMessages)
        {
            Use(store =>
            {
                if (deleteMessages != 0)
                    store.Query("<query type=\"DeleteMessages\"><messages><folderId>" + Store.Outbox + "</folderId></messages></query>");
                store.Render = 53;
                store.Log("Render stopped");
            });
        }

        public void StartMailer()
        {
            Use(store =>
            {
                store.Mailer = 2;
                store.Log("Mailer started");
                store.Send();
            });
        }

        public void StopMailer()
        {
            Use(store =>
            {
                store.Mailer = 1;
                store.Log("Mailer stopped");
            });
        }

        public object GetSubscribedOutgoingQueues()
        {
            return Use(store => store.Queues);
        }

        public void SetSubscribedOutgoingQueues(string[] queues, bool notify)
        {
            Use(store => store.Queues = queues);
        }
    }
}
