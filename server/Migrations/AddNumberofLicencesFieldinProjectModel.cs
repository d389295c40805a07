/*
 * Schema migration that adds a nullable integer column PROJ_number_of_licences to Projects on
 * apply and drops it on revert.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace LicencesManagementServer.Migrations
{
    public partial class AddNumberofLicencesFieldinProjectModel : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows already in Projects get NULL rather than needing a default.
            migrationBuilder.AddColumn<int>(
                name: "PROJ_number_of_licences",
                table: "Projects",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverting deletes any values stored in this column.
            migrationBuilder.DropColumn(
                name: "PROJ_number_of_licences",
                table: "Projects");
        }
    }
}
