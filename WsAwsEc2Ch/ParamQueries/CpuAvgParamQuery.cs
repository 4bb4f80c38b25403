/*
 * Reports the per-minute average CPU utilization percentage by picking the Average statistic;
 * posted as "cpuavg".
 */
using System;
using Amazon.CloudWatch.Model;

namespace WsAwsEc2Ch.ParamQueries
{
	public class CpuAvgParamQuery : CpuParamQueryBase
	{
		public CpuAvgParamQuery(AwsConnection connection) : base(connection)
		{
		}

		public override string Name => "cpuavg";

		public override Func<Datapoint, double> DataSelector => p => p.Average;
	}
}
