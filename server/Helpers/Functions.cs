/*
 * Reads the licence-management database and turns rows into plain lists, plus one helper that
 * flattens model-state errors into messages. Each query helper opens its own context in a using
 * declaration, projects entities to anonymous objects with camelCase property names, and
 * materializes the result with ToList before the context is disposed at method exit. No state is
 * shared between calls, so they can run in any order. GetAllKpis differs from the rest: it runs
 * one raw SQL statement that computes four counters as a single row and maps it onto Kpis.
 */
using LicencesManagementServer.Models;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using static System.Net.Mime.MediaTypeNames;

namespace LicencesManagementServer.Helpers
{
    /// <summary>
    /// Static query helpers. Each method creates its own context and returns a list of anonymous
    /// objects, so callers get plain data rather than tracked entities.
    /// </summary>
    public static class Functions
    {
        /// <summary>
        /// Only the messages are kept and the field keys are dropped, so a caller cannot tell which
        /// field failed. Messages come in the dictionary's enumeration order, and duplicates are
        /// not removed. An error recorded from an exception carries an empty ErrorMessage, so it
        /// shows up as an empty string.
        /// </summary>
        public static List<string> validateModel(ModelStateDictionary model)
        {
            var result = new List<string>();

            // Flattens the errors of every field into one list. A valid model gives an empty list.
            foreach (var item in model.Values.Select(d => d.Errors))
            {
                result.AddRange(item.Select(error => error.ErrorMessage));
            }

            return result;
        }

        /// <summary>
        /// Unlike the other helpers, this loads whole Licence entities before projecting, so memory
        /// use grows with the full table. Licences with equal end dates have no secondary order, so
        /// their relative order is not fixed. SQL Server sorts NULL end dates last when descending.
        /// </summary>
        public static object GetAllLicences()
        {
            using LicenceManagementContext db = new LicenceManagementContext();

            // Ordering runs in SQL. ToList then loads every licence before the projection, so the
            // Select runs in memory. The newest end date comes first.
            var query = db.Licences.OrderByDescending(lic => lic.LIC_end_date).ToList().Select(lic => new
            {
                id = lic.LIC_Id,
                changeType = lic.LIC_change_type,
                activationDate = lic.LIC_activation_date,
                endDate = lic.LIC_end_date,
                cw = lic.LIC_CW,
                comments = lic.LIC_comments,
                pcId = lic.LIC_pc_id,
                licenceType = lic.LIC_licence_type,
                expeditedByUserId = lic.LIC_U_expedited_by_id,
                activatedUserId = lic.LIC_U_activated_id,
                installedByUserId = lic.LIC_U_installed_by_id,
                projectId = lic.LIC_PROJ_id,
                softwareVersionId = lic.LIC_SV_id,
                server = lic.LIC_server,
                port = lic.LIC_port,
                floatLicencesNumber = lic.LIC_float_licences_number,
                activateLicenceId = lic.LIC_activated_licence_id,
                training = lic.LIC_training
            });

            // The Select over the in-memory list is lazy. ToList runs it here, so the caller gets
            // a finished list rather than a deferred sequence.
            return query.ToList();
        }

        public static object GetSoftwares()
        {
            using LicenceManagementContext db = new LicenceManagementContext();

            // The Select is translated to SQL, so only these three columns are read and no
            // entities are tracked by the context.
            var query = db.Softwares.Select(co => new
            {
                id = co.SOFT_Id,
                img = co.SOFT_img,
                name = co.SOFT_name,
            });

            // ToList has to run before return. The using declaration disposes db when the method
            // exits, and enumerating the query after that would throw ObjectDisposedException.
            return query.ToList();
        }

        public static object GetCompanies()
        {
            using LicenceManagementContext db = new LicenceManagementContext();

            // No OrderBy is applied, so rows arrive in whatever order the database returns them.
            var query = db.Companies.Select(co => new
            {
                id = co.COMP_Id,
                img = co.COMP_img,
                name = co.COMP_name,
                cif = co.COMP_CIF,
                country = co.COMP_country,
                city = co.COMP_city,
                type = co.COMP_type
            });

            return query.ToList();
        }

        public static object GetUsers()
        {
            using LicenceManagementContext db = new LicenceManagementContext();

            // companyId holds only the raw key, because the company is not joined. Callers match
            // it against the ids from GetCompanies.
            var query = db.Users.Select(co => new
            {
                id = co.U_Id,
                img = co.U_img,
                name = co.U_name,
                surname = co.U_Surname,
                email = co.U_email,
                emailSecondary = co.U_email_secondary,
                companyId = co.U_COMP_id,
                advancedTrainingDate = co.U_advanced_training_date,
                expertTrainingDate = co.U_expert_training_date,
                masterTrainingDate = co.U_master_training_date
            });

            return query.ToList();
        }

        public static object GetSoftwaresVersions()
        {
            using LicenceManagementContext db = new LicenceManagementContext();

            // softwareId matches the ids from GetSoftwares, and softwareVersionId in
            // GetAllLicences points at the id here.
            var query = db.SoftwareVersions.Select(sv => new
            {
                id = sv.SV_id,
                version = sv.SV_version,
                softwareId = sv.SV_SOFT_id
            });

            return query.ToList();
        }

        /// <summary>
        /// Every project is returned, whether or not it has maintenance. GetMaintenance returns the
        /// filtered subset.
        /// </summary>
        public static object GetProjects()
        {
            using LicenceManagementContext db = new LicenceManagementContext();

            // This has no try/catch; database errors reach the caller, as in the other helpers.
            var query = db.Projects.Select(co => new
            {
                id = co.PROJ_Id,
                name = co.PROJ_name,
                purchaseOrder = co.PROJ_purchase_order,
                startDate = co.PROJ_start_date,
                endDate = co.PROJ_end_date,
                userId = co.PROJ_U_id,
                companyId = co.PROJ_COMP_id,
                code = co.PROJ_Code,
                maintenance = co.PROJ_maintenance,
                maintenanceStartDate = co.PROJ_MANT_start_date,
                maintenanceEndDate = co.PROJ_MANT_end_date,
                maintenanceObservations = co.PROJ_MANT_observations,
                sponsor = co.PROJ_Sponsor,
                type = co.PROJ_type,
                numberOfLicences = co.PROJ_number_of_licences
            });

            return query.ToList();
        }

        public static object GetMaintenance()
        {
            using LicenceManagementContext db = new LicenceManagementContext();

            // Only projects with the maintenance flag set to true are returned. Rows where the
            // flag is false are excluded. The shape matches GetProjects but leaves out type and
            // numberOfLicences.
            var query = db.Projects.Where(co => co.PROJ_maintenance == true).Select(co => new
            {
                id = co.PROJ_Id,
                name = co.PROJ_name,
                purchaseOrder = co.PROJ_purchase_order,
                startDate = co.PROJ_start_date,
                endDate = co.PROJ_end_date,
                userId = co.PROJ_U_id,
                companyId = co.PROJ_COMP_id,
                code = co.PROJ_Code,
                maintenance = co.PROJ_maintenance,
                maintenanceStartDate = co.PROJ_MANT_start_date,
                maintenanceEndDate = co.PROJ_MANT_end_date,
                maintenanceObservations = co.PROJ_MANT_observations,
                sponsor = co.PROJ_Sponsor
            });

            return query.ToList();
        }

        /// <summary>
        /// Inner joins mean a licence missing its project, company, version or software row is
        /// never counted. ActiveUsersCount also needs an activated user through the Users join and
        /// a licence type other than trial. A NULL licence type fails the != test and is dropped.
        /// ActiveLicenceCount sums seats rather than rows: a licence with a float number of 5 adds
        /// 5, and a normal-change licence of the named software with a float number of 0 or NULL
        /// adds 1. Anything else adds 0. SUM over no matching rows yields NULL, not 0.
        /// </summary>
        public static object GetAllKpis()
        {
            using LicenceManagementContext db = new LicenceManagementContext();

            // Every subquery skips the excluded company and counts only licences whose
            // activated-licence link is NULL. BETWEEN is inclusive at both ends, so a licence
            // ending today still counts. A licence with a NULL activation or end date never
            // counts.
            var query = @"
-- TOTAL DE USUARIOS ACTIVOS, LICENCIAS ACTIVAS, LICENCIAS NUEVAS Y LICENCIAS TRIAL
-- ====================================================================================

SELECT
    -- Número de usuarios activos a día de hoy
    (SELECT COUNT(1) 
     FROM [LicenceManagement].[dbo].[Licences] AS L
     INNER JOIN [LicenceManagement].[dbo].[Users] AS U 
     ON L.LIC_U_activated_id = U.U_Id
     INNER JOIN [LicenceManagement].[dbo].[Projects] AS P 
     ON L.LIC_PROJ_id = P.PROJ_Id
     INNER JOIN [LicenceManagement].[dbo].[Companies] AS C 
     ON P.PROJ_COMP_id = C.COMP_Id
     INNER JOIN [LicenceManagement].[dbo].[SoftwareVersions] AS SV 
     ON L.LIC_SV_id = SV.SV_id
     INNER JOIN [LicenceManagement].[dbo].[Softwares] AS S 
     ON SV.SV_SOFT_id = S.SOFT_Id
     WHERE 
         C.COMP_name != 'DalreRex'  -- Excluye esta compañía
         AND (LOWER(L.LIC_licence_type) != 'trial' AND S.SOFT_name = 'RTM Pro')
         AND GETDATE() BETWEEN L.LIC_activation_date AND L.LIC_end_date -- Licencias activas
         AND L.LIC_activated_licence_id IS NULL) AS ActiveUsersCount,

    -- Número de licencias activas
    (SELECT SUM(
        CASE 
            WHEN L.LIC_FLOAT_LICENCES_NUMBER > 0 THEN L.LIC_FLOAT_LICENCES_NUMBER 
            WHEN S.SOFT_name = 'RTM Pro' AND LOWER(L.LIC_change_type) = 'normal' THEN 1 
            ELSE 0
        END)
     FROM [LicenceManagement].[dbo].[Licences] AS L
     INNER JOIN [LicenceManagement].[dbo].[Projects] AS P 
     ON L.LIC_PROJ_id = P.PROJ_Id
     INNER JOIN [LicenceManagement].[dbo].[Companies] AS C 
     ON P.PROJ_COMP_id = C.COMP_Id
     INNER JOIN [LicenceManagement].[dbo].[SoftwareVersions] AS SV 
     ON L.LIC_SV_id = SV.SV_id
     INNER JOIN [LicenceManagement].[dbo].[Softwares] AS S 
     ON SV.SV_SOFT_id = S.SOFT_Id
     WHERE 
         C.COMP_name != 'DalreRex' 
         AND (S.SOFT_name = 'License Floating Server' OR (S.SOFT_name = 'RTM Pro' AND LOWER(L.LIC_change_type) = 'normal'))
         AND L.LIC_activated_licence_id IS NULL
         AND GETDATE() BETWEEN L.LIC_activation_date AND L.LIC_end_date) AS ActiveLicenceCount,

    -- Número de licencias nuevas
    (SELECT COUNT(1)
     FROM [LicenceManagement].[dbo].[Licences] AS L
     INNER JOIN [LicenceManagement].[dbo].[Projects] AS P 
     ON L.LIC_PROJ_id = P.PROJ_Id
     INNER JOIN [LicenceManagement].[dbo].[Companies] AS C 
     ON P.PROJ_COMP_id = C.COMP_Id
     INNER JOIN [LicenceManagement].[dbo].[SoftwareVersions] AS SV 
     ON L.LIC_SV_id = SV.SV_id
     INNER JOIN [LicenceManagement].[dbo].[Softwares] AS S 
     ON SV.SV_SOFT_id = S.SOFT_Id
     WHERE 
         C.COMP_name != 'DalreRex'  -- Excluye esta compañía
         AND GETDATE() BETWEEN L.LIC_activation_date AND L.LIC_end_date  -- Licencias activas
         AND L.LIC_activated_licence_id IS NULL
         AND L.LIC_activation_date >= DATEFROMPARTS(YEAR(GETDATE()), MONTH(GETDATE()), 1)) AS NewLicenceCount,

    -- Número de licencias trial
    (SELECT COUNT(1)
     FROM [LicenceManagement].[dbo].[Licences] AS L
     INNER JOIN [LicenceManagement].[dbo].[Projects] AS P 
     ON L.LIC_PROJ_id = P.PROJ_Id
     INNER JOIN [LicenceManagement].[dbo].[Companies] AS C 
     ON P.PROJ_COMP_id = C.COMP_Id
     INNER JOIN [LicenceManagement].[dbo].[SoftwareVersions] AS SV 
     ON L.LIC_SV_id = SV.SV_id
     INNER JOIN [LicenceManagement].[dbo].[Softwares] AS S 
     ON SV.SV_SOFT_id = S.SOFT_Id
     WHERE 
         C.COMP_name != 'DalreRex'  -- Excluye esta compañía
         AND S.SOFT_name = 'RTM Pro' -- Filtra por el software RTM Pro
         AND LOWER(L.LIC_licence_type) = 'trial' -- Filtra por licencias de tipo 'trial'
         AND L.LIC_activated_licence_id IS NULL
         AND GETDATE() BETWEEN L.LIC_activation_date AND L.LIC_end_date) AS TrialLicenceCount;
";

            // AsEnumerable is needed because the raw SQL ends in a semicolon and holds comments,
            // so EF Core cannot wrap it as a subquery. Without it, FirstOrDefault would be
            // composed into the SQL. The outer SELECT of scalar subqueries always yields exactly
            // one row, so kpis is not null while the query succeeds.
            var kpis = db.Set<Kpis>().FromSqlRaw(query).AsEnumerable().FirstOrDefault();

            // NewLicenceCount has no software or type filter, so trials count too. Its lower bound
            // from DATEFROMPARTS is midnight on the first day of the current month. A licence
            // activated earlier this month that is still active counts; one activated last month
            // does not. LOWER makes the trial match case-insensitive, so 'Trial' and 'TRIAL' both
            // count. GETDATE reads the database server's clock, not the web server's.
            return kpis;
        }
        
    }
}
