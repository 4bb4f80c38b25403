/*
 * COM-visible outcome of a posted query: on failure Success is false and ErrorMessage explains
 * why; on success, metric queries put one double per datapoint in Data.
 */
using System;
using System.Runtime.InteropServices;

namespace WsAwsEc2Ch
{
	[ComVisible(true)]
	[Guid("91FE2BF9-B3C5-44F8-B873-A5B302979693")]
	[ClassInterface(ClassInterfaceType.None)]
	public class Result : IResult
	{
		public bool Success { get; set; }
		public string ErrorMessage { get; set; }
		public string Query { get; set; }

		/// <summary>
		/// Data field
		/// </summary>
		public Array Data { get; set; }

		public long ActualTimeTaken { get; set; }
	}
}
