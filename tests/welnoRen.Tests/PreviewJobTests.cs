/*
 * Tests message previews, test sends, part lookup and the spam report. The shared Make helper
 * builds one mailing with two merge records, an HTML body and two file parts. The preview tests
 * merge a given record into the headers and body, send one preview to the sent folder, and look up
 * parts by their content name. The spam test wraps the report page to read its sorted score list
 * without a site.
 */
using System.Collections;
using System.Linq;
using System.Net.Mail;
using System.Text;
using welnoRen.Model;
using welnoRen.Model.Contents;
using welnoRen.Model.SpamChecker;
using Xunit;

namespace welnoRen.Tests
{
    [Collection("Server")]
    public class PreviewJobTests
    {
        /// <summary>
        /// A mailing whose list holds Ann and Bob, whose HTML body greets each by first name and
        /// shows the inline logo by its Content-ID, and which carries a text attachment.
        /// </summary>
        internal static Mailing Make(Server server, string name)
        {
            // The subject carries the {FirstName} placeholder, so each preview shows which record
            // was merged.
            Mailing mailing = server.Accounts["acme"].CreateMailing(name, false, true, false, false, new MailAddress("news@shop.example"), "Spring news for {FirstName}", null);
            // Records are added to the mailing's first receivers list, so record 1 is Ann and
            // record 2 is Bob.
            Recordset records = mailing.ListManager.GetMilList(mailing.Receivers[0]);
            foreach (string[] person in new[] { new[] { "ann@example.org", "Ann" }, new[] { "bob@example.org", "Bob" } })
            {
                records.AddNew();
                records.Fields["Email"].Value = person[0];
                records.Fields["FirstName"].Value = person[1];
                records.Update();
            }
            // Both files are written into the mailing before the contents refer to them through
            // %ProjectDir%.
            mailing.WriteFile(new PublishFile(new byte[] { 0x47, 0x49, 0x46, 0x38, 0x39, 0x61 }, "logo.gif"));
            mailing.WriteFile(new PublishFile(Encoding.ASCII.GetBytes("Valid until May."), "terms.txt"));
            // MessageBody marks this content as the body. The two contents after it get Index 1
            // and 2, with the logo shown inline and the terms attached.
            FileContent body = new FileContent { Name = "HTML body", FileName = @"%ProjectDir%\body.htm", ContentType = "text/html; charset=utf-8", MessageBody = true };
            mailing.Contents.Add(body);
            mailing.Contents.Add(new FileContent { Name = "Logo", FileName = @"%ProjectDir%\logo.gif", ContentType = "image/gif", Disposition = ContentDisposition.Inline, Index = 1 });
            mailing.Contents.Add(new FileContent { Name = "Terms", FileName = @"%ProjectDir%\terms.txt", ContentType = "text/plain", Index = 2 });
            // The body refers to the logo as "cid:logo.gif", which the preview rewrites to a
            // preview URL.
            body.SaveData(mailing, "<html><body><p>Hello {FirstName},</p><img src=\"cid:logo.gif\"></body></html>", true);
            return mailing;
        }

        [Fact]
        public void J29_ThePreviewOfARecordHoldsItsMergeValues()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = Make(server, "Preview");

                // Record number 2 is Bob, so every merged value below is his.
                MessagePreview preview = mailing.GetMessagePreview("Receivers list", 2);

                Assert.Equal("Spring news for Bob", preview.GetHeader("Subject"));
                Assert.Contains("bob@example.org", preview.GetHeader("To"));
                Assert.Contains("<p>Hello Bob,</p>", Encoding.UTF8.GetString(preview.GetHtml()));
            }
        }

        [Fact]
        public void J30_ATestMessageLandsInTheSentFolder()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = Make(server, "Proof");

                // The preview of record 1, Ann, goes through queue "Outgoing 2" to the given
                // address, which replaces her own.
                server.SendMessage("Outgoing 2", mailing.GetMessagePreview("Receivers list", 1), "tester@example.net");

                Folder sent = mailing.FolderFactory.RootFolder.Folders.Cast<Folder>().Single(f => f.Type == FolderType.Sent);
                // Single fails unless exactly one message is in the sent folder.
                Message message = sent.GetMessages(0, 10).Values.Single();
                Assert.Equal("tester@example.net", message.Receiver);
                // The subject keeps Ann's merge even though the receiver changed.
                Assert.Equal("Spring news for Ann", message.Subject);
                Assert.Equal(MessageStatus.Sent, message.Status);
            }
        }

        [Fact]
        public void PartsAreFoundByTheirContentsNameAndTheBodyShowsInlinePartsByContentId()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                MessagePreview preview = Make(server, "Parts").GetMessagePreview("Receivers list", 1);
                // RootUrl is the base that part links in the rewritten HTML are built from.
                preview.RootUrl = "previewdata.aspx?p=1";

                // Parts are found by content name: "Terms" finds the attachment, while a file name
                // such as "missing.gif" finds nothing.
                Assert.True(preview.FindPart("Terms").Attachment);
                Assert.Equal("Valid until May.", Encoding.ASCII.GetString((byte[]) preview.FindPart("Terms").GetData()));
                Assert.StartsWith("image/gif", preview.FindPart("Logo").Type);
                Assert.Null(preview.FindPart("missing.gif"));
                string html = Encoding.UTF8.GetString(preview.GetHtml());
                // "cid:logo.gif" becomes RootUrl plus "&partname=Logo", naming the part by content
                // name.
                Assert.Contains("<img src=\"previewdata.aspx?p=1&partname=Logo\">", html);
                // A part's own HTML escapes the ampersand and adds an empty alt attribute.
                Assert.Equal("<img src=\"previewdata.aspx?p=1&amp;partname=Logo\" alt=\"\">", Encoding.UTF8.GetString(preview.FindPart("Logo").GetHtml()));
            }
        }

        /// <summary>
        /// Derives from the report page only to expose its protected DetailedScores.
        /// </summary>
        private sealed class SpamReport : welnoRen.UI.Web._spamresult
        {
            public ICollection Scores => DetailedScores;
        }

        [Fact]
        public void TheSpamReportListsTheRulesThatScoredHeaviestFirst()
        {
            SpamReport report = new SpamReport();
            report.Result = new ReportResult
            {
                Score = 5.4M, Threshold = 5M, IsSpam = true,
                DetailedScores = new[] { 0.5M, 2M, 0M, 1.5M, 1.5M, -0.1M }.Select((w, i) => new Score { Weight = w, Symbol = "R" + i }).ToArray()
            };

            // The weights 0.5, 2, 0, 1.5, 1.5 and -0.1 come out as R1, R4, R3, R0, R5. The list is
            // heaviest first, and R2 with weight 0 is left out while the negative R5 is kept last.
            // Of the equal weights, R4 comes before R3.
            Assert.Equal(new[] { "R1", "R4", "R3", "R0", "R5" }, report.Scores.Cast<Score>().Select(s => s.Symbol));
            // A report with no result set yields an empty list.
            Assert.Empty(new SpamReport().Scores);
        }
    }
}
