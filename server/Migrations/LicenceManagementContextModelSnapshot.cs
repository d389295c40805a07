/*
 * Describes the database model behind LicenceManagementContext as six SQL Server tables. Entity
 * Framework Core migration tooling compares this description with the current model to work out
 * what the next migration must change. BuildModel first declares every entity by its type name,
 * with its columns, keys and foreign-key indexes. It then revisits four of those entities to wire
 * up relationships, so each relationship refers to entities already present in the builder.
 * Licences is the hub, pointing to Projects, SoftwareVersions, Users (three times) and itself,
 * while Projects and Users both point to Companies, and no relationship cascades deletes.
 */
using System;
using LicencesManagementServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;

namespace LicencesManagementServer.Migrations
{
    /// <summary>
    /// The attribute ties this snapshot to LicenceManagementContext, which is how the tooling finds
    /// it for that context. Editing it by hand changes what the next migration diff assumes already
    /// exists, without touching the database.
    /// </summary>
    [DbContext(typeof(LicenceManagementContext))]
    internal class LicenceManagementContextModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
            // These model-wide settings make int keys SQL Server identity columns by default and
            // cap identifiers at 128 characters, so Entity Framework Core shortens longer
            // constraint or index names to fit.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.21")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

            // Of the company columns, only COMP_name is NOT NULL; the other strings are nullable.
            // Column type and max length both say 255 and must be kept in step if either changes.
            modelBuilder.Entity("LicencesManagementServer.Models.Companies", b =>
                {
                    // For an identity key, an entity added with COMP_Id 0 is inserted without that
                    // column. SQL Server assigns the next identity value, and Entity Framework
                    // Core reads it back into the entity.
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

                    b.Property<string>("COMP_type")
                        .HasColumnType("nvarchar(255)")
                        .HasMaxLength(255);

                    b.HasKey("COMP_Id");

                    b.ToTable("Companies");
                });

            // A licence row carries the most columns and all six outgoing references declared in
            // the relationship pass below.
            modelBuilder.Entity("LicencesManagementServer.Models.Licences", b =>
                {
                    b.Property<int>("LIC_Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // Because the column has a default, Entity Framework Core omits it from the
                    // INSERT when the value is false and lets the database fill in false. A true
                    // value is sent explicitly, so both cases end with the intended value.
                    b.Property<bool>("LIC_Alert")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false);

                    // Non-nullable ints such as LIC_CW and LIC_duration become NOT NULL columns,
                    // so an unset value is stored as 0 rather than NULL.
                    b.Property<int>("LIC_CW")
                        .HasColumnType("int");

                    b.Property<DateTime?>("LIC_Creation_Date")
                        .HasColumnType("datetime2");

                    // The five reference columns from here on are nullable, so a licence can exist
                    // without a project, version or any of the three users.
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

                    // Activation and expiration dates are NOT NULL, unlike LIC_Creation_Date. An
                    // unset value is DateTime.MinValue, which fits datetime2's range where the
                    // older datetime type would reject it.
                    b.Property<DateTime>("LIC_activation_date")
                        .HasColumnType("datetime2");

                    // LIC_change_type is required but unbounded, unlike the 255-character required
                    // strings LIC_licence_type and LIC_pc_id.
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

                    // LIC_training has no database default, unlike LIC_Alert, so its value is
                    // always part of the INSERT.
                    b.Property<bool>("LIC_training")
                        .HasColumnType("bit");

                    b.HasKey("LIC_Id");

                    // Each index covers one foreign-key column. The indexes are not unique, so
                    // many licences may share a project, version, user or activated licence.
                    b.HasIndex("LIC_PROJ_id");

                    b.HasIndex("LIC_SV_id");

                    b.HasIndex("LIC_U_activated_id");

                    b.HasIndex("LIC_U_expedited_by_id");

                    b.HasIndex("LIC_U_installed_by_id");

                    b.HasIndex("LIC_activated_licence_id");

                    b.ToTable("Licences");
                });

            modelBuilder.Entity("LicencesManagementServer.Models.Projects", b =>
                {
                    b.Property<int>("PROJ_Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // PROJ_COMP_id is a non-nullable int, matching the required company
                    // relationship, while PROJ_U_id is nullable for an optional focal user.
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

                    // No relationship is declared for PROJ_Sponsor, so it is a plain int column
                    // with no foreign-key constraint or index, and its values are not checked
                    // against any table.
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

                    b.Property<int?>("PROJ_number_of_licences")
                        .HasColumnType("int");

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

            modelBuilder.Entity("LicencesManagementServer.Models.SoftwareVersions", b =>
                {
                    b.Property<int>("SV_id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    b.Property<int>("SV_SOFT_id")
                        .HasColumnType("int");

                    // Versions are capped at 30 characters, tighter than the 255 used elsewhere;
                    // inserting a longer string fails at the database.
                    b.Property<string>("SV_version")
                        .IsRequired()
                        .HasColumnType("nvarchar(30)")
                        .HasMaxLength(30);

                    b.HasKey("SV_id");

                    b.HasIndex("SV_SOFT_id");

                    b.ToTable("SoftwareVersions");
                });

            // Softwares has no outgoing references and is only the parent of SoftwareVersions.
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

            modelBuilder.Entity("LicencesManagementServer.Models.Users", b =>
                {
                    b.Property<int>("U_Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

                    // U_COMP_id is non-nullable, so every user belongs to a company. U_Surname is
                    // required while U_name may be null.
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

            // Calling Entity again with the same name adds to the entity declared above rather
            // than creating a second one.
            modelBuilder.Entity("LicencesManagementServer.Models.Licences", b =>
                {
                    // Each HasOne/WithMany pair names the navigation on both sides. NoAction means
                    // deleting a project still referenced by a licence fails in the database
                    // instead of removing or nulling the licence.
                    b.HasOne("LicencesManagementServer.Models.Projects", "Projects")
                        .WithMany("Licences")
                        .HasForeignKey("LIC_PROJ_id")
                        .OnDelete(DeleteBehavior.NoAction);

                    b.HasOne("LicencesManagementServer.Models.SoftwareVersions", "SoftwareVersions")
                        .WithMany("Licences")
                        .HasForeignKey("LIC_SV_id")
                        .OnDelete(DeleteBehavior.NoAction);

                    // Users reaches Licences through three separate foreign keys, each with its
                    // own inverse collection. SQL Server refuses multiple cascade paths between
                    // the same two tables, so cascading could not apply to all three.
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

                    // A licence can point to another licence through LIC_activated_licence_id.
                    // LicencesReflexive lists the licences pointing at this one, and a cascade
                    // here would form a cycle that SQL Server rejects.
                    b.HasOne("LicencesManagementServer.Models.Licences", "LicenceId")
                        .WithMany("LicencesReflexive")
                        .HasForeignKey("LIC_activated_licence_id")
                        .OnDelete(DeleteBehavior.NoAction);
                });

            modelBuilder.Entity("LicencesManagementServer.Models.Projects", b =>
                {
                    // IsRequired with a non-nullable key means every project must reference an
                    // existing company. An insert whose PROJ_COMP_id matches no company fails at
                    // the database.
                    b.HasOne("LicencesManagementServer.Models.Companies", "Companies")
                        .WithMany("Projects")
                        .HasForeignKey("PROJ_COMP_id")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    // FocalUser is optional because PROJ_U_id is nullable, so a project can exist
                    // without a focal user.
                    b.HasOne("LicencesManagementServer.Models.Users", "FocalUser")
                        .WithMany("Projects")
                        .HasForeignKey("PROJ_U_id")
                        .OnDelete(DeleteBehavior.NoAction);
                });

            modelBuilder.Entity("LicencesManagementServer.Models.SoftwareVersions", b =>
                {
                    // Every version must belong to an existing software, and a software with
                    // versions cannot be deleted until those versions are gone.
                    b.HasOne("LicencesManagementServer.Models.Softwares", "Software")
                        .WithMany("SoftwareVersions")
                        .HasForeignKey("SV_SOFT_id")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();
                });

            modelBuilder.Entity("LicencesManagementServer.Models.Users", b =>
                {
                    // Deleting a company requires its projects and users to be removed first, and
                    // those users in turn must have no projects or licences still referencing
                    // them.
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
