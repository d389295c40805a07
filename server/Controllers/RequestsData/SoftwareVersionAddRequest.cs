using System.ComponentModel.DataAnnotations;

namespace LicencesManagementServer.Controllers.RequestsData
{
    /// <summary>
    /// Request body of SoftwaresVersions/Add; a SoftwareId of 0 is answered by the action.
    /// </summary>
    public class SoftwareVersionAddRequest
    {
        [Required(ErrorMessage = "The version field is required.")]
        [StringLength(30)]
        public string Version { get; set; }

        public int SoftwareId { get; set; }
    }
}
