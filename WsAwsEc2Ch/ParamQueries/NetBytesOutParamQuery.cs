/*
 * CloudWatch metric query for NetworkOut in bytes. Its overrides give MetricsQueryBase the query
 * name, the unit, the metric name and a selector that reads each datapoint's Maximum.
 */
using System;
using Amazon.CloudWatch.Model;

namespace WsAwsEc2Ch.ParamQueries
{
    public class NetBytesOutParamQuery : MetricsQueryBase
    {
        public override string Name => "NetBytesOut";
        public override Amazon.CloudWatch.StandardUnit Unit => Amazon.CloudWatch.StandardUnit.Bytes;
        public override string MetricName => "NetworkOut";
        public override Func<Datapoint, double> DataSelector => p => p.Maximum;

        public NetBytesOutParamQuery(AwsConnection connection) : base(connection)
        {
        }
    }
}
