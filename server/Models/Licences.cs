/*
 * Entity for the Licences table: one licence on a PC, with its type, change type, dates, comments,
 * optional server and port, and optional floating count. It links to a project, a software
 * version, three users in different roles and another licence. Each link is a nullable id column
 * paired with a navigation that LicenceManagementContext maps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LicencesManagementServer.Models
{
    [Table("Licences")]
    public class Licences
    {
        [Key]
        public int LIC_Id { get; set; }
        public bool LIC_Alert { get; set; }

        public int LIC_CW { get; set; }

        public int? LIC_PROJ_id { get; set; }

        public int? LIC_SV_id { get; set; }
        public virtual SoftwareVersions SoftwareVersions { get; set; }

        [Required]
        public string LIC_change_type { get; set; }
        /// <summary>
        /// Both dates are required values, unlike the nullable LIC_Creation_Date below.
        /// </summary>
        public DateTime LIC_activation_date { get; set; }
        public DateTime LIC_end_date { get; set; }

        [Required]
        [StringLength(255)]
        public string LIC_pc_id { get; set; }

        [Required]
        [StringLength(255)]
        public string LIC_licence_type { get; set; }

        public string LIC_comments { get; set; }

        public string LIC_server { get; set; }
        
        public int? LIC_port { get; set; }

        public int? LIC_float_licences_number { get; set; }

        /// <summary>
        /// Each user id column pairs with the Users navigation right after it, and each maps to a
        /// separate collection on Users.
        /// </summary>
        public int? LIC_U_expedited_by_id { get; set; }
        public virtual Users ExpeditedByUserId { get; set; }

        public int? LIC_U_installed_by_id { get; set; }
        public virtual Users InstalledByUserId { get; set; }

        public int? LIC_U_activated_id { get; set; }
        public virtual Users ActivatedUserId { get; set; }

        /// <summary>
        /// Id of another licence. LicenceId is its navigation, and LicencesReflexive on that
        /// licence is the inverse list.
        /// </summary>
        public int? LIC_activated_licence_id { get; set; }

        public virtual Projects Projects { get; set; }

        public virtual Licences LicenceId { get; set; }

        public virtual ICollection<Licences> LicencesReflexive { get; set; }

        public bool LIC_training { get; set; }
        public DateTime? LIC_Creation_Date { get; set; }

    }

}
