/*
 * End-to-end tests of the company, software and software-version endpoints, run against the shared
 * server fixture of the "server" collection. Each test posts JSON to an endpoint, checks the
 * status, and reads the list that the reply carries under data, finding its own row through Named
 * by a name made unique for the test. Image tests send a PNG as a data URL, fetch the stored /img
 * path back from the server, and delete the written file afterwards. Rows made through TestData
 * give the names and ids that the clash and update checks need.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using LicencesManagementServer.Models;
using Xunit;

namespace LicencesManagementServer.Tests
{
    [Collection("server")]
    public class CompaniesAndSoftwaresTests
    {
        /// <summary>
        /// Read from the server's own wwwroot, so the uploaded bytes are known and can be compared
        /// with what the server serves back.
        /// </summary>
        private static readonly byte[] Png = File.ReadAllBytes(Path.Combine(ServerFixture.ServerDirectory, "wwwroot", "img", "anon.png"));
        /// <summary>
        /// The same bytes as a data URL, the form that the Img field of the add and update requests
        /// takes.
        /// </summary>
        private static readonly string DataUrl = "data:image/png;base64," + Convert.ToBase64String(Png);
        private readonly ServerFixture _server;

        public CompaniesAndSoftwaresTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Single throws unless exactly one item has the name, so a test also fails when its name
        /// appears twice or not at all.
        /// </summary>
        private static JsonElement Named(JsonElement list, string name) =>
            list.EnumerateArray().Single(item => item.GetProperty("name").GetString() == name);

        /// <summary>
        /// The stored path is served by the server; the file it names is then removed.
        /// </summary>
        private async Task AssertServedAndRemove(string storedPath)
        {
            // The delete below appends this path to wwwroot, so the path must be one that the
            // server serves from there.
            Assert.StartsWith("/img/", storedPath);
            try
            {
                // The served bytes must match the uploaded PNG byte for byte.
                Assert.Equal(Png, await _server.Client.GetByteArrayAsync(storedPath));
            }
            finally
            {
                // Runs even when the assertion fails, so no upload is left in wwwroot; plain
                // concatenation is used because Path.Combine would drop wwwroot in front of a path
                // that begins with a slash.
                File.Delete(Path.Combine(ServerFixture.ServerDirectory, "wwwroot") + storedPath);
            }
        }

        [Fact]
        public async Task CompaniesAddAnswersTheWholeListAndGivesTheDefaultImage()
        {
            // Made beforehand, so the test can check that Add answers the whole list and not only
            // the new row.
            var other = TestData.Company();
            var name = TestData.Unique("Acme");

            // No Img is sent, so the reply should show the default image.
            var (status, body) = await _server.Post("/Companies/Add", new { Name = name, CIF = "B123", City = "Bilbao" });

            Assert.Equal(200, status);
            Assert.Contains(other.COMP_Id, TestData.Ids(body.GetProperty("data")));
            var company = Named(body.GetProperty("data"), name);
            Assert.Equal("/img/anon.png", company.GetProperty("img").GetString());
            // The request has no field for type, so customer is the value the new company is
            // expected to get without being asked.
            Assert.Equal("customer", company.GetProperty("type").GetString());
        }

        [Fact]
        public async Task CompaniesAddWritesAnUploadedImageThatIsThenServed()
        {
            var name = TestData.Unique("Pictured");

            var (status, body) = await _server.Post("/Companies/Add", new { Name = name, Img = DataUrl });

            Assert.Equal(200, status);
            await AssertServedAndRemove(Named(body.GetProperty("data"), name).GetProperty("img").GetString());
        }

        [Fact]
        public async Task CompaniesAnswer422ForANameInUseOrAnUnknownId()
        {
            var company = TestData.Company();

            // The first call reuses a stored company's name; the second names an id that no row is
            // expected to have.
            Assert.Equal(422, (await _server.Post("/Companies/Add", new { Name = company.COMP_name })).Status);
            Assert.Equal(422, (await _server.Post("/Companies/Update", new { Id = 999999, Name = "Nobody" })).Status);
        }

        [Fact]
        public async Task CompaniesUpdateKeepsTheStoredValueOfEachNullField()
        {
            var company = TestData.Company();

            // Only Id and City are sent, so Name and the other fields reach the action as null.
            var (status, body) = await _server.Post("/Companies/Update", new { Id = company.COMP_Id, City = "Madrid" });

            Assert.Equal(200, status);
            var updated = Named(body.GetProperty("data"), company.COMP_name);
            Assert.Equal("Madrid", updated.GetProperty("city").GetString());
            // Reads the row from the database directly, to confirm that the null name left the
            // stored name in place.
            using (var db = new LicenceManagementContext())
            {
                Assert.Equal(company.COMP_name, db.Companies.Find(company.COMP_Id).COMP_name);
            }
        }

        [Fact]
        public async Task SoftwaresAddAndUpdateAnswerTheListAndServeAnUploadedIcon()
        {
            var name = TestData.Unique("Tool");

            var (status, body) = await _server.Post("/Softwares/Add", new { Name = name });
            Assert.Equal(200, status);
            var added = Named(body.GetProperty("data"), name);
            // With no Img, a software's icon stays null, unlike a company's default image.
            Assert.Equal(JsonValueKind.Null, added.GetProperty("img").ValueKind);

            var renamed = TestData.Unique("Renamed");
            (status, body) = await _server.Post("/Softwares/Update", new { Id = added.GetProperty("id").GetInt32(), Name = renamed, Img = DataUrl });
            Assert.Equal(200, status);
            await AssertServedAndRemove(Named(body.GetProperty("data"), renamed).GetProperty("img").GetString());
        }

        [Fact]
        public async Task SoftwaresAnswer422ForANameInUse()
        {
            var software = TestData.Software();
            var other = TestData.Software();

            Assert.Equal(422, (await _server.Post("/Softwares/Add", new { Name = software.SOFT_name })).Status);
            // Renaming one software to another's name is refused as well, not only adding one.
            Assert.Equal(422, (await _server.Post("/Softwares/Update", new { Id = other.SOFT_Id, Name = software.SOFT_name })).Status);
        }

        [Fact]
        public async Task SoftwaresVersionsAddAndUpdateAnswerTheList()
        {
            var software = TestData.Software();

            var (status, body) = await _server.Post("/SoftwaresVersions/Add", new { Version = "1.0", SoftwareId = software.SOFT_Id });
            Assert.Equal(200, status);
            // Single expects this software to have exactly one version, the one just added, so the
            // software must be fresh from TestData.
            var id = body.GetProperty("data").EnumerateArray().Single(v => v.GetProperty("softwareId").GetInt32() == software.SOFT_Id).GetProperty("id").GetInt32();

            (status, body) = await _server.Post("/SoftwaresVersions/Update", new { Id = id, Version = "1.1", SoftwareId = software.SOFT_Id });
            Assert.Equal(200, status);
            // The row keeps its id and now carries the new version text.
            Assert.Contains(body.GetProperty("data").EnumerateArray(), v => v.GetProperty("id").GetInt32() == id && v.GetProperty("version").GetString() == "1.1");
        }

        [Fact]
        public async Task SoftwaresVersionsAllowAVersionOncePerSoftware()
        {
            var first = TestData.Software();
            var second = TestData.Software();

            // A version text may repeat across softwares but not within one: the second 2.0 on
            // first clashes, while 2.0 on second passes.
            Assert.Equal(200, (await _server.Post("/SoftwaresVersions/Add", new { Version = "2.0", SoftwareId = first.SOFT_Id })).Status);
            Assert.Equal(422, (await _server.Post("/SoftwaresVersions/Add", new { Version = "2.0", SoftwareId = first.SOFT_Id })).Status);
            Assert.Equal(200, (await _server.Post("/SoftwaresVersions/Add", new { Version = "2.0", SoftwareId = second.SOFT_Id })).Status);

            var other = TestData.Version(first.SOFT_Id);
            // Changing another version of first to 2.0 clashes with the one added above, while
            // keeping its own text passes, so a row never clashes with itself.
            Assert.Equal(422, (await _server.Post("/SoftwaresVersions/Update", new { Id = other.SV_id, Version = "2.0", SoftwareId = first.SOFT_Id })).Status);
            Assert.Equal(200, (await _server.Post("/SoftwaresVersions/Update", new { Id = other.SV_id, Version = other.SV_version, SoftwareId = first.SOFT_Id })).Status);
        }

        [Fact]
        public async Task SoftwaresVersionsAnswer422ForSoftwareIdZeroOrAnUnknownId()
        {
            Assert.Equal(422, (await _server.Post("/SoftwaresVersions/Add", new { Version = "3.0", SoftwareId = 0 })).Status);
            Assert.Equal(422, (await _server.Post("/SoftwaresVersions/Update", new { Id = 999999, Version = "3.0", SoftwareId = 1 })).Status);
            Assert.Equal(422, (await _server.Post("/SoftwaresVersions/Update", new { Id = TestData.Version(TestData.Software().SOFT_Id).SV_id, Version = "3.0", SoftwareId = 0 })).Status);
        }
    }
}
