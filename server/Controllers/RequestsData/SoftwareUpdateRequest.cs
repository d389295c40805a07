using System.ComponentModel.DataAnnotations;

namespace LicencesManagementServer.Controllers.RequestsData
{
    /// <summary>
    /// Request body of Softwares/Update; the name and icon are always overwritten.
    /// </summary>
    public class SoftwareUpdateRequest
    {
        [Required]
        public int Id { get; set; }

        [Required(ErrorMessage = "The name field is required.")]
        [StringLength(255)]
        public string Name { get; set; }

        public string Img { get; set; }
    }
}
