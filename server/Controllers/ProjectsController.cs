/*
 * Creates and edits projects through two POST actions that need authorization. Each action copies
 * the request into locals and parses the date strings. It then runs every check and gathers the
 * failures into a dictionary keyed by field name, so the client gets all problems in one 422
 * response. Only when that dictionary is empty does it write through a per-request
 * LicenceManagementContext and save synchronously. Success returns the refreshed project list from
 * Functions, and Update adds all licences. Save failures become 500 responses with a fixed
 * message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Dynamic;
using System.Linq;
using DashboardMelvotor.Entities;
using LicencesManagementServer.Helpers;
using LicencesManagementServer.Models;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace LicencesManagementServer.Controllers
{
    [ApiController]
    [Route("[controller]/[action]")]
    [EnableCors]
    public class ProjectsController : ControllerBase
    {
        [HttpPost]
        [Authorize()]
        public Object Add(RequestsData.ProjectAddRequest p_Request)
        {
            using var _ProjectDB = new LicenceManagementContext();

            string name = p_Request.Name;
            string purchaseOrder = p_Request.PurchaseOrder;
            string startDateString = p_Request.StartDate;
            string endDateString = p_Request.EndDate;
            string code = p_Request.Code;
            int userId = p_Request.UserId;
            int companyId = p_Request.CompanyId;
            bool maintenance = p_Request.Maintenance;
            string maintenanceStartDateString = p_Request.MaintenanceStartDate;
            string maintenanceEndDateString = p_Request.MaintenanceEndDate;
            string maintenanceObservations = p_Request.MaintenanceObservations;
            int? sponsor = p_Request.Sponsor;
            string type = "customer";
            int? numberOfLicences = p_Request.NumberOfLicences;

            IDictionary<string, List<string>> _Response = new Dictionary<string, List<string>>();

            // The start date is parsed before validation and outside the try block. A start date
            // that DateTime.Parse rejects therefore raises its exception straight out of the
            // action instead of giving a 422.
            DateTime startDate = DateTime.Parse(startDateString);
            DateTime endDate = new DateTime();
            DateTime? maintenanceDateStart = null;
            DateTime? maintenanceDateEnd = null;

            // An empty or null string leaves the maintenance date null.
            if (!string.IsNullOrEmpty(maintenanceStartDateString))
            {
                maintenanceDateStart = DateTime.Parse(maintenanceStartDateString);
            }
            if (!string.IsNullOrEmpty(maintenanceEndDateString))
            {
                maintenanceDateEnd = DateTime.Parse(maintenanceEndDateString);
            }

            // Model errors are stored next to the database checks below rather than returned
            // early, so one response can carry both.
            if (!ModelState.IsValid)
            {
                _Response.Add("Model", Functions.validateModel(ModelState));
            }

            // Both lookups must succeed. The insert below dereferences focalPoint and company
            // without further checks, and it is only reached when no error was recorded.
            var focalPoint = _ProjectDB.Users.Where(c => c.U_Id.Equals(userId)).FirstOrDefault();

            if (focalPoint == null)
            {
                _Response.Add("UserId", new List<string>() { "Focal point doesn't exist." });
            }

            var company = _ProjectDB.Companies.Where(c => c.COMP_Id.Equals(companyId)).FirstOrDefault();

            if (company == null)
            {
                _Response.Add("CompanyId", new List<string>() { "Company doesn't exist." });
            }

            // Purchase orders must be unique across all projects, so any existing match blocks the
            // insert.
            var project = _ProjectDB.Projects.Where(p => p.PROJ_purchase_order.Equals(purchaseOrder)).FirstOrDefault();

            if (project != null)
            {
                _Response.Add("PurchaseOrder", new List<string>() { "Purchase order already exists." });
            }

            // End date is optional: when empty or null it stays default(DateTime) and is not
            // written to the project.
            if (!string.IsNullOrEmpty(endDateString))
            {
                endDate = DateTime.Parse(endDateString);

                // Equal dates pass. Only an end date strictly earlier than the start is rejected.
                if (endDate < startDate)
                {
                    _Response.Add("EndDate", new List<string>() { "The dates are invalid." });

                }
            }

            // An empty code skips the uniqueness check, so any number of projects may share an
            // empty code.
            if (code != "")
            {
                var codeProject = _ProjectDB.Projects.Where(p => p.PROJ_Code.Equals(code)).FirstOrDefault();

                if (codeProject != null)
                {
                    _Response.Add("Code", new List<string>() { "Code already exists." });
                }
            }

            // This is a lifted comparison on nullable dates, so it is false when either date is
            // missing and the order is checked only when both are given. For example, an end one
            // day before the start adds this error.
            if (maintenanceDateEnd < maintenanceDateStart)
            {
                _Response.Add("MaintenanceEndDate", new List<string>() { "The maintenance dates are invalid." });
            }

            // Every check above has run by now, so all recorded failures go back together and
            // nothing is written.
            if (_Response.Count > 0)
            {
                return StatusCode(StatusCodes.Status422UnprocessableEntity, new ValidationResponse<IDictionary<string, List<string>>>(_Response));
            }
            try
            {


                // The variable that held the purchase-order match is reused. It is null here,
                // because a match would already have returned 422.
                project = new Projects();

                project.PROJ_name = name;
                project.PROJ_purchase_order = purchaseOrder;
                project.PROJ_start_date = startDate;

                if (!string.IsNullOrEmpty(endDateString))
                {
                    project.PROJ_end_date = endDate;
                }

                // Both the foreign keys and the navigation properties are set from the entities
                // loaded during validation.
                project.PROJ_U_id = focalPoint.U_Id;
                project.PROJ_COMP_id = company.COMP_Id;
                project.Companies = company;
                project.FocalUser = focalPoint;
                project.PROJ_Code = code;
                project.PROJ_maintenance = maintenance;
                project.PROJ_MANT_start_date = maintenanceDateStart;
                project.PROJ_MANT_end_date = maintenanceDateEnd;
                project.PROJ_MANT_observations = maintenanceObservations;
                project.PROJ_type = type;
                project.PROJ_Sponsor = sponsor;
                // The type is always "customer".
                project.PROJ_number_of_licences = numberOfLicences;

                _ProjectDB.Projects.Add(project);
                // The async save is blocked on so the action stays synchronous. The using
                // declaration disposes the context when the action returns.
                _ProjectDB.SaveChangesAsync().GetAwaiter().GetResult();


                // The body is the full list from Functions.GetProjects, not only the new project.
                return StatusCode(StatusCodes.Status200OK, new ReadResponse<Object>(Functions.GetProjects()));
            }
            catch (Microsoft.EntityFrameworkCore.DbUpdateException e)
            {
                return StatusCode(StatusCodes.Status500InternalServerError, new SuccessResponse<List<string>>(new List<string>() { "Error al guardar los datos" }));
            }
            catch (Exception e)
            {
                return StatusCode(StatusCodes.Status500InternalServerError, new SuccessResponse<List<string>>(new List<string>() { "Hubo un error inesperado" }));
            }
        }

        /// <summary>
        /// This is a partial update. Most fields keep their stored value when the request sends
        /// null or a non-positive id, but the maintenance fields are always overwritten from the
        /// request.
        /// </summary>
        [HttpPost]
        [Authorize()]
        public Object Update(RequestsData.ProjectUpdateRequest p_Request)
        {
            using var _ProjectDB = new LicenceManagementContext();

            string name = p_Request.Name;
            string purchaseOrder = p_Request.PurchaseOrder;
            string startDateString = p_Request.StartDate;
            string endDateString = p_Request.EndDate;
            string code = p_Request.Code;
            int id = p_Request.Id;
            int userId = p_Request.UserId;
            int companyId = p_Request.CompanyId;
            bool maintenance = p_Request.Maintenance;
            string maintenanceStartDateString = p_Request.MaintenanceStartDate;
            string maintenanceEndDateString = p_Request.MaintenanceEndDate;
            string maintenanceObservations = p_Request.MaintenanceObservations;
            int? sponsor = p_Request.Sponsor;

            int? numberOfLicences = p_Request.NumberOfLicences;

            IDictionary<string, List<string>> _Response = new Dictionary<string, List<string>>();

            // As in Add, the start date is parsed outside the try block, so a date that
            // DateTime.Parse rejects throws here instead of giving a 422.
            DateTime startDate = DateTime.Parse(startDateString);
            DateTime endDate = new DateTime();
            DateTime? maintenanceDateStart = null;
            DateTime? maintenanceDateEnd = null;

            if (!string.IsNullOrEmpty(maintenanceStartDateString))
            {
                maintenanceDateStart = DateTime.Parse(maintenanceStartDateString);
            }
            if (!string.IsNullOrEmpty(maintenanceEndDateString))
            {
                maintenanceDateEnd = DateTime.Parse(maintenanceEndDateString);
            }

            if (!ModelState.IsValid)
            {
                _Response.Add("Model", Functions.validateModel(ModelState));
            }

            Users focalPoint = null;
            Companies company = null;

            // A user or company id of zero or less means leave it unchanged, so no lookup happens
            // and no error is recorded.
            if (userId > 0)
            {
                focalPoint = _ProjectDB.Users.Where(c => c.U_Id.Equals(userId)).FirstOrDefault();

                if (focalPoint == null)
                {
                    _Response.Add("FocalPoint", new List<string>() { "Focal point doesn't exist." });
                }
            }

            if (companyId > 0)
            {
                company = _ProjectDB.Companies.Where(c => c.COMP_Id.Equals(companyId)).FirstOrDefault();

                if (company == null)
                {
                    _Response.Add("Company", new List<string>() { "Company doesn't exist." });
                }
            }

            // A missing project is only recorded as an error. Because of the 422 return,
            // projectIdSearch is non-null inside the try.
            var projectIdSearch = _ProjectDB.Projects.Where(p => p.PROJ_Id.Equals(id)).FirstOrDefault();

            if (projectIdSearch == null)
            {
                _Response.Add("Project", new List<string>() { "Project doesn't exist." });
            }

            var project = _ProjectDB.Projects.Where(p => p.PROJ_purchase_order.Equals(purchaseOrder)).FirstOrDefault();

            // The project's own purchase order does not count as a duplicate, so resubmitting
            // unchanged values passes.
            if (project != null && project.PROJ_Id != id)
            {
                _Response.Add("PurchaseOrder", new List<string>() { "Purchase order already exists." });
            }



            if (!string.IsNullOrEmpty(endDateString))
            {
                endDate = DateTime.Parse(endDateString);

                if (endDate < startDate)
                {
                    _Response.Add("EndDate", new List<string>() { "The dates are invalid." });

                }
            }

            if (code != "")
            {
                var codeProject = _ProjectDB.Projects.Where(p => p.PROJ_Code.Equals(code)).FirstOrDefault();

                // As with the purchase order, a match on this same project is not a conflict, and
                // an empty code skips the lookup entirely.
                if (codeProject != null && codeProject.PROJ_Id != id)
                {
                    _Response.Add("Code", new List<string>() { "Code already exists." });
                }
            }

            if (maintenanceDateEnd < maintenanceDateStart)
            {
                _Response.Add("MaintenanceEndDate", new List<string>() { "The maintenance dates are invalid." });
            }

            // A positive floating-server licence count is saved with the project below, so it is
            // left as it was when the update is rejected.
            if (numberOfLicences > 0)
            {

                // Matches only the current licence (not an extended one) of this project whose
                // software is named exactly "License Floating Server".
                var floatingServerLicence = _ProjectDB.Licences.Include(l => l.SoftwareVersions.Software).Where(l => l.LIC_PROJ_id == id && l.SoftwareVersions.Software.SOFT_name == "License Floating Server" && l.LIC_activated_licence_id == null).FirstOrDefault();

                if (floatingServerLicence != null)
                {
                    // This changes a tracked licence entity, so the same SaveChanges call that
                    // writes the project also writes this count.
                    floatingServerLicence.LIC_float_licences_number = numberOfLicences;
                }
            }

            if (_Response.Count > 0)
            {
                return StatusCode(StatusCodes.Status422UnprocessableEntity, new ValidationResponse<IDictionary<string, List<string>>>(_Response));
            }
            try
            {
                // Null keeps the stored name, while an empty string is written as given. The same
                // holds for purchase order and code.
                projectIdSearch.PROJ_name = name != null ? name : projectIdSearch.PROJ_name;
                projectIdSearch.PROJ_purchase_order = purchaseOrder != null ? purchaseOrder : projectIdSearch.PROJ_purchase_order;
                projectIdSearch.PROJ_start_date = startDateString != null ? startDate : projectIdSearch.PROJ_start_date;
                // A null end date keeps the stored one; an empty one leaves the project without
                // one, as Add does.
                projectIdSearch.PROJ_end_date = endDateString == null ? projectIdSearch.PROJ_end_date : endDateString != "" ? endDate : null;
                // Each id and its navigation property follow the same condition, so they stay
                // consistent. For example, userId 0 keeps both PROJ_U_id and FocalUser.
                projectIdSearch.PROJ_U_id = userId > 0 ? userId : projectIdSearch.PROJ_U_id;
                projectIdSearch.PROJ_COMP_id = companyId > 0 ? companyId : projectIdSearch.PROJ_COMP_id;
                projectIdSearch.Companies = companyId > 0 ? company : projectIdSearch.Companies;
                projectIdSearch.FocalUser = userId > 0 ? focalPoint : projectIdSearch.FocalUser;
                projectIdSearch.PROJ_Code = code != null ? code : projectIdSearch.PROJ_Code;
                // The maintenance flag, dates and observations are copied unconditionally, so
                // leaving out a maintenance date clears the stored one.
                projectIdSearch.PROJ_maintenance = maintenance;
                projectIdSearch.PROJ_MANT_start_date = maintenanceDateStart;
                projectIdSearch.PROJ_MANT_end_date = maintenanceDateEnd;
                projectIdSearch.PROJ_MANT_observations = maintenanceObservations;
                // A null, zero or negative sponsor or licence count keeps the stored value, since
                // the lifted > comparison on null yields false.
                projectIdSearch.PROJ_Sponsor = sponsor > 0 ? sponsor : projectIdSearch.PROJ_Sponsor;
                projectIdSearch.PROJ_number_of_licences = numberOfLicences > 0 ? numberOfLicences : projectIdSearch.PROJ_number_of_licences;

                _ProjectDB.SaveChangesAsync().GetAwaiter().GetResult();

                // Licences are returned as well because the floating server licence count may have
                // changed in this request.
                return StatusCode(StatusCodes.Status200OK, new ReadResponse<Object, Object>(Functions.GetProjects(), Functions.GetAllLicences()));
            }
            catch (Microsoft.EntityFrameworkCore.DbUpdateException e)
            {
                return StatusCode(StatusCodes.Status500InternalServerError, new SuccessResponse<List<string>>(new List<string>() { "Error al guardar los datos" }));
            }
            catch (Exception e)
            {
                return StatusCode(StatusCodes.Status500InternalServerError, new SuccessResponse<List<string>>(new List<string>() { "Hubo un error inesperado" }));
            }
        }
    }
}
