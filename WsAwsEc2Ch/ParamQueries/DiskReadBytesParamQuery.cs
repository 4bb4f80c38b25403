/*
 * Reports the per-minute maximum of the DiskReadBytes metric in bytes. The connection keys queries
 * by lowercased name, so callers post "diskbytesread".
 */
using System;
using Amazon.CloudWatch;
using Amazon.CloudWatch.Model;

namespace WsAwsEc2Ch.ParamQueries
{
	public class DiskReadBytesParamQuery : MetricsQueryBase
	{
		public DiskReadBytesParamQuery(AwsConnection connection) : base(connection)
		{
		}

		public override string Name => "DiskBytesRead";
		public override StandardUnit Unit => StandardUnit.Bytes;
		public override string MetricName => "DiskReadBytes";

		public override Func<Datapoint, double> DataSelector => p => p.Maximum;
	}
}
