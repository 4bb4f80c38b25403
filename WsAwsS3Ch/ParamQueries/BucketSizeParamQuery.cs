/*
 * Reports a bucket's stored bytes from the CloudWatch BucketSizeBytes metric, taking each hourly
 * datapoint's average; the name lowercases to the key bucketsize that selects this query.
 */
using System;
using Amazon.CloudWatch;
using Amazon.CloudWatch.Model;

namespace WsAwsS3Ch.ParamQueries
{
    public class BucketSizeParamQuery : MetricsQueryBase
    {
        public BucketSizeParamQuery(S3Connection connection) : base(connection)
        {
        }

        public override string Name => "BucketSize";

        public override StandardUnit Unit => StandardUnit.Bytes;

        public override string MetricName => "BucketSizeBytes";

        public override Func<Datapoint, double> DataSelector => p => p.Average;
    }
}
