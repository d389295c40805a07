/*
 * Runs one server host for a whole test collection on a temporary SQLite file named with a new
 * GUID, and gives tests helpers to call it over HTTP and to insert rows directly. The constructor
 * first makes the server directory current, then builds the host through StandIn.Program.Build,
 * which also returns the bearer token Post sends by default. Start can be called again with extra
 * settings to get another host on the same file. Dispose stops the host, clears SQLite's pools so
 * no pooled connection holds the file, then deletes it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using LicencesManagementServer.Models;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace LicencesManagementServer.Tests
{
    /// <summary>
    /// Starts the server from server/ through the stand-in, as the README does, on a fresh
    /// stand-in database, and calls it over HTTP.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public static readonly string ServerDirectory = FindServerDirectory();
        public readonly string DatabasePath = Path.Combine(Path.GetTempPath(), "licences-tests-" + Guid.NewGuid() + ".db");
        public readonly string Token;
        public readonly HttpClient Client;
        private readonly IHost _host;

        public ServerFixture()
        {
            // The current directory is process-wide, so every test in the run resolves relative
            // paths from server/ after this.
            Directory.SetCurrentDirectory(ServerDirectory);
            _host = Start(out Token, out string address);
            Client = new HttpClient { BaseAddress = new Uri(address) };
        }

        public IHost Start(out string token, out string address, params string[] settings)
        {
            // Port 0 lets the OS pick a free port, so the real address is read back after Start.
            // Extra settings come after the defaults, and a later command-line value for the same
            // key wins.
            var args = new[] { "--urls", "http://127.0.0.1:0", "--ConnectionStrings:StandIn=Data Source=" + DatabasePath }.Concat(settings).ToArray();
            var host = StandIn.Program.Build(args, out token);
            host.Start();
            address = host.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return host;
        }

        /// <summary>
        /// The token "default" means the fixture's own token, null sends no Authorization header,
        /// and any other string is sent as given. An empty response yields default(JsonElement),
        /// whose ValueKind is Undefined. Clone keeps the element usable once its JsonDocument is
        /// gone.
        /// </summary>
        public async Task<(int Status, JsonElement Body)> Post(string path, object body, string token = "default")
        {
            var request = new HttpRequestMessage(HttpMethod.Post, path)
            {
                Content = new StringContent(JsonSerializer.Serialize(body ?? new { }), Encoding.UTF8, "application/json")
            };
            if (token != null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token == "default" ? Token : token);
            }
            var response = await Client.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            return ((int)response.StatusCode, text.Length > 0 ? JsonDocument.Parse(text).RootElement.Clone() : default);
        }

        public async Task<(int Status, JsonElement Body)> Get(string path)
        {
            var response = await Client.GetAsync(path);
            // Unlike Post, this parses the body unconditionally, so an empty response throws a
            // JsonException.
            return ((int)response.StatusCode, JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement.Clone());
        }

        /// <summary>
        /// Adds rows straight to the stand-in database, as nothing but the database creates users.
        /// </summary>
        public static T Insert<T>(T entity) where T : class
        {
            using (var db = new LicenceManagementContext())
            {
                db.Add(entity);
                // SaveChanges fills the generated key into the entity, and callers read that id
                // after the context is disposed.
                db.SaveChanges();
            }
            return entity;
        }

        public void Dispose()
        {
            _host.StopAsync().Wait();
            _host.Dispose();
            // Pooled connections can keep the file open, and deletion fails wherever an open file
            // cannot be removed.
            SqliteConnection.ClearAllPools();
            File.Delete(DatabasePath);
        }

        private static string FindServerDirectory()
        {
            var directory = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the test binaries until a folder contains
            // server/LicencesManagementServer.csproj. If none is found before the root, Parent
            // gives null and the next check throws a NullReferenceException.
            while (!File.Exists(Path.Combine(directory.FullName, "server", "LicencesManagementServer.csproj")))
            {
                directory = directory.Parent;
            }
            return Path.Combine(directory.FullName, "server");
        }
    }

    /// <summary>
    /// Tying ServerFixture to the "server" collection makes xUnit create it once for all classes in
    /// that collection and dispose it after the last of them.
    /// </summary>
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
