/*
 * Checks the pages the running server renders and the SQL migration script built from
 * LicenceManagementContext. The page test reads HTML through the fixture's HttpClient. The
 * migration test swaps the context's static ConfigureDatabase hook only while the script is
 * generated and restores it in a finally block, because later contexts in the same run read that
 * shared static.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LicencesManagementServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Xunit;

namespace LicencesManagementServer.Tests
{
    [Collection("server")]
    public class PagesAndMigrationsTests
    {
        private readonly ServerFixture _server;

        public PagesAndMigrationsTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public async Task ThePagesRenderAndAnUnknownPathShowsTheIndex()
        {
            Assert.Contains("<h1>Licences management server</h1>", await _server.Client.GetStringAsync("/"));
            Assert.Contains("<h1>Privacy Policy</h1>", await _server.Client.GetStringAsync("/Privacy"));
            Assert.Matches("Request ID:</strong> <code>[^<]+</code>", await _server.Client.GetStringAsync("/Error"));

            // An unknown path answers 404, yet its body is the index page.
            var unknown = await _server.Client.GetAsync("/no/such/page");
            Assert.Equal(404, (int)unknown.StatusCode);
            Assert.Contains("<h1>Licences management server</h1>", await unknown.Content.ReadAsStringAsync());
        }

        [Fact]
        public void TheMigrationsScriptCreatesTheSixTablesAndRecordsTheSevenMigrations()
        {
            // The script is SQL Server's, so this context is put back on the server's own seam.
            var standIn = LicenceManagementContext.ConfigureDatabase;
            LicenceManagementContext.ConfigureDatabase = optionsBuilder => optionsBuilder.UseSqlServer(LicenceManagementContext.ConnectionString);
            string script;
            try
            {
                using (var db = new LicenceManagementContext())
                {
                    // GenerateScript with no arguments scripts every migration from an empty
                    // database to the latest, so each table's CREATE TABLE and one history insert
                    // per migration appear in it.
                    script = db.GetService<IMigrator>().GenerateScript();
                }
            }
            finally
            {
                LicenceManagementContext.ConfigureDatabase = standIn;
            }

            Assert.All(new[] { "Companies", "Softwares", "Users", "SoftwareVersions", "Projects", "Licences" },
                table => Assert.Contains("CREATE TABLE [" + table + "]", script));
            // Splitting on the insert text gives one more piece than there are matches, hence the
            // minus one; seven matches means seven migrations.
            Assert.Equal(7, script.Split("INSERT INTO [__EFMigrationsHistory]").Length - 1);
            Assert.Contains("20250226110157_Add Number of Licences Field in Project Model", script);
        }
    }
}
