using System.ComponentModel.DataAnnotations;

namespace LicencesManagementServer.Controllers.RequestsData
{
    /// <summary>
    /// Request body of Companies/Update; a null field keeps the stored value.
    /// </summary>
    public class CompanyUpdateRequest
    {
        [Required]
        public int Id { get; set; }

        public string Img { get; set; }

        [StringLength(255)]
        public string Name { get; set; }

        [StringLength(255)]
        public string CIF { get; set; }

        [StringLength(255)]
        public string Country { get; set; }

        [StringLength(255)]
        public string City { get; set; }
    }
}
