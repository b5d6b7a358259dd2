// A host's part: register the module, point it at the SQL Server stand-in, add data, run each operation.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using S_ERP.BillingService.ExtendBusiness.Model;
using SERP.ZalroLio.ExtendBusiness;
using SERP.ZalroLio.ExtendBusiness.Interface;
using SERP.ZalroLio.ExtendBusiness.Model;
using SqlServerStandIn;

var configuration = new ConfigurationBuilder().SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json").Build();
var file = Path.Combine(Path.GetTempPath(), "zalrolio-example.db");
// Removes any file left by an earlier run so EnsureCreated builds a fresh schema and the seeded
// MAHS keys do not clash; File.Delete does not throw when the file is absent.
File.Delete(file);
// UseSqlServerStandIn must come after the registration, because it removes the context options
// already registered and adds its SQLite ones; Pooling=False lets the final File.Delete succeed
// with no pooled connection holding the file.
using var provider = new ServiceCollection()
    .RegisterExtendZalroLioServiceComponents(configuration)
    .UseSqlServerStandIn<ExtendZalroLioContext>($"Data Source={file};Pooling=False")
    .BuildServiceProvider();

// Seeding runs in its own scope, so its context is disposed before the operations below read the
// file.
using (var scope = provider.CreateScope())
{
    var context = scope.ServiceProvider.GetRequiredService<ExtendZalroLioContext>();
    // Creates the file and the TransactionSummaries table from the model.
    context.Database.EnsureCreated();
    // Two customers with a February and a March row each.
    context.TransactionSummaries.AddRange(
        new TransactionSummary { MAHS = "HS001", THANG = new DateTime(2024, 2, 1), MAKH = "KH01", SOTB = "0901", MATB_SD = "TB01", TENNHOM = "Retail" },
        new TransactionSummary { MAHS = "HS002", THANG = new DateTime(2024, 3, 1), MAKH = "KH01", SOTB = "0901", MATB_SD = "TB01", TENNHOM = "Retail" },
        new TransactionSummary { MAHS = "HS003", THANG = new DateTime(2024, 2, 1), MAKH = "KH02", SOTB = "0902", MATB_SD = "TB02", TENNHOM = "Business" },
        new TransactionSummary { MAHS = "HS004", THANG = new DateTime(2024, 3, 1), MAKH = "KH02", SOTB = "0902", MATB_SD = "TB02", TENNHOM = "Business" });
    context.SaveChanges();
}

// Formats each row as its code, its month and its customer.
static string Show(IEnumerable<TransactionSummary> rows) => string.Join(", ", rows.Select(x => $"{x.MAHS} {x.THANG:yyyy-MM} {x.MAKH}"));

using (var scope = provider.CreateScope())
{
    var business = scope.ServiceProvider.GetRequiredService<ITransactionSummaryBusiness>();
    // TotalRecords counts all four rows, not just the three on the page.
    var page = await business.GetAllAsync(new TransactionSummaryQueryModel { CurrentPage = 1, PageSize = 3 });
    Console.WriteLine($"Page 1 of size 3: {Show(page.Content)} (total {page.TotalRecords})");
    Console.WriteLine($"List for KH02: {Show(await business.ListAllAsync(new TransactionSummaryQueryModel { CurrentPage = 1, PageSize = 10, MAKH = "KH02" }))}");
    Console.WriteLine($"By MAHS HS003: {Show(new[] { await business.GetByIdAsync("HS003") })}");
    await business.SummaryAll();
    // Only the month is sent: for 15 March 2024 14:30 the tests expect the argument "2024-03%".
    await business.SummaryByTime(new DateTime(2024, 3, 15, 14, 30, 0));
    // The recorder is a singleton, so the root provider gives the same instance, listing both
    // calls in order.
    foreach (var call in provider.GetRequiredService<ProcedureRecorder>().Calls)
    {
        // The SummaryAll call has a null argument, printed as "no argument".
        Console.WriteLine($"Procedure run: {call.Name} with {call.Argument ?? "no argument"}");
    }
    await business.DeleteAsync("HS001");
}

// A new scope means a new context, so the lookup reads the database rather than the context that
// deleted the row, and it prints False.
using (var scope = provider.CreateScope())
{
    var found = await scope.ServiceProvider.GetRequiredService<ITransactionSummaryBusiness>().GetByIdAsync("HS001");
    Console.WriteLine($"After deleting HS001, a new request finds it: {found != null}");
}
File.Delete(file);
