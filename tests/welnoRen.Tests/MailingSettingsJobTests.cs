/*
 * Checks each settings tab of a mailing: values are set through the model on a new mailing, saved,
 * and the Server disposed; a second Server then finds the mailing again by name through Reopen and
 * must read the same values. One test adds a third connection to check a second save. The last two
 * tests use DialingTransformation alone, with no server: # keeps a digit, ? drops one, and *
 * carries the rest of the number.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Mail;
using welnoRen.Model;
using Xunit;

namespace welnoRen.Tests
{
    /// <summary>
    /// A mailing's settings tabs: what the pages set through the model is saved to the engine and
    /// read back by another connection from the engine's files.
    /// </summary>
    [Collection("Server")]
    public class MailingSettingsJobTests
    {
        private readonly ServerFixture _fixture;

        public MailingSettingsJobTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Finds a mailing by name in the acme account of the given connection.
        /// </summary>
        private static Mailing Reopen(Server other, string name)
        {
            return other.Accounts["acme"].Mailings[name];
        }

        [Fact]
        public void J7_GeneralAndRenderSettingsAreReadBack()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].CreateMailing("General tab");
                mailing.Project.Description = "Spring campaign";
                mailing.Render.CodePage = 28591;
                mailing.Render.LocaleId = 1036;
                mailing.Render.SplitReceivers = true;
                mailing.Render.NoExisting = true;
                // The maximum age is stored and read back as the same number, 3 × 86400.
                mailing.Render.NoExistingMaxAge = 3 * 86400;
                mailing.Render.MaxErrorRatio = 15;
                mailing.Header.MessageDating = MessageDateSet.SendingTime;
                mailing.Save();
            }
            using (Server other = ServerManager.CreateInstance())
            {
                Mailing back = Reopen(other, "General tab");
                Assert.Equal("Spring campaign", back.Project.Description);
                Assert.Equal(28591, back.Render.CodePage);
                Assert.Equal(1036, back.Render.LocaleId);
                Assert.True(back.Render.SplitReceivers);
                Assert.True(back.Render.NoExisting);
                Assert.Equal(3 * 86400, back.Render.NoExistingMaxAge);
                Assert.Equal(15, back.Render.MaxErrorRatio);
                Assert.Equal(MessageDateSet.SendingTime, back.Header.MessageDating);
            }
        }

        [Fact]
        public void J8_HeaderIsReadBack()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].CreateMailing("Header tab");
                MailingHeader header = mailing.Header;
                header.From = "Ann Lee <ann@example.org>";
                header.ReplyTo = "replies@example.org";
                header.Organization = "Acme Ltd";
                header.Subject = "Spring offer";
                header.Priority = MessagePriority.High;
                header.SmtpSender = "bounces@example.org";
                mailing.Save();
            }
            using (Server other = ServerManager.CreateInstance())
            {
                MailingHeader back = Reopen(other, "Header tab").Header;
                Assert.Equal("Ann Lee <ann@example.org>", back.From);
                Assert.Equal("replies@example.org", back.ReplyTo);
                Assert.Equal("Acme Ltd", back.Organization);
                Assert.Equal("Spring offer", back.Subject);
                Assert.Equal(MessagePriority.High, back.Priority);
                Assert.Equal("bounces@example.org", back.SmtpSender);
            }
        }

        [Fact]
        public void J9_DeliveryOptionsAndTheSubscribedQueueAreReadBack()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].CreateMailing("Mailer tab");
                Mailer mailer = mailing.Mailer;
                // A new mailing sees two outgoing queues, in this order.
                Assert.Equal(new[] { "Outgoing 1", "Outgoing 2" }, mailer.OutgoingQueueSubscriptions.Select(q => q.Name));
                // Only the second queue is subscribed, so afterwards the queues are not all
                // available and only the second one is subscribed.
                mailer.OutgoingQueueSubscriptions[1].Subscribed = true;
                mailer.SaveSentMessages = MailingBackupStatus.No;
                mailer.SaveAbortedMessages = MailingBackupStatus.Header;
                mailer.MaximumMessagesPerMinute = 120;
                mailer.MaximumRetries = 5;
                mailer.FirstRetryInterval = 10;
                mailer.SecondRetryInterval = 20;
                mailer.SubsequentRetryInterval = 30;
                // The list is cleared first so that exactly these two notifications, in this
                // order, are saved.
                mailer.DeliveryStatusNotifications.Clear();
                mailer.DeliveryStatusNotifications.Add(DeliveryStatusNotification.Success);
                mailer.DeliveryStatusNotifications.Add(DeliveryStatusNotification.Delay);
                mailer.ReturnedMessage = ReturnedMessage.EntireMessage;
                mailer.CreateDsnForAbortedMessages = false;
                mailing.Save();
            }
            using (Server other = ServerManager.CreateInstance())
            {
                Mailing mailing = Reopen(other, "Mailer tab");
                Mailer back = mailing.Mailer;
                Assert.False(back.OutgoingQueueSubscriptions.AllAvailable);
                Assert.Equal(new[] { false, true }, back.OutgoingQueueSubscriptions.Select(q => q.Subscribed));
                Assert.Equal(MailingBackupStatus.No, back.SaveSentMessages);
                Assert.Equal(MailingBackupStatus.Header, back.SaveAbortedMessages);
                // The five uint settings are compared as one array in the order they were set.
                Assert.Equal(new uint[] { 120, 5, 10, 20, 30 },
                    new[] { back.MaximumMessagesPerMinute, back.MaximumRetries, back.FirstRetryInterval, back.SecondRetryInterval, back.SubsequentRetryInterval });
                Assert.Equal(new[] { DeliveryStatusNotification.Success, DeliveryStatusNotification.Delay }, back.DeliveryStatusNotifications);
                Assert.Equal(ReturnedMessage.EntireMessage, back.ReturnedMessage);
                Assert.False(back.CreateDsnForAbortedMessages);

                // AllAvailable is set on the reopened mailing and saved again; a third connection
                // reads it back.
                back.OutgoingQueueSubscriptions.AllAvailable = true;
                mailing.Save();
            }
            using (Server third = ServerManager.CreateInstance())
                Assert.True(Reopen(third, "Mailer tab").Mailer.OutgoingQueueSubscriptions.AllAvailable);
        }

        [Fact]
        public void J10_SmimeOptionsAreReadBack()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                // The license has no S/MIME, yet the S/MIME options are still saved and read back.
                Assert.False(server.License.Smime);
                Mailing mailing = server.Accounts["acme"].CreateMailing("Smime tab");
                MailingSmime smime = mailing.Smime;
                smime.MessageSignature = DigitallySign.Opaque;
                smime.SignFailure = ActionOnError.AbortMail;
                smime.Encrypted = true;
                smime.MessageEncryption = EncryptionAlgorithm.Bit128_RSARC2;
                smime.EncryptFailure = ActionOnError.AbortMailing;
                mailing.Save();
            }
            using (Server other = ServerManager.CreateInstance())
            {
                MailingSmime back = Reopen(other, "Smime tab").Smime;
                Assert.Equal(DigitallySign.Opaque, back.MessageSignature);
                Assert.Equal(ActionOnError.AbortMail, back.SignFailure);
                Assert.True(back.Encrypted);
                Assert.Equal(EncryptionAlgorithm.Bit128_RSARC2, back.MessageEncryption);
                Assert.Equal(ActionOnError.AbortMailing, back.EncryptFailure);
            }
        }

        [Fact]
        public void J11_DialingRulesAndSmsPlacementAreReadBackAndTheRulesTransformANumber()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Assert.False(server.License.Sms);
                Mailing mailing = server.Accounts["acme"].CreateMailing("Sms tabs");
                // The rules are edited on a clone and assigned back through the Dialing setter.
                Dialing dialing = (Dialing)mailing.Dialing.Clone();
                // A 0 followed by nine digits becomes +33 followed by those nine digits.
                dialing.Transformations.Add(new DialingTransformation("0#########", "+33#########"));
                dialing.Transformations.Add(new DialingTransformation("00*", "+*"));
                mailing.Dialing = dialing;
                mailing.Sms.Location = SmsLocation.SubjectAndBody;
                mailing.Sms.Separator = SmsSeparator.Space;
                mailing.Save();
            }
            using (Server other = ServerManager.CreateInstance())
            {
                Mailing back = Reopen(other, "Sms tabs");
                Assert.Equal(new[] { "0#########", "00*" }, back.Dialing.Transformations.Cast<DialingTransformation>().Select(t => t.Source));
                // Spaces are skipped: "0612345678" fits the first rule and its nine digits follow
                // +33.
                Assert.Equal("+33612345678", back.Dialing.Transform("06 12 34 56 78"));
                // Thirteen digits do not fit the first rule, so "00*" applies and carries the
                // digits after 00.
                Assert.Equal("+442079460000", back.Dialing.Transform("0044 20 7946 0000"));
                // A number that fits neither rule transforms to null.
                Assert.Null(back.Dialing.Transform("12345"));
                Assert.Equal(SmsLocation.SubjectAndBody, back.Sms.Location);
                Assert.Equal(SmsSeparator.Space, back.Sms.Separator);
            }
        }

        [Fact]
        public void J12_StatisticsTrackingAndKeptColumnsAreReadBack()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].CreateMailing("Tracking tab", false, true, true, false, new MailAddress("ann@example.org"), "Hello", null);
                MessagesStatistics statistics = mailing.Statistics;
                statistics.RecordMessagesStatistics = true;
                statistics.Tracking.Mode = TrackingMode.Opens;
                statistics.Tracking.Anonymous = true;
                // The list is set with the column in brackets, and ToString gives it back without
                // them.
                statistics.ListsColumns.SetFromString("[FirstName]");
                mailing.Save();
            }
            using (Server other = ServerManager.CreateInstance())
            {
                Mailing back = Reopen(other, "Tracking tab");
                Assert.True(back.Statistics.RecordMessagesStatistics);
                // Anonymous is also kept as a bit in Mode, so the mode is compared with that bit
                // cleared.
                Assert.Equal(TrackingMode.Opens, back.Statistics.Tracking.Mode & ~TrackingMode.Anonymous);
                Assert.True(back.Statistics.Tracking.Anonymous);
                Assert.Equal("FirstName", back.Statistics.ListsColumns.ToString());
                // With true, the unique list also holds Email; it is sorted so the order does not
                // matter.
                Assert.Equal(new[] { "Email", "FirstName" }, back.Statistics.ListsColumns.GetUniqueList(true).OrderBy(c => c));
                // Infos reports the same statistics setting as Statistics.
                Assert.True(back.Infos.RecordMessagesStatistics);
            }
        }

        [Fact]
        public void J13_APublishedFileIsListedReadAndDeletedAndAFolderIsMade()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].CreateMailing("Files tab");
                // Ten bytes written as logo.gif and read back unchanged.
                byte[] image = { 0x47, 0x49, 0x46, 0x38, 0x39, 0x61, 1, 0, 1, 0 };
                mailing.WriteFile(new PublishFile(image, "logo.gif"));
                string file = Path.Combine(mailing.ProjectDirectory, "logo.gif");
                Assert.Contains("name=\"logo.gif\"", mailing.GetProjectTree().OuterXml);
                // The file browser names files by their full path.
                Assert.Equal(image, mailing.ReadFile(file));
                // A bare name is read from the project folder, the same as the full path.
                Assert.Equal(image, mailing.ReadFile("logo.gif"));

                // The folder is made from a full path under the project folder and shows up in the
                // published tree.
                mailing.CreateFolder(Path.Combine(mailing.ProjectDirectory, "images"));
                Assert.True(Directory.Exists(Path.Combine(_fixture.PubDir, "acme@Files tab", "Project", "images")));

                mailing.DeleteFileOrFolder(file);
                Assert.False(File.Exists(file));
                // Once the file is deleted, reading it gives an empty array instead of throwing.
                Assert.Empty(mailing.ReadFile("logo.gif"));
            }
        }

        [Fact]
        public void J18_GlobalScriptIsPublishedAndReadBack()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].CreateMailing("Script node");
                // A new mailing starts with a one-line comment as its global script.
                Assert.Equal("' The mailing's global script\r\n", mailing.GlobalScript.Script);
                mailing.GlobalScript.Script = "Dim greeting\r\ngreeting = \"Hello\"\r\n";
                mailing.Save();
            }
            // Saving writes the script to Milset.vbs in the project folder.
            Assert.Equal("Dim greeting\r\ngreeting = \"Hello\"\r\n", File.ReadAllText(Path.Combine(_fixture.PubDir, "acme@Script node", "Project", "Milset.vbs")));
            using (Server other = ServerManager.CreateInstance())
                Assert.Equal("Dim greeting\r\ngreeting = \"Hello\"\r\n", Reopen(other, "Script node").GlobalScript.Script);
        }

        /// <summary>
        /// Rows in order: empty source, a letter in source, * not at the end, empty result, a
        /// letter in result, two # against one, * only in source, * only in result.
        /// </summary>
        [Theory]
        [InlineData("", "+33#")]
        [InlineData("0#a", "+33#")]
        [InlineData("0*1", "+33*")]
        [InlineData("0#", "")]
        [InlineData("0#", "+33x#")]
        [InlineData("0##", "+33#")]
        [InlineData("0*", "+33")]
        [InlineData("0", "+33*")]
        public void ADialingRuleThatCannotWorkIsRefused(string source, string result)
        {
            DialingTransformation rule = new DialingTransformation(source, result);
            // A rule that cannot work throws from both TestValidity and Transform.
            Assert.Throws<ApplicationException>(() => rule.TestValidity());
            Assert.Throws<ApplicationException>(() => rule.Transform("0612345678"));
        }

        [Fact]
        public void ADialingRuleKeepsSharpDigitsDropsQuestionMarkDigitsAndCarriesTheStarTail()
        {
            // The dashes are skipped, leaving 05671: 0 matches, ? drops 5, # keeps 6, ? drops 7, #
            // keeps 1, giving +33 then 6 and 1.
            Assert.Equal("+3361", new DialingTransformation("0?#?#", "+33##").Transform("0-5-6-7-1"));
            Assert.Equal("+4420", new DialingTransformation("00*", "+*").Transform("004420"));
            // Parentheses in the number make this rule give null.
            Assert.Null(new DialingTransformation("00*", "+*").Transform("0044(20)"));
            // Two digits after the 0 where the rule has one # give null.
            Assert.Null(new DialingTransformation("0#", "+33#").Transform("012"));
        }
    }
}
