/*
 * Fetches one object's metadata with a HEAD-style request, without downloading its content, and
 * wraps it in a single-element ObjectInfo array.
 */
namespace WsAwsS3Ch.ParamQueries
{
    using Amazon.S3.Model;
    using System.Threading;
    using System.Threading.Tasks;

    public class ObjectInfoParamQuery : ObjectParamQueryBase
    {
        public ObjectInfoParamQuery(S3Connection connection)
            : base(connection)
        { }

        public override string Name => @"objectinfo";

        protected override async Task PerformQuery(string bucketName, string objectKey, Result result, CancellationToken cancellationToken)
        {
            using (var client = connection.GetClient())
            {
                GetObjectMetadataResponse response = await client.GetObjectMetadataAsync(bucketName, objectKey, cancellationToken);
                result.Data = new[]
                {
                    new ObjectInfo
                    {
                        // The key comes from the caller, not from the response; ContentLength
                        // gives the size in bytes, and a missing date falls back to DateTime's
                        // default.
                        Key = objectKey,
                        IsFolder = objectKey.EndsWith(@"/"),
                        Modified = response.LastModified ?? default(System.DateTime),
                        Size = response.ContentLength
                    }
                };
            }
        }
    }
}
