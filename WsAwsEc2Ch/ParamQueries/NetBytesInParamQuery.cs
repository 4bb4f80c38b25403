/*
 * Reports the per-minute maximum of the NetworkIn metric in bytes. Its query name differs from the
 * metric name, and callers post "netbytesin".
 */
using System;
using Amazon.CloudWatch;
using Amazon.CloudWatch.Model;

namespace WsAwsEc2Ch.ParamQueries
{
	public class NetBytesInParamQuery : MetricsQueryBase
	{
		public NetBytesInParamQuery(AwsConnection connection) : base(connection)
		{
		}

		public override string Name => "NetBytesIn";
		public override StandardUnit Unit => StandardUnit.Bytes;
		public override string MetricName => "NetworkIn";

		public override Func<Datapoint, double> DataSelector => p => p.Maximum;
	}
}
