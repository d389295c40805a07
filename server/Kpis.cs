/*
 * Four integer counts that LicenceManagementContext maps as a keyless entity type.
 */
using System.ComponentModel.DataAnnotations;

public class Kpis
{
    public int ActiveLicenceCount { get; set; }
    public int ActiveUsersCount { get; set; }
    public int NewLicenceCount { get; set; }
    public int TrialLicenceCount { get; set; }
}
