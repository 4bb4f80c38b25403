/*
 * Describes a query outcome for COM callers: a success flag, error text, the query, the returned
 * data and the elapsed time.
 */
using System;
using System.Runtime.InteropServices;

namespace WsAwsS3Ch
{
    [ComVisible(true)]
    [Guid("370C2F6E-08E5-4BBC-930F-40214D9373F9")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IResult
    {
        bool Success { get; }

        string ErrorMessage { get; }

        string Query { get; }

        Array Data
        {
            // The data reaches COM callers as a SAFEARRAY.
            [return: MarshalAsAttribute(UnmanagedType.SafeArray)]
            get;
        }

        long ActualTimeTaken { get; }
    }
}
