namespace DashboardMelvotor.Entities
{
    /// <summary>
    /// The role of an account; AuthorizeAttribute compares it with the roles an action lists.
    /// </summary>
    public enum Role
    {
        Admin
    }
}
