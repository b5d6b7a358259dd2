/*
 * Data-access contract to which the business layer forwards every call one-to-one. Its methods
 * mirror that layer's interface, so adding an operation means extending both interfaces and both
 * implementations.
 */
using S_ERP.BillingService.ExtendBusiness.Model;
using SERP.Framework.Common;
using SERP.ZalroLio.ExtendBusiness.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SERP.ZalroLio.ExtendBusiness.Interface
{
    public interface ITransactionSummaryRepository
    {
        #region Methods

        Task<Pagination<TransactionSummary>> GetAllAsync(TransactionSummaryQueryModel transactionSummaryQueryModel);
        Task<IEnumerable<TransactionSummary>> ListAllAsync(TransactionSummaryQueryModel transactionSummaryQueryModel);
        Task<TransactionSummary> GetByIdAsync(string id);
        Task SummaryAll();
        Task SummaryByTime(DateTime time);

        Task DeleteAsync(string id);

        #endregion Methods

    }
}
