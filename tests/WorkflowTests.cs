/*
 * Tests Workflow directly, without the wizard form. The Match helper builds a Workflow over a
 * newly added image with fixed document fields and calls MatchBasicInfo. Tests then read its match
 * flags, MatchList and ClientId, may change ClientId or a name and match again, call Run, and
 * check the results through ServerProvider.Server's ContactDB, ProjectDB, FolderDB and DocumentDB.
 * Each test uses its own TestEnvironment on new temporary folders.
 */
using System;
using System.Linq;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Workstation.ScanStation.TorsaRix;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Entity;
using Xunit;
using ServerEntity = PELDEBEX.ServerCluster.Entity.Entity;

namespace PELDEBEX.Client.Tests
{
    public class WorkflowTests
    {
        /// <summary>
        /// Ids the tests expect for the contacts named John Smith and John Doe that exist before a
        /// test inserts any contact.
        /// </summary>
        private static readonly Guid JohnSmith = new Guid("00000000-0000-0000-0002-000000000004");
        private static readonly Guid JohnDoe = new Guid("00000000-0000-0000-0002-000000000006");

        [Fact]
        public void AnExistingClientOfAnExistingPolicyIsMatchedWithPhonesAndNothingButTheDocumentIsAdded()
        {
            using (var env = new TestEnvironment())
            {
                var server = ServerProvider.Server;
                // Adding a second John Smith without a phone gives two name matches, and the
                // expected list puts the one with phone 555-0101 first and the new one, with a
                // null phone, second.
                server.ContactDB.Insert(new ContactLong { Contact = new Contact { FirstName = "John", LastName = "Smith" } });
                var contacts = server.ContactDB.Contacts().Length;

                // Lower-case and upper-case input still matches, so the name comparison ignores
                // case.
                var workflow = Match(env, "john", "SMITH", "POL-1001");

                Assert.True(workflow.IsExistingPolicy);
                Assert.True(workflow.IsExistingClient);
                Assert.True(workflow.IsClientParticipant);
                Assert.Equal(new[] { "John Smith", "John Smith" }, workflow.MatchList.Select(m => m.Name));
                Assert.Equal(new[] { "555-0101", null }, workflow.MatchList.Select(m => m.Phone));
                // Of the two matches, ClientId is expected to be the contact already on POL-1001,
                // not the one just inserted.
                Assert.Equal(JohnSmith, workflow.ClientId);

                workflow.Run();

                var policy = Assert.Single(server.ProjectDB.Projects());
                // Run on an existing client and policy adds no contact and no participant, only
                // one document in the policy's Claim folder.
                Assert.Equal(contacts, server.ContactDB.Contacts().Length);
                Assert.Equal(new[] { JohnSmith }, server.ProjectDB.Participants(policy.Id).Select(p => p.Id));
                Assert.Single(server.DocumentDB.DocumentsFromFolderId(ClaimFolder(policy.Id).Id));
            }
        }

        [Fact]
        public void AnExistingClientJoinsANewPolicyOnceAndASecondRunReusesTheDocumentTypeFolder()
        {
            using (var env = new TestEnvironment())
            {
                var server = ServerProvider.Server;
                var first = Match(env, "John", "Doe", "POL-2002");
                Assert.False(first.IsExistingPolicy);
                Assert.True(first.IsExistingClient);
                Assert.False(first.IsClientParticipant);
                // The first run creates POL-2002 and adds John Doe to it, so the second match
                // finds both the policy and the participant.
                first.Run();

                var second = Match(env, "John", "Doe", "POL-2002");
                Assert.True(second.IsExistingPolicy);
                Assert.True(second.IsClientParticipant);
                second.Run();

                var policy = server.ProjectDB.Projects().Single(p => p.Name == "POL-2002");
                Assert.Equal(new[] { JohnDoe }, server.ProjectDB.Participants(policy.Id).Select(p => p.Id));
                // Two documents in the single Claim folder show that the second run put its
                // document into the folder the first run created.
                Assert.Equal(2, server.DocumentDB.DocumentsFromFolderId(ClaimFolder(policy.Id).Id).Length);
            }
        }

        [Fact]
        public void OnlyTheChosenClientCountsAsAParticipantAlsoWhenMatchingRunsAgain()
        {
            using (var env = new TestEnvironment())
            {
                var server = ServerProvider.Server;
                var otherSmith = server.ContactDB.Insert(new ContactLong { Contact = new Contact { FirstName = "John", LastName = "Smith" } });
                var workflow = Match(env, "John", "Smith", "POL-1001");
                // Overriding ClientId after matching picks the second John Smith, who is then
                // added beside the John Smith already on the policy.
                workflow.ClientId = otherSmith;
                workflow.Run();

                var rematched = Match(env, "John", "Smith", "POL-1001");
                // Changing the last name and matching again must resolve to John Doe and add him,
                // so the participant check follows the new match rather than the earlier Smith
                // result.
                rematched.LastName = "Doe";
                rematched.MatchBasicInfo();
                rematched.Run();

                var policy = Assert.Single(server.ProjectDB.Projects());
                Assert.Equal(new[] { JohnSmith, otherSmith, JohnDoe }, server.ProjectDB.Participants(policy.Id).Select(p => p.Id));
            }
        }

        private static Workflow Match(TestEnvironment env, string firstName, string lastName, string policyNumber)
        {
            // A fresh file name per call keeps the images of repeated calls in one test apart.
            var workflow = new Workflow(new[] { env.AddImage(Guid.NewGuid().ToString("N") + ".jpeg") })
            {
                FirstName = firstName,
                LastName = lastName,
                PolicyNumber = policyNumber,
                DocumentType = "Claim",
                CompanyType = "Individual",
                InsuranceLine = "Auto",
                Office = "North"
            };
            // The flags, MatchList and ClientId are read only after this call, so all fields are
            // set before it.
            workflow.MatchBasicInfo();
            return workflow;
        }

        private static ServerCluster.Document.Folder ClaimFolder(Guid policyId)
        {
            var folders = ServerProvider.Server.FolderDB;
            var root = folders.RootFolder(new ServerEntity(EntityType.Project, policyId));
            // Exactly one child folder, named Claim, must sit under the policy's root folder, so a
            // duplicate document-type folder fails here.
            var folder = Assert.Single(folders.FoldersFromParentId(root.Id));
            Assert.Equal("Claim", folder.Name);
            return folder;
        }
    }
}
