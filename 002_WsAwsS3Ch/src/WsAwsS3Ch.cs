using System;
using System.Linq;
using Amazon;
using System.Runtime.InteropServices;

namespace WsAwsS3Ch
{
    /// <summary>
    /// Interface the monitoring host calls; the DispIds are part of the late-bound contract with
    /// existing callers.
    /// </summary>
    [Guid("8D795E16-D4E5-4082-984E-A9463041364B"), InterfaceType(ComInterfaceType.InterfaceIsDual), ComVisible(true)]
    public interface IWsS3Ch
    {
        [DispId(0x02391D9F)]
        void AddHost(object connectionProperties);

        [DispId(0x02391DA0)]
        Array EnumBuckets(string host, int timeout);

        [DispId(0x02391DA1)]
        string PostQuery(string vmHost, string bucketName, string query, int timeout);

        [DispId(0x02391DA2)]
        int GetResultsCount();

        [DispId(0x02391DA3)]
        void ClearResults();

        [DispId(0x02391DA4)]
        bool IsQueryCompleted(string queryID);

        [DispId(0x02391DA5)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetResult(string queryID);

        [DispId(0x02391DA6)]
        Array EnumRegions();
    }

    [Guid("8D795E16-D4E5-4082-984E-A9463041364B"), ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class WsS3Ch : IWsS3Ch, IDisposable
    {
        /// <summary>
        /// Extra COM-callable way to release the worker.
        /// </summary>
        public void StopWork()
        {
            Dispose();
        }

        /// <summary>
        /// Takes object so COM can pass the properties object; it must be a ConnectionProperties.
        /// </summary>
        public void AddHost(object connectionProperties)
        {
            var conProps = connectionProperties as ConnectionProperties;
            _worker.AddConnection(conProps);
        }

        /// <summary>
        /// Runs synchronously, unlike the queued queries.
        /// </summary>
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
        /// Returns a new ID right away; the result appears under it once the worker has run the
        /// query.
        /// </summary>
        public string PostQuery(string host, string bucketName, string query, int timeout)
        {
            string queryID = Guid.NewGuid().ToString("D");

            // Lower-cased to match the keys of the per-connection query table.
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

        [return: MarshalAs(UnmanagedType.IDispatch)]
        public object GetResult(string queryID)
        {

            return _worker.GetResult(queryID);
        }

        public Array EnumRegions()
        {
            // Lists every region the SDK knows, without contacting the provider.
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
