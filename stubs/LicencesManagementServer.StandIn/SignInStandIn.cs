// Stand-in for the separate sign-in service that owns the accounts and issues their tokens: it
// adds an Admin account when there is none and signs bearer tokens with AppSettings:Secret,
// carrying the "id" claim that JwtMiddleware reads.
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Text;
using DashboardMelvotor.Entities;
using DashboardMelvotor.Helpers;
using Microsoft.IdentityModel.Tokens;

namespace LicencesManagementServer.StandIn
{
    public static class SignInStandIn
    {
        public static Account EnsureAccount(AccountsContext accounts)
        {
            var account = accounts.Accounts.OrderBy(a => a.Id).FirstOrDefault();
            if (account == null)
            {
                account = new Account { Role = Role.Admin };
                accounts.Accounts.Add(account);
                accounts.SaveChanges();
            }
            return account;
        }

        public static string Token(string secret, int accountId)
        {
            var descriptor = new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(new[] { new Claim("id", accountId.ToString()) }),
                Expires = DateTime.UtcNow.AddDays(7),
                SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.ASCII.GetBytes(secret)), SecurityAlgorithms.HmacSha256Signature)
            };
            var handler = new JwtSecurityTokenHandler();
            return handler.WriteToken(handler.CreateToken(descriptor));
        }
    }
}
