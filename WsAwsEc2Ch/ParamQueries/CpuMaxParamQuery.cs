/*
 * Reports each minute's peak CPU utilization percentage by picking the Maximum statistic; posted
 * as "cpumax".
 */
using System;
using Amazon.CloudWatch.Model;

namespace WsAwsEc2Ch.ParamQueries
{
	public class CpuMaxParamQuery : CpuParamQueryBase
	{
		public CpuMaxParamQuery(AwsConnection connection) : base(connection)
		{
		}

		public override string Name => "cpumax";

		public override Func<Datapoint, double> DataSelector => p => p.Maximum;
	}
}
