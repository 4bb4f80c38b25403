/*
 * Exposes the library to COM. Each instance owns one S3Worker and registers hosts on it; it either
 * lists buckets synchronously or posts queries that the worker runs later. A client posts a query,
 * keeps the returned ID, polls IsQueryCompleted and then calls GetResult.
 */
using System;
using System.Linq;
using Amazon;
using System.Runtime.InteropServices;

namespace WsAwsS3Ch
{
    [Guid("8D795E16-D4E5-4082-984E-A9463041364B"), ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class WsS3Ch : IWsS3Ch, IDisposable
    {
        public void StopWork()
        {
            Dispose();
        }

        public void AddHost(object connectionProperties)
        {
            var conProps = connectionProperties as ConnectionProperties;
            _worker.AddConnection(conProps);
        }

        public Array EnumBuckets(string host, int timeout)
        {
            var conn = _worker.GetConnection(host);
            if (conn == null)
            {
                throw new InvalidOperationException($"No connection for {host} found");
            }

            return conn.EnumBuckets(timeout);
        }

        /// <summary>
        /// The ID is a new GUID in hyphenated D format; the query name is lowercased here because
        /// the connection matches names exactly.
        /// </summary>
        public string PostQuery(string host, string bucketName, string query, int timeout)
        {
            string queryID = Guid.NewGuid().ToString("D");

            _worker.Query(host, bucketName, query.ToLowerInvariant(), queryID, timeout);

            return queryID;
        }

        public int GetResultsCount()
        {
            return _worker.GetResultsCount();
        }

        public void ClearResults()
        {
            _worker.ClearResults();
        }

        public bool IsQueryCompleted(string queryID)
        {
            return _worker.IsQueryCompleted(queryID);
        }

        /// <summary>
        /// The Result is marshalled as IDispatch, so COM callers reach its properties through a
        /// dispatch interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public object GetResult(string queryID)
        {

            return _worker.GetResult(queryID);
        }

        /// <summary>
        /// Lists each region the AWS SDK knows; Name holds the system name that GetClient resolves
        /// from ConnectionProperties.Region.
        /// </summary>
        public Array EnumRegions()
        {
            var result = RegionEndpoint.EnumerableAllRegions.Select(r => new RegionInfo { Name = r.SystemName, Description = r.DisplayName });

            return result.Cast<object>().ToArray();
        }


        public void Dispose()
        {
            _worker.Dispose();
        }

 
        private readonly S3Worker _worker = new S3Worker();
    }
}
