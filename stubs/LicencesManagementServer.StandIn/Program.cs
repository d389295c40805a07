// Starts the real server (LicencesManagementServer.Program.CreateHostBuilder, Startup and all)
// on the stand-ins: SQLite in place of SQL Server, and a local sign-in service that prints a
// bearer token. Run it from server/, so that the server finds its settings and wwwroot.
using System;
using DashboardMelvotor.Helpers;
using LicencesManagementServer.Models;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;

namespace LicencesManagementServer.StandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Build(args, out _).Run();
        }

        /// <summary>
        /// Builds the server's host on the stand-in database named by ConnectionStrings:StandIn
        /// (default "Data Source=standin.db") and gives a token for its account.
        /// </summary>
        public static IHost Build(string[] args, out string token)
        {
            var host = LicencesManagementServer.Program.CreateHostBuilder(args).Build();
            var configuration = (IConfiguration)host.Services.GetService(typeof(IConfiguration));

            SqlServerStandIn.Use(configuration.GetConnectionString("StandIn") ?? "Data Source=standin.db");
            using (var accounts = new AccountsContext())
            using (var licences = new LicenceManagementContext())
            {
                SqlServerStandIn.CreateMissingTables(licences);
                SqlServerStandIn.CreateMissingTables(accounts);
                token = SignInStandIn.Token(configuration["AppSettings:Secret"], SignInStandIn.EnsureAccount(accounts).Id);
            }

            Console.WriteLine("Bearer token: " + token);
            return host;
        }
    }
}
