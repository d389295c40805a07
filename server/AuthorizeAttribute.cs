/*
 * Filter attribute that, when AppSettings.CredentialsRequired is true, ends the request with a 401
 * JSON body unless HttpContext.Items holds an Account whose role is allowed. When
 * CredentialsRequired is false, every request goes through unchecked.
 */
using DashboardMelvotor.Entities;
using DashboardMelvotor.Helpers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
public class AuthorizeAttribute : Attribute, IAuthorizationFilter
{
    private readonly IList<Role> _roles;

    public AuthorizeAttribute(params Role[] roles)
    {
        // A null roles array becomes an empty list, which later counts as allowing any role.
        _roles = roles ?? new Role[] { };
    }
    private readonly IConfiguration Configuration;

    public void OnAuthorization(AuthorizationFilterContext context)
    {
        var serviceProvider = context.HttpContext.RequestServices;
        var appSettings = serviceProvider.GetService<IOptions<AppSettings>>().Value;

        var account = (Account)context.HttpContext.Items["Account"];

        if (appSettings.CredentialsRequired) {
            // With no roles given, any present account passes. With roles given, account.Role must
            // be one of them, and an account of another role gets the same 401 as a missing one.
            if (account == null || (_roles.Any() && !_roles.Contains(account.Role)))
            {
                // not logged in or role not authorized
                context.Result = new JsonResult(new { message = "Unauthorized" }) { StatusCode = StatusCodes.Status401Unauthorized };
            }
        }
    }
}
