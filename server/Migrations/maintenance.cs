/*
 * Adds maintenance tracking to projects: a required flag, optional start and end dates, and
 * free-text observations. Up adds the four columns to the Projects table and Down drops the same
 * four, so applying both leaves the schema as it was, minus any data stored in those columns.
 * BuildTargetModel describes the full entity model as it stands once Up has run. EF Core tooling
 * compares that model with the entity classes to work out what the next migration must change.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using LicencesManagementServer.Models;

namespace LicencesManagementServer.Migrations
{
    /// <summary>
    /// DbContext ties the migration to LicenceManagementContext, and Migration gives its
    /// identifier. EF Core sorts pending migrations by that identifier and records it in the
    /// history table once Up succeeds.
    /// </summary>
    [DbContext(typeof(LicenceManagementContext))]
    [Migration("20221018111035_maintenance")]
    public class maintenance : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The three optional columns are nullable, so existing project rows can take them
            // without values. After Up, each of those rows holds NULL in both dates and in the
            // observations.
            migrationBuilder.AddColumn<DateTime>(
                name: "PROJ_MANT_end_date",
                table: "Projects",
                nullable: true);

            // No maxLength is given, so on SQL Server this string column becomes nvarchar(max).
            // That matches PROJ_MANT_observations in the target model below.
            migrationBuilder.AddColumn<string>(
                name: "PROJ_MANT_observations",
                table: "Projects",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "PROJ_MANT_start_date",
                table: "Projects",
                nullable: true);

            // The flag is non-nullable, so existing rows need a value when the column is added;
            // defaultValue false fills them. The target model gives this property no database
            // default, so new rows take whatever value the entity carries when it is inserted.
            migrationBuilder.AddColumn<bool>(
                name: "PROJ_maintenance",
                table: "Projects",
                nullable: false,
                defaultValue: false);
        }

        /// <summary>
        /// Down undoes Up by dropping the same four columns. Any maintenance dates, observations or
        /// flags stored since Up ran are lost.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // These columns have no indexes or keys between them, so the order of the drops does
            // not matter.
            migrationBuilder.DropColumn(
                name: "PROJ_MANT_end_date",
                table: "Projects");

            migrationBuilder.DropColumn(
                name: "PROJ_MANT_observations",
                table: "Projects");

            migrationBuilder.DropColumn(
                name: "PROJ_MANT_start_date",
                table: "Projects");

            migrationBuilder.DropColumn(
                name: "PROJ_maintenance",
                table: "Projects");
        }

        /// <summary>
        /// The target model must stay identical to the model the context builds after Up. If it
        /// drifts, the next migration will add or drop columns that already match the database.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // SQL Server limits identifiers to 128 characters. IdentityColumn makes each integer
            // key below an IDENTITY column, so the database assigns ids on insert.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.21")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Entity blocks are keyed by type name; the later blocks for the same names add
            // relationships to these property definitions. Only COMP_name is required, and every
            // string here is capped at 255 characters.
            modelBuilder.Entity("LicencesManagementServer.Models.Companies", b =>
                {
                    b.Property<int>("COMP_Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("COMP_CIF")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<string>("COMP_city")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<string>("COMP_country")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<string>("COMP_img")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<string>("COMP_name")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.HasKey("COMP_Id");

                    b.ToTable("Companies");
                });

            // Licences holds six foreign-key columns. Only LIC_PROJ_id is non-nullable int, so
            // each licence must belong to a project, while its version and its three user links
            // may be empty.
            modelBuilder.Entity("LicencesManagementServer.Models.Licences", b =>
                {
                    b.Property<int>("LIC_Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // With a database default of false and value generation on add, an insert that
                    // leaves the flag at false lets the column default apply, and both paths store
                    // false.
                    b.Property<bool>("LIC_Alert")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false);

                    b.Property<int>("LIC_CW")
                        .HasColumnType("int");

                    b.Property<int>("LIC_PROJ_id")
                        .HasColumnType("int");

                    b.Property<int?>("LIC_SV_id")
                        .HasColumnType("int");

                    b.Property<int?>("LIC_U_activated_id")
                        .HasColumnType("int");

                    b.Property<int?>("LIC_U_expedited_by_id")
                        .HasColumnType("int");

                    b.Property<int?>("LIC_U_installed_by_id")
                        .HasColumnType("int");

                    // This nullable column points back into Licences itself; the relationship is
                    // set up further down.
                    b.Property<int?>("LIC_activated_licence_id")
                        .HasColumnType("int");

                    // Both dates are non-nullable datetime2 columns, so every licence row must
                    // carry an activation date and an end date.
                    b.Property<DateTime>("LIC_activation_date")
                        .HasColumnType("datetime2");

                    b.Property<DateTime>("LIC_end_date")
                        .HasColumnType("datetime2");

                    // The change type is required but has no length cap, unlike the licence type
                    // and PC id below, which are capped at 255.
                    b.Property<string>("LIC_change_type")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("LIC_comments")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int?>("LIC_float_licences_number")
                        .HasColumnType("int");

                    b.Property<string>("LIC_licence_type")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<string>("LIC_pc_id")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<int?>("LIC_port")
                        .HasColumnType("int");

                    b.Property<string>("LIC_server")
                        .HasColumnType("nvarchar(max)");

                    b.Property<bool>("LIC_training")
                        .HasColumnType("bit");

                    // Each foreign-key column gets its own index. There are six indexes here, one
                    // for each relationship declared for Licences below.
                    b.HasKey("LIC_Id");

                    b.HasIndex("LIC_PROJ_id");

                    b.HasIndex("LIC_SV_id");

                    b.HasIndex("LIC_U_activated_id");

                    b.HasIndex("LIC_U_expedited_by_id");

                    b.HasIndex("LIC_U_installed_by_id");

                    b.HasIndex("LIC_activated_licence_id");

                    b.ToTable("Licences");
                });

            // The three maintenance properties added by Up appear here with the same types:
            // nullable datetime2 for the dates, nvarchar(max) for the observations and bit for the
            // flag.
            modelBuilder.Entity("LicencesManagementServer.Models.Projects", b =>
                {
                    b.Property<int>("PROJ_Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("PROJ_COMP_id")
                        .HasColumnType("int");

                    b.Property<string>("PROJ_Code")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<DateTime?>("PROJ_MANT_end_date")
                        .HasColumnType("datetime2");

                    b.Property<string>("PROJ_MANT_observations")
                        .HasColumnType("nvarchar(max)");

                    b.Property<DateTime?>("PROJ_MANT_start_date")
                        .HasColumnType("datetime2");

                    b.Property<int?>("PROJ_U_id")
                        .HasColumnType("int");

                    b.Property<DateTime?>("PROJ_end_date")
                        .HasColumnType("datetime2");

                    // The flag carries no HasDefaultValue, unlike LIC_Alert. The default false in
                    // Up applies only to rows that exist when the column is added.
                    b.Property<bool>("PROJ_maintenance")
                        .HasColumnType("bit");

                    b.Property<string>("PROJ_name")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<string>("PROJ_purchase_order")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<DateTime?>("PROJ_start_date")
                        .HasColumnType("datetime2");

                    b.HasKey("PROJ_Id");

                    b.HasIndex("PROJ_COMP_id");

                    b.HasIndex("PROJ_U_id");

                    b.ToTable("Projects");
                });

            // SV_SOFT_id is a non-nullable int, so every version must belong to a software entry.
            modelBuilder.Entity("LicencesManagementServer.Models.SoftwareVersions", b =>
                {
                    b.Property<int>("SV_id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("SV_SOFT_id")
                        .HasColumnType("int");

                    // Version strings are capped at 30 characters, tighter than the 255 used for
                    // other names in the model.
                    b.Property<string>("SV_version")
                        .IsRequired()
                        .HasColumnType("nvarchar(30)")
                        .HasMaxLength(30);

                    b.HasKey("SV_id");

                    b.HasIndex("SV_SOFT_id");

                    b.ToTable("SoftwareVersions");
                });

            // Softwares has no foreign keys; versions refer to it through SV_SOFT_id.
            modelBuilder.Entity("LicencesManagementServer.Models.Softwares", b =>
                {
                    b.Property<int>("SOFT_Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("SOFT_img")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<string>("SOFT_name")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.HasKey("SOFT_Id");

                    b.ToTable("Softwares");
                });

            // Every user belongs to a company through U_COMP_id. U_Surname is the only required
            // text field; the name, email and phone can be null.
            modelBuilder.Entity("LicencesManagementServer.Models.Users", b =>
                {
                    b.Property<int>("U_Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("U_COMP_id")
                        .HasColumnType("int");

                    b.Property<string>("U_Surname")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("U_email")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("U_img")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<string>("U_name")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("U_phone_number")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("U_Id");

                    b.HasIndex("U_COMP_id");

                    b.ToTable("Users");
                });

            // Every relationship in the model uses DeleteBehavior.NoAction. Deleting a project,
            // version, user or licence that other rows still reference is rejected by the foreign
            // key rather than cascading, so dependents must be removed or re-pointed first.
            modelBuilder.Entity("LicencesManagementServer.Models.Licences", b =>
                {
                    // IsRequired matches the non-nullable LIC_PROJ_id, making the project link the
                    // only mandatory one on a licence.
                    b.HasOne("LicencesManagementServer.Models.Projects", "Projects")
                        .WithMany("Licences")
                        .HasForeignKey("LIC_PROJ_id")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.HasOne("LicencesManagementServer.Models.SoftwareVersions", "SoftwareVersions")
                        .WithMany("Licences")
                        .HasForeignKey("LIC_SV_id")
                        .OnDelete(DeleteBehavior.NoAction);

                    // Licences refers to Users through three separate relationships. Each has its
                    // own foreign key and its own collection on Users, which keeps the activated,
                    // expedited and installed links apart in queries.
                    b.HasOne("LicencesManagementServer.Models.Users", "ActivatedUserId")
                        .WithMany("ActivatedLicences")
                        .HasForeignKey("LIC_U_activated_id")
                        .OnDelete(DeleteBehavior.NoAction);

                    b.HasOne("LicencesManagementServer.Models.Users", "ExpeditedByUserId")
                        .WithMany("ExpeditedLicences")
                        .HasForeignKey("LIC_U_expedited_by_id")
                        .OnDelete(DeleteBehavior.NoAction);

                    b.HasOne("LicencesManagementServer.Models.Users", "InstalledByUserId")
                        .WithMany("InstalledLicences")
                        .HasForeignKey("LIC_U_installed_by_id")
                        .OnDelete(DeleteBehavior.NoAction);

                    // A licence can point to another licence through LIC_activated_licence_id. The
                    // referenced row lists the licences that point to it in LicencesReflexive.
                    b.HasOne("LicencesManagementServer.Models.Licences", "LicenceId")
                        .WithMany("LicencesReflexive")
                        .HasForeignKey("LIC_activated_licence_id")
                        .OnDelete(DeleteBehavior.NoAction);
                });

            // A project must have a company, because PROJ_COMP_id is a required int. The FocalUser
            // link through PROJ_U_id is optional.
            modelBuilder.Entity("LicencesManagementServer.Models.Projects", b =>
                {
                    b.HasOne("LicencesManagementServer.Models.Companies", "Companies")
                        .WithMany("Projects")
                        .HasForeignKey("PROJ_COMP_id")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.HasOne("LicencesManagementServer.Models.Users", "FocalUser")
                        .WithMany("Projects")
                        .HasForeignKey("PROJ_U_id")
                        .OnDelete(DeleteBehavior.NoAction);
                });

            // The required link makes each version depend on an existing software row. NoAction
            // means a software entry that still has versions cannot be deleted.
            modelBuilder.Entity("LicencesManagementServer.Models.SoftwareVersions", b =>
                {
                    b.HasOne("LicencesManagementServer.Models.Softwares", "Software")
                        .WithMany("SoftwareVersions")
                        .HasForeignKey("SV_SOFT_id")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();
                });

            // Users and Projects both link to Companies with NoAction. A company cannot be removed
            // while any user or project still references it.
            modelBuilder.Entity("LicencesManagementServer.Models.Users", b =>
                {
                    b.HasOne("LicencesManagementServer.Models.Companies", "Company")
                        .WithMany("Users")
                        .HasForeignKey("U_COMP_id")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();
                });
#pragma warning restore 612, 618
        }
    }
}
