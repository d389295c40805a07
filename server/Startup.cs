/*
 * Wires up the web server. ConfigureServices registers the two database contexts, CORS,
 * AutoMapper, Swagger, the AppSettings options section, controllers and Razor pages, and the
 * account and email services, and Configure then builds the request pipeline. JSON output uses
 * Newtonsoft with reference loops ignored, because entities hold navigations both ways: a
 * company's projects each point back to the company. The pipeline runs, in order: the exception
 * page in Development, Swagger, status-code re-execution, static files, a redirect rule, routing,
 * CORS, the error and JWT middlewares, and the controller and page endpoints.
 */
using AutoMapper;
using DashboardMelvotor.Helpers;
using DashboardMelvotor.Middleware;
using DashboardMelvotor.Middlewares;
using LicencesManagementServer.Models;
using DashboardMelvotor.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.AspNetCore.HttpsPolicy;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System.Linq;
using System;
using Microsoft.AspNetCore.Rewrite;
using Microsoft.AspNetCore.Hosting.Server.Features;
using System.Text;


namespace LicencesManagementServer
{
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddScoped<AccountsContext>();
            services.AddScoped<LicenceManagementContext>();
            // Set here, before any context is resolved, because the default ConfigureDatabase in
            // LicenceManagementContext reads this static value whenever a context without options
            // is configured.
            LicenceManagementContext.ConnectionString = Configuration.GetConnectionString("LicenceManagement");

            // DI management of CORS
            services.AddCors();
            // automapper
            services.AddAutoMapper(AppDomain.CurrentDomain.GetAssemblies());
            // swagger generator
            services.AddSwaggerGen();
            // options management
            services.Configure<AppSettings>(Configuration.GetSection("AppSettings"));
            // serializer
            services.AddControllers()
                .AddNewtonsoftJson(options => options.SerializerSettings.ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore);
            services.AddRazorPages();
            // register services for dependency injection
            services.AddScoped<IAccountService, AccountService>();
            services.AddScoped<IEmailService, EmailService>();
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env, AccountsContext accountsContext, LicenceManagementContext appContext, IOptions<AppSettings> appSettings)
        {
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            // Makes code-page encodings such as Windows-1252 available through
            // Encoding.GetEncoding, which .NET Core does not include by default.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            // swagger documentation
            app.UseSwagger();
            // Serves the browsing UI for the document that UseSwagger exposes at this path.
            app.UseSwaggerUI(x => {
                x.SwaggerEndpoint("/swagger/v1/swagger.json", "ASP.NET Core Sign-up and Verification API");
            });

            // main index.html logic
            app.UseStatusCodePagesWithReExecute("/", "?code={0}");
            // Error status responses without a body are re-run at / with ?code=N appended.
            // UseDefaultFiles must come before UseStaticFiles, since it only rewrites a folder
            // request such as / to /index.html, which UseStaticFiles then serves.
            app.UseDefaultFiles();
            app.UseStaticFiles();

            // react redirect logic
            var options = new RewriteOptions().AddRedirect(@"/\b(?!index|login)\b\S+/g", @"/");
            // Requests whose path matches the pattern above are redirected to /.
            app.UseRewriter(options);
            // Routing comes before UseCors and the endpoints, so CORS and the later middlewares
            // see the matched endpoint.
            app.UseRouting();

            app.UseCors(builder =>
            {
                var url = app.ServerFeatures.Get<IServerAddressesFeature>().Addresses;
                var history = url.ToArray();
                if (env.IsDevelopment())
                {
                    history.Append("https://localhost:3000");
                    history.Append("http://localhost:3000");
                }
                // Only these four local origins are allowed. WithMethods after AllowAnyMethod
                // replaces the method list, so cross-origin calls are limited to GET and POST.
                // AllowCredentials works here because the origins are explicit, and it cannot be
                // combined with AllowAnyOrigin.
                builder.WithOrigins(
                    "http://localhost:3000",
                    "https://localhost:3000",
                    "http://localhost:8080",
                    "https://localhost:8080")
                    .AllowAnyMethod()
                    .AllowAnyHeader()
                    .WithMethods("GET", "POST")
                    .AllowCredentials();
            });
            // global error handler
            app.UseMiddleware<ErrorHandlerMiddleware>();
            // custom jwt auth middleware
            app.UseMiddleware<JwtMiddleware>();
            // The error and JWT middlewares are registered before the endpoints, so every
            // controller and page request passes through both first.
            app.UseEndpoints(endpoints =>
            {
                // Attribute-routed API controllers and the Razor pages share one endpoint table.
                endpoints.MapControllers();
                endpoints.MapRazorPages();
            });
        }
    }

}
