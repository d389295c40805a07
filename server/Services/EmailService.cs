/*
 * Service class for IEmailService; it declares no members of its own.
 */
namespace DashboardMelvotor.Services
{
    public class EmailService : IEmailService
    {
    }
}
