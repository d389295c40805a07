/*
 * Creates and edits company records for an ASP.NET Core API. Both actions follow the same order.
 * They read the request fields and decode an optional base64 image into bytes and a web path. They
 * then gather validation errors into one dictionary and either return 422 with those errors, or
 * write the image file, save through a fresh LicenceManagementContext and return the company list
 * from Functions.GetCompanies. Database failures and any other exception inside the try block map
 * to 500 with a fixed message.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using DbUpdateException = Microsoft.EntityFrameworkCore.DbUpdateException;
using System.IO;
using System.Linq;
using LicencesManagementServer.Controllers.RequestsData;
using AutoMapper;
using DashboardMelvotor.Attributes;
using LicencesManagementServer.Helpers;
using LicencesManagementServer.Models;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace LicencesManagementServer.Controllers
{
    /// <summary>
    /// The class-level Authorize covers both actions, and the route template makes them reachable
    /// as /Companies/Add and /Companies/Update.
    /// </summary>
    [EnableCors]
    [ApiController]
    [Authorize]
    [Route("[controller]/[action]")]
    public class CompaniesController : ControllerBase
    {
        /// <summary>
        /// Replaces each character the platform forbids in file names with an underscore and treats
        /// null as empty; for example "Acme/Co" becomes "Acme_Co", since '/' is in the invalid set.
        /// </summary>
        private static string ImageFileName(string value)
        {
            return string.Join("_", (value ?? "").Split(Path.GetInvalidFileNameChars()));
        }
        /**
         *
         * - HTTP Code 200: OK
         * - HTTP Code 422: Unprocessable Entity
         * - HTTP Code 500: Internal Server Error
         */
        [HttpPost]
        public dynamic Add(CompanyAddRequest p_Request)
        {
            using LicenceManagementContext DBcontext = new LicenceManagementContext();

            string image       = p_Request.Img;
            string name        = p_Request.Name;
            string cif         = p_Request.CIF;
            string country     = p_Request.Country;
            string city        = p_Request.City;
            // Every company created here is stored as a customer; Update never changes this field.
            const string type  = "customer";

            // The image is decoded here and written only once validation has passed, so a request
            // rejected with 422 leaves no file on disk.
            string path = null;
            Byte[] bytes = null;
            if (image == "" || image == null)
            {
                // With no image supplied the record points at the shared default picture, and no
                // file is written.
                image = "/img/anon.png";
            } else
            {
                path         = "../server/wwwroot/img/" + ImageFileName(name + DateTime.Now.ToString().Replace(" ", "").Replace("/", "").Replace(":", "")) + ".png";
                // The value is expected as a data URL whose second comma-separated part is the
                // base64 payload; input without a comma or with bad base64 throws here.
                var img      = image.Split(",")[1];
                bytes = Convert.FromBase64String(img);
                // Keeps only the part after "/wwwroot", so the stored value is a web path such as
                // "/img/<name>.png", the same form as the default.
                image = path.Split("/wwwroot")[1];
            }


            // Errors are grouped by source ("Model", "Company") so a single 422 can report model
            // and duplicate problems together.
            IDictionary<String, List<String>> validationMessages = new Dictionary<string, List<string>>();

            if (!ModelState.IsValid)
                validationMessages.Add("Model", Functions.validateModel(ModelState));

            // Names must be unique: an exact match on COMP_name blocks the insert.
            Companies company = DBcontext.Companies.Where(c => c.COMP_name.Equals(name)).FirstOrDefault();

            if (company != null)
            {
                validationMessages.Add("Company", new List<string>() { "Company already exists." });
            }

            if (validationMessages.Count > 0)
            {
                return StatusCode(StatusCodes.Status422UnprocessableEntity, new d_HTTPRequestStatus<IDictionary<String, List<String>>>(validationMessages));
            } else
            {
                try
                {
                    company = new Companies()
                    {
                        COMP_img = image,
                        COMP_name = name,
                        COMP_CIF = cif,
                        COMP_country = country,
                        COMP_city = city,
                        COMP_type = type
                    };

                    if (bytes != null)
                    {
                        // The file is written before the row is saved, and only when an image was
                        // decoded above.
                        System.IO.File.WriteAllBytes(path, bytes);
                    }
                    DBcontext.Companies.Add(company);
                    // The action is synchronous, so the async save is waited on here.
                    DBcontext.SaveChangesAsync().GetAwaiter().GetResult();
                    // Returns the whole refreshed company list rather than only the new record.
                    return StatusCode(StatusCodes.Status200OK, new d_HTTPRequestStatus<dynamic>(Functions.GetCompanies()));
                }
                catch (DbUpdateException)
                {
                    // DbUpdateException is the EF Core type through the alias at the top, and it
                    // is caught before the general handler.
                    return StatusCode(StatusCodes.Status500InternalServerError, new d_HTTPRequestStatus<List<string>>(new List<String>() { "Error al guardar los datos" }));
                }
                catch (Exception)
                {
                    return StatusCode(StatusCodes.Status500InternalServerError, new d_HTTPRequestStatus<List<string>>(new List<String>() { "Hubo un error inesperado" }));
                }
            }
        }

        /**
         *
         * - HTTP Code 200: OK
         * - HTTP Code 422: Unprocessable Entity
         * - HTTP Code 500: Internal Server Error
         */
        [HttpPost]
        [Authorize]
        public dynamic Update(CompanyUpdateRequest p_Request)
        {
            using LicenceManagementContext DBcontext = new LicenceManagementContext();

            string image = p_Request.Img;
            string name = p_Request.Name;
            string cif = p_Request.CIF;
            string country = p_Request.Country;
            string city = p_Request.City;
            int id = p_Request.Id;


            // Only a new upload starts with "data"; any other non-null value is kept as the
            // existing stored path. A new upload is written only once validation has passed.
            string path = null;
            Byte[] bytes = null;
            if (image != null && image.StartsWith("data"))
            {
                path = "../server/wwwroot/img/" + ImageFileName(name + DateTime.Now.ToString().Replace(" ", "").Replace("/", "").Replace(":", "")) + ".png";
                var img = image.Split(",")[1];
                bytes = Convert.FromBase64String(img);
                image = path.Split("/wwwroot")[1];
            }


            IDictionary<String, List<String>> validationMessages = new Dictionary<string, List<string>>();

            if (!ModelState.IsValid)
            {
                Response.StatusCode = StatusCodes.Status422UnprocessableEntity;
                validationMessages.Add("Model", Functions.validateModel(ModelState));
            }

            // A missing id is reported as a validation error, so an unknown company yields 422
            // rather than 404.
            Companies company = DBcontext.Companies.Where(c => c.COMP_Id.Equals(id)).FirstOrDefault();

            if (company == null)
            {
                validationMessages.Add("Company", new List<string>() { "Company doesn't exist." });
            }

            if (validationMessages.Count > 0)
            {
                Response.StatusCode = StatusCodes.Status422UnprocessableEntity;
                return StatusCode(StatusCodes.Status422UnprocessableEntity, new d_HTTPRequestStatus<IDictionary<String, List<String>>>(validationMessages));
            }
            else
            {
                // Reached only when the lookup found a row, because a null company adds an error
                // and returns 422 above; the loaded entity is tracked, so no Add call is needed
                // before saving.
                try
                {
                    // Null fields keep their stored values.
                    company.COMP_img = image != null ? image : company.COMP_img;
                    company.COMP_name = name != null ? name : company.COMP_name;
                    company.COMP_CIF = cif != null ? cif : company.COMP_CIF;
                    company.COMP_country = country != null ? country : company.COMP_country;
                    company.COMP_city = city != null ? city : company.COMP_city;

                    if (bytes != null)
                    {
                        // Writes the new upload, if any, just before the save.
                        System.IO.File.WriteAllBytes(path, bytes);
                    }
                    DBcontext.SaveChangesAsync().GetAwaiter().GetResult();
                    // Like Add, returns the full company list from Functions.GetCompanies.
                    return StatusCode(StatusCodes.Status200OK, new d_HTTPRequestStatus<dynamic>(Functions.GetCompanies()));
                }
                catch (DbUpdateException)
                {
                    return StatusCode(StatusCodes.Status500InternalServerError, new d_HTTPRequestStatus<List<string>>(new List<String>() { "Error al guardar los datos" }));
                }
                catch (Exception)
                {
                    return StatusCode(StatusCodes.Status500InternalServerError, new d_HTTPRequestStatus<List<string>>(new List<String>() { "Hubo un error inesperado" }));
                }
            }
        }
    }
}
