/*
 * Binds the JSON body of a version update, whose Version must hold 1 to 30 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace LicencesManagementServer.Controllers.RequestsData
{
    /// <summary>
    /// Request body of SoftwaresVersions/Update.
    /// </summary>
    public class SoftwareVersionUpdateRequest
    {
        [Required]
        public int Id { get; set; }

        [Required(ErrorMessage = "The version field is required.")]
        [StringLength(30)]
        public string Version { get; set; }

        public int SoftwareId { get; set; }
    }
}
