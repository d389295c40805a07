/*
 * Carries the fields a client sends to change a licence, with data-annotation rules that ASP.NET
 * Core model binding checks and reports through ModelState. Several user ids are optional but must
 * be positive when present, and CompanyId is checked the same way.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace LicencesManagementServer.Controllers
{
    public class LicenceUpdateRequest
    {
        [Required]
        public int Id { get; set; }

        public int? ProjectId { get; set; }

        [Required(ErrorMessage = "The software field is required.")]
        public int SoftwareId { get; set; }

        [Required(ErrorMessage = "The software version field is required.")]
        public int SoftwareVersionId { get; set; }

        /// <summary>
        /// The pattern accepts digit strings with at least one non-zero digit, so 0 and negative
        /// values fail with the message below. A null value passes because
        /// RegularExpressionAttribute treats null as valid.
        /// </summary>
        [RegularExpression(@"^\d*[1-9]\d*$", ErrorMessage = "The activated user field is required.")]
        public int? ActivatedUserId { get; set; }

        [RegularExpression(@"^\d*[1-9]\d*$", ErrorMessage = "The installed user field is required.")]
        public int? InstalledByUserId { get; set; }

        [RegularExpression(@"^\d*[1-9]\d*$", ErrorMessage = "The expedited user field is required.")]
        public int? ExpeditedByUserId { get; set; }

        public string Version { get; set; }

        [Required]
        public string ChangeType { get; set; }

        public string ActivationDate { get; set; }

        public string EndDate { get; set; }

        [Required(ErrorMessage = "The PC id field is required.")]
        public string PCId { get; set; }

        [Required(ErrorMessage = "The licence type field is required.")]
        public string LicenceType { get; set; }

        public string Comments { get; set; }

        public string Server { get; set; }

        public int Port { get; set; }

        public int FloatLicencesNumber { get; set; }

        public int? ActivateLicenceId { get; set; }

        public bool LicenceAlert { get; set; }

        /// <summary>
        /// Not nullable, so a company left out of the request binds as 0, which the pattern
        /// rejects.
        /// </summary>
        [RegularExpression(@"^\d*[1-9]\d*$", ErrorMessage = "The company field is required.")]
        public int CompanyId { get; set; }

        public bool training {get; set;}
    }
}
