/*
 * EF Core context for the licence database. It exposes sets for companies, projects, licences,
 * users, software and software versions, and declares how they refer to each other. A context
 * built with options uses them. One built without options falls back to the static
 * ConfigureDatabase delegate, which by default calls UseSqlServer with the static
 * ConnectionString, so that string must be set before such a context is first used.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace LicencesManagementServer.Models
{
    public class LicenceManagementContext : DbContext
    {
        /// <summary>
        /// Without options, OnConfiguring finds the builder unconfigured and applies
        /// ConfigureDatabase.
        /// </summary>
        public LicenceManagementContext()
        {
        }

        /// <summary>
        /// Options passed here leave the builder configured, so OnConfiguring does not touch them.
        /// </summary>
        public LicenceManagementContext(DbContextOptions<LicenceManagementContext> options)
            : base(options)
        {
        }


        /// <summary>
        /// Points an instance at SQL Server unless options given to its constructor already did.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            if (!optionsBuilder.IsConfigured)
            {
                ConfigureDatabase(optionsBuilder);
            }
        }

        /// <summary>
        /// ConnectionStrings:LicenceManagement, which Startup reads from the configuration.
        /// </summary>
        public static string ConnectionString { get; set; }

        /// <summary>
        /// The one seam that points every context (this one and AccountsContext) at its database.
        /// </summary>
        public static Action<DbContextOptionsBuilder> ConfigureDatabase { get; set; } = optionsBuilder => optionsBuilder.UseSqlServer(ConnectionString);

        public virtual DbSet<Companies> Companies { get; set; }
        public virtual DbSet<Licences> Licences { get; set; }
        public virtual DbSet<Projects> Projects { get; set; }
        public virtual DbSet<Softwares> Softwares { get; set; }
        public virtual DbSet<Users> Users { get; set; }
        public virtual DbSet<SoftwareVersions> SoftwareVersions { get; set; }
        public object Kpis { get; internal set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Kpis has no primary key, so EF Core can read it from queries but never tracks or
            // saves instances of it.
            modelBuilder.Entity<Kpis>().HasNoKey();
            // Every relationship below uses NoAction on delete. The database gets no cascade rule,
            // so deleting a row that still has dependents, such as a company with projects, is
            // rejected by the foreign key instead of removing the children.
            modelBuilder.Entity<Companies>()
                        .HasMany(e => e.Projects)
                        .WithOne(e => e.Companies)
                        .HasForeignKey(e => e.PROJ_COMP_id)
                        .OnDelete(DeleteBehavior.NoAction);

            modelBuilder.Entity<Companies>()
                        .HasMany(u => u.Users)
                        .WithOne(e => e.Company)
                        .HasForeignKey(e => e.U_COMP_id)
                        .OnDelete(DeleteBehavior.NoAction);

            modelBuilder.Entity<Projects>()
                        .HasMany(e => e.Licences)
                        .WithOne(e => e.Projects)
                        .HasForeignKey(e => e.LIC_PROJ_id)
                        .OnDelete(DeleteBehavior.NoAction);

            // Licences refer to Users three times, through the activated, expedited-by and
            // installed-by columns. Each foreign key gets its own navigation pair, so EF Core
            // keeps the three links apart.
            modelBuilder.Entity<Users>()
                        .HasMany(e => e.ActivatedLicences)
                        .WithOne(e => e.ActivatedUserId)
                        .HasForeignKey(e => e.LIC_U_activated_id)
                        .OnDelete(DeleteBehavior.NoAction);

            modelBuilder.Entity<Users>()
                        .HasMany(e => e.ExpeditedLicences)
                        .WithOne(e => e.ExpeditedByUserId)
                        .HasForeignKey(e => e.LIC_U_expedited_by_id)
                        .OnDelete(DeleteBehavior.NoAction);

            modelBuilder.Entity<Users>()
                        .HasMany(e => e.InstalledLicences)
                        .WithOne(e => e.InstalledByUserId)
                        .HasForeignKey(e => e.LIC_U_installed_by_id)
                        .OnDelete(DeleteBehavior.NoAction);

            // A project's optional focal user is PROJ_U_id. Users.Projects lists the projects
            // where that user is the focal one.
            modelBuilder.Entity<Users>()
                        .HasMany(e => e.Projects)
                        .WithOne(e => e.FocalUser)
                        .HasForeignKey(e => e.PROJ_U_id)
                        .OnDelete(DeleteBehavior.NoAction);

            modelBuilder.Entity<Softwares>()
                        .HasMany(s => s.SoftwareVersions)
                        .WithOne(s => s.Software)
                        .HasForeignKey(sv => sv.SV_SOFT_id)
                        .OnDelete(DeleteBehavior.NoAction);


            // LIC_SV_id is nullable, so a licence may have no software version.
            modelBuilder.Entity<SoftwareVersions>()
                        .HasMany(s => s.Licences)
                        .WithOne(s => s.SoftwareVersions)
                        .HasForeignKey(sv => sv.LIC_SV_id)
                        .OnDelete(DeleteBehavior.NoAction);

            // Self-reference: LIC_activated_licence_id points to another licence, and
            // LicencesReflexive lists the licences that point back to this one.
            modelBuilder.Entity<Licences>()
            .HasMany(e => e.LicencesReflexive)
            .WithOne(e => e.LicenceId)
            .HasForeignKey(e => e.LIC_activated_licence_id)
            .OnDelete(DeleteBehavior.NoAction);

            // The LIC_Alert column gets a database default of false.
            modelBuilder.Entity<Licences>().Property(b => b.LIC_Alert).HasDefaultValue(false);

        }


    }

}
