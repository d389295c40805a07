/*
 * Binds the JSON body of a new project, with validation attributes on its name, purchase order,
 * start date, code, focal point and company.
 */
using System.ComponentModel.DataAnnotations;

namespace LicencesManagementServer.Controllers.RequestsData
{
    /// <summary>
    /// Request body of Projects/Add; dates are strings that the action parses, and an empty end or maintenance date is left unset.
    /// </summary>
    public class ProjectAddRequest
    {
        [Required(ErrorMessage = "The name field is required.")]
        [StringLength(255)]
        public string Name { get; set; }

        [Required(ErrorMessage = "The purchase order field is required.")]
        [StringLength(255)]
        public string PurchaseOrder { get; set; }

        [Required(ErrorMessage = "The start date field is required.")]
        public string StartDate { get; set; }

        public string EndDate { get; set; }

        [StringLength(255)]
        public string Code { get; set; }

        /// <summary>
        /// A plain int, so an omitted focal point binds as 0; the pattern needs a nonzero digit, so
        /// 0, like any negative number, fails with this message.
        /// </summary>
        [RegularExpression(@"^\d*[1-9]\d*$", ErrorMessage = "The focal point field is required.")]
        public int UserId { get; set; }

        /// <summary>
        /// The same rule as UserId: an omitted company binds as 0 and fails.
        /// </summary>
        [RegularExpression(@"^\d*[1-9]\d*$", ErrorMessage = "The company field is required.")]
        public int CompanyId { get; set; }

        public bool Maintenance { get; set; }

        public string MaintenanceStartDate { get; set; }

        public string MaintenanceEndDate { get; set; }

        public string MaintenanceObservations { get; set; }

        public int? Sponsor { get; set; }

        public int? NumberOfLicences { get; set; }
    }
}
