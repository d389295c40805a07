/*
 * Entity for the Projects table: a project of one company. It has a required code, name and
 * purchase order, optional start and end dates, a maintenance flag with its own dates and notes,
 * and an optional focal user. Its licences point back through LIC_PROJ_id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LicencesManagementServer.Models
{
    [Table("Projects")]
    public class Projects
    {
        [Key]
        public int PROJ_Id { get; set; }
        public DateTime? PROJ_start_date { get; set; }

        /// <summary>
        /// Non-nullable, so every project must belong to a company.
        /// </summary>
        public int PROJ_COMP_id { get; set; }
        public DateTime? PROJ_end_date { get; set; }

        [Required]
        [StringLength(255)]
        public string PROJ_purchase_order { get; set; }

        [Required]
        [StringLength(255)]
        public string PROJ_Code { get; set; }

        [Required]
        [StringLength(255)]
        public string PROJ_name { get; set; }

        // MANT
        public bool PROJ_maintenance { get; set; }
        public DateTime? PROJ_MANT_start_date { get; set; }
        public DateTime? PROJ_MANT_end_date { get; set; }
        public string PROJ_MANT_observations { get; set; }

        public int? PROJ_U_id { get; set; }
        public virtual Users FocalUser { get; set; } // referente

        /// <summary>
        /// A plain nullable integer. LicenceManagementContext maps no navigation for it.
        /// </summary>
        public int? PROJ_Sponsor { get; set; }

        [StringLength(255)]
        public string PROJ_type { get; set; }

        public int? PROJ_number_of_licences { get; set; }

        public virtual Companies Companies { get; set; }

        public virtual ICollection<Licences> Licences { get; set; }

        /// <summary>
        /// Licences starts empty so items can be added without a null check.
        /// </summary>
        public Projects()
        {
            Licences = new HashSet<Licences>();
        }

    }


}
