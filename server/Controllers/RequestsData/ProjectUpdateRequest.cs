using System.ComponentModel.DataAnnotations;

namespace LicencesManagementServer.Controllers.RequestsData
{
    /// <summary>
    /// Request body of Projects/Update; a null name, purchase order or code, or a UserId or CompanyId
    /// of 0, keeps the stored value.
    /// </summary>
    public class ProjectUpdateRequest
    {
        [Required]
        public int Id { get; set; }

        [StringLength(255)]
        public string Name { get; set; }

        [StringLength(255)]
        public string PurchaseOrder { get; set; }

        public string StartDate { get; set; }

        public string EndDate { get; set; }

        [StringLength(255)]
        public string Code { get; set; }

        public int UserId { get; set; }

        public int CompanyId { get; set; }

        public bool Maintenance { get; set; }

        public string MaintenanceStartDate { get; set; }

        public string MaintenanceEndDate { get; set; }

        public string MaintenanceObservations { get; set; }

        public int? Sponsor { get; set; }

        public int? NumberOfLicences { get; set; }
    }
}
