/*
 * COM dual interface for a query outcome: a success flag, an error message, the query name, a data
 * array marshaled as a SAFEARRAY, and the elapsed time.
 */
using System;
using System.Runtime.InteropServices;

namespace WsAwsEc2Ch
{
    [Guid("9CB54C0B-329E-4246-A3CE-5926FF6DF945")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IResult
    {
        bool Success { get; }
        string ErrorMessage { get; }
        string Query { get; }
        Array Data { [return: MarshalAs(UnmanagedType.SafeArray)] get; }
        long ActualTimeTaken { get; }
    }
}
