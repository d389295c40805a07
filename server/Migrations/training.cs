/*
 * Adds a non-nullable bit column LIC_training to the Licences table, and removes it again on
 * rollback. The migrations runner calls Up when applying and Down when reverting, so Down must
 * undo exactly what Up does. BuildTargetModel describes the whole model as it stands once Up has
 * run: six entities with their columns, keys, indexes and relationships. EF Core compares against
 * that description when it works out the next schema change. Editing that description changes no
 * database table.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Metadata;
using LicencesManagementServer.Models;

namespace LicencesManagementServer.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to LicenceManagementContext. The id in the
    /// Migration attribute fixes its place in the sequence, because migrations are applied in
    /// ascending id order.
    /// </summary>
    [DbContext(typeof(LicenceManagementContext))]
    [Migration("20221018072641_training")]
    public class training : Migration
    {
        /// <summary>
        /// Existing Licences rows receive false for the new column. SQL Server cannot add a NOT
        /// NULL column to a table that already has rows unless a default supplies the value.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<bool>(
                name: "LIC_training",
                table: "Licences",
                nullable: false,
                defaultValue: false);
        }

        /// <summary>
        /// Dropping the column discards every stored LIC_training value, so applying Up again
        /// brings back only the default false.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "LIC_training",
                table: "Licences");
        }

        /// <summary>
        /// Builds the full target model that this migration leaves behind. Differences between it
        /// and the current entity classes become the next migration, so it must match the schema
        /// that Up produces.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // The 128-character identifier limit and the identity strategy are model-wide defaults
            // that apply to every entity configured below.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.21")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // COMP_name is the only required Companies column. The other text columns are nullable
            // and capped at 255 characters, and longer values are rejected on insert or update.
            modelBuilder.Entity("LicencesManagementServer.Models.Companies", b =>
                {
                    // An IDENTITY column, so SQL Server assigns the key on insert and the value
                    // from the client is not sent.
                    b.Property<int>("COMP_Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("COMP_CIF")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<string>("COMP_city")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<string>("COMP_country")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<string>("COMP_img")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<string>("COMP_name")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.HasKey("COMP_Id");

                    b.ToTable("Companies");
                });

            // Licences carries the most columns and most of the foreign keys in the model. Each
            // int? column here is an optional reference, and each plain int or DateTime column is
            // NOT NULL.
            modelBuilder.Entity("LicencesManagementServer.Models.Licences", b =>
                {
                    b.Property<int>("LIC_Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // LIC_Alert has a database default of false. Because false is also the CLR
                    // default for bool, EF omits the column when the value is false and lets the
                    // database default fill it. A value of true is sent explicitly.
                    b.Property<bool>("LIC_Alert")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false);

                    b.Property<int>("LIC_CW")
                        .HasColumnType("int");

                    b.Property<int>("LIC_PROJ_id")
                        .HasColumnType("int");

                    // A nullable int, so a licence may have no software version. The relationship
                    // section below ties this column to SoftwareVersions.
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

                    // Both date columns are non-nullable datetime2, so every licence row must hold
                    // an activation date and an expiration date.
                    b.Property<DateTime>("LIC_activation_date")
                        .HasColumnType("datetime2");

                    // A required text column of unlimited length, unlike the 255-character columns
                    // around it.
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
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<string>("LIC_pc_id")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<int?>("LIC_port")
                        .HasColumnType("int");

                    b.Property<string>("LIC_server")
                        .HasColumnType("nvarchar(max)");

                    // Unlike LIC_Alert, this property declares no default in the model. The
                    // default of false exists only as part of the column definition that Up adds.
                    b.Property<bool>("LIC_training")
                        .HasColumnType("bit");

                    b.HasKey("LIC_Id");

                    // There is one index per foreign-key column, which speeds up lookups from the
                    // referenced tables, for example finding all licences of a project.
                    b.HasIndex("LIC_PROJ_id");

                    b.HasIndex("LIC_SV_id");

                    b.HasIndex("LIC_U_activated_id");

                    b.HasIndex("LIC_U_expedited_by_id");

                    b.HasIndex("LIC_U_installed_by_id");

                    // This column points back into Licences itself, so one licence row can
                    // reference another licence row.
                    b.HasIndex("LIC_activated_licence_id");

                    b.ToTable("Licences");
                });

            modelBuilder.Entity("LicencesManagementServer.Models.Projects", b =>
                {
                    // PROJ_Id is an identity key. PROJ_COMP_id, below it, is a non-nullable int,
                    // which makes the company link mandatory.
                    b.Property<int>("PROJ_Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("PROJ_COMP_id")
                        .HasColumnType("int");

                    b.Property<string>("PROJ_Code")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<int?>("PROJ_U_id")
                        .HasColumnType("int");

                    // Start and end dates are nullable, so a project may be stored before either
                    // date is known.
                    b.Property<DateTime?>("PROJ_end_date")
                        .HasColumnType("datetime2");

                    b.Property<string>("PROJ_name")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<string>("PROJ_purchase_order")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<DateTime?>("PROJ_start_date")
                        .HasColumnType("datetime2");

                    b.HasKey("PROJ_Id");

                    b.HasIndex("PROJ_COMP_id");

                    b.HasIndex("PROJ_U_id");

                    b.ToTable("Projects");
                });

            modelBuilder.Entity("LicencesManagementServer.Models.SoftwareVersions", b =>
                {
                    // SV_id is the key of the version table. SV_SOFT_id is the required link to
                    // its software.
                    b.Property<int>("SV_id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("SV_SOFT_id")
                        .HasColumnType("int");

                    // SV_version is capped at 30 characters, tighter than the 255-character limit
                    // used elsewhere.
                    b.Property<string>("SV_version")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)");

                    b.HasKey("SV_id");

                    b.HasIndex("SV_SOFT_id");

                    b.ToTable("SoftwareVersions");
                });

            modelBuilder.Entity("LicencesManagementServer.Models.Softwares", b =>
                {
                    // Softwares references no other table. Only SoftwareVersions points at it.
                    b.Property<int>("SOFT_Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<string>("SOFT_img")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<string>("SOFT_name")
                        .IsRequired()
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.HasKey("SOFT_Id");

                    b.ToTable("Softwares");
                });

            modelBuilder.Entity("LicencesManagementServer.Models.Users", b =>
                {
                    b.Property<int>("U_Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("U_COMP_id")
                        .HasColumnType("int");

                    // U_Surname is required while U_name is optional, so a user can exist with
                    // only a surname.
                    b.Property<string>("U_Surname")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("U_email")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("U_img")
                        .HasMaxLength(255)
                        .HasColumnType("nvarchar(255)");

                    b.Property<string>("U_name")
                        .HasColumnType("nvarchar(max)");

                    b.Property<string>("U_phone_number")
                        .HasColumnType("nvarchar(max)");

                    b.HasKey("U_Id");

                    // Users.U_COMP_id is indexed like every other foreign-key column.
                    b.HasIndex("U_COMP_id");

                    b.ToTable("Users");
                });

            // Every relationship in the model uses DeleteBehavior.NoAction. Deleting a parent row
            // that still has dependents therefore fails with a foreign-key violation instead of
            // cascading. Licences that point at a project must be deleted or moved before that
            // project can be removed.
            modelBuilder.Entity("LicencesManagementServer.Models.Licences", b =>
                {
                    // This relationship is required because LIC_PROJ_id is a non-nullable int, so
                    // every licence belongs to exactly one project.
                    b.HasOne("LicencesManagementServer.Models.Projects", "Projects")
                        .WithMany("Licences")
                        .HasForeignKey("LIC_PROJ_id")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.HasOne("LicencesManagementServer.Models.SoftwareVersions", "SoftwareVersions")
                        .WithMany("Licences")
                        .HasForeignKey("LIC_SV_id")
                        .OnDelete(DeleteBehavior.NoAction);

                    // Three separate relationships run from Licences to Users, each with its own
                    // column and inverse collection, so one user can appear in different roles on
                    // the same licence. Each is optional because the columns are int?.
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

                    // This is the self-reference, with LicencesReflexive as its inverse
                    // collection. Under NoAction, a licence that other licences point to cannot be
                    // deleted until their LIC_activated_licence_id values are cleared or those
                    // rows are removed.
                    b.HasOne("LicencesManagementServer.Models.Licences", "LicenceId")
                        .WithMany("LicencesReflexive")
                        .HasForeignKey("LIC_activated_licence_id")
                        .OnDelete(DeleteBehavior.NoAction);
                });

            modelBuilder.Entity("LicencesManagementServer.Models.Projects", b =>
                {
                    // Every project requires a company. The focal user is optional because
                    // PROJ_U_id is int?.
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

            modelBuilder.Entity("LicencesManagementServer.Models.SoftwareVersions", b =>
                {
                    // Every version requires its software. A Softwares row with versions cannot be
                    // deleted until those versions are removed, and the versions cannot be removed
                    // while licences still reference them.
                    b.HasOne("LicencesManagementServer.Models.Softwares", "Software")
                        .WithMany("SoftwareVersions")
                        .HasForeignKey("SV_SOFT_id")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();
                });

            modelBuilder.Entity("LicencesManagementServer.Models.Users", b =>
                {
                    // Every user requires a company. Deleting a company therefore has to follow
                    // this order: remove its projects' licences, then its projects and users, then
                    // the company. Licences that reference those users in any role must be cleared
                    // first as well.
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
