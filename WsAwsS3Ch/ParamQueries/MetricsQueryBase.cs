/*
 * Reads an S3 storage metric for one bucket from CloudWatch; each subclass supplies the metric
 * name, the unit and how to pick a value from a datapoint. PerformQuery lists the metrics in the
 * AWS/S3 namespace, confirms that the named metric has a BucketName dimension for the bucket, and
 * takes that metric's full dimension set. It then requests hourly averages for the last two days
 * and returns the values newest first. A failed check sets Success to false with a message instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WsAwsS3Ch.ParamQueries
{
    using Amazon.CloudWatch;
    using Amazon.CloudWatch.Model;

    public abstract class MetricsQueryBase : ParamQueryBase
    {
        protected static readonly string S3Namespace = @"AWS/S3";

        public abstract Amazon.CloudWatch.StandardUnit Unit { get; }

        public abstract string MetricName { get;  }

        /// <summary>
        /// BucketSizeParamQuery and ObjectsNumberParamQuery both take Average, the only statistic
        /// requested below.
        /// </summary>
        public abstract Func<Datapoint, double> DataSelector { get; }

        public MetricsQueryBase(S3Connection connection)
            : base(connection)
        { }

        /// <summary>
        /// The check runs in two steps so the message can tell apart a metric that is absent from
        /// the namespace and one that exists but has no BucketName dimension for this bucket; on
        /// failure it fills the result and returns false.
        /// </summary>
        protected bool CheckMetrics(string bucketName, Result result, ListMetricsResponse allMetrics)
        {
            var metric = allMetrics.Metrics.FirstOrDefault(m => m.MetricName == MetricName);
            if (metric == null)
            {
                result.Success = false;
                result.ErrorMessage = @"Metric " + MetricName + @" was not found";
                return false;
            }

            var dimension = allMetrics.Metrics
                .Where(m => m.MetricName == MetricName)
                .SelectMany(m => m.Dimensions)
                .FirstOrDefault(d => d.Name == @"BucketName" && d.Value == bucketName);
            if (dimension == null)
            {
                result.Success = false;
                result.ErrorMessage = @"Metric " + MetricName + @" was not found for bucket " + bucketName;
                return false;
            }

            return true;
        }

        protected override async Task PerformQuery(string bucketName, Result result, CancellationToken cancellationToken)
        {
            using (IAmazonCloudWatch watch = connection.GetCloudWatch())
            {
                // Every page of the metric list is read, so a bucket listed on a later page is found.
                ListMetricsResponse allMetrics = await watch.ListMetricsAsync(new ListMetricsRequest { Namespace = S3Namespace }, cancellationToken);
                for (string nextToken = allMetrics.NextToken; !string.IsNullOrEmpty(nextToken);)
                {
                    ListMetricsResponse page = await watch.ListMetricsAsync(new ListMetricsRequest { Namespace = S3Namespace, NextToken = nextToken }, cancellationToken);
                    allMetrics.Metrics.AddRange(page.Metrics);
                    nextToken = page.NextToken;
                }

                if (!CheckMetrics(bucketName, result, allMetrics))
                    return;

                // CloudWatch matches statistics on the exact set of dimensions, so the metric's
                // whole list, such as BucketName together with a storage type, is sent rather than
                // BucketName alone.
                List<Dimension> dimensions = GetDimensions(allMetrics.Metrics, bucketName);

                // Period is in seconds, so 3600 asks for one datapoint per hour; a two-day window
                // ending now therefore holds at most 48 points.
                var request = new GetMetricStatisticsRequest
                {
                    Dimensions = dimensions,
                    Namespace = S3Namespace,
                    MetricName = MetricName,
                    Statistics = new List<string>{ @"Average" },
                    Unit = Unit,
                    Period = 3600,
                    StartTimeUtc = DateTime.UtcNow.AddDays(-2),
                    EndTimeUtc = DateTime.UtcNow
                };

                GetMetricStatisticsResponse response = await watch.GetMetricStatisticsAsync(request, cancellationToken);
                // A non-OK status becomes a failure that carries the code in its message and is
                // not read as data.
                if (response.HttpStatusCode != System.Net.HttpStatusCode.OK)
                {
                    result.Success = false;
                    result.ErrorMessage = string.Format("Unexpected HTTP code {0} when querying for metric {1}", response.HttpStatusCode, MetricName);
                    return;
                }

                if (response.Datapoints.Count > 0)
                {
                    // Sorting by timestamp in descending order puts the latest value first: points
                    // at 10:00 and 11:00 come back as the 11:00 value, then the 10:00 value.
                    // Boxing the values keeps Data an object array.
                    result.Data = response.Datapoints.OrderByDescending(p => p.Timestamp).Select(p => DataSelector(p)).Cast<object>().ToArray();
                    result.Success = true;
                }
                else
                {
                    // An empty window counts as a failure, not as an empty success.
                    result.Success = false;
                    result.ErrorMessage = @"No data for metric " + MetricName;
                }
            }
        }

        /// <summary>
        /// The dimensions of the first metric with this name whose BucketName dimension matches;
        /// a bucket with several storage types has one such metric for each.
        /// </summary>
        private List<Dimension> GetDimensions(List<Metric> allMetrics, string bucketName)
        {
            // CheckMetrics has already confirmed that such a metric exists, so First finds a match
            // whenever PerformQuery reaches this call.
            return
                allMetrics
                .Where(m => m.MetricName == MetricName)
                .Where(m => m.Dimensions.Exists(d => d.Name == @"BucketName" && d.Value == bucketName))
                .Select(m => m.Dimensions)
                .First();
        }
    }
}
