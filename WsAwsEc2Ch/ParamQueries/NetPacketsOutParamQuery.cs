/*
 * CloudWatch metric query for NetworkPacketsOut, counted as packets. It passes the connection to
 * MetricsQueryBase and overrides the name, unit, metric name and a selector that takes each
 * datapoint's Maximum.
 */
using System;
using Amazon.CloudWatch.Model;

namespace WsAwsEc2Ch.ParamQueries
{
    public class NetPacketsOutParamQuery : MetricsQueryBase
    {
        public NetPacketsOutParamQuery(AwsConnection connection) : base(connection)
        {
        }

        public override string Name => "NetPacketsOut";
        public override Amazon.CloudWatch.StandardUnit Unit => Amazon.CloudWatch.StandardUnit.Count;
        public override string MetricName => "NetworkPacketsOut";
        public override Func<Datapoint, double> DataSelector => p => p.Maximum;
    }
}
