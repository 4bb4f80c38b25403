/*
 * Wraps one set of AWS credentials and a region: it builds fresh S3 and CloudWatch clients on
 * demand, lists buckets synchronously with a timeout and dispatches named queries. The five query
 * objects each hold this connection, so any client they build reads the current
 * ConnectionProperties, including settings replaced after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Amazon;
using Amazon.CloudWatch;
using Amazon.CloudWatch.Model;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;

namespace WsAwsS3Ch
{
    public class S3Connection
    {
        public ConnectionProperties ConnectionProperties { get; set; }

        public S3Connection(ConnectionProperties conProps)
        {
            ConnectionProperties = conProps;
            // SDK 4 leaves a list null where a reply has no items; the code expects an empty one.
            AWSConfigs.InitializeCollections = true;
            // Keys are lowercased names such as listobjects or bucketsize; a duplicate name would
            // make ToDictionary throw.
            _paramQueriesDictionary = new List<IParamQuery>
            {
                new ParamQueries.ListObjectsParamQuery(this),
                new ParamQueries.ListVersionsParamQuery(this),
                new ParamQueries.ObjectInfoParamQuery(this),
                new ParamQueries.BucketSizeParamQuery(this),
                new ParamQueries.ObjectsNumberParamQuery(this)
            }.ToDictionary(li => li.Name.ToLowerInvariant(), li => li);
        }


        /// <summary>
        /// Blocks for up to timeout seconds. A faulted task makes Wait throw an AggregateException,
        /// and its first inner exception is rethrown so callers see the SDK's own error; if the
        /// wait runs out first, a TimeoutException is thrown.
        /// </summary>
        public Array EnumBuckets(int timeout)
        {
            var task = DoEnumBuckets(timeout);
            try
            {
                if (task.Wait(TimeSpan.FromSeconds(timeout)) && task.IsCompleted)
                {
                    return task.Result;
                }
                if (task.IsFaulted)
                {
                    if (task.Exception != null)
                    {
                        throw task.Exception.InnerExceptions[0];
                    }
                    throw new InvalidOperationException("VMs enumeration failed due to unknown exception");
                }

                throw new TimeoutException("Operation was timeouted");
            }
            catch (AggregateException e)
            {
                throw e.InnerExceptions[0];
            }
        }

        private async Task<Array> DoEnumBuckets(int timeout)
        {
            using (var client = GetClient())
            {
                var cts = new CancellationTokenSource();
                // Cancels the SDK call after the same timeout converted to milliseconds: 30
                // becomes 30000.
                cts.CancelAfter(timeout * 1000);

                ListBucketsResponse buckets = await client.ListBucketsAsync(cts.Token);

                var result = buckets.Buckets.Select(bucket => new BucketEntry
                    {
                        Name = bucket.BucketName,
                        CreationDate = bucket.CreationDate ?? default(DateTime)
                    });

                return result.Cast<object>().ToArray();
            }
        }

        /// <summary>
        /// Each call creates a new client, and the caller disposes it, as the using blocks here and
        /// in the queries do.
        /// </summary>
        public IAmazonS3 GetClient()
        {
            return new AmazonS3Client(
                new BasicAWSCredentials(ConnectionProperties.AccessKey, ConnectionProperties.SecretKey),
                RegionEndpoint.GetBySystemName(ConnectionProperties.Region));
        }

        /// <summary>
        /// The lookup uses the exact key, so the name must already be lowercase; an unknown name
        /// returns a failed result at once. The timeout, in seconds, drives a token that cancels
        /// the running query.
        /// </summary>
        public async Task<IResult> Query(string query, string bucketName, int timeout)
        {
            if (!_paramQueriesDictionary.ContainsKey(query))
                return new Result { Success = false, ErrorMessage = "Unknown query" };

            try
            {
                using (var cts = new CancellationTokenSource())
                {
                    cts.CancelAfter(TimeSpan.FromSeconds(timeout));
                    return await _paramQueriesDictionary[query].Execute(bucketName, cts.Token);
                }
            }
            catch (TaskCanceledException)
            {
                return new Result()
                {
                    Success = false,
                    ErrorMessage = "Query timeouted"
                };
            }
            catch (Exception e)
            {
                // Any other error keeps its full text, stack trace included, in ErrorMessage.
                return new Result { Success = false, ErrorMessage = e.ToString() };
            }
        }

        private Dictionary<string, IParamQuery> _paramQueriesDictionary;

        public IAmazonCloudWatch GetCloudWatch()
        {
            return new AmazonCloudWatchClient(
            new BasicAWSCredentials(ConnectionProperties.AccessKey, ConnectionProperties.SecretKey),
                RegionEndpoint.GetBySystemName(ConnectionProperties.Region));
        }    
    }
}
