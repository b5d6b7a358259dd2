// Stand-in for the paging extensions of SERP.Framework, which no registry serves.
using Microsoft.EntityFrameworkCore;
using SERP.Framework.Common;
using System.Linq.Dynamic.Core;

namespace SERP.Framework.DB.Extensions
{
    public static class QueryableExtensions
    {
        /// <summary>
        /// One page (counted from 1) and the count of all rows. A blank sortClauses keeps the query's
        /// own order; otherwise it is comma-separated property names, a leading '-' meaning descending.
        /// </summary>
        public static async Task<Pagination<T>> GetPagedOrderAsync<T>(this IQueryable<T> query, int currentPage, int pageSize, string sortClauses)
        {
            return new Pagination<T>
            {
                Content = await query.ListAllAsync(currentPage, pageSize, sortClauses),
                TotalRecords = await query.CountAsync(),
                CurrentPage = currentPage,
                PageSize = pageSize
            };
        }

        public static async Task<IEnumerable<T>> ListAllAsync<T>(this IQueryable<T> query, int currentPage, int pageSize, string sortClauses)
        {
            if (!string.IsNullOrWhiteSpace(sortClauses))
            {
                var ordering = sortClauses.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries)
                    .Select(clause => clause.StartsWith('-') ? clause[1..] + " desc" : clause);
                query = query.OrderBy(string.Join(", ", ordering));
            }
            return await query.Skip((currentPage - 1) * pageSize).Take(pageSize).ToListAsync();
        }
    }
}
