using System;
using System.Runtime.InteropServices;

using ADODB;
using Nito.AsyncEx;

using AWSSDK = Amazon;
using Amazon.S3;
using Amazon.S3.Util;
using Amazon.S3.Model;

namespace WsAwsS3Ch
{
    [ComVisible(true)]
    [Guid("74689322-8ABB-4FE7-8830-ECE4D63030C0")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IWsS3Ch
    {
        void StopWork();

        /// <summary>
        /// The host properties come in as an IDispatch object from the client.
        /// </summary>
        void AddHost([MarshalAsAttribute(UnmanagedType.IDispatch)] object connectionProperties);

        /// <summary>
        /// Each element is an IDispatch pointer, so clients get objects they can late-bind on.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
        Array EnumBuckets(string host, int timeout);

        /// <summary>
        /// Returns an ID for a query that runs in the background; pass it to IsQueryCompleted and
        /// GetResult.
        /// </summary>
        string PostQuery(string host, string bucketName, string query, int timeout);

        int GetResultsCount();

        void ClearResults();

        bool IsQueryCompleted(string queryID);

        /// <summary>
        /// Returned as IDispatch so the client can read the result's members by name.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.IDispatch)]
        Object GetResult(string queryID);

        /// <summary>
        /// Elements are IDispatch objects describing regions.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
        Array EnumRegions();
    }
}
