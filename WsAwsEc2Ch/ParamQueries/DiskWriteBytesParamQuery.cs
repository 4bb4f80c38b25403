/*
 * Reports the per-minute maximum of the DiskWriteBytes metric in bytes. The connection keys
 * queries by lowercased name, so callers post "diskbyteswrite".
 */
using System;
using Amazon.CloudWatch;
using Amazon.CloudWatch.Model;

namespace WsAwsEc2Ch.ParamQueries
{
	public class DiskWriteBytesParamQuery : MetricsQueryBase
	{
		public DiskWriteBytesParamQuery(AwsConnection connection) : base(connection)
		{
		}

		public override string Name => "DiskBytesWrite";
		public override StandardUnit Unit => StandardUnit.Bytes;
		public override string MetricName => "DiskWriteBytes";

		public override Func<Datapoint, double> DataSelector => p => p.Maximum;
	}
}
