/*
 * Extends the licence-management database schema by one step. Up adds a secondary email to Users,
 * a sponsor and a type to Projects, a creation date to Licences and a type to Companies, and lets
 * a Licences row exist without a project. Down drops those five columns and makes the licence's
 * project reference mandatory again. BuildTargetModel records the whole entity model as it stands
 * after Up: six entity types, their columns and their foreign keys. Entity Framework Core compares
 * that model with the next model change, and the migrations runner calls Up or Down rather than
 * application code.
 */
using System;
using LicencesManagementServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace LicencesManagementServer.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to LicenceManagementContext. The Migration id
    /// decides where it falls among that context's migrations and is the key recorded in the
    /// history table, so renaming it makes databases that already applied it see it as pending.
    /// </summary>
    [DbContext(typeof(LicenceManagementContext))]
    [Migration("20250224110033_Added type to Company and Project models")]
    public class AddedtypetoCompanyandProjectmodels : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable with no length given, so SQL Server adds it as nvarchar(max),
            // matching the snapshot below, and existing users get NULL without needing a default.
            migrationBuilder.AddColumn<string>(
                name: "U_email_secondary",
                table: "Users",
                nullable: true);

            // The column is a plain nullable int. Neither this migration nor the model snapshot
            // declares a foreign key or index for it, so the database does not check what it
            // refers to.
            migrationBuilder.AddColumn<int>(
                name: "PROJ_Sponsor",
                table: "Projects",
                nullable: true);

            // maxLength 255 makes this nvarchar(255). A nullable column lets the ALTER succeed on
            // a Projects table that already holds rows.
            migrationBuilder.AddColumn<string>(
                name: "PROJ_type",
                table: "Projects",
                maxLength: 255,
                nullable: true);

            // This only relaxes LIC_PROJ_id from NOT NULL to NULL, so existing values and the
            // foreign key to Projects stay as they are. After this a licence can be saved with no
            // project, which the snapshot reflects as int?.
            migrationBuilder.AlterColumn<int>(
                name: "LIC_PROJ_id",
                table: "Licences",
                nullable: true,
                oldClrType: typeof(int),
                oldType: "int");

            // Existing licences get NULL here, since no default is supplied. The snapshot maps it
            // as DateTime? on datetime2.
            migrationBuilder.AddColumn<DateTime>(
                name: "LIC_Creation_Date",
                table: "Licences",
                nullable: true);

            // Mirrors PROJ_type: a nullable nvarchar(255), so existing companies get NULL.
            migrationBuilder.AddColumn<string>(
                name: "COMP_type",
                table: "Companies",
                maxLength: 255,
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops the added columns first, and any values stored in them are lost.
            // Re-running Up brings the columns back empty.
            migrationBuilder.DropColumn(
                name: "U_email_secondary",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "PROJ_Sponsor",
                table: "Projects");

            migrationBuilder.DropColumn(
                name: "PROJ_type",
                table: "Projects");

            migrationBuilder.DropColumn(
                name: "LIC_Creation_Date",
                table: "Licences");

            migrationBuilder.DropColumn(
                name: "COMP_type",
                table: "Companies");

            // Making LIC_PROJ_id NOT NULL again needs every Licences row to have a project. If Up
            // was followed by inserts that left it NULL, SQL Server rejects this ALTER and Down
            // stops here.
            migrationBuilder.AlterColumn<int>(
                name: "LIC_PROJ_id",
                table: "Licences",
                type: "int",
                nullable: false,
                oldClrType: typeof(int),
                oldNullable: true);
        }

        /// <summary>
        /// Describes the full target model, not just the changes. It lists each entity's
        /// properties, keys, indexes and relationships as the context should look once this
        /// migration is applied.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Warnings 612 and 618 are the C# obsolete-member warnings, silenced around this
            // block. MaxIdentifierLength 128 matches SQL Server's name limit, and IdentityColumn
            // makes int keys marked ValueGeneratedOnAdd into identity columns.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.21")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Entities are referred to by type-name strings, so this model does not depend on the
            // CLR classes keeping their current shape.
            modelBuilder.Entity("LicencesManagementServer.Models.Companies", b =>
                {
                    // The key is an identity column, so inserts leave COMP_Id to the database and
                    // read the new value back.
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

                    // IsRequired maps to NOT NULL. Properties here without it, such as COMP_type,
                    // are nullable strings.
                    b.Property<string>("COMP_name")
                        .IsRequired()
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.Property<string>("COMP_type")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.HasKey("COMP_Id");

                    b.ToTable("Companies");
                });

            // Licences carries six nullable int foreign keys plus its own key. Each foreign key
            // gets an index further down, and the relationships themselves are declared in the
            // second Licences block near the end.
            modelBuilder.Entity("LicencesManagementServer.Models.Licences", b =>
                {
                    b.Property<int>("LIC_Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // With a database default of false and ValueGeneratedOnAdd, an insert where
                    // LIC_Alert is still the CLR default false leaves the column out, and the
                    // database fills in false. A true value is sent as written.
                    b.Property<bool>("LIC_Alert")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false);

                    b.Property<int>("LIC_CW")
                        .HasColumnType("int");

                    b.Property<DateTime?>("LIC_Creation_Date")
                        .HasColumnType("datetime2");

                    // int? here is the result of the AlterColumn in Up. It is what lets the
                    // Projects relationship below be optional.
                    b.Property<int?>("LIC_PROJ_id")
                        .HasColumnType("int");

                    b.Property<int?>("LIC_SV_id")
                        .HasColumnType("int");

                    b.Property<int?>("LIC_U_activated_id")
                        .HasColumnType("int");

                    b.Property<int?>("LIC_U_expedited_by_id")
                        .HasColumnType("int");

                    b.Property<int?>("LIC_U_installed_by_id")
                        .HasColumnType("int");

                    b.Property<int?>("LIC_activated_licence_id")
                        .HasColumnType("int");

                    // Unlike LIC_Creation_Date, the activation and expiration dates are
                    // non-nullable DateTime, so every licence row must carry both.
                    b.Property<DateTime>("LIC_activation_date")
                        .HasColumnType("datetime2");

                    // A required string with no max length becomes nvarchar(max) NOT NULL. The
                    // same rule without IsRequired, as with LIC_comments, gives a nullable
                    // nvarchar(max).
                    b.Property<string>("LIC_change_type")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("LIC_comments")
                        .HasColumnType("nvarchar(max)");

                    b.Property<int>("LIC_duration")
                        .HasColumnType("int");

                    b.Property<DateTime>("LIC_expiration_date")
                        .HasColumnType("datetime2");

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

                    b.HasKey("LIC_Id");

                    // One index per foreign-key column, so lookups and joins from Licences to
                    // projects, versions, users and other licences can use an index.
                    b.HasIndex("LIC_PROJ_id");

                    b.HasIndex("LIC_SV_id");

                    b.HasIndex("LIC_U_activated_id");

                    b.HasIndex("LIC_U_expedited_by_id");

                    b.HasIndex("LIC_U_installed_by_id");

                    b.HasIndex("LIC_activated_licence_id");

                    b.ToTable("Licences");
                });

            // Projects depends on Companies through a required key and optionally on Users.
            // PROJ_Sponsor and PROJ_type are the two columns this migration adds to it.
            modelBuilder.Entity("LicencesManagementServer.Models.Projects", b =>
                {
                    b.Property<int>("PROJ_Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // A non-nullable int pairs with the IsRequired relationship to Companies
                    // below, so every project belongs to exactly one company.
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

                    // Only a nullable column. The model declares no HasOne for it, so Entity
                    // Framework Core does not load or track any related entity through it.
                    b.Property<int?>("PROJ_Sponsor")
                        .HasColumnType("int");

                    b.Property<int?>("PROJ_U_id")
                        .HasColumnType("int");

                    b.Property<DateTime?>("PROJ_end_date")
                        .HasColumnType("datetime2");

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

                    b.Property<string>("PROJ_type")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.HasKey("PROJ_Id");

                    b.HasIndex("PROJ_COMP_id");

                    b.HasIndex("PROJ_U_id");

                    b.ToTable("Projects");
                });

            // Each version row belongs to one software through SV_SOFT_id, and SV_version is
            // limited to 30 characters.
            modelBuilder.Entity("LicencesManagementServer.Models.SoftwareVersions", b =>
                {
                    b.Property<int>("SV_id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("SV_SOFT_id")
                        .HasColumnType("int");

                    b.Property<string>("SV_version")
                        .IsRequired()
                        .HasColumnType("nvarchar(30)")
                        .HasMaxLength(30);

                    b.HasKey("SV_id");

                    b.HasIndex("SV_SOFT_id");

                    b.ToTable("SoftwareVersions");
                });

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

            // Users requires a company and a surname. U_email_secondary is the column Up adds,
            // stored like U_email as nullable nvarchar(max).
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

                    b.Property<string>("U_email_secondary")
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

            // Each relationship uses DeleteBehavior.NoAction. Deleting a project, version, user or
            // licence that licences still reference is refused by the database, and dependents
            // must be cleared or reassigned first.
            modelBuilder.Entity("LicencesManagementServer.Models.Licences", b =>
                {
                    // LIC_PROJ_id is int?, so without IsRequired this relationship is optional: a
                    // licence can have no project, and Projects.Licences lists the licences that
                    // do.
                    b.HasOne("LicencesManagementServer.Models.Projects", "Projects")
                        .WithMany("Licences")
                        .HasForeignKey("LIC_PROJ_id")
                        .OnDelete(DeleteBehavior.NoAction);

                    b.HasOne("LicencesManagementServer.Models.SoftwareVersions", "SoftwareVersions")
                        .WithMany("Licences")
                        .HasForeignKey("LIC_SV_id")
                        .OnDelete(DeleteBehavior.NoAction);

                    // Three separate relationships point from Licences to Users, each with its own
                    // foreign key and inverse collection. That keeps the activated, expedited and
                    // installed roles apart even when they name the same user.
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

                    // A self-reference: LIC_activated_licence_id points at another Licences row,
                    // and LicencesReflexive on the referenced licence collects the rows that point
                    // to it. NoAction stops a referenced licence from being deleted while it is
                    // still pointed to.
                    b.HasOne("LicencesManagementServer.Models.Licences", "LicenceId")
                        .WithMany("LicencesReflexive")
                        .HasForeignKey("LIC_activated_licence_id")
                        .OnDelete(DeleteBehavior.NoAction);
                });

            modelBuilder.Entity("LicencesManagementServer.Models.Projects", b =>
                {
                    // IsRequired together with NoAction means a project cannot be saved without a
                    // company, and a company that still has projects cannot be deleted.
                    b.HasOne("LicencesManagementServer.Models.Companies", "Companies")
                        .WithMany("Projects")
                        .HasForeignKey("PROJ_COMP_id")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    // PROJ_U_id is nullable, so a project may have no FocalUser. Users.Projects
                    // holds the projects whose focal user is that person.
                    b.HasOne("LicencesManagementServer.Models.Users", "FocalUser")
                        .WithMany("Projects")
                        .HasForeignKey("PROJ_U_id")
                        .OnDelete(DeleteBehavior.NoAction);
                });

            // Versions require their software, and a software that still has versions cannot be
            // deleted, since the delete rule is NoAction.
            modelBuilder.Entity("LicencesManagementServer.Models.SoftwareVersions", b =>
                {
                    b.HasOne("LicencesManagementServer.Models.Softwares", "Software")
                        .WithMany("SoftwareVersions")
                        .HasForeignKey("SV_SOFT_id")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();
                });

            // Every user must belong to a company through U_COMP_id, and a company with users
            // cannot be deleted while they exist.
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
