using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using S_ERP.BillingService.ExtendBusiness.Model;
using SERP.ZalroLio.ExtendBusiness;
using SERP.ZalroLio.ExtendBusiness.Interface;
using SERP.ZalroLio.ExtendBusiness.Model;
using SqlServerStandIn;
using Xunit;

public class TransactionSummaryBusinessTests : IDisposable
{
    /// <summary>
    /// A new name per instance, and xUnit builds one instance per test, so each test starts from
    /// the same four rows and an empty recorder.
    /// </summary>
    private readonly string _file = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.db");
    private readonly ServiceProvider _provider;

    public TransactionSummaryBusinessTests()
    {
        var services = new ServiceCollection().RegisterExtendZalroLioServiceComponents(Configuration(("ZalroLioDBSettings:ConnectionString", "Server=erp;Database=ZalroLio")));
        _provider = services.UseSqlServerStandIn<ExtendZalroLioContext>($"Data Source={_file};Pooling=False").BuildServiceProvider();
        using var scope = _provider.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ExtendZalroLioContext>();
        context.Database.EnsureCreated();
        // By THANG the rows sort HS2 (January), HS3 (February), HS1 (March), HS4 (April); HS1
        // carries 08:00 for the date-only match test.
        context.TransactionSummaries.AddRange(
            Row("HS1", new DateTime(2024, 3, 1, 8, 0, 0), "K1", "S1", "M1", "N1"),
            Row("HS2", new DateTime(2024, 1, 1), "K2", "S2", "M2", "N2"),
            Row("HS3", new DateTime(2024, 2, 1), "K1", "S3", "M1", "N2"),
            Row("HS4", new DateTime(2024, 4, 1), "K2", "S4", "M2", "N1"));
        context.SaveChanges();
    }

    public void Dispose()
    {
        // The provider is disposed before the file is deleted; with pooling off no connection
        // still holds it.
        _provider.Dispose();
        File.Delete(_file);
    }

    private static IConfiguration Configuration(params (string Key, string Value)[] values) =>
        new ConfigurationBuilder().AddInMemoryCollection(values.Select(v => KeyValuePair.Create(v.Key, (string?)v.Value))).Build();

    private static TransactionSummary Row(string mahs, DateTime thang, string makh, string sotb, string matbSd, string tennhom) =>
        new() { MAHS = mahs, THANG = thang, MAKH = makh, SOTB = sotb, MATB_SD = matbSd, TENNHOM = tennhom };

    /// <summary>
    /// Each call gets a new scope and context, so a read after a write sees the database rather
    /// than entities tracked by the earlier call.
    /// </summary>
    private async Task<T> InScope<T>(Func<ITransactionSummaryBusiness, Task<T>> call)
    {
        using var scope = _provider.CreateScope();
        return await call(scope.ServiceProvider.GetRequiredService<ITransactionSummaryBusiness>());
    }

    private Task<string[]> Codes(TransactionSummaryQueryModel query) =>
        InScope(async business => (await business.ListAllAsync(query)).Select(x => x.MAHS).ToArray());

    /// <summary>
    /// Page 1 of size 10 holds all four rows, so listings show only filtering and order.
    /// </summary>
    private static TransactionSummaryQueryModel Query(string? sort = null) => new() { CurrentPage = 1, PageSize = 10, Sort = sort };

    private static string ConnectionString(IConfiguration configuration)
    {
        using var provider = new ServiceCollection().RegisterExtendZalroLioServiceComponents(configuration).BuildServiceProvider();
        using var scope = provider.CreateScope();
        Assert.NotNull(scope.ServiceProvider.GetRequiredService<ITransactionSummaryBusiness>());
        return scope.ServiceProvider.GetRequiredService<ExtendZalroLioContext>().Database.GetConnectionString();
    }

    [Fact]
    public void Registration_ScopesTheParts_AndFallsBackToDbSettings()
    {
        var services = new ServiceCollection().RegisterExtendZalroLioServiceComponents(Configuration(("DbSettings:ConnectionString", "Server=two")));
        // Every descriptor for the context, repository and business must be scoped.
        Assert.All(services.Where(d => d.ServiceType == typeof(ExtendZalroLioContext) || d.ServiceType == typeof(ITransactionSummaryRepository) || d.ServiceType == typeof(ITransactionSummaryBusiness)),
            d => Assert.Equal(ServiceLifetime.Scoped, d.Lifetime));
        // ZalroLioDBSettings wins when both keys are set; only the start is compared, which reads
        // Data Source= in place of the Server= key given.
        Assert.StartsWith("Data Source=one;", ConnectionString(Configuration(("ZalroLioDBSettings:ConnectionString", "Server=one"), ("DbSettings:ConnectionString", "Server=two"))));
        // A whitespace-only ZalroLioDBSettings value counts as missing, so DbSettings is used.
        Assert.StartsWith("Data Source=two;", ConnectionString(Configuration(("ZalroLioDBSettings:ConnectionString", " "), ("DbSettings:ConnectionString", "Server=two"))));
        Assert.StartsWith("Data Source=two;", ConnectionString(Configuration(("DbSettings:ConnectionString", "Server=two"))));
    }

    [Fact]
    public async Task GetAllAsync_ReturnsOnePageOrderedByThang_WithTheTotal()
    {
        // Page 2 of size 2 over HS2, HS3, HS1, HS4 skips two rows and gives HS1, HS4, while
        // TotalRecords still counts all four.
        var page = await InScope(business => business.GetAllAsync(new TransactionSummaryQueryModel { CurrentPage = 2, PageSize = 2 }));
        Assert.Equal(new[] { "HS1", "HS4" }, page.Content.Select(x => x.MAHS));
        Assert.Equal(4, page.TotalRecords);
        Assert.Equal(2, page.CurrentPage);
        Assert.Equal(2, page.PageSize);
    }

    [Fact]
    public async Task ListAllAsync_ReturnsTheFilteredPage()
    {
        var query = Query();
        query.MAKH = "K1";
        // K1 owns HS1 (March) and HS3 (February), so THANG order puts HS3 first.
        Assert.Equal(new[] { "HS3", "HS1" }, await Codes(query));
    }

    [Fact]
    public async Task GetByIdAsync_FindsByMahs_AndGivesNullForAnUnknownCode()
    {
        Assert.Equal("K2", (await InScope(business => business.GetByIdAsync("HS4"))).MAKH);
        // An unknown code gives null rather than an exception.
        Assert.Null(await InScope(business => business.GetByIdAsync("HS9")));
    }

    [Fact]
    public async Task SummaryAll_RunsTheProcedureWithNoArgument()
    {
        await InScope(async business => { await business.SummaryAll(); return 0; });
        // SummaryAll sends no parameter, so the interceptor records a null argument.
        Assert.Equal(new[] { new ProcedureCall("usp_ETLTransactionSummaries", null) }, _provider.GetRequiredService<ProcedureRecorder>().Calls);
    }

    [Fact]
    public async Task SummaryByTime_SendsTheMonthOnly()
    {
        await InScope(async business => { await business.SummaryByTime(new DateTime(2024, 3, 15, 14, 30, 0)); return 0; });
        // Only year and month of 15 March 2024 14:30 are kept, followed by %.
        Assert.Equal(new[] { new ProcedureCall("usp_ETLTransactionSummaries", "2024-03%") }, _provider.GetRequiredService<ProcedureRecorder>().Calls);
    }

    [Fact]
    public async Task DeleteAsync_RemovesTheRow_AndAnUnknownCodeChangesNothing()
    {
        await InScope(async business => { await business.DeleteAsync("HS2"); return 0; });
        Assert.Null(await InScope(business => business.GetByIdAsync("HS2")));
        // With HS2 gone the other three keep their THANG order.
        Assert.Equal(new[] { "HS3", "HS1", "HS4" }, await Codes(Query()));

        // Deleting an unknown code must not throw and leaves the rows as they were.
        await InScope(async business => { await business.DeleteAsync("HS9"); return 0; });
        Assert.Equal(new[] { "HS3", "HS1", "HS4" }, await Codes(Query()));
    }

    [Fact]
    public async Task Sort_LastModifiedOnDateOrdersByThang_AndAnotherSortIsApplied()
    {
        // -LastModifiedOnDate gives the ascending THANG order, the same as no sort, rather than
        // failing on a property the row lacks.
        Assert.Equal(new[] { "HS2", "HS3", "HS1", "HS4" }, await Codes(Query("-LastModifiedOnDate")));
        // -SOTB orders S4 down to S1, giving HS4, HS3, HS2, HS1.
        Assert.Equal(new[] { "HS4", "HS3", "HS2", "HS1" }, await Codes(Query("-SOTB")));
        // MATB_SD puts M1 (HS1 March, HS3 February) before M2 (HS4 April, HS2 January), and -THANG
        // orders each group newest first.
        var page = await InScope(business => business.GetAllAsync(Query("MATB_SD,-THANG")));
        Assert.Equal(new[] { "HS1", "HS3", "HS4", "HS2" }, page.Content.Select(x => x.MAHS));
    }

    [Fact]
    public async Task Thang_IsMatchedByDateAlone()
    {
        var query = Query();
        // 23:59 on 1 March still matches HS1 stored at 08:00, so only the date part is compared.
        query.THANG = new DateTime(2024, 3, 1, 23, 59, 0);
        Assert.Equal(new[] { "HS1" }, await Codes(query));
    }

    [Theory]
    [InlineData("MAKH", "K2", "HS2,HS4")]
    [InlineData("SOTB", "S3", "HS3")]
    [InlineData("MATB_SD", "M1", "HS3,HS1")]
    [InlineData("TENNHOM", "N1", "HS1,HS4")]
    public async Task EachFilter_AppliesOnlyWhenSet(string field, string value, string expected)
    {
        var query = Query();
        // Sets the named string filter through reflection; the theory runs once for each of the
        // four filters.
        typeof(TransactionSummaryQueryModel).GetProperty(field)!.SetValue(query, value);
        Assert.Equal(expected.Split(','), await Codes(query));
        // An empty string must act like no filter and return all four rows.
        typeof(TransactionSummaryQueryModel).GetProperty(field)!.SetValue(query, "");
        Assert.Equal(4, (await Codes(query)).Length);
    }

    [Fact]
    public async Task ARequestWithoutPageOrSize_Throws()
    {
        // A request missing CurrentPage or PageSize is expected to throw rather than fall back to
        // a default.
        await Assert.ThrowsAsync<InvalidOperationException>(() => InScope(business => business.GetAllAsync(new TransactionSummaryQueryModel { PageSize = 10 })));
        await Assert.ThrowsAsync<InvalidOperationException>(() => InScope(business => business.ListAllAsync(new TransactionSummaryQueryModel { CurrentPage = 1 })));
    }
}
