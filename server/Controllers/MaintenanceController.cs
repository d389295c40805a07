/*
 * Exposes one anonymous GET action that answers 200 with whatever Functions.GetMaintenance
 * returns, wrapped in a ReadResponse. It opens a LicenceManagementContext for the call, which is
 * disposed when the action returns.
 */
using System;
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
    [ApiController]
    [Route("[controller]/[action]")]
    [EnableCors]
    public class MaintenanceController : ControllerBase
    {
        [HttpGet]
        public Object GetMaintenanceCall()
        {
            using var _MaintenanceDB = new LicenceManagementContext();

            var p_Maintenance = _MaintenanceDB.Projects.Where(p => p.PROJ_maintenance.Equals(true)).FirstOrDefault();

            return StatusCode(StatusCodes.Status200OK, new ReadResponse<Object>(Functions.GetMaintenance()));
        }
    }
}
