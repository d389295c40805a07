/*
 * Makes the software-version link on the Licences table optional in a SQL Server schema managed
 * through Entity Framework Core migrations. Up lets the LIC_SV_id column accept NULL, and Down
 * restores the NOT NULL constraint, so applying and then reverting leaves the column as it
 * started. BuildTargetModel records the full entity model as it stands once Up has run. That model
 * covers companies, users, projects, software, software versions and licences, plus the foreign
 * keys among them. The attributes bind the class to LicenceManagementContext and give it the
 * identifier that places it among that context's migrations.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace LicencesManagementServer.Migrations
{
  /// <summary>
  /// The identifier in the Migration attribute sorts this step among the context's migrations, so
  /// changing it moves where the step runs relative to the others.
  /// </summary>
  [DbContext(typeof(Models.LicenceManagementContext))]
  [Migration("20220428110003_nullableSoftwareVersion")]
  public class nullableSoftwareVersion : Migration
  {
    /// <summary>
    /// Only nullability changes here and the column stays int, so existing values are kept and no
    /// data is rewritten. Afterwards a licence row can be saved without a software version,
    /// matching the int? property in the target model below.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
      migrationBuilder.AlterColumn<int>(
          name: "LIC_SV_id",
          table: "Licences",
          nullable: true,
          oldClrType: typeof(int),
          oldType: "int");
    }

    /// <summary>
    /// SQL Server refuses to make a column NOT NULL while any row holds NULL in it. Every licence
    /// saved without a software version after Up must therefore get one, or be removed, before this
    /// revert can succeed.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
      migrationBuilder.AlterColumn<int>(
          name: "LIC_SV_id",
          table: "Licences",
          type: "int",
          nullable: false,
          oldClrType: typeof(int),
          oldNullable: true);
    }

    /// <summary>
    /// Describes the schema exactly as it is after Up. LIC_SV_id appears as int? and its
    /// relationship has no IsRequired, so the column and the model agree.
    /// </summary>
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
      // Identifiers are capped at 128 characters, the SQL Server limit. Keys marked for value
      // generation become identity columns by default.
      modelBuilder
          .HasAnnotation("ProductVersion", "3.1.21")
          .HasAnnotation("Relational:MaxIdentifierLength", 128)
          .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

      // Only COMP_name is required on companies. The other text columns may be NULL and are capped
      // at 255 characters.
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

      modelBuilder.Entity("LicencesManagementServer.Models.Licences", b =>
      {
        b.Property<int>("LIC_Id")
                  .ValueGeneratedOnAdd()
                  .HasColumnType("int")
                  .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

        // The database supplies false when EF omits this column on insert. Since that equals the
        // CLR default for bool, leaving it unset and setting it to false store the same value.
        b.Property<bool>("LIC_Alert")
                  .HasColumnType("bit")
                  .HasDefaultValue(false)
                  .ValueGeneratedOnAdd();

        b.Property<int>("LIC_CW")
                  .HasColumnType("int");

        b.Property<int>("LIC_PROJ_id")
                  .HasColumnType("int");

        // This is the column that Up made nullable, so a licence can exist without a software
        // version.
        b.Property<int?>("LIC_SV_id")
                  .HasColumnType("int");

        b.Property<int?>("LIC_U_activated_id")
                  .HasColumnType("int");

        b.Property<int?>("LIC_U_expedited_by_id")
                  .HasColumnType("int");

        b.Property<int?>("LIC_U_installed_by_id")
                  .HasColumnType("int");

        // Holds the id of another row in this same table; the self-reference is wired up further
        // down.
        b.Property<int?>("LIC_activated_licence_id")
                  .HasColumnType("int");

        // Both licence dates are non-nullable datetime2, so every licence row must carry an
        // activation date and an expiration date.
        b.Property<DateTime>("LIC_activation_date")
                  .HasColumnType("datetime2");

        // LIC_change_type is required but unbounded. LIC_licence_type and LIC_pc_id are required
        // and capped at 255 characters.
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

        b.HasKey("LIC_Id");

        // Each foreign-key column in Licences gets its own non-unique index, one per relationship
        // configured below.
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

        b.Property<int>("PROJ_COMP_id")
                  .HasColumnType("int");

        // Code, name and purchase order are required on projects. The start and end dates may be
        // NULL.
        b.Property<string>("PROJ_Code")
                  .IsRequired()
                  .HasColumnType("nvarchar(255)")
                  .HasMaxLength(255);

        b.Property<int?>("PROJ_U_id")
                  .HasColumnType("int");

        b.Property<DateTime?>("PROJ_end_date")
                  .HasColumnType("datetime2");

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

      modelBuilder.Entity("LicencesManagementServer.Models.SoftwareVersions", b =>
      {
        b.Property<int>("SV_id")
                  .ValueGeneratedOnAdd()
                  .HasColumnType("int")
                  .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

        b.Property<int>("SV_SOFT_id")
                  .HasColumnType("int");

        // Version strings are required and limited to 30 characters, far shorter than the 255 used
        // for most names.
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

      modelBuilder.Entity("LicencesManagementServer.Models.Users", b =>
      {
        b.Property<int>("U_Id")
                  .ValueGeneratedOnAdd()
                  .HasColumnType("int")
                  .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

        b.Property<int>("U_COMP_id")
                  .HasColumnType("int");

        // On users, U_Surname is the only required text column; U_name, email and phone may be
        // NULL.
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

      // Relationships are declared after all entities so that every referenced type is already
      // known. Each one uses DeleteBehavior.NoAction, so the database rejects deleting a parent
      // row that still has dependents instead of cascading.
      modelBuilder.Entity("LicencesManagementServer.Models.Licences", b =>
      {
        // This relationship is required, so every licence must point at an existing project.
        // Projects to companies, versions to software and users to companies are required in the
        // same way.
        b.HasOne("LicencesManagementServer.Models.Projects", "Projects")
                  .WithMany("Licences")
                  .HasForeignKey("LIC_PROJ_id")
                  .OnDelete(DeleteBehavior.NoAction)
                  .IsRequired();

        // Unlike the project link, this relationship is not marked required, which lets LIC_SV_id
        // hold NULL as set up by Up.
        b.HasOne("LicencesManagementServer.Models.SoftwareVersions", "SoftwareVersions")
                  .WithMany("Licences")
                  .HasForeignKey("LIC_SV_id")
                  .OnDelete(DeleteBehavior.NoAction);

        // Users are referenced three times from Licences. Each reference has its own navigation
        // and its own inverse collection, which is how EF keeps the activated, expedited and
        // installed relationships apart.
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

        // A licence may refer to another licence through LIC_activated_licence_id. The referenced
        // row lists its referrers in LicencesReflexive.
        b.HasOne("LicencesManagementServer.Models.Licences", "LicenceId")
                  .WithMany("LicencesReflexive")
                  .HasForeignKey("LIC_activated_licence_id")
                  .OnDelete(DeleteBehavior.NoAction);
      });

      modelBuilder.Entity("LicencesManagementServer.Models.Projects", b =>
      {
        b.HasOne("LicencesManagementServer.Models.Companies", "Companies")
                  .WithMany("Projects")
                  .HasForeignKey("PROJ_COMP_id")
                  .OnDelete(DeleteBehavior.NoAction)
                  .IsRequired();

        // The focal user of a project is optional because PROJ_U_id is int?, unlike the required
        // company link above it.
        b.HasOne("LicencesManagementServer.Models.Users", "FocalUser")
                  .WithMany("Projects")
                  .HasForeignKey("PROJ_U_id")
                  .OnDelete(DeleteBehavior.NoAction);
      });

      modelBuilder.Entity("LicencesManagementServer.Models.SoftwareVersions", b =>
      {
        // Every software version must belong to a software row. Deleting a software that still has
        // versions is rejected because of NoAction.
        b.HasOne("LicencesManagementServer.Models.Softwares", "Software")
                  .WithMany("SoftwareVersions")
                  .HasForeignKey("SV_SOFT_id")
                  .OnDelete(DeleteBehavior.NoAction)
                  .IsRequired();
      });

      modelBuilder.Entity("LicencesManagementServer.Models.Users", b =>
      {
        b.HasOne("LicencesManagementServer.Models.Companies", "Company")
                  .WithMany("Users")
                  .HasForeignKey("U_COMP_id")
                  .OnDelete(DeleteBehavior.NoAction)
                  .IsRequired();
      });
    }
  }
}
