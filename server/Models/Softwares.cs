/*
 * Entity for the Softwares table: a product with a required name and an optional image. Its
 * versions refer to it through SV_SOFT_id, without cascading deletes.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LicencesManagementServer.Models
{
    [Table("Softwares")]
    public class Softwares
    {
        [Key]
        public int SOFT_Id { get; set; }

        [StringLength(255)]
        public string SOFT_img { get; set; }

        [Required]
        [StringLength(255)]
        public string SOFT_name { get; set; }

        public virtual ICollection<SoftwareVersions> SoftwareVersions { get; set; }

    }

}
