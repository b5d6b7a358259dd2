/*
 * Reads, refreshes and deletes transaction summaries through the module's EF Core context. The
 * paged and list reads both run BuildQuery to stack equality filters. They then either apply the
 * default THANG ordering or hand the caller's sort string to a framework extension. The refresh
 * methods run a stored procedure, with or without a month argument, and the delete removes a row
 * matched by MAHS and then saves.
 */
using Microsoft.EntityFrameworkCore;
using S_ERP.BillingService.ExtendBusiness.Model;
using SERP.Framework.Common;
using SERP.Framework.DB.Extensions;
using SERP.ZalroLio.ExtendBusiness.Interface;
using SERP.ZalroLio.ExtendBusiness.Model;

namespace SERP.ZalroLio.ExtendBusiness
{
    /// <summary>
    /// Repository over the summaries set of ExtendZalroLioContext. The paged and list reads share
    /// the same filters and the same default ordering.
    /// </summary>
    public class TransactionSummaryRepository : ITransactionSummaryRepository
    {
        private readonly ExtendZalroLioContext _dbcontext;
        public TransactionSummaryRepository(ExtendZalroLioContext dbcontext)
        {
            _dbcontext = dbcontext;
        }

        #region Methods
        public async Task<Pagination<TransactionSummary>> GetAllAsync(TransactionSummaryQueryModel queryModel)
        {

            var query = await BuildQuery(queryModel);


            var sortClauses = string.Empty;
            // A blank sort or the literal "-LastModifiedOnDate" both select ascending THANG order,
            // and sortClauses then stays empty; any other value is passed through untouched as the
            // sort string.
            if (string.IsNullOrWhiteSpace(queryModel.Sort) || queryModel.Sort.Equals("-LastModifiedOnDate"))
            {
                query = query.OrderBy(x => x.THANG);

            }
            else
            {
                sortClauses = queryModel.Sort;
            }
            // CurrentPage and PageSize are read with .Value, so the query model must carry both.
            var result = await query.GetPagedOrderAsync(queryModel.CurrentPage.Value, queryModel.PageSize.Value, sortClauses);

            return result;
        }

        
        private async Task<IQueryable<TransactionSummary>> BuildQuery(TransactionSummaryQueryModel queryModel)
        {

            // Filters are added as successive Where calls on an unexecuted query, so they combine
            // with AND, and nothing reaches the database until the caller materialises the query.
            IQueryable<TransactionSummary> query = _dbcontext.TransactionSummaries;

            if (queryModel.THANG.HasValue)
            {
                // Compares date parts only, so a row stamped later on the same day still matches a
                // filter value at midnight.
                query = query.Where(ts => ts.THANG.Value.Date == queryModel.THANG.Value.Date);
            }

            if (!string.IsNullOrEmpty(queryModel.MAKH))
            {
                query = query.Where(ts => ts.MAKH == queryModel.MAKH);
            }

            if (!string.IsNullOrEmpty(queryModel.SOTB))
            {
                query = query.Where(ts => ts.SOTB == queryModel.SOTB);
            }


            if (!string.IsNullOrEmpty(queryModel.MATB_SD))
            {
                query = query.Where(ts => ts.MATB_SD == queryModel.MATB_SD);
            }

            if (!string.IsNullOrEmpty(queryModel.TENNHOM))
            {
                query = query.Where(ts => ts.TENNHOM == queryModel.TENNHOM);
            }

            return query;
        }

        public async Task<IEnumerable<TransactionSummary>> ListAllAsync(TransactionSummaryQueryModel queryModel)
        {
            var query = await BuildQuery(queryModel);

            var sortClauses = string.Empty;
            if (string.IsNullOrWhiteSpace(queryModel.Sort) || queryModel.Sort.Equals("-LastModifiedOnDate"))
            {
                query = query.OrderBy(x => x.THANG);

            }
            else
            {
                sortClauses = queryModel.Sort;
            }
            // Uses the same ordering rule and paging arguments as GetAllAsync but returns a plain
            // sequence instead of a Pagination wrapper.
            var result = await query.ListAllAsync(queryModel.CurrentPage.Value, queryModel.PageSize.Value, sortClauses);

            return result;
        }



        public async Task<TransactionSummary> GetByIdAsync(string id)
        {
            // Looks up by MAHS and returns the first match, or null when none matches.
            var ts = _dbcontext.TransactionSummaries.FirstOrDefault(ts => ts.MAHS == id);
            return ts;
             
        }


        public async Task SummaryAll()
        {
            await _dbcontext.Database.ExecuteSqlRawAsync("EXEC [usp_ETLTransactionSummaries]");
        }

        public async Task SummaryByTime(DateTime time)
        {
            var text = time.ToString("yyyy-MM");
            // The month text plus a trailing % is passed as argument {0}, which EF Core sends as a
            // DbParameter; for example, a time in month 7 yields the year, a dash, 07 and a %.
            await _dbcontext.Database.ExecuteSqlRawAsync("EXEC [usp_ETLTransactionSummaries] {0}", text + "%");
        }


        public async Task DeleteAsync(string id)
        {
            var ts = _dbcontext.TransactionSummaries.FirstOrDefault(ts => ts.MAHS == id);
            // A MAHS with no match is not an error: Remove is skipped and SaveChangesAsync has
            // nothing to write.
            if (ts != null)
            {
                _dbcontext.TransactionSummaries.Remove(ts);
            }
             await _dbcontext.SaveChangesAsync();
        }

        #endregion
    }
}
