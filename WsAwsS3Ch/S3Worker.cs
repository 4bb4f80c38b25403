/*
 * Runs queries in the background against named connections. Callers enqueue a query with an ID; a
 * single loop, started by the constructor, dequeues the queries one at a time in arrival order and
 * stores each result under its ID. Results stay until ClearResults, so callers poll
 * IsQueryCompleted and then read GetResult. Disposing cancels the loop and closes the queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace WsAwsS3Ch
{
    /// <summary>
    /// Pairs a connection with the time a query last used it; the worker loop updates that time.
    /// </summary>
    class ConnectionRecord
    {
        public S3Connection Connection { get; set; }
        public DateTime? LastQueryTime { get; set; }

        public override int GetHashCode()
        {
            return Connection.GetHashCode();
        }
    }

    /// <summary>
    /// One pending request as queued by S3Worker.Query; QueryID is the key its result is stored
    /// under, and Timeout is in seconds.
    /// </summary>
    class Query
    {
        public string Host { get; set; }
        public string BucketName { get; set; }
        public string QueryString { get; set; }
        public string QueryID { get; set; }
        public int Timeout { get; set; }
    }

    class S3Worker : IDisposable
    {
        private readonly ConcurrentDictionary<string, ConnectionRecord> _connectionsDictionary = new ConcurrentDictionary<string, ConnectionRecord>();
        private readonly AsyncProducerConsumerQueue<Query> _queriesQueue = new AsyncProducerConsumerQueue<Query>();
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        private Task _workerTask = null;
        private readonly ConcurrentDictionary<string, IResult> _results = new ConcurrentDictionary<string, IResult>();

        public S3Worker()
        {
            // The loop runs on its own from here; _workerTask only marks for Stop that a loop was
            // started.
            _workerTask = DoWork(_cts.Token);
        }

        private async Task DoWork(CancellationToken token)
        {
            
            while (true)
            {
                // The dequeue sits outside the try, so cancellation from Stop escapes and ends the
                // loop, while an error from a single query is caught and stored as that query's
                // result.
                var query = await _queriesQueue.DequeueAsync(token);
                try
                {
                    ConnectionRecord conRec = null;
                    // An unknown host still produces a stored result, so a caller polling that ID
                    // gets an answer.
                    if (_connectionsDictionary.TryGetValue(query.Host, out conRec))
                    {
                        conRec.LastQueryTime = DateTime.Now;
                        _results[query.QueryID] = await conRec.Connection.Query(query.QueryString, query.BucketName, query.Timeout);
                    }
                    else
                    {
                        _results[query.QueryID] = new Result() { Success = false, ErrorMessage = "No such host" };
                    }
                }
                catch (Exception ex)
                {
                    _results[query.QueryID] = new Result() { Success = false, ErrorMessage = ex.ToString() };
                }
            }
        }

        /// <summary>
        /// Entries are keyed by conProps.Name. An existing entry keeps its S3Connection and swaps
        /// in the new properties only when Equals reports them different, so its registered queries
        /// use the new settings; a new name gets a fresh connection.
        /// </summary>
        public void AddConnection(ConnectionProperties conProps)
        {
            ConnectionRecord rec;
            if (_connectionsDictionary.TryGetValue(conProps.Name, out rec))
            {
                if (!conProps.Equals(rec.Connection.ConnectionProperties))
                {
                    rec.Connection.ConnectionProperties = conProps;
                }
            }
            else
            {
                // TryAdd fails only if another thread added the same name after the lookup above.
                if (!_connectionsDictionary.TryAdd(conProps.Name, new ConnectionRecord { Connection = new S3Connection(conProps), LastQueryTime = DateTime.Now }))
                {
                    throw new InvalidOperationException("Can not add connection to the pool.");
                }
            }
        }

        public void ClearResults()
        {
            _results.Clear();
        }

        public S3Connection GetConnection(string host)
        {
            ConnectionRecord conn;
            _connectionsDictionary.TryGetValue(host, out conn);
            return conn?.Connection;
        }

        public void Query(string host, string bucketName, string query, string queryId, int timeout)
        {
            _queriesQueue.Enqueue(new Query { Host = host, BucketName = bucketName, QueryString = query, QueryID = queryId, Timeout = timeout });
        }

        public int GetResultsCount()
        {
            return _results.Count;
        }

        public bool IsQueryCompleted(string queryId)
        {
            return _results.ContainsKey(queryId);
        }

        /// <summary>
        /// The result stays in the dictionary after it is read; only ClearResults removes it.
        /// </summary>
        public object GetResult(string queryId)
        {
            IResult result;
            if (_results.TryGetValue(queryId, out result))
            {
                return result;
            }
            else
            {
                throw new InvalidOperationException("Query result with this ID was not found in the results queue.");
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void Stop()
        {
            if (_workerTask != null)
            {
                _cts.Cancel();
            }

            _queriesQueue?.CompleteAdding();
        }
    }
}
