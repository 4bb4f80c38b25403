/*
 * Declares the dual COM interface for registering a host, listing buckets and regions, posting a
 * query against a host and bucket, then checking completion and reading or clearing results by
 * query ID.
 */
using System;
using System.Runtime.InteropServices;

namespace WsAwsS3Ch
{
    [ComVisible(true)]
    [Guid("74689322-8ABB-4FE7-8830-ECE4D63030C0")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IWsS3Ch
    {
        void StopWork();

        /// <summary>
        /// Explicit DispIds keep each member's dispatch number fixed for late-bound callers,
        /// whatever the member order.
        /// </summary>
        [DispId(0x02391D9F)]
        void AddHost([MarshalAsAttribute(UnmanagedType.IDispatch)] object connectionProperties);

        /// <summary>
        /// Buckets come back as a SAFEARRAY of IDispatch objects.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
        [DispId(0x02391DA0)]
        Array EnumBuckets(string host, int timeout);

        [DispId(0x02391DA1)]
        string PostQuery(string host, string bucketName, string query, int timeout);

        [DispId(0x02391DA2)]
        int GetResultsCount();

        [DispId(0x02391DA3)]
        void ClearResults();

        [DispId(0x02391DA4)]
        bool IsQueryCompleted(string queryID);

        [DispId(0x02391DA5)]
        [return: MarshalAsAttribute(UnmanagedType.IDispatch)]
        Object GetResult(string queryID);

        [DispId(0x02391DA6)]
        [return: MarshalAsAttribute(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
        Array EnumRegions();
    }
}
