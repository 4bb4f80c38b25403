using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Amazon;
using Amazon.CloudWatch;
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;

using WsAwsEc2Ch.ParamQueries;

namespace WsAwsEc2Ch
{
	/// <summary>
	/// Represents AwsConnection instance.
	/// Allows to perform common operations like listing registered VMs, checking whether they are online
	/// </summary>
	public class AwsConnection
	{
		/// <summary>
		/// Makes new connection instance.
		/// </summary>
		/// <exception cref="NullReferenceException">Connection properties or any required connection property are null</exception>
		public AwsConnection(ConnectionProperties connectionProperties)
		{
			ConnectionProperties = connectionProperties;
			// SDK 4 leaves a list null where a reply has no items; the code expects an empty one.
			AWSConfigs.InitializeCollections = true;
			// Queries are keyed by lower-cased name, so mixed-case names such as "DiskBytesRead"
			// are found as "diskbytesread"; a duplicate lower-cased name would make ToDictionary
			// throw here.
			paramQueriesDictionary = new List<IParamQuery>
			{
				new StatusParamQuery(this),
				new CpuAvgParamQuery(this),
				new CpuMaxParamQuery(this),
				new NetPacketsInParamQuery(this),
				new NetPacketsOutParamQuery(this),
				new NetBytesInParamQuery(this),
				new NetBytesOutParamQuery(this),
				new DiskReadBytesParamQuery(this),
				new DiskWriteBytesParamQuery(this),
				new DiskReadOpsParamQuery(this),
				new DiskWriteOpsParamQuery(this),

			}.ToDictionary(li => li.Name.ToLowerInvariant(), li => li);
		}

		/// <summary>
		/// Returns connection properties for this connection instance
		/// </summary>
		public ConnectionProperties ConnectionProperties { get; set; }

		/// <summary>
		/// Obtain list of VMs
		/// </summary>
		/// <param name="timeout">Timeout in seconds</param>
		/// <returns>List of VMWsObject</returns>
		/// <exception cref="TimeoutException">In case when the query execution exceeds the timeout</exception>
		public Array EnumVMs(int timeout)
		{
			// The started task is waited on for the same timeout that cancels the request, so
			// either the wait or the token may end first.
			var task = DoEnumVMs(timeout);
			try
			{
				// A completed but faulted task makes Wait throw AggregateException, which the
				// catch below unwraps to its first inner exception.
				if (task.Wait(TimeSpan.FromSeconds(timeout)) && task.IsCompleted)
					return task.Result;

				if (task.IsFaulted)
				{
					if (task.Exception != null)
						throw task.Exception.InnerExceptions[0];

					throw new InvalidOperationException("VMs enumeration failed due to unknown exception");
				}

				// Reached when Wait returned false; the task keeps running until its own token
				// cancels it.
				throw new TimeoutException("Operation was timeouted");
			}
			catch (AggregateException e)
			{
				throw e.InnerExceptions[0];
			}
		}

		private async Task<Array> DoEnumVMs(int timeout)
		{
			using (var client = GetClient())
			{
				var cts = new CancellationTokenSource();
				// Timeout is in seconds; for example 30 becomes 30000 ms.
				cts.CancelAfter(timeout * 1000);
				var instances = await client.DescribeInstancesAsync(cts.Token);

				var result = instances.Reservations
					.SelectMany(r => r.Instances)
					.Select(vm => new VMEntry
					{
						Name =
							vm.Tags.FirstOrDefault(t => t.Key == "Name")?.Value
							?? string.Empty,
						Id = vm.InstanceId,
						State = vm.State.Name.Value,
						Architecture = vm.Architecture.Value,
						InstanceType = vm.InstanceType.Value,
						PrivateIp = vm.PrivateIpAddress,
						PublicIp = vm.PublicIpAddress,
						PublicDnsName = vm.PublicDnsName,
						PrivateDnsName = vm.PrivateDnsName,
						BlockDevices = 
							vm.BlockDeviceMappings.Select(d => new BlockDevice
							{
								Name = d.DeviceName,
								State = d.Ebs.Status.Value,
								VolumeId = d.Ebs.VolumeId,
							}).Cast<object>().ToArray(),
						CpuCores = vm.CpuOptions?.CoreCount ?? 0,	// This is a bit odd, but API doesn't provide actual threads count
						CpuThreads = (vm.CpuOptions?.CoreCount ?? 0) * (vm.CpuOptions?.ThreadsPerCore ?? 0),
					});

				// Cast to object array so the result marshals to COM as a plain array of objects.
				return result.Cast<object>().ToArray();
			}
		}

		/// <summary>
		/// Queries various data via EC2 and Cloudwatch API
		/// 
		/// Supported queries:
		/// * status
		/// * cpuavg
		/// * cpumax
		/// * netpacketsin
		/// * netpacketsout
		/// * netbytesin
		/// * netbytesout
		/// * diskbytesread
		/// * diskbyteswrite
		/// * diskopsread
		/// * diskopswrite
		/// </summary>
		internal async Task<IResult> Query(string query, string vmName, int timeout)
		{
			// Lookup is case-sensitive; PostQuery lower-cases the query before it gets here.
			if (!paramQueriesDictionary.ContainsKey(query))
				return new Result
				{
					Success = false,
					ErrorMessage = "Unknown query",
				};

			try
			{
				using (var cts = new CancellationTokenSource())
				{
					cts.CancelAfter(TimeSpan.FromSeconds(timeout));
					return await paramQueriesDictionary[query].Execute(vmName, cts.Token);
				}
			}
			catch (TaskCanceledException)
			{
				return new Result
				{
					Success = false,
					ErrorMessage = "Query timeouted",
				};
			}
			catch (Exception e)
			{
				return new Result
				{
					Success = false,
					ErrorMessage = e.ToString(),
				};
			}
		}

		/// <summary>
		/// Gets a client instance from this connection instance
		/// </summary>
		public IAmazonEC2 GetClient()
		{
			// A new client is built on each call and the caller owns and disposes it.
			return new AmazonEC2Client(
				new BasicAWSCredentials(ConnectionProperties.AccessKey, ConnectionProperties.SecretKey),
				RegionEndpoint.GetBySystemName(ConnectionProperties.Region)
			);
		}

		/// <summary>
		/// Gets a client instance from this connection instance
		/// </summary>
		public IAmazonCloudWatch GetCloudWatch()
		{
			return new AmazonCloudWatchClient(
				new BasicAWSCredentials(ConnectionProperties.AccessKey, ConnectionProperties.SecretKey),
				RegionEndpoint.GetBySystemName(ConnectionProperties.Region)
			);
		}

		/// <summary>
		/// Obtain list of regions
		/// </summary>
		/// <returns>List of regions</returns>
		/// <exception cref="TimeoutException">If query exceeds timeout</exception>
		public Array EnumRegions(int timeout)
		{
			var task = DoEnumRegions(timeout);
			try
			{
				// Same wait-then-unwrap pattern as EnumVMs.
				if (task.Wait(TimeSpan.FromSeconds(timeout)) && task.IsCompleted)
					return task.Result;

				if (task.IsFaulted)
				{
					if (task.Exception != null)
						throw task.Exception.InnerExceptions[0];

					throw new InvalidOperationException("VMs enumeration failed due to unknown exception");
				}

				throw new TimeoutException("Operation was timeouted");
			}
			catch (AggregateException e)
			{
				throw e.InnerExceptions[0];
			}

		}

		private async Task<Array> DoEnumRegions(int timeout)
		{
			using (var client = GetClientWithoutRegion())
			{
				var cts = new CancellationTokenSource();
				cts.CancelAfter(timeout * 1000);
				var regions = await client.DescribeRegionsAsync(cts.Token);

				var result = regions.Regions
					.Select(r => r.RegionName);

				return result.Cast<object>().ToArray();
			}
		}

		/// <summary>
		/// This method is intended for internal usage only.
		/// </summary>
		private IAmazonEC2 GetClientWithoutRegion()
		{
			// Region listing needs some endpoint, so a fixed one is used regardless of the
			// connection's region.
			return new AmazonEC2Client(
				new BasicAWSCredentials(ConnectionProperties.AccessKey, ConnectionProperties.SecretKey),
				RegionEndpoint.EUWest1
			);
		}

		/// <summary>
		/// Keys are lower-cased query names.
		/// </summary>
		Dictionary<string, IParamQuery> paramQueriesDictionary;
	}
}
