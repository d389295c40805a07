using System.ComponentModel.DataAnnotations;

namespace LicencesManagementServer.Controllers.RequestsData
{
    /// <summary>
    /// Request body of Companies/Add; Img is a data URL such as "data:image/png;base64,...".
    /// </summary>
    public class CompanyAddRequest
    {
        public string Img { get; set; }

        [Required(ErrorMessage = "The name field is required.")]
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
