using System;
using System.Linq;
using System.Runtime.InteropServices;

using Amazon;


namespace WsAwsEc2Ch
{
	[ComVisible(true)]
	[Guid("6BBAEA7F-569C-47ED-9994-80ED35C259A7")]
	[ClassInterface(ClassInterfaceType.None)]
	public class WsAwsCh : IWsAwsCh, IDisposable
	{
		public void StopWork()
		{
			Dispose();
		}

		/// <summary>
		/// Adds registered host for querying.
		/// </summary>
		/// <exception cref="InvalidOperationException">If can not add connection to the pool</exception>
		public void AddHost([MarshalAs(UnmanagedType.IDispatch)] object connectionProperties)
		{
			// A non-ConnectionProperties argument becomes null here.
			var conProps = connectionProperties as ConnectionProperties;

			worker.AddConnection(conProps);
		}
		
		public void ClearResults()
		{
			worker.ClearResults();
		}

		public void Dispose()
		{
			worker.Dispose();
		}

        public Array EnumVMs(string host, int timeout)
        {
			var connection = worker.GetConnection(host);
			if (connection == null)
				throw new InvalidOperationException($"No connection for {host} found");

	        return connection.EnumVMs(timeout);
		}

		/// <summary>
		/// Gets result of the query
		/// </summary>
		/// <param name="queryID"></param>
		/// <returns>IResult that contains query result</returns>
		/// <exception cref="InvalidOperationException">if Query result not found in the queue</exception>
		[return:MarshalAs(UnmanagedType.IDispatch)]
		public object GetResult(string queryID)
		{
			return worker.GetResult(queryID);
		}

		/// <summary>
		/// Gets a count of results queue
		/// </summary>
		/// <returns></returns>
		public int GetResultsCount()
		{
			return worker.GetResultsCount();
		}

		public bool IsQueryCompleted(string queryID)
		{
			return worker.IsQueryCompleted(queryID);
		}

		public string PostQuery(string host, string containerName, string query, int timeout)
		{
			// A fresh GUID per call, so ids never collide with earlier results.
			string queryID = Guid.NewGuid().ToString("D");
			// Query names are lower-cased to match the worker's dictionary keys.
			worker.Query(host, containerName, query.ToLowerInvariant(), queryID, timeout);

			// Return query ID
			return queryID;
		}

		public Array EnumRegions(string host, int timeout)
        {
			var connection = worker.GetConnection(host);
			if (connection == null)
				throw new InvalidOperationException($"No connection for {host} found");

	        return connection.EnumRegions(timeout);
		}

		public Array EnumRegions()
		{
			// Lists regions known to the SDK locally, without any network call.
			return RegionEndpoint.EnumerableAllRegions
				.Select(r => new RegionInfo
				{
					Name = r.SystemName,
					Description = r.DisplayName
				})
				.Cast<object>()
				.ToArray();
		}

		readonly AwsWorker worker = new AwsWorker();
	}
}
