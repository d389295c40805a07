using System.ComponentModel.DataAnnotations;

namespace LicencesManagementServer.Controllers.RequestsData
{
    /// <summary>
    /// Request body of Softwares/Add; Img is a data URL such as "data:image/png;base64,...".
    /// </summary>
    public class SoftwareAddRequest
    {
        [Required(ErrorMessage = "The name field is required.")]
        [StringLength(255)]
        public string Name { get; set; }

        public string Img { get; set; }
    }
}
