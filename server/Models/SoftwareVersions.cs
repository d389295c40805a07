/*
 * Entity for one version string, at most 30 characters, of a software product. Licences refer to
 * it through LIC_SV_id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LicencesManagementServer.Models
{
    [Table("SoftwareVersions")]
    public class SoftwareVersions
    {
        [Key]
        public int SV_id { get; set; }

        /// <summary>
        /// Index_SV_SOFT spans SV_SOFT_id then SV_version and is unique, so a version string may
        /// repeat across products but not within one.
        /// </summary>
        [Required]
        [Index("Index_SV_SOFT", Order = 1, IsUnique = true)]
        public int SV_SOFT_id { get; set; }

        [Required]
        [StringLength(30)]
        [Index("Index_SV_SOFT", Order = 2, IsUnique = true)]
        public string SV_version { get; set; }


        public virtual Softwares Software { get; set; }

        public virtual ICollection<Licences> Licences { get; set; }

    }

}
