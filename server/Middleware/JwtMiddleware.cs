using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DashboardMelvotor.Helpers;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;

namespace DashboardMelvotor.Middleware
{
    /// <summary>
    /// Reads "Authorization: Bearer &lt;token&gt;" and, when the token is valid, puts the account
    /// that its "id" claim names in HttpContext.Items["Account"] for AuthorizeAttribute. A
    /// missing or bad token leaves it unset.
    /// </summary>
    public class JwtMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly AppSettings _appSettings;

        public JwtMiddleware(RequestDelegate next, IOptions<AppSettings> appSettings)
        {
            _next = next;
            _appSettings = appSettings.Value;
        }

        public async Task Invoke(HttpContext context, AccountsContext accountsContext)
        {
            var token = context.Request.Headers["Authorization"].FirstOrDefault()?.Split(" ").Last();

            if (token != null)
            {
                try
                {
                    new JwtSecurityTokenHandler().ValidateToken(token, new TokenValidationParameters
                    {
                        ValidateIssuerSigningKey = true,
                        IssuerSigningKey = new SymmetricSecurityKey(Encoding.ASCII.GetBytes(_appSettings.Secret)),
                        ValidAlgorithms = new[] { SecurityAlgorithms.HmacSha256 },
                        ValidateIssuer = false,
                        ValidateAudience = false,
                        ClockSkew = TimeSpan.Zero
                    }, out SecurityToken validatedToken);

                    var accountId = int.Parse(((JwtSecurityToken)validatedToken).Claims.First(x => x.Type == "id").Value);
                    context.Items["Account"] = await accountsContext.Accounts.FindAsync(accountId);
                }
                catch
                {
                    // A token that fails validation signs nobody in.
                }
            }

            await _next(context);
        }
    }
}
