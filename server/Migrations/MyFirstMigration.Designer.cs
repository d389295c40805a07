using System;
using LicencesManagementServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace LicencesManagementServer.Migrations
{
    [DbContext(typeof(LicenceManagementContext))]
    [Migration("20220315230839_MyFirstMigration")]
    partial class MyFirstMigration
    {
        #pragma warning disable 612, 618
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.21")
                .HasAnnotation("Relational:MaxIdentifierLength", 128)
                .HasAnnotation("SqlServer:ValueGenerationStrategy", SqlServerValueGenerationStrategy.IdentityColumn);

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

                    b.Property<int>("LIC_CW")
                        .HasColumnType("int");

                    b.Property<int>("LIC_PROJ_id")
                        .HasColumnType("int");

                    b.Property<int>("LIC_SV_id")
                        .HasColumnType("int");

                    b.Property<int?>("LIC_U_activated_id")
                        .HasColumnType("int");

                    b.Property<int?>("LIC_U_expedited_by_id")
                        .HasColumnType("int");

                    b.Property<int?>("LIC_U_installed_by_id")
                        .HasColumnType("int");

                    b.Property<int?>("LIC_activated_licence_id")
                        .HasColumnType("int");

                    b.Property<DateTime>("LIC_activation_date")
                        .HasColumnType("datetime2");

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

                    b.Property<bool>("U_Alert")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false);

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

            modelBuilder.Entity("LicencesManagementServer.Models.Licences", b =>
                {
                    b.HasOne("LicencesManagementServer.Models.Projects", "Projects")
                        .WithMany("Licences")
                        .HasForeignKey("LIC_PROJ_id")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

                    b.HasOne("LicencesManagementServer.Models.SoftwareVersions", "SoftwareVersions")
                        .WithMany("Licences")
                        .HasForeignKey("LIC_SV_id")
                        .OnDelete(DeleteBehavior.NoAction)
                        .IsRequired();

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

                    b.HasOne("LicencesManagementServer.Models.Users", "FocalUser")
                        .WithMany("Projects")
                        .HasForeignKey("PROJ_U_id")
                        .OnDelete(DeleteBehavior.NoAction);
                });

            modelBuilder.Entity("LicencesManagementServer.Models.SoftwareVersions", b =>
                {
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
#pragma warning restore 612, 618
        }
    }
}
