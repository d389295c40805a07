/*
 * Handles adding and editing software versions through two authorized POST actions, each opening
 * its own database context for the request. Both gather every validation failure into one
 * dictionary keyed by field and return 422 with all of them before anything is written. On success
 * they save and send back the whole version list from Functions.GetSoftwaresVersions(). A save
 * that raises DbUpdateException returns 500 with one message, and any other exception returns 500
 * with another.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using DashboardMelvotor.Entities;
using LicencesManagementServer.Helpers;
using LicencesManagementServer.Models;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace LicencesManagementServer.Controllers
{
    /// <summary>
    /// Derives from Controller rather than ControllerBase, unlike the other controllers here.
    /// </summary>
    [ApiController]
    [Route("[controller]/[action]")]
    [EnableCors]
    public class SoftwaresVersionsController : Controller
    {
        [HttpPost]
        [Authorize()]
        public Object Add(RequestsData.SoftwareVersionAddRequest p_Request)
        {
            // The using declaration disposes the context when the action returns, whichever branch
            // returns.
            using var _SoftwareDB = new LicenceManagementContext();

            string version = p_Request.Version;
            int softwareId = p_Request.SoftwareId;

            // Each key is added at most once per request, so Dictionary.Add never meets a
            // duplicate key here.
            IDictionary<string, List<string>> _Response = new Dictionary<string, List<string>>();

            if (!ModelState.IsValid)
            {
                _Response.Add("Model", Functions.validateModel(ModelState));
            }

            // A version string must be unique within one software, but may repeat across different
            // software.
            var softvers = _SoftwareDB.SoftwareVersions.Where(sv => sv.SV_version.Equals(version) && sv.SV_SOFT_id.Equals(softwareId)).FirstOrDefault();

            // A softwareId of 0 still runs this query, so a zero id can add both the "Version" and
            // "SoftwareId" errors.
            if (softvers != null)
            {
                _Response.Add("Version", new List<string>() { "That software version already exists." });
            }

            // A non-nullable id binds as 0 when omitted, so 0 is treated as missing.
            if (softwareId == 0)
            {
                _Response.Add("SoftwareId", new List<string>() { "The software field is required." });
            }

            if (_Response.Count > 0)
            {
                return StatusCode(StatusCodes.Status422UnprocessableEntity, new ValidationResponse<IDictionary<string, List<string>>>(_Response));
            }
            try
            {
                // The variable is null at this point, because a match would already have returned
                // 422, so a fresh entity takes its place.
                softvers = new SoftwareVersions();
                softvers.SV_version = version;
                softvers.SV_SOFT_id = softwareId;

                _SoftwareDB.SoftwareVersions.Add(softvers);
                _SoftwareDB.SaveChangesAsync().GetAwaiter().GetResult();

                return StatusCode(StatusCodes.Status200OK, new ReadResponse<Object>(Functions.GetSoftwaresVersions()));
            }
            catch (Microsoft.EntityFrameworkCore.DbUpdateException e)
            {
                // This catch must come before the general Exception catch, because
                // DbUpdateException derives from Exception.
                return StatusCode(StatusCodes.Status500InternalServerError, new SuccessResponse<List<string>>(new List<string>() { "Error al guardar los datos" }));
            }
            catch (Exception e)
            {
                return StatusCode(StatusCodes.Status500InternalServerError, new SuccessResponse<List<string>>(new List<string>() { "Hubo un error inesperado" }));
            }
        }

        [HttpPost]
        [Authorize()]
        public Object Update(RequestsData.SoftwareVersionUpdateRequest p_Request)
        {
            using var _SoftwareDB = new LicenceManagementContext();

            int id = p_Request.Id;
            string version = p_Request.Version;
            int softwareId = p_Request.SoftwareId;

            IDictionary<string, List<string>> _Response = new Dictionary<string, List<string>>();

            if (!ModelState.IsValid)
            {
                // This status has no lasting effect, because the StatusCode result returned below
                // sets its own status.
                this.Response.StatusCode = StatusCodes.Status422UnprocessableEntity;
                _Response.Add("Model", Functions.validateModel(ModelState));
            }

            // The tracked entity found here is the one changed and saved further down, so no Add
            // call is needed.
            var softvers = _SoftwareDB.SoftwareVersions.Where(sv => sv.SV_id.Equals(id)).FirstOrDefault();

            // The else-if also keeps the "Version" key from being added twice when the version is
            // missing.
            if (softvers == null)
            {
                _Response.Add("Version", new List<string>() { "Software version doesn't exist." });
            }
            // As in Add, the version string must be unique within one software (this version
            // aside), and a software id of 0 is treated as missing.
            else if (_SoftwareDB.SoftwareVersions.Any(sv => sv.SV_version.Equals(version) && sv.SV_SOFT_id.Equals(softwareId) && sv.SV_id != id))
            {
                _Response.Add("Version", new List<string>() { "That software version already exists." });
            }

            // This check runs apart from the lookups, so a zero software id is reported even when
            // the version itself is missing.
            if (softwareId == 0)
            {
                _Response.Add("SoftwareId", new List<string>() { "The software field is required." });
            }

            if (_Response.Count > 0)
            {
                return StatusCode(StatusCodes.Status422UnprocessableEntity, new ValidationResponse<IDictionary<string, List<string>>>(_Response));
            }
            try
            {
                // softvers is non-null here, since a missing version returns 422. A new softwareId
                // moves this version under another software.
                softvers.SV_version = version;
                softvers.SV_SOFT_id = softwareId;


                // Waits synchronously so database errors reach the catch blocks below.
                _SoftwareDB.SaveChangesAsync().GetAwaiter().GetResult();

                // Returns every software version so the client list stays current.
                return StatusCode(StatusCodes.Status200OK, new ReadResponse<Object>(Functions.GetSoftwaresVersions()));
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
