/*
 * Exposes the app's KPIs through one POST action, /Kpis/getKpis, which returns
 * Functions.GetAllKpis wrapped in d_HTTPRequestStatus.
 */
using DashboardMelvotor.Attributes;
using LicencesManagementServer.Controllers.RequestsData;
using LicencesManagementServer.Helpers;
using LicencesManagementServer.Models;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace LicencesManagementServer.Controllers
{
    [EnableCors]
    [ApiController]
    [Route("[controller]/[action]")]
    public class KpisController : ControllerBase
    {
        /**
         * POST: /Kpis/getKpis
         * Obtains all the kpis used by the app
         * - HTTP Code 200: OK
           - HTTP Code 500: Internal Server Error
         */
        [HttpPost]
        [Authorize]
        public dynamic getKpis()
        {
            try
            {
                // The result is sent as dynamic, so its shape is whatever GetAllKpis returns.
                return StatusCode(StatusCodes.Status200OK, new d_HTTPRequestStatus<dynamic>(Functions.GetAllKpis()));
            }
            catch (Exception e)
            {
                // Any failure returns 500 with the exception message; the fixed text is the same
                // one GeneralController uses for its first load.
                return StatusCode(StatusCodes.Status500InternalServerError, new d_HTTPRequestStatus<List<string>>(new List<String>() { "Error al obtener la primera carga", e.Message }));
            }
        }
    }
}
