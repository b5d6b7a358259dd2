/*
 * Contract for the summary operations that callers use: paged and unpaged filtered reads, lookup
 * by id, deletion, and two refresh operations that rebuild summaries either in full or for one
 * month.
 */
using S_ERP.BillingService.ExtendBusiness.Model;
using SERP.Framework.Common;
using SERP.ZalroLio.ExtendBusiness.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SERP.ZalroLio.ExtendBusiness.Interface
{
    public interface ITransactionSummaryBusiness
    {
        Task<Pagination<TransactionSummary>> GetAllAsync(TransactionSummaryQueryModel queryModel);
        Task<IEnumerable<TransactionSummary>> ListAllAsync(TransactionSummaryQueryModel queryModel);
        Task<TransactionSummary> GetByIdAsync(string id);
        Task SummaryAll();
        Task SummaryByTime(DateTime time);
        Task DeleteAsync(string id);
    }
}
