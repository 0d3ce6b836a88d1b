/*
 * Account operations: login gives a token, register and recovery give a status message, and user
 * info gives the account.
 */
using System.Threading.Tasks;
using Places.Models;

namespace Places.Services.Authentication
{
    public interface IAuthenticationService
    {
        Task<Token> LoginAsync(string userName, string password);
        Task<string> RegisterAsync(UserRegister user);
        Task<string> RecoveryAsync(UserRecovery recovery);
        Task<UserRegister> GetUserInfoAsync();
    }
}
