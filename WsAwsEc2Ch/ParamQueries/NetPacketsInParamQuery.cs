/*
 * CloudWatch metric query for NetworkPacketsIn, counted as packets. Its overrides supply the query
 * name, the Count unit, the metric name and a Maximum-per-datapoint selector to MetricsQueryBase.
 */
using System;
using Amazon.CloudWatch.Model;

namespace WsAwsEc2Ch.ParamQueries
{
    public class NetPacketsInParamQuery: MetricsQueryBase
    {
        public override string Name => "NetPacketsIn";
        public override Amazon.CloudWatch.StandardUnit Unit => Amazon.CloudWatch.StandardUnit.Count;
        public override string MetricName => "NetworkPacketsIn";
        public override Func<Datapoint, double> DataSelector => p => p.Maximum;

        public NetPacketsInParamQuery(AwsConnection connection) : base(connection)
        {
        }
    }
}
