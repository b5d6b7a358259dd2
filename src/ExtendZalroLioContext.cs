/*
 * Entity Framework context whose one set, TransactionSummaries, holds summary rows keyed by MAHS,
 * configured by injected options.
 */
using Microsoft.EntityFrameworkCore;
using S_ERP.BillingService.ExtendBusiness.Model;

namespace SERP.ZalroLio.ExtendBusiness
{
    public class ExtendZalroLioContext : DbContext
    {
        public ExtendZalroLioContext(DbContextOptions<ExtendZalroLioContext> options) : base(options)
        {
        }

        public DbSet<TransactionSummary> TransactionSummaries { get; set; }
    }
}
