/*
 * Seeds rows for the tests, inserting each through ServerFixture.Insert and returning it with its
 * generated id. Tests then chain those ids into later rows, such as a company id into a user and a
 * project. Names, purchase orders, codes and version strings get a GUID-based suffix so rows from
 * different tests do not clash in the one shared database. Ids reads the id of each item in a JSON
 * array answered by the server.
 */
using System;
using System.Linq;
using System.Text.Json;
using LicencesManagementServer.Models;

namespace LicencesManagementServer.Tests
{
    /// <summary>
    /// Rows put straight into the stand-in database, each with a name no other test uses.
    /// </summary>
    public static class TestData
    {
        /// <summary>
        /// The suffix is the first eight hex digits of a new GUID, giving values like "PO
        /// 1a2b3c4d".
        /// </summary>
        public static string Unique(string prefix) => prefix + " " + Guid.NewGuid().ToString("N").Substring(0, 8);

        public static Companies Company(string name = null) =>
            ServerFixture.Insert(new Companies { COMP_name = name ?? Unique("Company") });

        public static Users User(int companyId) =>
            ServerFixture.Insert(new Users { U_name = Unique("Name"), U_Surname = "Surname", U_COMP_id = companyId });

        /// <summary>
        /// The software of that name, added when the database lacks it.
        /// </summary>
        public static Softwares Software(string name = null)
        {
            using (var db = new LicenceManagementContext())
            {
                // A named software is looked up and reused, so repeated calls share one row;
                // without a name a new, uniquely named row is always inserted. If several rows
                // share the name, FirstOrDefault returns any one of them.
                var software = name == null ? null : db.Softwares.FirstOrDefault(s => s.SOFT_name == name);
                return software ?? ServerFixture.Insert(new Softwares { SOFT_name = name ?? Unique("Software") });
            }
        }

        public static SoftwareVersions Version(int softwareId) =>
            ServerFixture.Insert(new SoftwareVersions { SV_SOFT_id = softwareId, SV_version = Unique("v") });

        /// <summary>
        /// userId may stay null, leaving the project without a user; the start date is today and
        /// the end date keeps its default.
        /// </summary>
        public static Projects Project(int companyId, int? userId = null, bool maintenance = false) =>
            ServerFixture.Insert(new Projects
            {
                PROJ_COMP_id = companyId,
                PROJ_U_id = userId,
                PROJ_name = Unique("Project"),
                PROJ_purchase_order = Unique("PO"),
                PROJ_Code = Unique("Code"),
                PROJ_maintenance = maintenance,
                PROJ_start_date = DateTime.Today
            });

        /// <summary>
        /// The defaults give a Floating, Normal licence on PC-1 with no activating user or float
        /// count; tests pass "Server" with a floating-server version to give the project its server
        /// licence.
        /// </summary>
        public static Licences Licence(int projectId, int versionId, DateTime activation, DateTime end, string licenceType = "Floating", string changeType = "Normal", int? activatedUserId = null, int? floatLicences = null) =>
            ServerFixture.Insert(new Licences
            {
                LIC_PROJ_id = projectId,
                LIC_SV_id = versionId,
                LIC_activation_date = activation,
                LIC_end_date = end,
                LIC_licence_type = licenceType,
                LIC_change_type = changeType,
                LIC_U_activated_id = activatedUserId,
                LIC_float_licences_number = floatLicences,
                LIC_pc_id = "PC-1"
            });

        public static int[] Ids(JsonElement list) =>
            list.EnumerateArray().Select(item => item.GetProperty("id").GetInt32()).ToArray();
    }
}
