/*
 * Exercises /Projects/Add and /Projects/Update over HTTP against the shared server, seeding
 * companies, users, projects and licences with TestData. Request gives each body a fresh name,
 * purchase order and code unless a test passes taken ones, so checks do not collide with rows left
 * by other tests in the same database. Rule breaks are checked through status 422 and the field
 * name under "errors", and an unhandled exception through a 500 with a message. Update answers
 * projects under data1 and licences under data2, and the tests find rows in both by id.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using LicencesManagementServer.Models;
using Xunit;

namespace LicencesManagementServer.Tests
{
    [Collection("server")]
    public class ProjectsTests
    {
        private readonly ServerFixture _server;

        public ProjectsTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Dates go as strings so the server parses them. Maintenance dates default to empty, and
        /// tests pass null to show that leaving end and maintenance dates out is accepted too. Add
        /// tests leave id at 0, while Update tests pass the seeded project's id, purchase order and
        /// code.
        /// </summary>
        private static object Request(int userId, int companyId, int id = 0, string purchaseOrder = null, string code = null, string startDate = "2026-01-01", string endDate = "2026-12-31", string maintenanceStart = "", string maintenanceEnd = "", int? numberOfLicences = null) => new
        {
            Id = id,
            Name = TestData.Unique("Project"),
            PurchaseOrder = purchaseOrder ?? TestData.Unique("PO"),
            Code = code ?? TestData.Unique("Code"),
            StartDate = startDate,
            EndDate = endDate,
            UserId = userId,
            CompanyId = companyId,
            Maintenance = true,
            MaintenanceStartDate = maintenanceStart,
            MaintenanceEndDate = maintenanceEnd,
            MaintenanceObservations = "Yearly",
            Sponsor = 7,
            NumberOfLicences = numberOfLicences
        };

        /// <summary>
        /// Single throws unless exactly one element has the id, so a missing or repeated project
        /// fails the test.
        /// </summary>
        private static JsonElement Project(JsonElement list, int id) =>
            list.EnumerateArray().Single(p => p.GetProperty("id").GetInt32() == id);

        [Fact]
        public async Task AddStoresTheProjectWithItsSponsorAndAnswersTheProjects()
        {
            var company = TestData.Company();
            var user = TestData.User(company.COMP_Id);
            var purchaseOrder = TestData.Unique("PO");

            var (status, body) = await _server.Post("/Projects/Add", Request(user.U_Id, company.COMP_Id, purchaseOrder: purchaseOrder));

            Assert.Equal(200, status);
            // The added project is picked out of the data list by its unique purchase order.
            var added = body.GetProperty("data").EnumerateArray().Single(p => p.GetProperty("purchaseOrder").GetString() == purchaseOrder);
            Assert.Equal(7, added.GetProperty("sponsor").GetInt32());
            // The request sends no type, yet the answer is expected to carry "customer".
            Assert.Equal("customer", added.GetProperty("type").GetString());

            // The end and maintenance dates are optional and may be left out.
            Assert.Equal(200, (await _server.Post("/Projects/Add", Request(user.U_Id, company.COMP_Id, endDate: null, maintenanceStart: null, maintenanceEnd: null))).Status);
        }

        [Fact]
        public async Task AddAnswers422ForEachRuleItBreaks()
        {
            var company = TestData.Company();
            var user = TestData.User(company.COMP_Id);
            var taken = TestData.Project(company.COMP_Id, user.U_Id);

            // Posts one request and checks both the 422 and that an error is keyed by the named
            // field.
            async Task AssertRejects(object request, string field)
            {
                var (status, body) = await _server.Post("/Projects/Add", request);
                Assert.Equal(422, status);
                Assert.True(body.GetProperty("errors").TryGetProperty(field, out _), field);
            }

            await AssertRejects(Request(999999, company.COMP_Id), "UserId");
            await AssertRejects(Request(user.U_Id, 999999), "CompanyId");
            await AssertRejects(Request(user.U_Id, company.COMP_Id, purchaseOrder: taken.PROJ_purchase_order), "PurchaseOrder");
            await AssertRejects(Request(user.U_Id, company.COMP_Id, code: taken.PROJ_Code), "Code");
            // The end date 2025-12-31 lies before the default start 2026-01-01, and the
            // maintenance end lies a month before its start.
            await AssertRejects(Request(user.U_Id, company.COMP_Id, endDate: "2025-12-31"), "EndDate");
            await AssertRejects(Request(user.U_Id, company.COMP_Id, maintenanceStart: "2026-06-01", maintenanceEnd: "2026-05-01"), "MaintenanceEndDate");
        }

        [Fact]
        public async Task AnExceptionThatNoActionCatchesAnswers500WithItsMessage()
        {
            var company = TestData.Company();

            // An unparsable start date raises an exception that no action catches, and it is
            // expected to come back as a 500 with a non-empty message.
            var (status, body) = await _server.Post("/Projects/Add", Request(1, company.COMP_Id, startDate: "not a date"));

            Assert.Equal(500, status);
            Assert.False(string.IsNullOrEmpty(body.GetProperty("message").GetString()));
        }

        [Fact]
        public async Task UpdateAnswersProjectsAndLicencesAndSetsTheFloatingServerLicences()
        {
            var company = TestData.Company();
            var user = TestData.User(company.COMP_Id);
            var project = TestData.Project(company.COMP_Id, user.U_Id);
            var server = TestData.Version(TestData.Software("License Floating Server").SOFT_Id);
            // Both licences sit on a floating-server version with two float licences each, and
            // extended is pointed at licence. The test expects only licence to take the project's
            // new count, while extended keeps 2.
            var extended = TestData.Licence(project.PROJ_Id, server.SV_id, DateTime.Today.AddYears(-1), DateTime.Today, floatLicences: 2);
            var licence = TestData.Licence(project.PROJ_Id, server.SV_id, DateTime.Today, DateTime.Today.AddYears(1), floatLicences: 2);
            using (var db = new LicenceManagementContext())
            {
                db.Licences.Find(extended.LIC_Id).LIC_activated_licence_id = licence.LIC_Id;
                db.SaveChanges();
            }

            // A rejected update and a negative count leave the licences as they were.
            Assert.Equal(422, (await _server.Post("/Projects/Update", Request(0, 999999, project.PROJ_Id, project.PROJ_purchase_order, project.PROJ_Code, numberOfLicences: 5))).Status);
            // Sending 0 for UserId and CompanyId keeps the stored values, as the later userId
            // check shows; a count of -3 is accepted but not copied to the licence.
            Assert.Equal(200, (await _server.Post("/Projects/Update", Request(0, 0, project.PROJ_Id, project.PROJ_purchase_order, project.PROJ_Code, numberOfLicences: -3))).Status);
            using (var db = new LicenceManagementContext())
            {
                Assert.Equal(2, db.Licences.Find(licence.LIC_Id).LIC_float_licences_number);
            }

            // An empty endDate clears the stored end date, so it comes back as JSON null, and the
            // count 12 reaches the current server licence.
            var (status, body) = await _server.Post("/Projects/Update", Request(0, 0, project.PROJ_Id, project.PROJ_purchase_order, project.PROJ_Code, endDate: "", numberOfLicences: 12));

            Assert.Equal(200, status);
            var updated = Project(body.GetProperty("data1"), project.PROJ_Id);
            Assert.Equal(JsonValueKind.Null, updated.GetProperty("endDate").ValueKind);
            Assert.Equal(user.U_Id, updated.GetProperty("userId").GetInt32());
            Assert.Equal(12, updated.GetProperty("numberOfLicences").GetInt32());
            var floating = body.GetProperty("data2").EnumerateArray().Single(l => l.GetProperty("id").GetInt32() == licence.LIC_Id);
            Assert.Equal(12, floating.GetProperty("floatLicencesNumber").GetInt32());
            Assert.Equal(2, body.GetProperty("data2").EnumerateArray().Single(l => l.GetProperty("id").GetInt32() == extended.LIC_Id).GetProperty("floatLicencesNumber").GetInt32());

            // The end and maintenance dates may be left out here too.
            Assert.Equal(200, (await _server.Post("/Projects/Update", Request(0, 0, project.PROJ_Id, project.PROJ_purchase_order, project.PROJ_Code, endDate: null, maintenanceStart: null, maintenanceEnd: null))).Status);
        }

        [Fact]
        public async Task UpdateAnswers422ForAnUnknownProjectOrAPurchaseOrderOfAnotherProject()
        {
            var company = TestData.Company();
            var project = TestData.Project(company.COMP_Id);
            var other = TestData.Project(company.COMP_Id);

            // An unknown project, another project's purchase order and an unknown company each
            // answer 422.
            Assert.Equal(422, (await _server.Post("/Projects/Update", Request(0, 0, 999999))).Status);
            Assert.Equal(422, (await _server.Post("/Projects/Update", Request(0, 0, project.PROJ_Id, other.PROJ_purchase_order))).Status);
            Assert.Equal(422, (await _server.Post("/Projects/Update", Request(0, 999999, project.PROJ_Id))).Status);
        }
    }
}
