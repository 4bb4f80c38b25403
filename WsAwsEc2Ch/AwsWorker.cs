using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace WsAwsEc2Ch
{
	internal class ConnectionRecord
	{
		public AwsConnection Connection { get; set; }
		public DateTime? LastQueryTime { get; set; }

		/// <summary>
		/// Hashing follows the connection object, not the record's mutable LastQueryTime.
		/// </summary>
		public override int GetHashCode()
		{
			return Connection.GetHashCode();
		}
	}

	internal class Query
	{
		public string Host { get; set; }
		public string VmName { get; set; }
		public string QueryString { get; set; }
		public string QueryID { get; set; }
		public int Timeout { get; set; }
	}

	/// <summary>
	/// Represents worker class instance. Incapsulates all background operations
	/// </summary>
	public class AwsWorker : IDisposable
	{
		public AwsWorker()
		{
			// The worker loop starts at construction and runs until the token is cancelled.
			workerTask = DoWork(cts.Token);
		}

		async Task DoWork(CancellationToken token)
		{
			while (true)
			{
				// Throws OperationCanceledException once cancelled, which ends the loop and faults
				// or cancels workerTask.
				var query = await queriesQueue.DequeueAsync(token);

				try
				{
					ConnectionRecord connection;
					// Host is matched against the connection name given in AddConnection.
					if (connectionsDictionary.TryGetValue(query.Host, out connection))
					{
						connection.LastQueryTime = DateTime.Now;
						// Queries run one at a time; a slow query delays every later one in the
						// queue.
						results[query.QueryID] = await connection.Connection.Query(query.QueryString, query.VmName, query.Timeout);
					}
					else
					{
						results[query.QueryID] = new Result
						{
							Success = false,
							ErrorMessage = "No such host"
						};
					}
				}
				catch (Exception e)
				{
					// Any failure is stored as a result so the caller polling by id still gets an
					// answer.
					results[query.QueryID] = new Result
					{
						Success = false,
						ErrorMessage = e.ToString()
					};
				}
			}
		}

		/// <summary>
		/// Posts a query to the queue; its result is stored under the query ID
		/// </summary>
		internal void Query(string host, string vmName, string query, string queryID, int timeout)
		{
			queriesQueue.Enqueue(new Query
			{
				Host = host,
				VmName = vmName,
				QueryString = query,
				QueryID = queryID,
				Timeout = timeout
			});
		}

		/// <summary>
		/// Adds new AWS connection to the pool
		/// </summary>
		/// <exception cref="InvalidOperationException">Connection can't be added to the pool</exception>
		public void AddConnection(ConnectionProperties conProps)
		{
			ConnectionRecord con;
			// A host name already present keeps its record; only the properties are replaced when
			// they differ.
			if (connectionsDictionary.TryGetValue(conProps.Name, out con))
			{
				if (conProps.Equals(con.Connection.ConnectionProperties))
					return;

				// Update connection
				con.Connection.ConnectionProperties = conProps;

				return;
			}

			// Add new connection
			if (!connectionsDictionary.TryAdd(conProps.Name, new ConnectionRecord
			{
				Connection = new AwsConnection(conProps),
				LastQueryTime =  DateTime.Now,
			}))
				throw new InvalidOperationException("Can not add connection to the pool.");
		}

		/// <summary>
		/// Cancels worker thread and releases thread-specific resources
		/// </summary>
		public void Dispose()
		{
			Stop();
		}

		/// <summary>
		/// Stops the worker thread, cancels and discards all pending operations
		/// </summary>
		public void Stop()
		{
			// Cancel first so the worker stops waiting on the queue before it is closed.
			if (workerTask != null)
				cts.Cancel();

			queriesQueue.CompleteAdding();
		}

		public AwsConnection GetConnection(string host)
		{
			ConnectionRecord c;
			connectionsDictionary.TryGetValue(host, out c);
			return c?.Connection;
		}

		public void ClearResults()
		{
			// Results accumulate until cleared; nothing removes them after GetResult.
			results.Clear();
		}

		public int GetResultsCount()
		{
			return results.Count;
		}

		public object GetResult(string queryId)
		{
			IResult result;
			if (results.TryGetValue(queryId, out result))
				return result;

			// A missing id may mean the query is still queued or running; IsQueryCompleted tells
			// them apart.
			throw new InvalidOperationException("Query result with this ID was not found in the results queue.");
		}

		public bool IsQueryCompleted(string queryId)
		{
			return results.ContainsKey(queryId);
		}

		/// <summary>
		/// Connection pool dictionary
		/// </summary>
		ConcurrentDictionary<string, ConnectionRecord> connectionsDictionary = new ConcurrentDictionary<string, ConnectionRecord>();

		/// <summary>
		/// A queue that contains async queries
		/// </summary>
		readonly AsyncProducerConsumerQueue<Query> queriesQueue = new AsyncProducerConsumerQueue<Query>();

		/// <summary>
		/// Used to cancel the worker thread
		/// </summary>
		CancellationTokenSource cts = new CancellationTokenSource();

		/// <summary>
		/// Worker task object
		/// </summary>
		Task workerTask = null;


		ConcurrentDictionary<string, IResult> results = new ConcurrentDictionary<string, IResult>();
	}
}
