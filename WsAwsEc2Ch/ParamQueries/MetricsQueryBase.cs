/*
 * Runs a CloudWatch query for one EC2 instance metric. PerformQuery lists the metrics in the
 * AWS/EC2 namespace across all pages, calls CheckMetrics to confirm the metric exists for the
 * instance, then fetches one-minute statistics for the last eleven minutes. Subclasses supply only
 * the metric name, unit and a selector that picks one statistic per datapoint. The failure cases
 * handled here are reported through the Result object rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Amazon.CloudWatch;
using Amazon.CloudWatch.Model;

namespace WsAwsEc2Ch.ParamQueries
{
	public abstract class MetricsQueryBase : ParamQueryBase
	{
		protected static readonly string Ec2Namespace = "AWS/EC2";

		public MetricsQueryBase(AwsConnection connection) : base(connection)
		{
		}

		public abstract StandardUnit Unit { get; }
		public abstract string MetricName { get; }

		/// <summary>
		/// Picks which of the requested Maximum, Minimum or Average values becomes each element of
		/// Result.Data.
		/// </summary>
		public abstract Func<Datapoint, double> DataSelector { get; }

		/// <summary>
		/// Fails the result when no listed metric has this name, or when none of those metrics has
		/// an InstanceId dimension equal to vmName; the second check scans the dimensions of every
		/// same-named metric.
		/// </summary>
		protected bool CheckMetrics(string vmName, Result result, ListMetricsResponse allMetrics)
		{
			var metric = allMetrics.Metrics.FirstOrDefault(m => m.MetricName == MetricName);
			if (metric == null)
			{
				result.Success = false;
				result.ErrorMessage = "Metric " + MetricName + " was not found";

				return false;
			}

			var dimension = allMetrics.Metrics
				.Where(m => m.MetricName == MetricName)
				.SelectMany(m => m.Dimensions)
				.FirstOrDefault(d => d.Name == "InstanceId" && d.Value == vmName);
			if (dimension == null)
			{
				result.Success = false;
				result.ErrorMessage = "Metric " + MetricName + " was not found for instance " + vmName;

				return false;
			}

			return true;
		}


		protected override async Task PerformQuery(string vmName, Result result, System.Threading.CancellationToken cancellationToken)
		{
			using (var watch = connection.GetCloudWatch())
			{
				var allMetrics = await watch.ListMetricsAsync(new ListMetricsRequest
				{
					Namespace = Ec2Namespace
				}, cancellationToken);
				for (var nextToken = allMetrics.NextToken; !string.IsNullOrEmpty(nextToken);)
				{
					var page = await watch.ListMetricsAsync(new ListMetricsRequest
					{
						Namespace = Ec2Namespace,
						NextToken = nextToken
					}, cancellationToken);
					// Later pages are appended to the first reply's list, so CheckMetrics sees one
					// combined list.
					allMetrics.Metrics.AddRange(page.Metrics);
					nextToken = page.NextToken;
				}

				if (!CheckMetrics(vmName, result, allMetrics))
					return;

				// A 60-second period over an 11-minute window gives about eleven datapoints, and
				// all three statistics are requested so any DataSelector finds its value.
				var request = new GetMetricStatisticsRequest
				{
					Dimensions = new List<Dimension>
					{
						new Dimension
						{
							Name = "InstanceId",
							Value = vmName
						}
					},
					Namespace = Ec2Namespace,
					MetricName = MetricName,
					Statistics = new List<string>{"Maximum", "Minimum", "Average"},
					Unit = Unit,
					Period = 60,
					StartTimeUtc = DateTime.UtcNow.AddMinutes(-11),
					EndTimeUtc = DateTime.UtcNow
				};

				// Получаем данные
				var response = await watch.GetMetricStatisticsAsync(request, cancellationToken);

				// check HTTP response code
				if (response.HttpStatusCode != HttpStatusCode.OK)
				{
					result.Success = false;
					result.ErrorMessage =
						$"Unexpected HTTP code {response.HttpStatusCode} when querying for metric {MetricName}";

					return;
				}

				// Get metric data
				if (response.Datapoints.Count > 0)
				{
					// Each datapoint becomes one double, boxed into an object array to fit the
					// Array-typed Data property.
					result.Data = response.Datapoints
						.Select(p => DataSelector(p))
						.Cast<object>()
						.ToArray();

					result.Success = true;
				}
				else
				{
					result.Success = false;
					result.ErrorMessage = "No data for metric " + MetricName;
				}
			}
		}


	}
}
