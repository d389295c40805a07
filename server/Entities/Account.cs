namespace DashboardMelvotor.Entities
{
    /// <summary>
    /// A signed-in account; JwtMiddleware puts it in HttpContext.Items["Account"].
    /// </summary>
    public class Account
    {
        public int Id { get; set; }
        public Role Role { get; set; }
    }
}
