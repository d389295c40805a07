// Stand-in for SQL Server, which these machines can't run: it points the server's database seam
// at a SQLite file, creates each context's tables from its model where they are missing (the
// Migrations are SQL Server's and stay for it), and gives the KPI query the T-SQL functions and
// three-part names that it uses.
using System;
using System.Data.Common;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using LicencesManagementServer.Models;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace LicencesManagementServer.StandIn
{
    public static class SqlServerStandIn
    {
        // The format in which EF Core's SQLite provider stores DateTime values, so that the text
        // that the functions return compares with the stored dates.
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss.FFFFFFF";

        public static void Use(string connectionString)
        {
            var interceptors = new IInterceptor[] { new TSqlFunctions(), new CurrentDatabaseNames() };
            LicenceManagementContext.ConfigureDatabase = optionsBuilder => optionsBuilder
                .UseSqlite(connectionString)
                .AddInterceptors(interceptors);
        }

        /// <summary>
        /// Creates the tables and indexes of the context's model that the database lacks.
        /// </summary>
        public static void CreateMissingTables(DbContext context)
        {
            var script = context.Database.GenerateCreateScript();
            script = Regex.Replace(script, @"CREATE (UNIQUE )?(TABLE|INDEX) ", "CREATE $1$2 IF NOT EXISTS ");
            foreach (var statement in script.Split(";"))
            {
                if (!string.IsNullOrWhiteSpace(statement))
                {
                    context.Database.ExecuteSqlRaw(statement);
                }
            }
        }

        private static DateTime ParseDate(string value)
        {
            return DateTime.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// GETDATE, YEAR, MONTH and DATEFROMPARTS, given to each connection that EF Core creates;
        /// the connection registers them again whenever it opens.
        /// </summary>
        private class TSqlFunctions : DbConnectionInterceptor
        {
            public override DbConnection ConnectionCreated(ConnectionCreatedEventData eventData, DbConnection result)
            {
                var sqlite = (SqliteConnection)result;
                sqlite.CreateFunction("GETDATE", () => DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture), false);
                sqlite.CreateFunction("YEAR", (string date) => ParseDate(date).Year, true);
                sqlite.CreateFunction("MONTH", (string date) => ParseDate(date).Month, true);
                sqlite.CreateFunction("DATEFROMPARTS", (int year, int month, int day) => new DateTime(year, month, day).ToString(DateFormat, CultureInfo.InvariantCulture), true);
                return result;
            }
        }

        /// <summary>
        /// Resolves [LicenceManagement].[dbo].[X] to the table X, as SQL Server does in its
        /// current database.
        /// </summary>
        private class CurrentDatabaseNames : DbCommandInterceptor
        {
            public override InterceptionResult<DbDataReader> ReaderExecuting(DbCommand command, CommandEventData eventData, InterceptionResult<DbDataReader> result)
            {
                command.CommandText = command.CommandText.Replace("[LicenceManagement].[dbo].", "");
                return result;
            }

            public override ValueTask<InterceptionResult<DbDataReader>> ReaderExecutingAsync(DbCommand command, CommandEventData eventData, InterceptionResult<DbDataReader> result, CancellationToken cancellationToken = default)
            {
                return new ValueTask<InterceptionResult<DbDataReader>>(ReaderExecuting(command, eventData, result));
            }
        }
    }
}
