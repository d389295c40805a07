/*
 * Entity for the Users table: a contact of one company, with name, emails, phone and three
 * optional training dates. A user appears on licences in three roles and on projects as the focal
 * user, and LicenceManagementContext maps each of these collections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LicencesManagementServer.Models
{
    [Table("Users")]
    public class Users
    {

        /// <summary>
        /// All four collections start empty so items can be added without a null check.
        /// </summary>
        public Users()
        {
            ExpeditedLicences = new HashSet<Licences>();
            InstalledLicences = new HashSet<Licences>();
            ActivatedLicences = new HashSet<Licences>();
            Projects = new HashSet<Projects>();
        }

        [Key]
        public int U_Id { get; set; }

        [StringLength(255)]
        public string U_img { get; set; }

        /// <summary>
        /// Index_U_COMP spans U_name, U_Surname and U_COMP_id and is unique, so the same full name
        /// may not repeat within one company.
        /// </summary>
        [Index("Index_U_COMP", Order = 1, IsUnique = true)]
        public string U_name { get; set; }

        [Required]
        [Index("Index_U_COMP", Order = 2, IsUnique = true)]
        public string U_Surname { get; set; }
        public string U_email { get; set; }
        public string U_email_secondary { get; set; }
        public string U_phone_number { get; set; }

        [Index("Index_U_COMP", Order = 3, IsUnique = true)]
        public int U_COMP_id { get; set; }

        public virtual ICollection<Licences> ExpeditedLicences { get; set; }
        public virtual ICollection<Licences> InstalledLicences { get; set; }
        public virtual ICollection<Licences> ActivatedLicences { get; set; }
        public virtual ICollection<Projects> Projects { get; set; }

        public virtual Companies Company { get; set; }


        public DateTime? U_advanced_training_date { get; set; }
        public DateTime? U_expert_training_date { get; set; }
        public DateTime? U_master_training_date { get; set; }

    }

}
