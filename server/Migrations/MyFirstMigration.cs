/*
 * Builds the SQL Server schema for six tables (companies, software products and their versions,
 * users, projects and licences), and can tear it down again. Up creates each table before any
 * table whose foreign keys point at it, then adds one non-unique index per foreign key column.
 * Down drops the tables in the reverse of that dependency order. Every primary key is an identity
 * column starting at 1 and stepping by 1. Every foreign key uses NoAction, so a referenced row
 * cannot be deleted while rows still point at it.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace LicencesManagementServer.Migrations
{
    public partial class MyFirstMigration : Migration
    {
        /// <summary>
        /// Runs when the migration is applied. Table creation order matters because a foreign key
        /// can only name a table that already exists. Companies and Softwares reference nothing, so
        /// they come first. Licences references four tables, itself included, so it comes last.
        /// Moving a CreateTable above a table it references makes the script fail.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // COMP_name is the only required column here, so a company inserted with just a name
            // succeeds and the other four text columns stay NULL. Identity "1, 1" gives the first
            // inserted row key 1, the next key 2, and so on.
            migrationBuilder.CreateTable(
                name: "Companies",
                columns: table => new
                {
                    COMP_Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    COMP_country = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: true),
                    COMP_name = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false),
                    COMP_city = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: true),
                    COMP_CIF = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: true),
                    COMP_img = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Companies", x => x.COMP_Id);
                });

            // Softwares has no foreign keys, so it only has to come before SoftwareVersions, which
            // references it.
            migrationBuilder.CreateTable(
                name: "Softwares",
                columns: table => new
                {
                    SOFT_Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    SOFT_img = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: true),
                    SOFT_name = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Softwares", x => x.SOFT_Id);
                });

            // U_Alert is NOT NULL but defaults to false, so an insert that omits it stores 0
            // instead of failing. U_Surname is the only required text column. Unlike the
            // 255-character columns, the nvarchar(max) columns put no length limit on names, email
            // or phone.
            migrationBuilder.CreateTable(
                name: "Users",
                columns: table => new
                {
                    U_Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    U_img = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: true),
                    U_Alert = table.Column<bool>(type: "bit", nullable: false, defaultValue: false),
                    U_name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    U_Surname = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    U_email = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    U_phone_number = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    U_COMP_id = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Users", x => x.U_Id);
                    // Every user must belong to an existing company, because U_COMP_id is NOT NULL
                    // and checked against Companies. With NoAction, the database rejects deleting
                    // a company that still has users rather than removing those users.
                    table.ForeignKey(
                        name: "FK_Users_Companies_U_COMP_id",
                        column: x => x.U_COMP_id,
                        principalTable: "Companies",
                        principalColumn: "COMP_Id",
                        onDelete: ReferentialAction.NoAction);
                });

            // SV_version is capped at 30 characters, so a longer version string is rejected on
            // insert. Each version row must reference an existing software row.
            migrationBuilder.CreateTable(
                name: "SoftwareVersions",
                columns: table => new
                {
                    SV_id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    SV_SOFT_id = table.Column<int>(type: "int", nullable: false),
                    SV_version = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SoftwareVersions", x => x.SV_id);
                    table.ForeignKey(
                        name: "FK_SoftwareVersions_Softwares_SV_SOFT_id",
                        column: x => x.SV_SOFT_id,
                        principalTable: "Softwares",
                        principalColumn: "SOFT_Id",
                        onDelete: ReferentialAction.NoAction);
                });

            // Projects needs both Companies and Users to exist, which is why it follows them.
            // Start and end dates are nullable, so a project can be stored with neither.
            migrationBuilder.CreateTable(
                name: "Projects",
                columns: table => new
                {
                    PROJ_Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    PROJ_start_date = table.Column<System.DateTime>(type: "datetime2", nullable: true),
                    PROJ_COMP_id = table.Column<int>(type: "int", nullable: false),
                    PROJ_end_date = table.Column<System.DateTime>(type: "datetime2", nullable: true),
                    PROJ_U_id = table.Column<int>(type: "int", nullable: true),
                    PROJ_Code = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false),
                    PROJ_name = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false),
                    PROJ_purchase_order = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Projects", x => x.PROJ_Id);
                    table.ForeignKey(
                        name: "FK_Projects_Companies_PROJ_COMP_id",
                        column: x => x.PROJ_COMP_id,
                        principalTable: "Companies",
                        principalColumn: "COMP_Id",
                        onDelete: ReferentialAction.NoAction);
                    // PROJ_U_id is nullable, so a project may have no linked user. When it is set,
                    // it must match an existing U_Id.
                    table.ForeignKey(
                        name: "FK_Projects_Users_PROJ_U_id",
                        column: x => x.PROJ_U_id,
                        principalTable: "Users",
                        principalColumn: "U_Id",
                        onDelete: ReferentialAction.NoAction);
                });

            // The project and software version links are required, as are duration, CW, both
            // dates, change type, PC id and licence type. The three user links, the linked
            // licence, port, server, comments and float count may be NULL.
            migrationBuilder.CreateTable(
                name: "Licences",
                columns: table => new
                {
                    LIC_Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    LIC_SV_id = table.Column<int>(type: "int", nullable: false),
                    LIC_PROJ_id = table.Column<int>(type: "int", nullable: false),
                    LIC_duration = table.Column<int>(type: "int", nullable: false),
                    LIC_change_type = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    LIC_expiration_date = table.Column<System.DateTime>(type: "datetime2", nullable: false),
                    LIC_activation_date = table.Column<System.DateTime>(type: "datetime2", nullable: false),
                    LIC_CW = table.Column<int>(type: "int", nullable: false),
                    LIC_pc_id = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false),
                    LIC_licence_type = table.Column<string>(type: "nvarchar(255)", maxLength: 255, nullable: false),
                    LIC_server = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    LIC_comments = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    LIC_port = table.Column<int>(type: "int", nullable: true),
                    LIC_U_installed_by_id = table.Column<int>(type: "int", nullable: true),
                    LIC_U_activated_id = table.Column<int>(type: "int", nullable: true),
                    LIC_U_expedited_by_id = table.Column<int>(type: "int", nullable: true),
                    LIC_activated_licence_id = table.Column<int>(type: "int", nullable: true),
                    LIC_float_licences_number = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Licences", x => x.LIC_Id);
                    table.ForeignKey(
                        name: "FK_Licences_Projects_LIC_PROJ_id",
                        column: x => x.LIC_PROJ_id,
                        principalTable: "Projects",
                        principalColumn: "PROJ_Id",
                        onDelete: ReferentialAction.NoAction);
                    table.ForeignKey(
                        name: "FK_Licences_SoftwareVersions_LIC_SV_id",
                        column: x => x.LIC_SV_id,
                        principalTable: "SoftwareVersions",
                        principalColumn: "SV_id",
                        onDelete: ReferentialAction.NoAction);
                    // Three separate keys point from Licences to Users, and all of them use
                    // NoAction. Switching them to cascade would give SQL Server several delete
                    // paths from Users into Licences, which it refuses.
                    table.ForeignKey(
                        name: "FK_Licences_Users_LIC_U_activated_id",
                        column: x => x.LIC_U_activated_id,
                        principalTable: "Users",
                        principalColumn: "U_Id",
                        onDelete: ReferentialAction.NoAction);
                    table.ForeignKey(
                        name: "FK_Licences_Users_LIC_U_expedited_by_id",
                        column: x => x.LIC_U_expedited_by_id,
                        principalTable: "Users",
                        principalColumn: "U_Id",
                        onDelete: ReferentialAction.NoAction);
                    table.ForeignKey(
                        name: "FK_Licences_Users_LIC_U_installed_by_id",
                        column: x => x.LIC_U_installed_by_id,
                        principalTable: "Users",
                        principalColumn: "U_Id",
                        onDelete: ReferentialAction.NoAction);
                    // The self-reference lets one licence row point at another through
                    // LIC_activated_licence_id. The column is nullable, so a licence can be
                    // inserted with no target. For example, licence 5 can reference licence 2 only
                    // once licence 2 exists, and licence 2 then cannot be deleted while licence 5
                    // still points at it.
                    table.ForeignKey(
                        name: "FK_Licences_Licences_LIC_activated_licence_id",
                        column: x => x.LIC_activated_licence_id,
                        principalTable: "Licences",
                        principalColumn: "LIC_Id",
                        onDelete: ReferentialAction.NoAction);
                });

            // SQL Server does not index foreign key columns on its own, so each one gets an
            // explicit non-unique index here. These indexes serve joins on the columns and the
            // lookups the database makes when a parent row is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_Licences_LIC_PROJ_id",
                table: "Licences",
                column: "LIC_PROJ_id");

            migrationBuilder.CreateIndex(
                name: "IX_Licences_LIC_SV_id",
                table: "Licences",
                column: "LIC_SV_id");

            migrationBuilder.CreateIndex(
                name: "IX_Licences_LIC_U_activated_id",
                table: "Licences",
                column: "LIC_U_activated_id");

            migrationBuilder.CreateIndex(
                name: "IX_Licences_LIC_U_expedited_by_id",
                table: "Licences",
                column: "LIC_U_expedited_by_id");

            migrationBuilder.CreateIndex(
                name: "IX_Licences_LIC_U_installed_by_id",
                table: "Licences",
                column: "LIC_U_installed_by_id");

            migrationBuilder.CreateIndex(
                name: "IX_Licences_LIC_activated_licence_id",
                table: "Licences",
                column: "LIC_activated_licence_id");

            // Each index must come after the CreateTable for its table. The ten indexes together
            // cover each foreign key column created above exactly once.
            migrationBuilder.CreateIndex(
                name: "IX_Projects_PROJ_COMP_id",
                table: "Projects",
                column: "PROJ_COMP_id");

            migrationBuilder.CreateIndex(
                name: "IX_Projects_PROJ_U_id",
                table: "Projects",
                column: "PROJ_U_id");

            migrationBuilder.CreateIndex(
                name: "IX_SoftwareVersions_SV_SOFT_id",
                table: "SoftwareVersions",
                column: "SV_SOFT_id");

            migrationBuilder.CreateIndex(
                name: "IX_Users_U_COMP_id",
                table: "Users",
                column: "U_COMP_id");
        }

        /// <summary>
        /// Reverts the migration by dropping every table it created, and all rows in them are lost.
        /// A table cannot be dropped while another table's foreign key still references it. So
        /// Licences goes first, and Companies, referenced by Users and Projects, goes last.
        /// Dropping a table also removes its own indexes and foreign keys, so none are dropped
        /// separately.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "Licences");

            // Projects can be dropped only after Licences, which references it, is gone.
            migrationBuilder.DropTable(
                name: "Projects");

            migrationBuilder.DropTable(
                name: "SoftwareVersions");

            // Users follows Projects and Licences, the two tables that hold keys to it.
            migrationBuilder.DropTable(
                name: "Users");

            migrationBuilder.DropTable(
                name: "Softwares");

            // Companies is dropped last because Users and Projects referenced it.
            migrationBuilder.DropTable(
                name: "Companies");
        }
    }
}
