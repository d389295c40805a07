/*
 * Interface that EmailService implements; it declares no members.
 */
namespace DashboardMelvotor.Services
{
    public interface IEmailService
    {
    }
}
