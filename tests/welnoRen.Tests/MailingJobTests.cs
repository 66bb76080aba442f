/*
 * Creates, clones, renames and deletes mailings through an Account, checking both its Mailings
 * collection and the account@mailing folders the engine writes under the fixture's PubDir, each
 * with a Project subfolder holding a .mil file named after the mailing. A second Server checks
 * that a new mailing can be seen from another connection.
 */
using System.IO;
using welnoRen.Model;
using Xunit;

namespace welnoRen.Tests
{
    [Collection("Server")]
    public class MailingJobTests
    {
        private readonly ServerFixture _fixture;

        public MailingJobTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void J3_CreatedMailingIsAmongTheAccountsMailings()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Account account = server.Accounts["acme"];
                Mailing mailing = account.CreateMailing("Spring news");

                // Assert.Same shows the returned mailing is the object the collection holds.
                Assert.Same(mailing, account.Mailings["Spring news"]);
                Assert.True(File.Exists(Path.Combine(_fixture.PubDir, "acme@Spring news", "Project", "Spring news.mil")));
                // A new mailing's global script file holds a single comment line.
                Assert.Equal("' The mailing's global script\r\n", File.ReadAllText(Path.Combine(_fixture.PubDir, "acme@Spring news", "Project", "Milset.vbs")));
                using (Server other = ServerManager.CreateInstance())
                    Assert.True(other.Accounts["acme"].Mailings.ContainsKey("Spring news"));
            }
        }

        [Fact]
        public void J4_CloneRenameAndDeleteAMailing()
        {
            using (Server server = ServerManager.CreateInstance())
            {
                Account account = server.Accounts["acme"];
                account.CreateMailing("Offer");

                // The clone gets its own folder and .mil file under its new name.
                Mailing clone = account.CloneMailing("Offer", "Offer copy");
                Assert.Same(clone, account.Mailings["Offer copy"]);
                Assert.True(File.Exists(Path.Combine(_fixture.PubDir, "acme@Offer copy", "Project", "Offer copy.mil")));

                // The old name is no longer a key once the mailing is renamed.
                account.RenameMailing("Offer copy", "Winter offer");
                Assert.False(account.Mailings.ContainsKey("Offer copy"));
                Assert.Equal("Winter offer", account.Mailings["Winter offer"].Name);

                // Deleting removes the mailing's folder and leaves the mailing it was cloned from.
                account.DeleteMailing("Winter offer");
                Assert.False(account.Mailings.ContainsKey("Winter offer"));
                Assert.False(Directory.Exists(Path.Combine(_fixture.PubDir, "acme@Winter offer")));
                Assert.True(account.Mailings.ContainsKey("Offer"));
            }
        }
    }
}
