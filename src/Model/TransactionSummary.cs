using System;
using System.ComponentModel.DataAnnotations;

namespace S_ERP.BillingService.ExtendBusiness.Model
{
    /// <summary>
    /// One monthly summary row, found by its code MAHS.
    /// </summary>
    public class TransactionSummary
    {
        [Key]
        public string MAHS { get; set; }
        public DateTime? THANG { get; set; }
        public string? MAKH { get; set; }
        public string? SOTB { get; set; }
        public string? MATB_SD { get; set; }
        public string? TENNHOM { get; set; }
    }
}
