/*
 * These tests cover mailing contents through the model and through the site's pages: their order,
 * the charset of an edited body, conditions on fields of the receivers list, and the role and file
 * name a new content takes. Each test that saves opens a second Server instance to read the stored
 * mailing, so it checks what was written and not the objects in memory. The conditional tests add
 * two records to the first receivers list through ADODB and preview the message of each record.
 * Page tests first make their mailing with the model and only then start the site and post its
 * forms through Save.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Text;
using Connection = ADODB.Connection;
using ConnectionClass = ADODB.ConnectionClass;
using welnoRen.Model;
using welnoRen.Model.Contents;
using Xunit;

namespace welnoRen.Tests
{
    [Collection("Server")]
    public class ContentJobTests : IClassFixture<SiteFixture>
    {
        private readonly ServerFixture _server;
        private readonly SiteFixture _site;

        public ContentJobTests(ServerFixture server, SiteFixture site)
        {
            _server = server;
            // Unlike the API and help tests, this constructor does not start the site. The
            // SiteFact tests here start it themselves after preparing their mailing.
            _site = site;
        }

        /// <summary>
        /// A mailing of the account acme with its HTML body and a receivers list of Ann (ContactID
        /// 1) and Bob (2).
        /// </summary>
        private static Mailing MailingOfAnnAndBob(Server server, string name)
        {
            Mailing mailing = server.Accounts["acme"].CreateMailing(name, false, true, true, false, new MailAddress("news@shop.example"), "Hello {FirstName}", null);
            Connection connection = new ConnectionClass();
            // Common.GetFullConnectionString turns the first receivers list's connection string
            // into a full one for this mailing.
            connection.Open(Common.GetFullConnectionString(mailing.Receivers[0].ConnectionString, mailing), null, null, 0);
            object affected;
            connection.Execute("INSERT INTO [Contacts] ([Email], [FirstName], [LastName]) VALUES ('ann@example.org', 'Ann', 'Lee')", out affected, 0);
            connection.Execute("INSERT INTO [Contacts] ([Email], [FirstName], [LastName]) VALUES ('bob@example.org', 'Bob', 'Stone')", out affected, 0);
            connection.Close();
            return mailing;
        }

        private static FileContent TextFile(Mailing mailing, string name, string text)
        {
            // The file lives under the %ProjectDir% placeholder, as Notes2.txt does below. The
            // content is added to the mailing before SaveData writes the text.
            FileContent content = new FileContent { Name = name, FileName = @"%ProjectDir%\" + name + ".txt", ContentType = "text/plain" };
            mailing.Contents.Add(content);
            content.SaveData(mailing, text, true);
            return content;
        }

        private static FieldContentCondition Condition(Mailing mailing, string field, RelationType relation, FieldValue value)
        {
            Field listField = mailing.ListManager.GetMilList(mailing.Receivers[0]).Fields[field];
            // The condition class is chosen from the field's type, so a numeric field such as
            // ContactID gets a NumericFieldContentCondition.
            FieldContentCondition condition = FieldContentCondition.GetFieldContentCondition(listField.Type.WelnorenType);
            condition.ListName = mailing.Receivers[0].Name;
            condition.FieldName = field;
            condition.Type = listField.Type;
            condition.Relation = new Relation(relation);
            condition.Value = value;
            return condition;
        }

        [Fact]
        public void J14_AContentAddedAndMovedIsSavedInThatOrder()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].CreateMailing("Contents order");
                TextFile(mailing, "Terms", "Terms of sale");
                TextFile(mailing, "Offer", "This month's offer");

                // MoveUp(1) swaps the second content with the first, so Offer now comes before
                // Terms.
                mailing.Contents.MoveUp(1);
                mailing.Save();

                using (Server other = ServerManager.CreateInstance())
                    Assert.Equal(new[] { "Offer", "Terms" }, other.Accounts["acme"].Mailings["Contents order"].Contents.Cast<Content>().Select(c => c.Name));
            }
        }

        [Fact]
        public void J15_AnEditedBodyReadsBackInItsCharset()
        {
            // The page declares iso-8859-1, so "é" must be stored as the single byte 0xE9 and not
            // as the two UTF-8 bytes. LoadData must then decode it back to the same text.
            const string page = "<html><head><meta http-equiv=\"content-type\" content=\"text/html; charset=iso-8859-1\"></head><body>Dear {FirstName}, our café opens</body></html>";
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].CreateMailing("Edited body", false, false, true, false, null, null, null);
                ((FileContent) mailing.Contents.GetMessageBody()).SaveData(mailing, page, true);

                using (Server other = ServerManager.CreateInstance())
                {
                    Mailing again = other.Accounts["acme"].Mailings["Edited body"];
                    Assert.Equal(page, ((FileContent) again.Contents.GetMessageBody()).LoadData(again));
                }
                Assert.Contains((byte) 0xE9, File.ReadAllBytes(mailing.Contents.GetMessageBody().GetFileInfo(mailing).FullName));
            }
        }

        [SiteFact]
        public void J16_ChangingTheCharsetOfAnHtmlContentRewritesItsMetaTag()
        {
            string file;
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = server.Accounts["acme"].CreateMailing("Charset", false, false, true, false, null, null, null);
                ((FileContent) mailing.Contents.GetMessageBody()).SaveData(mailing,
                    "<html><head><meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\"><meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\"></head><body>café</body></html>", true);
                file = mailing.Contents.GetMessageBody().GetFileInfo(mailing).FullName;
            }
            // The site is started only after the model has saved the mailing and let go of its
            // Server instance.
            _site.Start(_server);
            using (HttpClient client = _site.SignedInClient())
                Save(client, "contentproperties.aspx?mlg=acme%5cCharset&type=content&q=HTML+body&tab=prop", "$_sb$Save", "_ddlCharset", "28591");
            // Only the charset in the content-type meta tag changes. The X-UA-Compatible tag is
            // kept, and "é" is written again in the new charset.
            Assert.Equal("<html><head><meta http-equiv=\"content-type\" content=\"text/html; charset=iso-8859-1\"><meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\"></head><body>café</body></html>",
                Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(file)));
        }

        [Fact]
        public void J17_AConditionKeepsAContentOutOfTheMessageOfARecordThatFailsIt()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = MailingOfAnnAndBob(server, "Conditional offer");
                FileContent offer = TextFile(mailing, "Offer", "For you, {FirstName}");
                // With Enabled set to Condition, the content goes into a message only for records
                // that pass its conditions.
                offer.Enabled = YesNoCondition.Condition;
                // The constant is "ann" while the record holds "Ann", so the Is relation matches
                // without regard to case: record 1 (Ann) gets the part and record 2 (Bob) does
                // not.
                offer.Conditions.Add(Condition(mailing, "FirstName", RelationType.Is, new StringConstantValue("ann")));
                mailing.Save();

                string list = mailing.Receivers[0].Name;
                Assert.Equal("For you, Ann", Encoding.UTF8.GetString((byte[]) mailing.GetMessagePreview(list, 1).FindPart("Offer").GetData()));
                Assert.Null(mailing.GetMessagePreview(list, 2).FindPart("Offer"));
            }
        }

        [Fact]
        public void ConditionsCompareNumbersAsNumbersAndJoinByTheirOperator()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = MailingOfAnnAndBob(server, "Joined conditions");
                FileContent offer = TextFile(mailing, "Offer", "Offer");
                offer.Enabled = YesNoCondition.Condition;
                // Both records pass ContactID < 10 only if the IDs are compared as numbers; as
                // text, "2" would sort after "10" and Bob would fail it.
                offer.Conditions.Add(Condition(mailing, "ContactID", RelationType.IsLower, new NumericConstantValue(10)));
                offer.Conditions.Add(Condition(mailing, "FirstName", RelationType.BeginsWith, new StringConstantValue("B")));
                string list = mailing.Receivers[0].Name;

                // With And, only Bob (2) passes both conditions. With Or, which follows, both
                // records pass because both are below 10.
                offer.Conditions.Operator = OperatorValue.And;
                mailing.Save();
                Assert.Null(mailing.GetMessagePreview(list, 1).FindPart("Offer"));
                Assert.NotNull(mailing.GetMessagePreview(list, 2).FindPart("Offer"));

                offer.Conditions.Operator = OperatorValue.Or;
                mailing.Save();
                Assert.NotNull(mailing.GetMessagePreview(list, 1).FindPart("Offer"));
                Assert.NotNull(mailing.GetMessagePreview(list, 2).FindPart("Offer"));
            }
        }

        [Fact]
        public void ConditionsKeepTheirRelationAndOnlyTheValueItNeeds()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Mailing mailing = MailingOfAnnAndBob(server, "Saved conditions");
                FileContent offer = TextFile(mailing, "Offer", "Offer");
                offer.Enabled = YesNoCondition.Condition;
                offer.Conditions.Operator = OperatorValue.And;
                offer.Conditions.Add(Condition(mailing, "ContactID", RelationType.IsHigherOrEqual, new NumericConstantValue(2.5)));
                // IsEmpty needs no value, so the constant given here is dropped when the mailing
                // is saved and reads back as null.
                offer.Conditions.Add(Condition(mailing, "LastName", RelationType.IsEmpty, new StringConstantValue("ignored")));
                mailing.Save();

                using (Server other = ServerManager.CreateInstance())
                {
                    Content again = other.Accounts["acme"].Mailings["Saved conditions"].Contents["Offer"];
                    Assert.Equal(YesNoCondition.Condition, again.Enabled);
                    Assert.Equal(OperatorValue.And, again.Conditions.Operator);
                    FieldContentCondition number = (FieldContentCondition) again.Conditions[0], empty = (FieldContentCondition) again.Conditions[1];
                    Assert.IsType<NumericFieldContentCondition>(number);
                    Assert.Equal(RelationType.IsHigherOrEqual, number.Relation.Type);
                    Assert.Equal(2.5, ((NumericConstantValue) number.Value).Constant);
                    Assert.Equal(RelationType.IsEmpty, empty.Relation.Type);
                    Assert.Null(empty.Value);
                }
            }
        }

        [Fact]
        public void EachKindOfFieldOffersTheRelationsItCanBeTestedWith()
        {
            // A memo field can be matched, a string cannot be compared as lower, a date can be
            // compared as higher, and a number cannot be searched with Contains. Boolean and
            // Invalid fields get exactly the lists shown.
            Assert.Contains(RelationType.Matches, FieldContentCondition.GetSupportedRelations(EditDataType.Memo));
            Assert.DoesNotContain(RelationType.IsLower, FieldContentCondition.GetSupportedRelations(EditDataType.String));
            Assert.Contains(RelationType.IsHigher, FieldContentCondition.GetSupportedRelations(EditDataType.Date));
            Assert.DoesNotContain(RelationType.Contains, FieldContentCondition.GetSupportedRelations(EditDataType.Numeric));
            Assert.Equal(new[] { RelationType.Is, RelationType.IsNot, RelationType.IsEmpty, RelationType.IsNotEmpty }, FieldContentCondition.GetSupportedRelations(EditDataType.Boolean));
            Assert.Equal(new[] { RelationType.IsEmpty, RelationType.IsNotEmpty }, FieldContentCondition.GetSupportedRelations(EditDataType.Invalid));
            // The type names "DBTime" and "Binary" choose the condition class: a date and time
            // condition for the first, an invalid one for the second.
            Assert.IsType<DateTimeFieldContentCondition>(FieldContentCondition.GetFieldContentCondition("DBTime"));
            Assert.IsType<InvalidFieldContentCondition>(FieldContentCondition.GetFieldContentCondition("Binary"));
        }

        [SiteFact]
        public void AddedContentsTakeTheRoleTheirTypeAllowsAndAFileNameNotYetTaken()
        {
            string project;
            using (Server server = ServerManager.CreateInstance())
                project = server.Accounts["acme"].CreateMailing("Roles", false, false, true, false, null, null, null).ProjectDirectory;
            // Notes.txt already exists, so the content named Notes must take Notes2.txt and leave
            // this file as it is.
            File.WriteAllText(Path.Combine(project, "Notes.txt"), "an older file");
            _site.Start(_server);
            using (HttpClient client = _site.SignedInClient())
                foreach (string name in new[] { "Notes", "Summary" })
                    Save(client, "contentadd.aspx?mlg=acme%5cRoles&type=contents", "$_sb$Save", "_txtName", name, "_lstFileExtensions", ".txt");
            using (Server server = ServerManager.CreateInstance())
            {
                ContentCollection contents = server.Accounts["acme"].Mailings["Roles"].Contents;
                Assert.Same(contents["HTML body"], contents.GetMessageBody());
                Assert.Same(contents["Notes"], contents.GetAlternateMessageBody());
                Assert.Equal(@"%ProjectDir%\Notes2.txt", contents["Notes"].FileName);
                Assert.False(contents["Summary"].MessageBody);
                Assert.Equal(ContentDisposition.Attachment, contents["Summary"].Disposition);
            }
            Assert.Equal("an older file", File.ReadAllText(Path.Combine(project, "Notes.txt")));
        }

        /// <summary>
        /// Posts a page back as its button does, with the given fields (name endings and values)
        /// changed, and checks that it leads elsewhere than to the error page. Under Mono a thread
        /// whose earlier request was cut short by a redirect now and then fails its next request
        /// with 502 before the page runs: such a request is sent again.
        /// </summary>
        private static void Save(HttpClient client, string url, string button, params string[] changes)
        {
            // The loop makes at most three tries (attempts 0 to 2) and tries again only after a
            // 502. Any other status, or the third 502, is judged at once.
            for (int attempt = 0; ; attempt++)
            {
                HttpResponseMessage response = client.GetAsync(url).Result;
                // Only a page that loaded with 200 is posted back; otherwise the status of the GET
                // itself is judged.
                if (response.StatusCode == HttpStatusCode.OK)
                    response = SiteFixture.PostBack(client, url, response.Content.ReadAsStringAsync().Result, button, changes);
                if (response.StatusCode != HttpStatusCode.BadGateway || attempt == 2)
                {
                    // A successful save answers with a redirect, and that redirect must not lead
                    // to error.aspx.
                    Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                    Assert.DoesNotContain("error.aspx", response.Headers.Location.OriginalString);
                    return;
                }
            }
        }
    }
}
