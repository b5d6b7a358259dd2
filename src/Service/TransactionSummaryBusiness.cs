/*
 * Business layer for transaction summaries that forwards each call unchanged to the injected
 * repository and returns its result. It adds no validation, caching or mapping, so null ids,
 * missing rows and paging behave exactly as the repository defines them.
 */
using Microsoft.EntityFrameworkCore;
using S_ERP.BillingService.ExtendBusiness.Model;
using SERP.Framework.Common;
using SERP.ZalroLio.ExtendBusiness.Interface;
using SERP.ZalroLio.ExtendBusiness.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SERP.ZalroLio.ExtendBusiness.Service
{
    public class TransactionSummaryBusiness : ITransactionSummaryBusiness
    {
        private readonly ITransactionSummaryRepository _transactionSummaryRepository;
        /// <summary>
        /// Receives the repository from the container; both are registered as scoped, so within one
        /// scope they work over the same database context.
        /// </summary>
        public TransactionSummaryBusiness(ITransactionSummaryRepository transactionSummaryRepository)
        {
            _transactionSummaryRepository = transactionSummaryRepository;
        }


        #region Methods
        public async Task<Pagination<TransactionSummary>> GetAllAsync(TransactionSummaryQueryModel queryModel)
        {
            var transactionSummaries = await _transactionSummaryRepository.GetAllAsync(queryModel);
            return transactionSummaries;
        }

        public async Task<IEnumerable<TransactionSummary>> ListAllAsync(TransactionSummaryQueryModel queryModel)
        {
            var transactionSummaries = await _transactionSummaryRepository.ListAllAsync(queryModel);
            return transactionSummaries;
        }

        public async Task<TransactionSummary> GetByIdAsync(string id)
        {
            var result = await _transactionSummaryRepository.GetByIdAsync(id);
            return result;
        }

        /// <summary>
        /// Triggers a full rebuild of the summaries in the database; nothing is returned, so
        /// callers read results afterwards through the query methods.
        /// </summary>
        public async Task SummaryAll()
        {
            await _transactionSummaryRepository.SummaryAll();
        }

        /// <summary>
        /// Only the year and month of time matter downstream, because the repository formats the
        /// value and drops the day and the time of day.
        /// </summary>
        public async Task SummaryByTime(DateTime time)
        {
            await _transactionSummaryRepository.SummaryByTime(time);
        }

        public async Task DeleteAsync(string id)
        {
             await _transactionSummaryRepository.DeleteAsync(id);
        }
        #endregion
    }
}
