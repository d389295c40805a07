/*
 * Interface that AccountService implements; it declares no members.
 */
namespace DashboardMelvotor.Services
{
    public interface IAccountService
    {
    }
}
