/*
 * Adapts the single string parameter to object queries by splitting it on colons into bucket and
 * key, then calls the subclass's two-argument PerformQuery.
 */
namespace WsAwsS3Ch.ParamQueries
{
    using System.Threading;
    using System.Threading.Tasks;

    public abstract class ObjectParamQueryBase : ParamQueryBase
    {
        protected ObjectParamQueryBase(S3Connection connection)
            : base(connection)
        {
        }

        protected override Task PerformQuery(string bucketName, Result result, CancellationToken cancellationToken)
        {
            string[] bucketAndKey = bucketName.Split(':');
            // Exactly one colon is required: mybucket:docs/a.txt gives bucket mybucket and key
            // docs/a.txt. A key that itself contains a colon splits into three parts and is
            // rejected, and the method returns an already completed task.
            if (bucketAndKey.Length != 2)
            {
                result.Success = false;
                result.ErrorMessage = @"Use bucket:path/to/object format";
                return Task.FromResult(0);
            }

            return PerformQuery(bucketAndKey[0], bucketAndKey[1], result, cancellationToken);
        }

        protected abstract Task PerformQuery(string bucketName, string objectKey, Result result, CancellationToken cancellationToken);
    }
}
