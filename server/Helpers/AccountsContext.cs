using DashboardMelvotor.Entities;
using LicencesManagementServer.Models;
using Microsoft.EntityFrameworkCore;

namespace DashboardMelvotor.Helpers
{
    /// <summary>
    /// EF Core context over the accounts that JwtMiddleware signs in; it uses the same database
    /// as LicenceManagementContext.
    /// </summary>
    public class AccountsContext : DbContext
    {
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            LicenceManagementContext.ConfigureDatabase(optionsBuilder);
        }

        public virtual DbSet<Account> Accounts { get; set; }
    }
}
