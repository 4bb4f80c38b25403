/*
 * Execute times the subclass's PerformQuery, which fills a shared Result. Any exception, including
 * cancellation, becomes a failed result instead of propagating, and the elapsed milliseconds are
 * recorded in every case.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WsAwsEc2Ch.ParamQueries
{
    public abstract class ParamQueryBase : IParamQuery
    {
        protected readonly AwsConnection connection;

        protected ParamQueryBase(AwsConnection connection)
        {
            this.connection = connection;
        }

        public async Task<IResult> Execute(string vmName, CancellationToken cancellationToken)
        {
            var sw = new Stopwatch();
            sw.Start();
            // Query is the lowercased Name, for example "Status" becomes "status". Success starts
            // true, so PerformQuery only has to clear it on failure.
            var result = new Result {Success = true, Query = Name.ToLowerInvariant()};
            try
            {
                await PerformQuery(vmName, result, cancellationToken);
                // Rebuilds Data as an object array whatever element type PerformQuery stored, for
                // example a string[] becomes an object[].
                if (result.Data != null)
                    result.Data = result.Data.Cast<object>().ToArray();
            }
            catch (Exception e)
            {
                result.Success = false;
                result.ErrorMessage = e.Message;
            }
            finally
            {
                sw.Stop();
                result.ActualTimeTaken = sw.ElapsedMilliseconds;
            }

            return result;
        }

        protected abstract Task PerformQuery(string vmName, Result result, CancellationToken cancellationToken);

        public abstract string Name { get; }
    }
}
