/*
 * Registers this module's summary database context, repository and business service in the
 * container. The connection string is read once, at registration, from configuration. Both
 * services are scoped, so each scope gets one context that is shared by the repository and by the
 * business service that wraps it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SERP.ZalroLio.DB.Configs;
using SERP.ZalroLio.ExtendBusiness.Interface;
using SERP.ZalroLio.ExtendBusiness.Service;

namespace SERP.ZalroLio.ExtendBusiness
{
    public static class ServiceCollectionExtensions
    {
        #region BillingServiceComponent

        public static IServiceCollection RegisterExtendZalroLioServiceComponents(this IServiceCollection services, IConfiguration configuration)
        {

            var dbSettings = configuration.GetSection("ZalroLioDBSettings").Get<ZalroLioDBSettings>();

            // Falls back to the "DbSettings" section when "ZalroLioDBSettings" is absent or has a
            // blank connection string.
            if (dbSettings == null || string.IsNullOrWhiteSpace(dbSettings.ConnectionString))
            {
                dbSettings = configuration.GetSection("DbSettings").Get<ZalroLioDBSettings>();
            }
            // The lambda captures dbSettings, so the connection string chosen above is applied
            // each time a context's options are built.
            services.AddDbContext<ExtendZalroLioContext>(x =>
            {
                x.UseSqlServer(dbSettings.ConnectionString);
            });

            services.AddScoped<ITransactionSummaryRepository, TransactionSummaryRepository>();

            services.AddScoped<ITransactionSummaryBusiness, TransactionSummaryBusiness>();

            return services;
        }

        #endregion
    }
}
