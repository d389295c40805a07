/*
 * Gives the client its initial data in one call: a single POST returns licences, softwares,
 * software versions, companies, users, projects and maintenance, each read by a Functions helper.
 * Unlike the other controllers, the 200 body is a bare anonymous object, not wrapped in
 * d_HTTPRequestStatus.
 */
using System;
using System.Collections.Generic;
using DashboardMelvotor.Attributes;
using LicencesManagementServer.Models;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using LicencesManagementServer.Helpers;

namespace LicencesManagementServer.Controllers
{
    [EnableCors]
    [ApiController]
    [Route("[controller]/[action]")]
    public class GeneralController : ControllerBase
    {
        //POST: /General/FirstLoad
        [HttpPost]
        [Authorize]
        public dynamic FirstLoad()
        {
            try
            {
                return StatusCode(StatusCodes.Status200OK, new 
                { 
                    Licences = Functions.GetAllLicences(),
                    Softwares = Functions.GetSoftwares(),
                    SoftwareVersions = Functions.GetSoftwaresVersions(),
                    Companies = Functions.GetCompanies(),
                    Users = Functions.GetUsers(),
                    Projects = Functions.GetProjects(),
                    Maintenance = Functions.GetMaintenance()
                });
            }
            catch (Exception e)
            {
                // An exception from any of the seven loaders fails the whole call; the 500 body
                // carries a fixed text plus the exception message.
                return StatusCode(StatusCodes.Status500InternalServerError, new d_HTTPRequestStatus<List<string>>(new List<string>() { "Error al obtener la primera carga", e.Message }));
            }
            
        }
    }
}
