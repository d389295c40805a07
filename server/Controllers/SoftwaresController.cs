/*
 * Creates and renames software entries and stores their icons as PNG files under the server's
 * wwwroot/img folder. Both POST actions take the icon as a base64 data URL and decode it up front.
 * The file name comes from the software name plus the current time, and the database keeps only
 * the web path starting at "/img/". Names must be unique. Once validation passes, the file is
 * written, the row saved and the full software list returned. ToFileName keeps the generated name
 * free of characters the file system rejects.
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
    [ApiController]
    [Route("[controller]/[action]")]
    [EnableCors]
    public class SoftwaresController : ControllerBase
    {
        [HttpPost]
        [Authorize()]
        public Object Add(RequestsData.SoftwareAddRequest p_Request)
        {
            using var _SoftwareDB = new LicenceManagementContext();

            string name = p_Request.Name;
            string icon = p_Request.Img;

            // Empty or null icon is stored as null, meaning no image. An uploaded icon is written
            // only once validation has passed, so a rejected request leaves no image on disk.
            string path = null;
            byte[] bytes = null;
            if (icon == "" || icon == null)
            {
                icon = null;
            }
            else
            {
                // The timestamp is DateTime.Now formatted with the current culture, with spaces,
                // slashes and colons removed. The path is relative, so it resolves against the
                // process working directory. For example, name "Editor" gives
                // ../server/wwwroot/img/Editor<stamp>.png.
                path = "../server/wwwroot/img/" + ToFileName(name + DateTime.Now.ToString().Replace(" ", "").Replace("/", "").Replace(":", "") + ".png");
                // This drops the data URL header before the first comma. A value with no comma
                // makes the index throw before validation runs.
                var croppedImage = icon.Split(",")[1];

                bytes = Convert.FromBase64String(croppedImage);

                // Only the part after "/wwwroot" is kept, for example "/img/Editor<stamp>.png",
                // and that is the web path stored on the row.
                icon = path.Split("/wwwroot")[1];
            }

            // Unlike Update, Add reports errors as a flat list of messages without field keys.
            List<string> _Response = new List<string>();

            if (!ModelState.IsValid)
            {
                _Response = Functions.validateModel(ModelState);
            }

            // Any existing software with the same name blocks the insert.
            var software = _SoftwareDB.Softwares.Where(c => c.SOFT_name.Equals(name)).FirstOrDefault();

            if (software != null)
            {
                _Response.Add("The name is already in use.");
            }

            if (_Response.Count > 0)
            {
                return StatusCode(StatusCodes.Status422UnprocessableEntity, new SuccessResponse<List<String>>(_Response));
            }
            try
            {


                software = new Softwares();
                software.SOFT_img = icon;
                software.SOFT_name = name;

                if (bytes != null)
                {
                    // The icon file is written only on this path, before the row is added and
                    // saved.
                    System.IO.File.WriteAllBytes(path, bytes);
                }
                _SoftwareDB.Softwares.Add(software);
                _SoftwareDB.SaveChangesAsync().GetAwaiter().GetResult();

                // The body is the full list from Functions.GetSoftwares, not only the new entry.
                return StatusCode(StatusCodes.Status200OK, new ReadResponse<Object>(Functions.GetSoftwares()));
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

        [HttpPost]
        [Authorize()]
        public Object Update(RequestsData.SoftwareUpdateRequest p_Request)
        {
            using var _SoftwareDB = new LicenceManagementContext();
            string icon = p_Request.Img;
            string name = p_Request.Name;
            int id = p_Request.Id;

            // Only a new data URL is decoded, and written once validation has passed; any other
            // value, such as an existing "/img/..." path, is stored as it is.
            string path = null;
            byte[] bytes = null;
            if (icon != null && icon.StartsWith("data"))
            {
                path = "../server/wwwroot/img/" + ToFileName(name + DateTime.Now.ToString().Replace(" ", "").Replace("/", "").Replace(":", "") + ".png");
                var croppedImage = icon.Split(",")[1];

                bytes = Convert.FromBase64String(croppedImage);


                icon = path.Split("/wwwroot")[1];
            }

            IDictionary<string, List<string>> _Response = new Dictionary<string, List<string>>();

            if (!ModelState.IsValid)
            {
                this.Response.StatusCode = StatusCodes.Status422UnprocessableEntity;
                _Response.Add("Model", Functions.validateModel(ModelState));
            }

            var software = _SoftwareDB.Softwares.Where(c => c.SOFT_Id.Equals(id)).FirstOrDefault();

            if (software == null)
            {
                _Response.Add("Software", new List<string>() { "Software doesn't exist." });
            }

            // The software's own name is allowed, so saving an unchanged name passes.
            var softwareName = _SoftwareDB.Softwares.Where(c => c.SOFT_name.Equals(name)).FirstOrDefault();

            if (softwareName != null && softwareName.SOFT_Id != id)
            {
                _Response.Add("Name", new List<string>() { "The name is already in use." });
            }

            if (_Response.Count > 0)
            {
                return StatusCode(StatusCodes.Status422UnprocessableEntity, new ValidationResponse<IDictionary<string, List<string>>>(_Response));
            }
            try
            {
                // The icon value replaces the stored one as it is, so a null icon clears the image
                // reference on the row.
                software.SOFT_img = icon;
                software.SOFT_name = name;

                if (bytes != null)
                {
                    System.IO.File.WriteAllBytes(path, bytes);
                }
                _SoftwareDB.SaveChangesAsync().GetAwaiter().GetResult();

                return StatusCode(StatusCodes.Status200OK, new ReadResponse<Object>(Functions.GetSoftwares()));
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
        /// Each character that Path.GetInvalidFileNameChars reports, plus both slash characters, is
        /// replaced with '_', and null becomes an empty string. For example, "A/B" becomes "A_B".
        /// The reported set depends on the operating system.
        /// </summary>
        private static string ToFileName(string value)
        {
            var invalid = System.IO.Path.GetInvalidFileNameChars().Concat(new[] { '/', '\\' }).ToArray();
            return new string((value ?? "").Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }
    }
}
