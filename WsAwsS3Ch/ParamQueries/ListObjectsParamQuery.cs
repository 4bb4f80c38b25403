/*
 * Lists a bucket's objects with one ListObjectsV2 request and turns each returned entry into an
 * ObjectInfo.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WsAwsS3Ch.ParamQueries
{
    public class ListObjectsParamQuery : ParamQueryBase
    {
        public ListObjectsParamQuery(S3Connection s3Connection) : base(s3Connection)
        { }

        protected override async Task PerformQuery(string bucketName, Result result, CancellationToken cancellationToken)
        {
            using (var client = connection.GetClient())
            {
                var objects = await client.ListObjectsV2Async(new Amazon.S3.Model.ListObjectsV2Request { BucketName = bucketName });
                
                // A missing size becomes 0 and a missing date becomes DateTime's default value; a
                // key such as photos/ ends with a slash, so it is marked as a folder, while
                // photos/a.jpg is not.
                result.Data = objects.S3Objects.Select(o => new ObjectInfo
                    {
                        Key = o.Key,
                        Size = o.Size ?? 0,
                        Modified = o.LastModified ?? default(System.DateTime),
                        IsFolder = o.Key.EndsWith(@"/")
                    }).ToArray();
            }
        }

        public override string Name => @"listobjects";
    }
}
