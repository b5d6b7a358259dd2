/*
 * Filter and paging input for summary reads; it inherits from PaginationRequest the Sort,
 * CurrentPage and PageSize members that the repository reads.
 */
using Microsoft.EntityFrameworkCore;
using SERP.Framework.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SERP.ZalroLio.ExtendBusiness.Model
{
    public class TransactionSummaryQueryModel : PaginationRequest
    {
        public Guid ApplicationId { get; set; }
        public Guid id { get; set; }
        public int NHOMTH { get; set; }
        public int NHOM { get; set; }
        /// <summary>
        /// Of the filters, the repository's query builder reads only THANG, MAKH, SOTB, MATB_SD and
        /// TENNHOM; a null or empty string skips that filter rather than matching empty values.
        /// </summary>
        public string? MAKH { get; set; }
        public string? MAHS { get; set; }
        public string? MATB_SD { get; set; }
        public int? PERIOD { get; set; }
        public string? LES { get; set; }
        public string? SOTB { get; set; }
        public string? TENTB { get; set; }
        public string? MAKT { get; set; }
        public string? TENKH { get; set; }
        public string? DIACHI { get; set; }
        public string? MANHOM { get; set; }
        public string? TENNHOM { get; set; }
        public string? TENCS { get; set; }
        /// <summary>
        /// Matched on the date part only: the repository compares .Date on both sides, so any time
        /// of day is ignored.
        /// </summary>
        public DateTime? THANG { get; set; }
        public int? SOCUOC { get; set; }
        public decimal? THANHTIEN { get; set; }
        public decimal? THANHTIENVND { get; set; }
        public decimal? VAT { get; set; }
        public decimal? GIAMTRU { get; set; }
        public string? HINHTHUC { get; set; }
        public decimal? TYGIA { get; set; }
    }
}
