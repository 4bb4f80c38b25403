/*
 * Fixes the CloudWatch metric to CPUUtilization in percent, so subclasses choose only their query
 * name and statistic.
 */
using Amazon.CloudWatch;

namespace WsAwsEc2Ch.ParamQueries
{
	public abstract class CpuParamQueryBase : MetricsQueryBase
	{
		public CpuParamQueryBase(AwsConnection connection) : base(connection)
		{
		}

		public override string MetricName => "CPUUtilization";

		public override StandardUnit Unit => StandardUnit.Percent;
	}
}
