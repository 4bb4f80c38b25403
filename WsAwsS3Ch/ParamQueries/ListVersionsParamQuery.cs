/*
 * Lists the stored versions of one object, given as bucket:key and split by the base class, and
 * returns them as VersionInfo entries.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WsAwsS3Ch.ParamQueries
{
    public class ListVersionsParamQuery : ObjectParamQueryBase
    {
        public ListVersionsParamQuery(S3Connection connection) : base(connection)
        { }

        public override string Name => @"listversions";

        protected override async Task PerformQuery(string bucketName, string objectKey, Result result, CancellationToken cancellationToken)
        {
            using (var client = connection.GetClient())
            {
                // The key is used as a prefix, so versions of other keys sharing it are filtered out.
                var versions = await client.ListVersionsAsync(bucketName, objectKey, cancellationToken);

                // Entries keep the order the service returned them in. Absent flags count as
                // false, so a version with no IsDeleteMarker value is reported as not deleted; a
                // missing size becomes 0 and a missing date becomes DateTime's default.
                result.Data = versions.Versions
                    .Where(v => v.Key == objectKey)
                    .Select(v => new VersionInfo()
                    {
                        Id = v.VersionId,
                        IsLatest = v.IsLatest ?? false,
                        IsDeleted = v.IsDeleteMarker ?? false,
                        Modified = v.LastModified ?? default(System.DateTime),
                        Size = v.Size ?? 0
                    }).ToArray();
            }
        }
    }
}
