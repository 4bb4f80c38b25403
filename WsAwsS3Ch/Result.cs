/*
 * Holds one query's outcome for COM clients: a success flag and error text, the query name, an
 * object array of data and the elapsed milliseconds.
 */
using System;
using System.Runtime.InteropServices;

namespace WsAwsS3Ch
{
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
