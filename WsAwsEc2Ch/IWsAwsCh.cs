/*
 * COM-visible dual interface for the component's entry points: it registers hosts from a dispatch
 * object, enumerates VMs and regions as SAFEARRAYs of dispatch objects, and posts and fetches
 * queries.
 */
using System;
using System.Runtime.InteropServices;

namespace WsAwsEc2Ch
{
    [Guid("8F61E578-316C-4576-AC79-40420E469DD3")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IWsAwsCh
    {
        void StopWork();
        void AddHost([MarshalAs(UnmanagedType.IDispatch)] object connectionProperties);
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
        Array EnumVMs(string host, int timeout);
        /// <summary>
        /// Returns a string, and IsQueryCompleted and GetResult take a string query ID.
        /// </summary>
        string PostQuery(string host, string containerName, string query, int timeout);
        int GetResultsCount();
        void ClearResults();
        bool IsQueryCompleted(string queryID);
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetResult(string queryID);
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
        Array EnumRegions();
    }
}
