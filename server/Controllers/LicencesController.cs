/*
 * Creates, extends and edits licence rows through three authorised POST actions, each opening its
 * own LicenceManagementContext. Every action copies the request into locals, gathers each problem
 * into one dictionary keyed by field, and answers 422 with a ValidationResponse if any were found.
 * Otherwise it writes the licence, saves, and answers 200 with the whole list from
 * Functions.GetAllLicences. The project's licence for the software named "License Floating Server"
 * sets the dates of the project's floating licences, which are realigned when that licence is
 * created, extended or edited. Extensions chain through LIC_activated_licence_id, with null
 * marking the newest licence.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using DbUpdateException = Microsoft.EntityFrameworkCore.DbUpdateException;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using DashboardMelvotor.Entities;
using LicencesManagementServer.Controllers.RequestsData;
using LicencesManagementServer.Controllers.ResponsesData;
using LicencesManagementServer.Helpers;
using LicencesManagementServer.Models;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace LicencesManagementServer.Controllers
{
    /// <summary>
    /// Routed as controller/action, so the actions answer at Licences/Add, Licences/AddExtend and
    /// Licences/Update, and each also carries the Authorize attribute.
    /// </summary>
    [EnableCors]
    [ApiController]
    [Route("[controller]/[action]")]
    public class LicencesController : ControllerBase
    {
        /// <summary>
        /// Creates one licence as the head of a new chain. Checks run in a fixed order: model
        /// state, the refused change type, the date fallback from the floating server, the floating
        /// server rules, date parsing, the three users (only for Activate), project, software and
        /// version. The row is built and saved only if the dictionary is still empty, together with
        /// any floating licences whose dates were realigned on the way.
        /// </summary>
        [HttpPost]
        [Authorize()]
        public object Add(LicenceAddRequest p_Request)
        {
            int? projectId = p_Request.ProjectId;
            int? softwareId = p_Request.SoftwareId;
            int? softwareVersionId = p_Request.SoftwareVersionId;
            int? activatedUserId = p_Request.ActivatedUserId;
            int? installedByUserId = p_Request.InstalledByUserId;
            int? expeditedByUserId = p_Request.ExpeditedByUserId;
            string pcId = p_Request.PCId;
            string changeType = p_Request.ChangeType;
            string comments = p_Request.Comments;
            string licenceType = p_Request.LicenceType;
            string activationDate = p_Request.ActivationDate;
            string endDate = p_Request.EndDate;
            string server = p_Request.Server;
            int port = p_Request.Port;
            int floatLicencesNumber = p_Request.FloatLicencesNumber;
            int? activateLicenceId = p_Request.ActivateLicenceId;
            bool licenceAlert = p_Request.LicenceAlert;
            bool training = p_Request.training;

            // Placeholders only: each is replaced when its string parses, and a failed parse adds
            // an error that returns 422, so Now never reaches the stored licence.
            DateTime parsedActivationDate = DateTime.Now;
            DateTime parsedEndDate = DateTime.Now;

            using LicenceManagementContext context = new LicenceManagementContext();

            Projects project;
            Users user;
            Softwares software;
            Licences licence;

            // Keys name the field and values hold its messages. Most checks use Add, which throws
            // on a key already present. The date checks use the indexer instead because they can
            // fire once per floating licence and again for the licence itself, and each time they
            // just replace the entry.
            IDictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

            if (!ModelState.IsValid)
            {
                // All model binding messages go under the single key Model.
                errors.Add("Model", Functions.validateModel(ModelState));
            }
            // A change type of "not possible" is refused outright, but the checks below still run,
            // so the caller gets every error at once.
            if(changeType == "not possible")
            {
                errors.Add("Not possible", new List<string> { "Not possible to extend." });
            }
            // With both dates blank, the new licence borrows the dates of the project's current
            // floating server. The copied strings carry a fixed time, so a server activated on
            // some day at 08:30 yields that same day at 10:00 once parsed below. If only one date
            // is blank there is no fallback, and the blank one fails to parse later.
            if (string.IsNullOrWhiteSpace(activationDate) && string.IsNullOrWhiteSpace(endDate))
            {
                // A null LIC_activated_licence_id selects the head of the server's chain, not a
                // licence that an extension has superseded.
                Licences floatingServer = context.Licences.Include(l => l.SoftwareVersions.Software).FirstOrDefault(l => l.LIC_PROJ_id == projectId && l.SoftwareVersions.Software.SOFT_name == "License Floating Server" && l.LIC_activated_licence_id == null);
                if (floatingServer != null)
                {
                    activationDate = floatingServer.LIC_activation_date.ToString("yyyy-MM-dd") + "T10:00:00";
                    endDate = floatingServer.LIC_end_date.ToString("yyyy-MM-dd") + "T10:00:00";
                }
                else
                {
                    errors.Add("Date", new List<string> { "Floating License Server doesn't exist in the current project " });
                }
            }
            // The server software is found by its exact name, and its id is compared with the
            // requested one to tell whether the new licence is itself the floating server.
            software = context.Softwares.Where(c => c.SOFT_name.Equals("License Floating Server")).FirstOrDefault();
            if (software.SOFT_Id == softwareId)
            {
                // This query drops the head filter, so any server licence in the project, even a
                // superseded one, blocks a second server here, and a later server licence has to
                // come through AddExtend.
                Licences existingServer = context.Licences.Include(l => l.SoftwareVersions.Software).FirstOrDefault(l => l.LIC_PROJ_id == projectId && l.SoftwareVersions.Software.SOFT_name == "License Floating Server");
                if (existingServer != null)
                {
                    errors.Add("Date", new List<string> { "Floating License Server already exists in the current project " });
                }
                else
                {
                    // Every Floating licence of the project except the server gets the new
                    // server's dates. The rows are loaded as tracked entities, so these
                    // assignments are written only by the save after validation.
                    List<Licences> otherLicences = context.Licences.Where(l => l.LIC_PROJ_id == projectId && l.LIC_licence_type == "Floating" && l.SoftwareVersions.Software.SOFT_name != "License Floating Server").ToList();
                    foreach (Licences floatLicence in otherLicences)
                    {
                        try
                        {
                            // DateTime.Parse reads with the current culture, and a null string
                            // throws as well. Both cases become a date error here and again in the
                            // parse below.
                            floatLicence.LIC_activation_date = DateTime.Parse(activationDate);
                        }
                        catch (Exception)
                        {
                            errors["ActivationDate"] = new List<string> { "Date format is incorrect." };
                        }
                        try
                        {
                            floatLicence.LIC_end_date = DateTime.Parse(endDate);
                        }
                        catch (Exception)
                        {
                            errors["EndDate"] = new List<string> { "Date format is incorrect." };
                        }
                    }
                    // The realigned dates are saved with the new licence, so a request that ends
                    // with a 422 leaves them as they were.
                }
            }

            try
            {
                // These parses decide the stored dates. When the fallback above ran, they read the
                // server's copied dates back.
                parsedActivationDate = DateTime.Parse(activationDate);
            }
            catch (Exception)
            {
                errors["ActivationDate"] = new List<string> { "Date format is incorrect." };
            }
            try
            {
                parsedEndDate = DateTime.Parse(endDate);
            }
            catch (Exception)
            {
                errors["EndDate"] = new List<string> { "Date format is incorrect." };
            }
            // Only an Activate change requires the three users to exist. For other change types
            // the ids are still looked up, but they may be null or unknown and are stored as sent.
            user = context.Users.Where(c => c.U_Id.Equals(activatedUserId)).FirstOrDefault();
            if (user == null && changeType == "Activate")
            {
                Response.StatusCode = StatusCodes.Status422UnprocessableEntity;
                errors.Add("ActivatedUserId", new List<string> { "Activated user doesn't exist." });
            }
            user = context.Users.Where(c => c.U_Id.Equals(installedByUserId)).FirstOrDefault();
            if (user == null && changeType == "Activate")
            {
                errors.Add("InstalledByUserId", new List<string> { "Installed user doesn't exist." });
            }
            user = context.Users.Where(c => c.U_Id.Equals(expeditedByUserId)).FirstOrDefault();
            if (user == null && changeType == "Activate")
            {
                errors.Add("ExpeditedByUserId", new List<string> { "Expedited user doesn't exist." });
            }
            // Project and software must exist whatever the change type.
            project = context.Projects.Where(p => p.PROJ_Id.Equals(projectId)).FirstOrDefault();
            if (project == null)
            {
                errors.Add("Project", new List<string> { "Project doesn't exist." });
            }
            software = context.Softwares.Where(c => c.SOFT_Id.Equals(softwareId)).FirstOrDefault();
            if (software == null)
            {
                errors.Add("Software", new List<string> { "Software doesn't exist." });
            }
            // Zero is refused here. A null version id passes this check and fails at
            // softwareVersionId.Value below, inside the try, where it becomes the generic 500
            // response.
            if (softwareVersionId == 0)
            {
                errors.Add("Version", new List<string> { "Software version cannot be empty." });
            }
            // This is the single gate between checking and writing: with any error, the response
            // lists them all and the context is disposed unsaved.
            if (errors.Count > 0)
            {
                Response.StatusCode = StatusCodes.Status422UnprocessableEntity;
                return StatusCode(StatusCodes.Status422UnprocessableEntity, new ValidationResponse<IDictionary<string, List<string>>>(errors));
            }

            /// We get the current calendar 
            /// UsCulture has a Sunday starting week
            /// Flemish culture has Monday start the week, but it becomes messy when Sunday belongs to the next week
            CultureInfo cultureInfo = new CultureInfo("en-US");
            // en-US gives the FirstDay week rule with Sunday as the first day: the week holding
            // January 1 is week 1, and each Sunday starts the next one.
            Calendar calendar = cultureInfo.Calendar;
            CalendarWeekRule calendarWeekRule = cultureInfo.DateTimeFormat.CalendarWeekRule;
            DayOfWeek firstDayOfWeek = cultureInfo.DateTimeFormat.FirstDayOfWeek;

            try
            {
                licence = new Licences();

                licence.LIC_PROJ_id = projectId.Value;
                licence.LIC_SV_id = softwareVersionId.Value;
                licence.LIC_U_activated_id = activatedUserId;
                licence.LIC_U_expedited_by_id = expeditedByUserId;
                licence.LIC_U_installed_by_id = installedByUserId;
                licence.LIC_change_type = changeType;
                // A null comment becomes "No comments.", while an empty string is stored as sent.
                licence.LIC_comments = comments != null ? comments : "No comments.";
                licence.LIC_pc_id = pcId;
                licence.LIC_licence_type = licenceType;
                licence.LIC_activation_date = parsedActivationDate;
                licence.LIC_end_date = parsedEndDate;
                // Calendar week of the activation date under those settings. For example, in a
                // year that begins on a Saturday, the following Sunday is already week 2, and when
                // that year is a leap year its last day falls in week 54.
                licence.LIC_CW = calendar.GetWeekOfYear(parsedActivationDate, calendarWeekRule, firstDayOfWeek);
                licence.LIC_port = port;
                licence.LIC_server = server;
                licence.LIC_float_licences_number = floatLicencesNumber;
                // A new licence starts as the head of its own chain.
                licence.LIC_activated_licence_id = null;
                licence.LIC_Alert = licenceAlert;
                licence.LIC_training = training;

                // Local server time, which the next line also writes to the console.
                DateTime creationDate = DateTime.Now; 
                Console.WriteLine(creationDate.ToString());
                licence.LIC_Creation_Date = creationDate;


                context.Licences.Add(licence);
                // This save runs the insert, with any realigned floating licences, and the second
                // save has nothing left to write. A DbUpdateException from it becomes the 500
                // response below.
                context.SaveChangesAsync().GetAwaiter().GetResult();

                context.SaveChangesAsync().GetAwaiter().GetResult();

                // The success body is the full licence list from Functions.GetAllLicences, not
                // just the new row.
                return StatusCode(StatusCodes.Status200OK, new SuccessResponse<object>(Functions.GetAllLicences()));

            }
            catch (DbUpdateException)
            {
                return StatusCode(StatusCodes.Status500InternalServerError, new ErrorResponse<List<string>>(new List<string> { "Error al guardar los datos" }));
            }
            catch (Exception)
            {
                return StatusCode(StatusCodes.Status500InternalServerError, new ErrorResponse<List<string>>(new List<string> { "Hubo un error inesperado" }));
            }
        }


        /// <summary>
        /// Stores a new licence that supersedes the licence named by Id. Validation follows Add
        /// with two differences: there is no date fallback from the floating server, and the users
        /// are required only for an Extend change. After the new row is saved, the extended licence
        /// and every licence that pointed at it are re-pointed to the new row, and a second save
        /// stores that.
        /// </summary>
        [HttpPost]
        [Authorize()]
        public object AddExtend(LicenceAddRequest p_Request)
        {
            // Id names the licence being extended, and an id that matches no row is reported below
            // as a missing licence.
            int? id = p_Request.Id;
            int? projectId = p_Request.ProjectId;
            int? softwareId = p_Request.SoftwareId;
            int? softwareVersionId = p_Request.SoftwareVersionId;
            int? activatedUserId = p_Request.ActivatedUserId;
            int? installedByUserId = p_Request.InstalledByUserId;
            int? expeditedByUserId = p_Request.ExpeditedByUserId;
            string pcId = p_Request.PCId;
            string changeType = p_Request.ChangeType;
            string comments = p_Request.Comments;
            string licenceType = p_Request.LicenceType;
            string activationDate = p_Request.ActivationDate;
            string endDate = p_Request.EndDate;
            string server = p_Request.Server;
            int port = p_Request.Port;
            int floatLicencesNumber = p_Request.FloatLicencesNumber;
            int? activateLicenceId = p_Request.ActivateLicenceId;
            bool licenceAlert = p_Request.LicenceAlert;
            bool training = p_Request.training;

            DateTime parsedActivationDate = DateTime.Now;
            DateTime parsedEndDate = DateTime.Now;

            using LicenceManagementContext context = new LicenceManagementContext();

            Projects project;
            Users user;
            Softwares software;
            Licences licence;

            IDictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

            if (!ModelState.IsValid)
            {
                errors.Add("Model", Functions.validateModel(ModelState));
            }
            if(changeType == "not possible")
            {
                errors.Add("Not possible", new List<string> { "Not possible to extend." });
            }
            // As in Add and Update, only the floating server carries the floating licences. They
            // are found through the project of the server being extended, moved to the requested
            // project and given the new dates, so extending into another project carries them
            // along.
            var currentLicence = context.Licences.FirstOrDefault(l => l.LIC_Id == id);
            if (currentLicence == null)
            {
                errors.Add("Licence", new List<string> { "Licence doesn't exist." });
            }
            // The currentLicence test comes first so that the query below never reads the project
            // of a missing licence. The check uses the requested software id, not the extended
            // licence's own software.
            bool extendsFloatingServer = currentLicence != null && context.Softwares.Any(s => s.SOFT_Id == softwareId && s.SOFT_name == "License Floating Server");
            var otherLicences = !extendsFloatingServer ? new List<Licences>() : context.Licences.Where(l => l.LIC_PROJ_id == currentLicence.LIC_PROJ_id && l.LIC_licence_type == "Floating" && l.SoftwareVersions.Software.SOFT_name != "License Floating Server").ToList();
            foreach (var floatLicence in otherLicences)
            {
                try
                {
                    floatLicence.LIC_activation_date = DateTime.Parse(activationDate);
                }
                catch(Exception)
                {
                    errors["ActivationDate"] = new List<string> { "Date format is incorrect." };
                }
                try
                {
                    floatLicence.LIC_end_date = DateTime.Parse(endDate);
                }
                catch(Exception)
                {
                    errors["EndDate"] = new List<string> { "Date format is incorrect." };
                }
                try
                {
                    // This moves the floating licences along with the server when the extension
                    // names a different project. With the same project the value does not change.
                    floatLicence.LIC_PROJ_id = projectId;
                }
                catch(Exception)
                {
                    errors.Add("Project Extend", new List<string> { "Couldn't assign new Project to float Licences" });
                }

            }
            // As in Add, this realignment is saved with the new licence, only once validation
            // has passed.

            try
            {
                // Unlike Add, blank dates are not filled from the server here, so an empty or null
                // date string is a format error and the request ends with 422.
                parsedActivationDate = DateTime.Parse(activationDate);
            }
            catch (Exception)
            {
                errors["ActivationDate"] = new List<string> { "Date format is incorrect." };
            }
            try
            {
                parsedEndDate = DateTime.Parse(endDate);
            }
            catch (Exception)
            {
                errors["EndDate"] = new List<string> { "Date format is incorrect." };
            }
            user = context.Users.Where(c => c.U_Id.Equals(activatedUserId)).FirstOrDefault();
            // Only an Extend change requires the three users to exist.
            if (user == null && changeType == "Extend")
            {
                Response.StatusCode = StatusCodes.Status422UnprocessableEntity;
                errors.Add("ActivatedUserId", new List<string> { "Activated user doesn't exist." });
            }
            user = context.Users.Where(c => c.U_Id.Equals(installedByUserId)).FirstOrDefault();
            if (user == null && changeType == "Extend")
            {
                errors.Add("InstalledByUserId", new List<string> { "Installed user doesn't exist." });
            }
            user = context.Users.Where(c => c.U_Id.Equals(expeditedByUserId)).FirstOrDefault();
            if (user == null && changeType == "Extend")
            {
                errors.Add("ExpeditedByUserId", new List<string> { "Expedited user doesn't exist." });
            }
            project = context.Projects.Where(p => p.PROJ_Id.Equals(projectId)).FirstOrDefault();
            if (project == null)
            {
                errors.Add("Project", new List<string> { "Project doesn't exist." });
            }
            software = context.Softwares.Where(c => c.SOFT_Id.Equals(softwareId)).FirstOrDefault();
            if (software == null)
            {
                errors.Add("Software", new List<string> { "Software doesn't exist." });
            }
            if (softwareVersionId == 0)
            {
                errors.Add("Version", new List<string> { "Software version cannot be empty." });
            }
            if (errors.Count > 0)
            {
                Response.StatusCode = StatusCodes.Status422UnprocessableEntity;
                return StatusCode(StatusCodes.Status422UnprocessableEntity, new ValidationResponse<IDictionary<string, List<string>>>(errors));
            }

            /// We get the current calendar 
            /// UsCulture has a Sunday starting week
            /// Flemish culture has Monday start the week, but it becomes messy when Sunday belongs to the next week
            CultureInfo cultureInfo = new CultureInfo("en-US");
            Calendar calendar = cultureInfo.Calendar;
            CalendarWeekRule calendarWeekRule = cultureInfo.DateTimeFormat.CalendarWeekRule;
            DayOfWeek firstDayOfWeek = cultureInfo.DateTimeFormat.FirstDayOfWeek;

            try
            {
                licence = new Licences();

                licence.LIC_PROJ_id = projectId.Value;
                licence.LIC_SV_id = softwareVersionId.Value;
                licence.LIC_U_activated_id = activatedUserId;
                licence.LIC_U_expedited_by_id = expeditedByUserId;
                licence.LIC_U_installed_by_id = installedByUserId;
                licence.LIC_change_type = changeType;
                licence.LIC_comments = comments != null ? comments : "No comments.";
                licence.LIC_pc_id = pcId;
                licence.LIC_licence_type = licenceType;
                licence.LIC_activation_date = parsedActivationDate;
                licence.LIC_end_date = parsedEndDate;
                licence.LIC_CW = calendar.GetWeekOfYear(parsedActivationDate, calendarWeekRule, firstDayOfWeek);
                licence.LIC_port = port;
                licence.LIC_server = server;
                licence.LIC_float_licences_number = floatLicencesNumber;
                licence.LIC_activated_licence_id = null;
                licence.LIC_Alert = licenceAlert;
                licence.LIC_training = training;

                DateTime creationDate = DateTime.Now; 
                Console.WriteLine(creationDate.ToString());
                licence.LIC_Creation_Date = creationDate;


                context.Licences.Add(licence);
                context.SaveChangesAsync().GetAwaiter().GetResult();

                // LIC_Id is read after the first save, which stores the row and fills in its
                // generated key. The re-pointing below needs that value, which is why this method
                // saves twice.
                int licenceId = licence.LIC_Id;

                  
                
                    // Licences that the extended one had already superseded still point at it.
                    // Example: licence 5 was extended by 8, so 5 points at 8. Extending 8 into 12
                    // finds 5 here, and both 5 and 8 end up pointing at 12, leaving 12 as the only
                    // head.
                    var earlierLicences = context.Licences.Where(lic => lic.LIC_activated_licence_id.Equals(id)).Select(lic => new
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
                     }).ToList();

                    Console.WriteLine(earlierLicences);

                foreach (var earlierLicence in earlierLicences)
                    {
                        // Each row is loaded again as a tracked entity, so the new pointer is
                        // written by the final save.
                        var earlierEntry = context.Licences.Where(l => l.LIC_Id.Equals(earlierLicence.id)).FirstOrDefault();
                        earlierEntry.LIC_activated_licence_id = licenceId;
                    }


                // The extended licence itself now points at the new one, which ends its time as
                // head.
                var extendedLicence = context.Licences.Where(l => l.LIC_Id.Equals(id)).FirstOrDefault();
                extendedLicence.LIC_activated_licence_id = licenceId;

                // This save writes only the pointers. The new licence was already stored by the
                // first save, so a failure here leaves it in place and leaves the old chain
                // unchanged.
                context.SaveChangesAsync().GetAwaiter().GetResult();

                return StatusCode(StatusCodes.Status200OK, new SuccessResponse<object>(Functions.GetAllLicences()));

            }
            catch (DbUpdateException)
            {
                return StatusCode(StatusCodes.Status500InternalServerError, new ErrorResponse<List<string>>(new List<string> { "Error al guardar los datos" }));
            }
            catch (Exception)
            {
                return StatusCode(StatusCodes.Status500InternalServerError, new ErrorResponse<List<string>>(new List<string> { "Hubo un error inesperado" }));
            }
        }

        /// <summary>
        /// Edits the licence named by Id in place. References are checked only when supplied as
        /// positive ids, and the licence itself must exist. When the request names the floating
        /// server software and leaves ActivateLicenceId null, the project's floating licences take
        /// the new dates.
        /// </summary>
        [HttpPost]
        [Authorize()]
        public object Update(LicenceUpdateRequest p_Request)
        {
            // Update is a partial overwrite. A null reference, a zero or negative number, or an
            // empty or null date string keeps the stored value. LicenceAlert, training and
            // ActivateLicenceId are always replaced.
            int id = p_Request.Id;
            int? projectId = p_Request.ProjectId;
            // Unlike the nullable ids, these are plain ints, and a value of 0 keeps the stored
            // one. SoftwareId is never written to the licence; it only drives the existence check
            // and the floating server test.
            int softwareId = p_Request.SoftwareId;
            int softwareVersionId = p_Request.SoftwareVersionId;
            int? activatedUserId = p_Request.ActivatedUserId;
            int? installedByUserId = p_Request.InstalledByUserId;
            int? expeditedByUserId = p_Request.ExpeditedByUserId;
            string pcId = p_Request.PCId;
            string changeType = p_Request.ChangeType;
            string comments = p_Request.Comments;
            string licenceType = p_Request.LicenceType;
            string activationDate = p_Request.ActivationDate;
            string endDate = p_Request.EndDate;
            string server = p_Request.Server;
            int port = p_Request.Port;
            int floatLicencesNumber = p_Request.FloatLicencesNumber;
            int? activateLicenceId = p_Request.ActivateLicenceId;
            bool licenceAlert = p_Request.LicenceAlert;
            bool training = p_Request.training;

            DateTime parsedActivationDate = DateTime.Now;
            DateTime parsedEndDate = DateTime.Now;

            using LicenceManagementContext context = new LicenceManagementContext();

            Projects project;
            Users user;
            Softwares software;
            Licences licence;

            IDictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

            if (!ModelState.IsValid)
            {
                errors.Add("Model", Functions.validateModel(ModelState));
            }

            software = context.Softwares.Where(c => c.SOFT_name.Equals("License Floating Server")).FirstOrDefault();
            // A null ActivateLicenceId keeps the server as head of its chain, and only then are
            // the floating licences realigned, so editing a superseded server leaves them alone.
            // The match is on the requested SoftwareId, and the licences are found in the
            // requested project.
            if (software.SOFT_Id == softwareId
            && activateLicenceId == null)
            {
                List<Licences> otherLicences = context.Licences.Where(l => l.LIC_PROJ_id == projectId && l.LIC_licence_type == "Floating" && l.SoftwareVersions.Software.SOFT_name != "License Floating Server").ToList();
                foreach (Licences floatLicence in otherLicences)
                {
                    // An empty date keeps each licence's own date, as it keeps the server's below.
                    try
                    {
                        floatLicence.LIC_activation_date = !string.IsNullOrEmpty(activationDate) ? DateTime.Parse(activationDate) : floatLicence.LIC_activation_date;
                    }
                    catch (Exception)
                    {
                        errors["ActivationDate"] = new List<string> { "Date format is incorrect." };
                    }
                    try
                    {
                        floatLicence.LIC_end_date = !string.IsNullOrEmpty(endDate) ? DateTime.Parse(endDate) : floatLicence.LIC_end_date;
                    }
                    catch (Exception)
                    {
                        errors["EndDate"] = new List<string> { "Date format is incorrect." };
                    }
                }
                // The realigned dates are saved with the licence below, once validation has
                // passed.
            }
            // A null or empty date string means "keep the stored date". The same test is
            // repeated when the value is assigned below.
            if (!string.IsNullOrEmpty(activationDate))
            {
                try
                {
                    parsedActivationDate = DateTime.Parse(activationDate);
                }
                catch (Exception)
                {
                    errors["ActivationDate"] = new List<string> { "Date format is incorrect." };
                }
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                try
                {
                    parsedEndDate = DateTime.Parse(endDate);
                }
                catch (Exception)
                {
                    errors["EndDate"] = new List<string> { "Date format is incorrect." };
                }
            }
            // A lifted comparison is false for null, so a null, zero or negative id skips the
            // lookup and keeps the stored value below. For example, an id of 0 never reaches the
            // Users query.
            if (activatedUserId > 0)
            {
                user = context.Users.Where(c => c.U_Id.Equals(activatedUserId)).FirstOrDefault();
                if (user == null)
                {
                    Response.StatusCode = StatusCodes.Status422UnprocessableEntity;
                    errors.Add("ActivatedUserId", new List<string> { "Activated user doesn't exist." });
                }
            }
            if (installedByUserId > 0)
            {
                user = context.Users.Where(c => c.U_Id.Equals(installedByUserId)).FirstOrDefault();
                if (user == null)
                {
                    errors.Add("InstalledByUserId", new List<string> { "Installed user doesn't exist." });
                }
            }
            if (expeditedByUserId > 0)
            {
                user = context.Users.Where(c => c.U_Id.Equals(expeditedByUserId)).FirstOrDefault();
                if (user == null)
                {
                    errors.Add("ExpeditedByUserId", new List<string> { "Expedited user doesn't exist." });
                }
            }
            if (projectId > 0)
            {
                project = context.Projects.Where(p => p.PROJ_Id.Equals(projectId)).FirstOrDefault();
                if (project == null)
                {
                    errors.Add("Project", new List<string> { "Project doesn't exist." });
                }
            }
            if (softwareId > 0)
            {
                software = context.Softwares.Where(c => c.SOFT_Id.Equals(softwareId)).FirstOrDefault();
                if (software == null)
                {
                    errors.Add("Software", new List<string> { "Software doesn't exist." });
                }
            }
            // The licence is looked up last, so a missing licence is reported together with every
            // other error.
            licence = context.Licences.Where(l => l.LIC_Id.Equals(id)).FirstOrDefault();
            if (licence == null)
            {
                errors.Add("Licence", new List<string> { "Licence doesn't exist." });
            }
            if (errors.Count > 0)
            {
                // Nothing is saved on this path, including the realigned floating licences.
                return StatusCode(StatusCodes.Status422UnprocessableEntity, new ValidationResponse<IDictionary<string, List<string>>>(errors));
            }

            try
            {
                // Each id is kept unless the request sends a positive value. For example, a
                // ProjectId of 0 or null leaves the licence in its project.
                licence.LIC_PROJ_id = projectId > 0 ? projectId : licence.LIC_PROJ_id;
                licence.LIC_SV_id = softwareVersionId > 0 ? softwareVersionId : licence.LIC_SV_id;
                licence.LIC_U_activated_id = activatedUserId > 0 ? activatedUserId : licence.LIC_U_activated_id;
                licence.LIC_U_expedited_by_id = expeditedByUserId > 0 ? expeditedByUserId : licence.LIC_U_expedited_by_id;
                licence.LIC_U_installed_by_id = installedByUserId > 0 ? installedByUserId : licence.LIC_U_installed_by_id;
                // Strings are kept only when null. An empty string is not null, so it replaces the
                // stored text.
                licence.LIC_change_type = changeType != null ? changeType : licence.LIC_change_type;
                licence.LIC_comments = comments != null ? comments : licence.LIC_comments;
                licence.LIC_pc_id = pcId != null ? pcId : licence.LIC_pc_id;
                licence.LIC_licence_type = licenceType != null ? licenceType : licence.LIC_licence_type;
                licence.LIC_activation_date = !string.IsNullOrEmpty(activationDate) ? parsedActivationDate : licence.LIC_activation_date;
                licence.LIC_end_date = !string.IsNullOrEmpty(endDate) ? parsedEndDate : licence.LIC_end_date;
                // Port and the floating licence count keep their stored value at 0 or below, so
                // neither can be set to 0 through this action.
                licence.LIC_port = port > 0 ? port : licence.LIC_port;
                licence.LIC_server = server != null ? server : licence.LIC_server;
                licence.LIC_float_licences_number = floatLicencesNumber > 0 ? floatLicencesNumber : licence.LIC_float_licences_number;
                licence.LIC_Alert = licenceAlert;
                licence.LIC_training = training;

                // The creation date is kept; only a row that has none gets the time of this edit.
                licence.LIC_Creation_Date ??= DateTime.Now;

                // A null value makes this licence a head of its chain. An id marks it as
                // superseded by that licence, and no other row is re-pointed.
                licence.LIC_activated_licence_id = activateLicenceId;

                context.SaveChangesAsync().GetAwaiter().GetResult();

                context.SaveChangesAsync().GetAwaiter().GetResult();

                return StatusCode(StatusCodes.Status200OK, new SuccessResponse<object>(Functions.GetAllLicences()));

            }
            catch (DbUpdateException)
            {
                return StatusCode(StatusCodes.Status500InternalServerError, new ErrorResponse<List<string>>(new List<string> { "Error al guardar los datos" }));
            }
            catch (Exception)
            {
                return StatusCode(StatusCodes.Status500InternalServerError, new ErrorResponse<List<string>>(new List<string> { "Hubo un error inesperado" }));
            }
        }

    }

}
