/*
 * Tests the message queue folders of a mailing. The shared helper creates a mailing with three
 * receivers, and most tests start its render so that the outbox holds one message per receiver.
 * From there they move, delete, redirect, resend and import messages, make and delete custom
 * folders, and read the log and counters. QueuePageTests then drives the queues, folder and source
 * pages over the started site for a mailing built the same way but not yet rendered.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using welnoRen.Model;
using welnoRen.Model.Collections;
using Xunit;

namespace welnoRen.Tests
{
    [Collection("Server")]
    public class QueueJobTests
    {
        /// <summary>
        /// A new mailing with an HTML body and its own receivers list holding Ann, Bob and Cleo.
        /// </summary>
        internal static Mailing WithThreeReceivers(Server server, string name)
        {
            // The subject merges {FirstName}, so each rendered message names its receiver.
            Mailing mailing = server.Accounts["acme"].CreateMailing(name, false, true, true, false, new MailAddress("news@example.org"), "News for {FirstName}", null);
            ReceiversList list = mailing.Receivers[0];
            using (ListManager lists = new ListManager(mailing))
            {
                // The column names come from the list's own Email and FirstName columns rather
                // than being fixed.
                Recordset records = lists.GetMilList(list);
                foreach (string first in new[] { "Ann", "Bob", "Cleo" })
                {
                    records.AddNew();
                    records.Fields[list.EmailColumn.Name].Value = first.ToLowerInvariant() + "@example.org";
                    records.Fields[list.FirstNameColumn.Name].Value = first;
                    records.Update();
                }
            }
            return mailing;
        }

        private static Folder Folder(Mailing mailing, FolderType type)
        {
            // Single fails unless the mailing has exactly one folder of the type.
            return mailing.FolderFactory.Folders.Single(f => f.Type == type);
        }

        private static IntegerCollection Ids(params long[] ids)
        {
            // The ids are joined with commas and parsed, so Ids(7, 9) reads "7,9".
            return IntegerCollection.GetFromString(string.Join(",", ids));
        }

        [Fact]
        public void J33_ARenderFillsTheOutboxWhoseMessagesAreListedSortedPagedAndExported()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = WithThreeReceivers(server, "Queue folders");
                mailing.Render.Start();

                // The render puts its three messages only in the outbox.
                Assert.Equal(new[] { 0, 3, 0, 0 }, new[] { FolderType.Inbox, FolderType.Outbox, FolderType.Sent, FolderType.Aborted }.Select(t => Folder(mailing, t).MessageCount));
                Folder outbox = Folder(mailing, FolderType.Outbox);
                // Sorted by receiver in descending order, the first page of two holds cleo and
                // bob.
                Assert.Equal(new[] { "cleo@example.org", "bob@example.org" }, outbox.GetMessages(0, 2, FolderColumn.Receiver, true).Values.Select(m => m.Receiver));
                // The page starting at index 2 holds the one remaining message, Ann's.
                Message ann = Assert.Single(outbox.GetMessages(2, 2, FolderColumn.Receiver, true).Values);
                Assert.Equal(MessageStatus.SendPending, ann.Status);
                Assert.Contains("Subject: News for Ann\r\n", Encoding.ASCII.GetString(outbox.GetMessage(ann.ID).GetBuffer()));

                string fileName;
                using (StreamReader csv = new StreamReader(outbox.Export(out fileName)))
                {
                    Assert.Equal("Queue folders - Outbox.csv", fileName);
                    // The export has four non-empty lines for three messages, one more than the
                    // message count.
                    Assert.Equal(4, csv.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length);
                }
            }
        }

        [Fact]
        public void J34_AMovedMessageChangesFolder()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = WithThreeReceivers(server, "Moves");
                mailing.Render.Start();
                Folder outbox = Folder(mailing, FolderType.Outbox), aborted = Folder(mailing, FolderType.Aborted);
                long id = outbox.GetMessages(0, 10).Keys.First();
                Assert.Equal(new[] { 3, 0 }, new[] { outbox.MessageCount, aborted.MessageCount });

                // The message keeps its id when moved.
                outbox.MoveMessages(Ids(id), aborted);

                Assert.Equal(new[] { 2, 1 }, new[] { outbox.MessageCount, aborted.MessageCount });
                Assert.Equal(id, Assert.Single(aborted.GetMessages(0, 10).Keys));
            }
        }

        [Fact]
        public void DeletedMessagesWaitInTheHiddenDeletedFolderAndGoFromThere()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = WithThreeReceivers(server, "Deletes");
                mailing.Render.Start();
                Folder outbox = Folder(mailing, FolderType.Outbox);
                long id = outbox.GetMessages(0, 10).Keys.First();

                // Deleting from the outbox does not remove the message. It moves it into the
                // hidden Deleted folder.
                outbox.DeleteMessages(Ids(id));
                Folder deleted = Folder(mailing, FolderType.Deleted);
                Assert.True(deleted.Hidden);
                Assert.Equal(1, deleted.MessageCount);
                // Deleting from the Deleted folder removes the message for good, so the outbox
                // lookup returns null.
                deleted.DeleteMessages(Ids(id));
                Assert.Equal(0, deleted.MessageCount);
                Assert.Null(outbox.GetMessage(id));

                // DeleteAllMessages also goes through the Deleted folder, moving the remaining two
                // messages there.
                outbox.DeleteAllMessages();
                Assert.Equal(0, outbox.MessageCount);
                Assert.Equal(2, Folder(mailing, FolderType.Deleted).MessageCount);
            }
        }

        [Fact]
        public void RedirectedAndResentMessagesGoBackToTheOutbox()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = WithThreeReceivers(server, "Redirects");
                mailing.Render.Start();
                Folder outbox = Folder(mailing, FolderType.Outbox), aborted = Folder(mailing, FolderType.Aborted);
                // Sorted ascending by receiver, the first message is Ann's.
                long id = outbox.GetMessages(0, 1, FolderColumn.Receiver, false).Keys.Single();
                // An empty address collection is refused with an ApplicationException.
                Assert.Throws<ApplicationException>(() => outbox.RedirectMessages(Ids(id), new MailAddressCollection()));

                outbox.RedirectMessages(Ids(id), "Dave <dave@example.org>, eve@example.org");
                // The two redirected copies sort before cleo in descending order: eve, then dave.
                Message[] copies = outbox.GetMessages(0, 10, FolderColumn.Receiver, true).Values.Take(2).ToArray();
                Assert.Equal(new[] { "eve@example.org", "dave@example.org" }, copies.Select(m => m.Receiver));
                // A redirected copy's subject adds the original receiver in parentheses.
                Assert.Contains("Subject: News for Ann (ann@example.org)\r\n", Encoding.ASCII.GetString(copies[0].GetBuffer()));

                outbox.MoveMessages(Ids(id), aborted);
                // Resending takes the message out of Aborted and puts it back in the outbox under
                // the same id, pending send.
                aborted.ResendMessages(Ids(id));
                Assert.Equal(0, aborted.MessageCount);
                Assert.Equal(MessageStatus.SendPending, outbox.GetMessage(id).Status);
            }
        }

        [Fact]
        public void AnImportedMessageLandsInTheFolderAsReceived()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].CreateMailing("Imported mail");
                Folder inbox = Folder(mailing, FolderType.Inbox);
                Assert.Equal(0, inbox.MessageCount);

                // The raw message goes straight into the inbox by folder id, without a render.
                mailing.AddMessage(Encoding.ASCII.GetBytes("From: Eve <eve@example.org>\r\nTo: news@example.org\r\nSubject: Unsubscribe\r\n\r\nPlease.\r\n"), inbox.ID);

                Message message = Assert.Single(inbox.GetMessages(0, 10).Values);
                Assert.Equal(new object[] { MessageStatus.Received, "Unsubscribe", "Eve <eve@example.org>" }, new object[] { message.Status, message.Subject, message.From });
                // Importing counts as a received message in the mailing's counters.
                Assert.Equal(1, mailing.Performance.ReceivedMessages);
            }
        }

        [Fact]
        public void FoldersAreMadeUnderAParentWithAFreeNameAndDeletedWithTheirMessages()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = WithThreeReceivers(server, "Custom folders");
                mailing.Render.Start();
                Folder outbox = Folder(mailing, FolderType.Outbox);
                // The name is trimmed, so " Replies " becomes "Replies".
                outbox.CreateFolder(" Replies ");
                // A name differing only in case is refused, as are "WK_Mine" and a blank name.
                Assert.Throws<ApplicationException>(() => outbox.CreateFolder("replies"));
                Assert.Throws<ApplicationException>(() => outbox.CreateFolder("WK_Mine"));
                Assert.Throws<ApplicationException>(() => outbox.CreateFolder(" "));

                Folder replies = Assert.Single(Folder(mailing, FolderType.Outbox).Folders);
                Assert.Equal(new object[] { "Replies", FolderType.Folder, FolderType.Outbox }, new object[] { replies.Name, replies.Type, replies.Ancestor.Type });
                outbox.MoveMessages(Ids(outbox.GetMessages(0, 10).Keys.First()), replies);
                Assert.Equal(1, replies.MessageCount);

                // Deleting the folder removes its message too. The outbox keeps its two messages
                // and the Deleted folder stays empty.
                mailing.FolderFactory.DeleteFolder(replies);
                Assert.Empty(Folder(mailing, FolderType.Outbox).Folders);
                Assert.Equal(2, Folder(mailing, FolderType.Outbox).MessageCount);
                Assert.Equal(0, Folder(mailing, FolderType.Deleted).MessageCount);
            }
        }

        [Fact]
        public void J36_TheLogHoldsTheRenderAndTheCountersFollowTheSend()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = WithThreeReceivers(server, "Monitored");
                mailing.Render.Start();
                // The mailer runs after the render so that the outbox holds the three messages it
                // sends.
                mailing.Mailer.Start();

                // The log is refreshed before it is read, and read both as a string and as bytes.
                mailing.RefreshLog();
                Assert.Contains("Render completed: 3 message(s) put in the outbox", mailing.Log.LogString);
                Assert.Contains("3 message(s) moved from the outbox to the sent folder", Encoding.Default.GetString(mailing.Log.GetBytes()));
                mailing.Log.Clear();
                Assert.Equal(0, mailing.Log.Length);
                Assert.Equal(string.Empty, mailing.Log.LogString);

                Performance counters = mailing.Performance;
                Assert.Equal(new long[] { 3, 3, 0 }, new[] { counters.RenderedMessages, counters.SentMessages, counters.AbortedMessages });
                // Every rendered byte was sent, so the two byte counters agree.
                Assert.Equal(counters.RenderedBytes, counters.SentBytes);
                // The sent folder's size text matches SentBytes formatted through ByteUnit.
                Assert.Equal(Folder(mailing, FolderType.Sent).Size.ToString(), ActivePlus.Text.ByteUnit.ToString(counters.SentBytes));
                counters.Reset();
                // After Reset, reading mailing.Performance again also gives zero.
                Assert.Equal(new long[] { 0, 0, 0 }, new[] { counters.RenderedMessages, counters.SentMessages, mailing.Performance.SentBytes });
            }
        }
    }

    [Collection("Server")]
    public class QueuePageTests : IClassFixture<SiteFixture>
    {
        private readonly SiteFixture _site;

        public QueuePageTests(ServerFixture server, SiteFixture site)
        {
            _site = site;
            if (SiteFixture.Available)
                site.Start(server);
        }

        [SiteFact]
        public void J5_J33_TheQueuePageRendersInItsPanelAndTheFolderAndSourcePagesShowTheMessages()
        {
            // The mailing is created but not rendered, so the queues page first shows an empty
            // outbox.
            using (Server server = ServerManager.CreateInstance())
                QueueJobTests.WithThreeReceivers(server, "Queue pages");
            using (HttpClient client = _site.SignedInClient())
            {
                string queues = client.GetStringAsync("queues.aspx?mlg=acme%5cQueue+pages&type=queues").Result;
                // Newlines are removed because the table cells span lines in the markup.
                Assert.Contains("Outbox</a></td><td>0</td>", queues.Replace("\n", string.Empty));

                // The render's Start, as the browser posts it from the update panel.
                var form = SiteFixture.Form(queues);
                // These fields reproduce the browser's asynchronous postback of the render's
                // Start. They give the event target, the "StartRender" argument, the script
                // manager's panel and target, and __ASYNCPOST.
                form["__EVENTTARGET"] = "ctl00$ctl00$_plhMaster$_plhRight$_wpRender";
                form["__EVENTARGUMENT"] = "StartRender";
                form["ctl00$ctl00$sm"] = "ctl00$ctl00$_plhMaster$_plhRight$RenderMailerPanel|" + form["__EVENTTARGET"];
                form["__ASYNCPOST"] = "true";
                var post = new HttpRequestMessage(HttpMethod.Post, "queues.aspx?mlg=acme%5cQueue+pages&type=queues") { Content = new FormUrlEncodedContent(form) };
                // With this header and __ASYNCPOST, the answer is a partial-page delta rather than
                // a full page.
                post.Headers.Add("X-MicrosoftAjax", "Delta=true");
                string delta = client.SendAsync(post).Result.Content.ReadAsStringAsync().Result;
                // The delta refreshes the folders panel, which now counts three messages in the
                // outbox.
                Assert.Contains("|updatePanel|ctl00_ctl00__plhMaster__plhCenter_FoldersPanel|", delta);
                Assert.Contains("Outbox</a></td><td>3</td>", delta.Replace("\n", string.Empty));

                // Folder id 3 lists the three rendered messages, sorted by receiver in descending
                // order.
                string folder = client.GetStringAsync("folder.aspx?mlg=acme%5cQueue+pages&type=folder&id=3&sort=Receiver&order=desc").Result;
                Assert.Equal(new[] { "cleo@example.org", "bob@example.org", "ann@example.org" },
                    Regex.Matches(folder, "<td>((?!news)\\w+@example.org)</td>").Cast<Match>().Select(m => m.Groups[1].Value));
                // The first "Source" link is decoded because its query appears HTML-escaped in the
                // href.
                string source = WebUtility.HtmlDecode(Regex.Match(folder, "href=\"(mime.aspx[^\"]*)\">Source").Groups[1].Value);
                // The source page shows the headers with non-breaking spaces, here for Cleo's
                // message, the first row.
                Assert.Contains("Subject:&nbsp;News&nbsp;for&nbsp;Cleo<br />", client.GetStringAsync(source).Result);
            }
        }
    }
}
