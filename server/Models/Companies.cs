/*
 * Entity for the Companies table: a required name, plus optional image, city, country, type and
 * CIF strings of at most 255 characters. LicenceManagementContext ties each company to its
 * projects through PROJ_COMP_id and to its users through U_COMP_id, both without cascading
 * deletes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace LicencesManagementServer.Models
{
    [Table("Companies")]
    public class Companies
    {

        [Key]
        public int COMP_Id { get; set; }
        [StringLength(255)]
        public string COMP_img { get; set; }
        [Required]
        [StringLength(255)]
        public string COMP_name { get; set; }
        [StringLength(255)]
        public string COMP_city { get; set; }
        [StringLength(255)]
        public string COMP_country { get; set; }

        /// <summary>
        /// Marked for a unique index named Index_COMP_CIF, which allows at most one company per CIF
        /// value.
        /// </summary>
        [Index("Index_COMP_CIF", IsUnique = true)]
        [StringLength(255)]
        public string COMP_CIF { get; set; }
        [StringLength(255)]
        public string COMP_type { get; set; }

        public virtual ICollection<Projects> Projects { get; set; }
        public virtual ICollection<Users> Users { get; set; }


        /// <summary>
        /// Projects and Users start empty so items can be added without a null check.
        /// </summary>
        public Companies()
        {
            Projects = new HashSet<Projects>();
            Users = new HashSet<Users>();
        }

    }


}
