/*
 * Service class for IAccountService; it declares no members of its own.
 */
namespace DashboardMelvotor.Services
{
    public class AccountService : IAccountService
    {
    }
}
