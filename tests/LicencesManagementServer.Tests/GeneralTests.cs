/*
 * End-to-end tests of General/FirstLoad, of the bearer-token check and of the Swagger document,
 * run against the shared server fixture. FirstLoad is checked by building one row of each kind and
 * finding each id in its list. The token tests post with no token and with one signed by another
 * secret, then start a second host with credentials turned off to see a call pass without any
 * token.
 */
using System;
using System.Threading.Tasks;
using LicencesManagementServer.StandIn;
using Xunit;

namespace LicencesManagementServer.Tests
{
    [Collection("server")]
    public class GeneralTests
    {
        private readonly ServerFixture _server;

        public GeneralTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public async Task FirstLoadAnswersTheSevenListsWithTheRowsOfTheDatabase()
        {
            // One linked row of each kind, company to user to project under maintenance to
            // licence, so each of the seven lists has a known id to find.
            var company = TestData.Company();
            var user = TestData.User(company.COMP_Id);
            var software = TestData.Software();
            var version = TestData.Version(software.SOFT_Id);
            var project = TestData.Project(company.COMP_Id, user.U_Id, maintenance: true);
            var licence = TestData.Licence(project.PROJ_Id, version.SV_id, DateTime.Today, DateTime.Today.AddYears(1));

            var (status, body) = await _server.Post("/General/FirstLoad", null);

            Assert.Equal(200, status);
            Assert.Contains(licence.LIC_Id, TestData.Ids(body.GetProperty("licences")));
            Assert.Contains(software.SOFT_Id, TestData.Ids(body.GetProperty("softwares")));
            Assert.Contains(version.SV_id, TestData.Ids(body.GetProperty("softwareVersions")));
            Assert.Contains(company.COMP_Id, TestData.Ids(body.GetProperty("companies")));
            Assert.Contains(user.U_Id, TestData.Ids(body.GetProperty("users")));
            Assert.Contains(project.PROJ_Id, TestData.Ids(body.GetProperty("projects")));
            // The project made with maintenance: true is expected again in the maintenance list.
            Assert.Contains(project.PROJ_Id, TestData.Ids(body.GetProperty("maintenance")));
        }

        [Fact]
        public async Task WithCredentialsRequiredACallWithoutAValidTokenAnswers401()
        {
            Assert.Equal(401, (await _server.Post("/General/FirstLoad", null, token: null)).Status);
            // Signed with another key, so ValidateToken in JwtMiddleware throws, the catch signs
            // nobody in, and the id 1 is never read.
            var otherSecret = SignInStandIn.Token("another secret, also at least 32 characters long", 1);
            Assert.Equal(401, (await _server.Post("/General/FirstLoad", null, otherSecret)).Status);
        }

        [Fact]
        public async Task WithCredentialsNotRequiredACallPassesWithoutAToken()
        {
            // A separate host, as the shared one requires credentials; the command-line argument
            // overrides AppSettings:CredentialsRequired for this host only.
            using (var host = _server.Start(out _, out string address, "--AppSettings:CredentialsRequired=false"))
            {
                // A new HttpClient, so the call carries no Authorization header.
                var response = await new System.Net.Http.HttpClient().PostAsync(address + "/General/FirstLoad", null);
                Assert.Equal(200, (int)response.StatusCode);
                // Stops the host before the using block disposes it.
                await host.StopAsync();
            }
        }

        [Fact]
        public async Task SwaggerListsTheRoutesOfTheControllersAndServesItsPage()
        {
            var (status, body) = await _server.Get("/swagger/v1/swagger.json");

            Assert.Equal(200, status);
            var paths = body.GetProperty("paths");
            // A sample of routes across several controllers, not the full list.
            Assert.All(new[] { "/General/FirstLoad", "/Kpis/getKpis", "/Maintenance/GetMaintenanceCall", "/Companies/Add", "/Licences/AddExtend", "/SoftwaresVersions/Update" },
                path => Assert.True(paths.TryGetProperty(path, out _), path));
            var page = await _server.Client.GetAsync("/swagger/index.html");
            // The page is checked only for its HTML content type.
            Assert.Equal("text/html", page.Content.Headers.ContentType.MediaType);
        }
    }
}
