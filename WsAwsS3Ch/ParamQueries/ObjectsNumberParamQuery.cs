/*
 * Reports how many objects a bucket holds from the CloudWatch NumberOfObjects metric in Count
 * units, using each hourly datapoint's average; the key objectsnumber selects this query.
 */
using System;
using Amazon.CloudWatch;
using Amazon.CloudWatch.Model;

namespace WsAwsS3Ch.ParamQueries
{
    public class ObjectsNumberParamQuery : MetricsQueryBase
    {
        public ObjectsNumberParamQuery(S3Connection connection) : base(connection)
        { }

        public override string Name => "objectsnumber";

        public override StandardUnit Unit => StandardUnit.Count;

        public override string MetricName => "NumberOfObjects";

        public override Func<Datapoint, double> DataSelector => p => p.Average;
    }
}
