using System;
using System.Runtime.InteropServices;

namespace WsAwsS3Ch
{
    /// <summary>
    /// Outcome of one queued query; Data holds an object array so COM sees a SAFEARRAY of variants.
    /// </summary>
    [Guid("F73D9ACB-AF50-4E09-937F-C0A221DF21D4"), InterfaceType(ComInterfaceType.InterfaceIsDual), ComVisible(true)]
    public interface IResult
    {
        bool Success { get; }
        string ErrorMessage { get; }
        string Query { get; }
        Array Data { get; }
        /// <summary>
        /// Milliseconds spent inside the query itself, not time spent waiting in the queue.
        /// </summary>
        long ActualTimeTaken { get; }
    }

    [Guid("C0CDFEB2-6C4A-4D02-809B-FC3029C6350F"), ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class Result : IResult
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
        public string Query { get; set; }
        public Array Data { get; set; }
        public long ActualTimeTaken { get; set; }
    }
}
