/*
 * Exercises the /Licences endpoints over HTTP through the shared ServerFixture, then reads rows
 * back through LicenceManagementContext to check what the server stored. Each test instance seeds
 * its own company, user, project and two versions. The two software rows are looked up by name, so
 * they can be shared across tests. Request builds the body the endpoints take, with one flag
 * choosing the floating-server or the RTM software, version and licence type. Newest picks the
 * highest-id licence from a response. Several tests post a rejected request first, which proves a
 * 422 leaves the stored floating licences unchanged.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using LicencesManagementServer.Models;
using Xunit;

namespace LicencesManagementServer.Tests
{
    /// <summary>
    /// Joining the "server" collection makes xUnit give this class the same ServerFixture, and so
    /// the same host and database file, as the other classes in it, and run them one at a time.
    /// </summary>
    [Collection("server")]
    public class LicencesTests
    {
        private readonly ServerFixture _server;
        /// <summary>
        /// Field initialisers run before the constructor body, so _company already has its id when
        /// the constructor builds the user and project from it.
        /// </summary>
        private readonly Companies _company = TestData.Company();
        private readonly Users _user;
        private readonly Projects _project;
        /// <summary>
        /// TestData.Software reuses an existing row with this name, so these two software rows,
        /// unlike the other seeded rows, are shared with every test that asks for the same name.
        /// </summary>
        private readonly Softwares _rtm = TestData.Software("RTM Pro");
        private readonly Softwares _floatingServer = TestData.Software("License Floating Server");
        private readonly SoftwareVersions _rtmVersion;
        private readonly SoftwareVersions _serverVersion;

        public LicencesTests(ServerFixture server)
        {
            _server = server;
            _user = TestData.User(_company.COMP_Id);
            _project = TestData.Project(_company.COMP_Id, _user.U_Id);
            _rtmVersion = TestData.Version(_rtm.SOFT_Id);
            _serverVersion = TestData.Version(_floatingServer.SOFT_Id);
        }

        /// <summary>
        /// ServerFixture.Post serialises this anonymous object as the body. One userId fills all
        /// three user fields, so a bad id reaches each of them at once. A null projectId falls back
        /// to this class's project, while 0 is sent as 0.
        /// </summary>
        private object Request(bool server, string activationDate, string endDate, string changeType = "Normal", int? id = null, int? userId = null, string comments = null, int? projectId = null) => new
        {
            Id = id,
            ProjectId = projectId ?? _project.PROJ_Id,
            SoftwareId = server ? _floatingServer.SOFT_Id : _rtm.SOFT_Id,
            SoftwareVersionId = server ? _serverVersion.SV_id : _rtmVersion.SV_id,
            ActivatedUserId = userId ?? _user.U_Id,
            InstalledByUserId = userId ?? _user.U_Id,
            ExpeditedByUserId = userId ?? _user.U_Id,
            PCId = "PC-9",
            ChangeType = changeType,
            LicenceType = server ? "Server" : "Floating",
            ActivationDate = activationDate,
            EndDate = endDate,
            Comments = comments,
            CompanyId = _company.COMP_Id
        };

        /// <summary>
        /// A fresh context is opened for each read, so the result is the row as the server
        /// committed it rather than one tracked earlier; Find gives null for an unknown id.
        /// </summary>
        private static Licences Stored(int id)
        {
            using (var db = new LicenceManagementContext())
            {
                return db.Licences.Find(id);
            }
        }

        /// <summary>
        /// Orders the response's data array by id and takes the largest, which the tests treat as
        /// the licence just added; First throws if the list is empty.
        /// </summary>
        private static JsonElement Newest(JsonElement body) =>
            body.GetProperty("data").EnumerateArray().OrderByDescending(l => l.GetProperty("id").GetInt32()).First();

        /// <summary>
        /// Seeds an RTM licence of the default type "Floating", dated across 2025, on this class's
        /// project; the floating-server tests expect its dates to be moved.
        /// </summary>
        private Licences Floating() =>
            TestData.Licence(_project.PROJ_Id, _rtmVersion.SV_id, new DateTime(2025, 1, 1), new DateTime(2025, 12, 31));

        [Fact]
        public async Task AddStoresTheLicenceWithTheUsWeekOfItsActivation()
        {
            var (status, body) = await _server.Post("/Licences/Add", Request(false, "2026-01-04T09:00:00", "2027-01-04T09:00:00"));

            Assert.Equal(200, status);
            var added = Newest(body);
            Assert.Equal(_project.PROJ_Id, added.GetProperty("projectId").GetInt32());
            // 2026-01-04 is a Sunday, which opens the second en-US week of 2026.
            Assert.Equal(2, added.GetProperty("cw").GetInt32());
        }

        [Fact]
        public async Task AddOfAnActivationNamesEachMissingUser()
        {
            // With change type "Activate" and an unknown user id in all three user fields, the
            // test expects an error keyed by each field, not only the first one found.
            var (status, body) = await _server.Post("/Licences/Add", Request(false, "2026-01-04", "2027-01-04", "Activate", userId: 999999));

            Assert.Equal(422, status);
            var errors = body.GetProperty("errors");
            Assert.All(new[] { "ActivatedUserId", "InstalledByUserId", "ExpeditedByUserId" }, field => Assert.True(errors.TryGetProperty(field, out _), field));
        }

        [Fact]
        public async Task AddWithBlankDatesTakesTheFloatingServerDaysAt10()
        {
            // Blank dates are refused until the project has a server licence. After one is seeded,
            // the new licence copies its dates with the time set to 10:00, so 2026-03-05 18:30
            // becomes 2026-03-05 10:00.
            Assert.Equal(422, (await _server.Post("/Licences/Add", Request(false, "", ""))).Status);
            TestData.Licence(_project.PROJ_Id, _serverVersion.SV_id, new DateTime(2026, 3, 5, 18, 30, 0), new DateTime(2027, 3, 5, 18, 30, 0), "Server");

            var (status, body) = await _server.Post("/Licences/Add", Request(false, "", ""));

            Assert.Equal(200, status);
            var added = Stored(Newest(body).GetProperty("id").GetInt32());
            Assert.Equal(new DateTime(2026, 3, 5, 10, 0, 0), added.LIC_activation_date);
            Assert.Equal(new DateTime(2027, 3, 5, 10, 0, 0), added.LIC_end_date);
        }

        [Fact]
        public async Task AddOfAFloatingServerMovesTheFloatingLicencesAndAllowsOneServerAProject()
        {
            var floating = Floating();

            // The unparsable end date must be refused before anything moves, so the floating
            // licence keeps its 2025 activation date.
            Assert.Equal(422, (await _server.Post("/Licences/Add", Request(true, "2026-02-01", "not a date"))).Status);
            Assert.Equal(new DateTime(2025, 1, 1), Stored(floating.LIC_Id).LIC_activation_date);

            // A valid server licence copies both its dates onto the project's floating licence.
            Assert.Equal(200, (await _server.Post("/Licences/Add", Request(true, "2026-02-01", "2027-02-01"))).Status);
            Assert.Equal(new DateTime(2026, 2, 1), Stored(floating.LIC_Id).LIC_activation_date);
            Assert.Equal(new DateTime(2027, 2, 1), Stored(floating.LIC_Id).LIC_end_date);

            // The same request again is refused because the project now already has a floating
            // server.
            Assert.Equal(422, (await _server.Post("/Licences/Add", Request(true, "2026-02-01", "2027-02-01"))).Status);
        }

        [Fact]
        public async Task AddExtendPointsTheExtendedChainAtTheNewLicenceAndMovesTheFloatingLicences()
        {
            // Pointing older at extended forms a chain, and the test expects every link in it, not
            // only the extended licence, to be re-pointed at the new one.
            var extended = TestData.Licence(_project.PROJ_Id, _serverVersion.SV_id, new DateTime(2025, 1, 1), new DateTime(2025, 12, 31), "Server");
            var older = TestData.Licence(_project.PROJ_Id, _serverVersion.SV_id, new DateTime(2024, 1, 1), new DateTime(2024, 12, 31), "Server");
            using (var db = new LicenceManagementContext())
            {
                db.Licences.Find(older.LIC_Id).LIC_activated_licence_id = extended.LIC_Id;
                db.SaveChanges();
            }
            var floating = Floating();
            Floating();

            // Both a bad end date and an unknown project are refused, and neither may change the
            // floating licence's dates or project.
            Assert.Equal(422, (await _server.Post("/Licences/AddExtend", Request(true, "2026-01-01", "not a date", "Extend", extended.LIC_Id))).Status);
            Assert.Equal(422, (await _server.Post("/Licences/AddExtend", Request(true, "2026-01-01", "2026-12-31", "Extend", extended.LIC_Id, projectId: 999999))).Status);
            Assert.Equal(new DateTime(2025, 1, 1), Stored(floating.LIC_Id).LIC_activation_date);
            Assert.Equal(_project.PROJ_Id, Stored(floating.LIC_Id).LIC_PROJ_id);

            var (status, body) = await _server.Post("/Licences/AddExtend", Request(true, "2026-01-01", "2026-12-31", "Extend", extended.LIC_Id));

            Assert.Equal(200, status);
            var added = Newest(body);
            var newId = added.GetProperty("id").GetInt32();
            // The new licence carries no activateLicenceId, while both licences of the old chain
            // now hold its id.
            Assert.Equal(JsonValueKind.Null, added.GetProperty("activateLicenceId").ValueKind);
            Assert.Equal(newId, Stored(extended.LIC_Id).LIC_activated_licence_id);
            Assert.Equal(newId, Stored(older.LIC_Id).LIC_activated_licence_id);
            Assert.Equal(new DateTime(2026, 12, 31), Stored(floating.LIC_Id).LIC_end_date);
        }

        [Fact]
        public async Task AddExtendOfAnOrdinaryLicenceLeavesTheFloatingLicencesAndOfAnUnknownOneAnswers422()
        {
            // Extending a Node-locked RTM licence succeeds but leaves the floating licence's end
            // date at 2025-12-31.
            var nodeLocked = TestData.Licence(_project.PROJ_Id, _rtmVersion.SV_id, new DateTime(2025, 1, 1), new DateTime(2025, 12, 31), "Node-locked");
            var floating = Floating();

            Assert.Equal(200, (await _server.Post("/Licences/AddExtend", Request(false, "2026-01-01", "2026-12-31", "Extend", nodeLocked.LIC_Id))).Status);
            Assert.Equal(new DateTime(2025, 12, 31), Stored(floating.LIC_Id).LIC_end_date);

            var (status, body) = await _server.Post("/Licences/AddExtend", Request(false, "2026-01-01", "2026-12-31", "Extend", 999999));
            Assert.Equal(422, status);
            Assert.True(body.GetProperty("errors").TryGetProperty("Licence", out _));
        }

        [Fact]
        public async Task UpdateOverwritesOnlyTheFieldsItIsGiven()
        {
            var licence = TestData.Licence(_project.PROJ_Id, _rtmVersion.SV_id, new DateTime(2025, 1, 1), new DateTime(2025, 12, 31), "Node-locked");

            // The activation date goes as null and projectId as 0; the test expects both stored
            // values to survive while the end date and comments are overwritten.
            var (status, _) = await _server.Post("/Licences/Update", Request(false, null, "2026-06-30", id: licence.LIC_Id, comments: "Renewed", projectId: 0));

            Assert.Equal(200, status);
            var updated = Stored(licence.LIC_Id);
            Assert.Equal(_project.PROJ_Id, updated.LIC_PROJ_id);
            Assert.Equal(new DateTime(2025, 1, 1), updated.LIC_activation_date);
            Assert.Equal(new DateTime(2026, 6, 30), updated.LIC_end_date);
            Assert.Equal("Renewed", updated.LIC_comments);
            // Request sends "Floating" for non-server requests, so the given licence type replaces
            // the stored "Node-locked" like any other supplied field.
            Assert.Equal("Floating", updated.LIC_licence_type);
        }

        [Fact]
        public async Task UpdateOfTheCurrentFloatingServerMovesTheFloatingLicences()
        {
            var server = TestData.Licence(_project.PROJ_Id, _serverVersion.SV_id, new DateTime(2025, 1, 1), new DateTime(2025, 12, 31), "Server");
            var floating = Floating();
            Floating();

            // A rejected update of the server licence must leave the floating licences untouched.
            Assert.Equal(422, (await _server.Post("/Licences/Update", Request(true, "2026-04-01", "not a date", id: server.LIC_Id))).Status);
            Assert.Equal(new DateTime(2025, 1, 1), Stored(floating.LIC_Id).LIC_activation_date);

            Assert.Equal(200, (await _server.Post("/Licences/Update", Request(true, "2026-04-01", "2027-04-01", id: server.LIC_Id))).Status);

            Assert.Equal(new DateTime(2026, 4, 1), Stored(floating.LIC_Id).LIC_activation_date);
            Assert.Equal(new DateTime(2027, 4, 1), Stored(floating.LIC_Id).LIC_end_date);

            // An empty date keeps the stored one, on the server and on each floating licence.
            Assert.Equal(200, (await _server.Post("/Licences/Update", Request(true, "", "2028-04-01", id: server.LIC_Id))).Status);
            Assert.Equal(new DateTime(2026, 4, 1), Stored(floating.LIC_Id).LIC_activation_date);
            Assert.Equal(new DateTime(2028, 4, 1), Stored(floating.LIC_Id).LIC_end_date);
        }

        [Fact]
        public async Task UpdateOfAnUnknownLicenceAnswers422()
        {
            var (status, body) = await _server.Post("/Licences/Update", Request(false, "", "", id: 999999));

            Assert.Equal(422, status);
            Assert.True(body.GetProperty("errors").TryGetProperty("Licence", out _));
        }
    }
}
