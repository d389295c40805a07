/*
 * End-to-end tests of Kpis/getKpis and Maintenance/GetMaintenanceCall, run against the shared
 * server fixture. Other tests leave rows in the same database, so the KPI test reads the four
 * counters before and after adding its own licences and checks only the differences. The
 * maintenance test adds two projects that differ in the maintenance flag and checks which one the
 * list holds.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LicencesManagementServer.Models;
using Xunit;

namespace LicencesManagementServer.Tests
{
    [Collection("server")]
    public class KpisAndMaintenanceTests
    {
        private readonly ServerFixture _server;

        public KpisAndMaintenanceTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Returns the four counters in a fixed order (active users, active licences, new licences,
        /// trial licences), so two readings can be subtracted element by element.
        /// </summary>
        private async Task<int[]> Kpis()
        {
            var (status, body) = await _server.Post("/Kpis/getKpis", null);
            Assert.Equal(200, status);
            var data = body.GetProperty("data");
            return new[] { "activeUsersCount", "activeLicenceCount", "newLicenceCount", "trialLicenceCount" }
                .Select(name => data.GetProperty(name).GetInt32()).ToArray();
        }

        [Fact]
        public async Task GetKpisCountsTheActiveLicencesByEachRule()
        {
            var company = TestData.Company();
            var user = TestData.User(company.COMP_Id);
            var project = TestData.Project(company.COMP_Id);
            var excluded = TestData.Project(ExcludedCompany().COMP_Id);
            var rtm = TestData.Version(TestData.Software("RTM Pro").SOFT_Id).SV_id;
            var server = TestData.Version(TestData.Software("License Floating Server").SOFT_Id).SV_id;
            var today = DateTime.Today;
            // Day 1 of this month minus one day, which is the last day of the previous month.
            var lastMonth = new DateTime(today.Year, today.Month, 1).AddDays(-1);
            var nextYear = today.AddYears(1);
            // Added before the first reading, so it falls into both readings and cancels out of
            // the difference.
            TestData.Licence(project.PROJ_Id, server, lastMonth, nextYear, floatLicences: 1);
            var before = await Kpis();

            // The reference licence: node-locked on RTM Pro, started last month, running a year
            // on, with an activated user.
            var counted = TestData.Licence(project.PROJ_Id, rtm, lastMonth, nextYear, "Node-locked", activatedUserId: user.U_Id);
            TestData.Licence(project.PROJ_Id, rtm, today, nextYear, "Trial");
            TestData.Licence(project.PROJ_Id, server, lastMonth, nextYear, floatLicences: 5);
            TestData.Licence(project.PROJ_Id, rtm, lastMonth, nextYear, "Node-locked", "Activate", user.U_Id);
            // Each of these would count as the first one does, but for one rule.
            TestData.Licence(excluded.PROJ_Id, rtm, lastMonth, nextYear, "Node-locked", activatedUserId: user.U_Id);
            // This one ended yesterday and the next one starts tomorrow, each a day outside today.
            TestData.Licence(project.PROJ_Id, rtm, lastMonth, today.AddDays(-1), "Node-locked", activatedUserId: user.U_Id);
            TestData.Licence(project.PROJ_Id, rtm, today.AddDays(1), nextYear, "Node-locked", activatedUserId: user.U_Id);
            using (var db = new LicenceManagementContext())
            {
                var replaced = TestData.Licence(project.PROJ_Id, rtm, lastMonth, nextYear, "Node-locked", activatedUserId: user.U_Id);
                // Points this licence at the reference licence through LIC_activated_licence_id,
                // saved before the second reading is taken.
                db.Licences.Find(replaced.LIC_Id).LIC_activated_licence_id = counted.LIC_Id;
                db.SaveChanges();
            }

            var after = await Kpis();
            // Subtracting the first reading leaves only what the licences added above changed.
            Assert.Equal(new[] { 2, 7, 1, 1 }, after.Zip(before, (a, b) => a - b).ToArray());
        }

        private static Companies ExcludedCompany()
        {
            using (var db = new LicenceManagementContext())
            {
                // Reuses a stored DalreRex company and makes one only when none exists, so
                // repeated runs add no second company with that name.
                return db.Companies.FirstOrDefault(c => c.COMP_name == "DalreRex") ?? TestData.Company("DalreRex");
            }
        }

        [Fact]
        public async Task GetMaintenanceCallAnswersOnlyTheProjectsUnderMaintenance()
        {
            var company = TestData.Company();
            // Two projects of one company that differ only in the maintenance flag.
            var kept = TestData.Project(company.COMP_Id, maintenance: true);
            var left = TestData.Project(company.COMP_Id, maintenance: false);

            var (status, body) = await _server.Get("/Maintenance/GetMaintenanceCall");

            Assert.Equal(200, status);
            var ids = TestData.Ids(body.GetProperty("data"));
            Assert.Contains(kept.PROJ_Id, ids);
            Assert.DoesNotContain(left.PROJ_Id, ids);
        }
    }
}
