/*
 * Reports the per-minute maximum of the DiskWriteOps metric as a count. The connection keys
 * queries by lowercased name, so callers post "diskopswrite".
 */
using System;
using Amazon.CloudWatch;
using Amazon.CloudWatch.Model;

namespace WsAwsEc2Ch.ParamQueries
{
	public class DiskWriteOpsParamQuery : MetricsQueryBase
	{
		public DiskWriteOpsParamQuery(AwsConnection connection) : base(connection)
		{
		}

		public override string Name => "DiskOpsWrite";
		public override StandardUnit Unit => StandardUnit.Count;
		public override string MetricName => "DiskWriteOps";

		public override Func<Datapoint, double> DataSelector => p => p.Maximum;
	}
}
