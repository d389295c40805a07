/*
 * Swaps a non-null boolean alert column from Users to Licences, and Down reverses the swap; flag
 * values are not carried across in either direction.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace LicencesManagementServer.Migrations
{
    public partial class licenceAlert : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "U_Alert",
                table: "Users");

            // Because the column is non-null, existing Licences rows get false as their value.
            migrationBuilder.AddColumn<bool>(
                name: "LIC_Alert",
                table: "Licences",
                nullable: false,
                defaultValue: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "LIC_Alert",
                table: "Licences");

            // Every restored U_Alert value is false, whatever it held before Up ran.
            migrationBuilder.AddColumn<bool>(
                name: "U_Alert",
                table: "Users",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }
    }
}
