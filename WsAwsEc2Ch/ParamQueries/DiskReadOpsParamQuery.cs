/*
 * Reports the per-minute maximum of the DiskReadOps metric as a count. The connection keys queries
 * by lowercased name, so callers post "diskopsread".
 */
using System;
using Amazon.CloudWatch;
using Amazon.CloudWatch.Model;

namespace WsAwsEc2Ch.ParamQueries
{
	public class DiskReadOpsParamQuery : MetricsQueryBase
	{
		public DiskReadOpsParamQuery(AwsConnection connection) : base(connection)
		{
		}

		public override string Name => "DiskOpsRead";
		public override StandardUnit Unit => StandardUnit.Count;
		public override string MetricName => "DiskReadOps";

		public override Func<Datapoint, double> DataSelector => p => p.Maximum;
	}
}
