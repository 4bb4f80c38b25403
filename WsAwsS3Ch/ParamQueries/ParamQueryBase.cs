/*
 * Defines the named query contract and the base class that runs a query. Execute times the call
 * and starts the result as a success tagged with the lowercase name; the subclass then fills in
 * data or marks a failure.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WsAwsS3Ch
{
    internal interface IParamQuery
    {
        string Name { get; }
        Task<IResult> Execute(string bucketName, CancellationToken ctsToken);
    }
}

namespace WsAwsS3Ch.ParamQueries
{
    public abstract class ParamQueryBase : IParamQuery
    {
        protected readonly S3Connection connection;

        protected ParamQueryBase(S3Connection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Any exception from PerformQuery, cancellation included, turns into Success false with
        /// the exception's message, so callers get a result rather than a throw. Data, such as an
        /// ObjectInfo[], is rewrapped as object[]. The finally block sets ActualTimeTaken, in
        /// milliseconds, on every path.
        /// </summary>
        public async Task<IResult> Execute(string bucketName, CancellationToken cancellationToken)
        {
            var sw = new Stopwatch();
            sw.Start();

            var result = new Result { Success = true, Query = Name.ToLowerInvariant() };
            try
            {
                await PerformQuery(bucketName, result, cancellationToken);
                if (result.Data != null)
                {
                    result.Data = result.Data.Cast<object>().ToArray();
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.ErrorMessage = ex.Message;
            }
            finally
            {
                sw.Stop();
                result.ActualTimeTaken = sw.ElapsedMilliseconds;
            }

            return result;
        }

        protected abstract Task PerformQuery(string bucketName, Result result, CancellationToken cancellationToken);

        public abstract string Name { get; }

    }
}
