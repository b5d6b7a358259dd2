// Stand-in for SQL Server, which does not run here. It re-points a context at a SQLite file and answers
// the stored procedure usp_ETLTransactionSummaries, whose ETL lives in the ERP's database, by recording
// the call; every other command goes through to SQLite.
using System.Data.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace SqlServerStandIn
{
    public record ProcedureCall(string Name, object? Argument);

    /// <summary>
    /// The procedure calls seen, in order; registered as a singleton.
    /// </summary>
    public class ProcedureRecorder
    {
        public List<ProcedureCall> Calls { get; } = new();
    }

    public static class SqlServerStandInExtensions
    {
        /// <summary>
        /// Replaces the options of TContext with SQLite on the given connection string, and registers
        /// the ProcedureRecorder.
        /// </summary>
        public static IServiceCollection UseSqlServerStandIn<TContext>(this IServiceCollection services, string sqliteConnectionString)
            where TContext : DbContext
        {
            var recorder = new ProcedureRecorder();
            services.AddSingleton(recorder);
            services.RemoveAll<DbContextOptions<TContext>>();
            services.AddSingleton(new DbContextOptionsBuilder<TContext>()
                .UseSqlite(sqliteConnectionString)
                .AddInterceptors(new ProcedureInterceptor(recorder))
                .Options);
            return services;
        }
    }

    internal class ProcedureInterceptor : DbCommandInterceptor
    {
        private const string Procedure = "usp_ETLTransactionSummaries";
        private readonly ProcedureRecorder _recorder;

        public ProcedureInterceptor(ProcedureRecorder recorder)
        {
            _recorder = recorder;
        }

        public override ValueTask<InterceptionResult<int>> NonQueryExecutingAsync(DbCommand command, CommandEventData eventData,
            InterceptionResult<int> result, CancellationToken cancellationToken = default)
        {
            if (!command.CommandText.TrimStart().StartsWith($"EXEC [{Procedure}]", StringComparison.OrdinalIgnoreCase))
            {
                return base.NonQueryExecutingAsync(command, eventData, result, cancellationToken);
            }
            var argument = command.Parameters.Count > 0 ? command.Parameters[0].Value : null;
            _recorder.Calls.Add(new ProcedureCall(Procedure, argument));
            return ValueTask.FromResult(InterceptionResult<int>.SuppressWithResult(-1));
        }
    }
}
