// Stand-in for the paging request and result of SERP.Framework, which no registry serves.
namespace SERP.Framework.Common
{
    public class PaginationRequest
    {
        public int? CurrentPage { get; set; }
        public int? PageSize { get; set; }
        public string Sort { get; set; }
    }

    public class Pagination<T>
    {
        public IEnumerable<T> Content { get; set; }
        public int TotalRecords { get; set; }
        public int CurrentPage { get; set; }
        public int PageSize { get; set; }
    }
}
