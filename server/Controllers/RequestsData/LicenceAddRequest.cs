/*
 * Binds the JSON body of a licence add or extend, whose validation attributes refuse a missing
 * software, version, change type, PC id or licence type, and activated, installed or expedited
 * user ids of 0 or below.
 */
using System.ComponentModel.DataAnnotations;

namespace LicencesManagementServer.Controllers.RequestsData
{
    /// <summary>
    /// Request body of Licences/Add and Licences/AddExtend; Id names the licence that AddExtend
    /// extends.
    /// </summary>
    public class LicenceAddRequest
    {
        public int? Id { get; set; }

        public int? ProjectId { get; set; }

        /// <summary>
        /// Nullable so that an omitted software binds as null, which Required refuses; a plain int
        /// would bind 0 and pass.
        /// </summary>
        [Required(ErrorMessage = "The software field is required.")]
        public int? SoftwareId { get; set; }

        [Required(ErrorMessage = "The software version field is required.")]
        public int? SoftwareVersionId { get; set; }

        /// <summary>
        /// The pattern needs a string of digits with a nonzero one, so 0 or a negative id fails
        /// with this message; null passes, because RegularExpression treats null as valid.
        /// </summary>
        [RegularExpression(@"^\d*[1-9]\d*$", ErrorMessage = "The activated user field is required.")]
        public int? ActivatedUserId { get; set; }

        [RegularExpression(@"^\d*[1-9]\d*$", ErrorMessage = "The installed user field is required.")]
        public int? InstalledByUserId { get; set; }

        [RegularExpression(@"^\d*[1-9]\d*$", ErrorMessage = "The expedited user field is required.")]
        public int? ExpeditedByUserId { get; set; }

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

        public bool training { get; set; }
    }
}
