// Stand-in for the AWSSDK.CloudWatch package, which no registry here serves. It holds only the
// members the project calls, and does the real work: CloudWatch's query protocol over HTTPS,
// signed with Signature Version 4, sent to AWS_ENDPOINT_URL when that is set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Amazon.CloudWatch.Model;
using Amazon.Runtime;

namespace Amazon.CloudWatch
{
	public interface IAmazonCloudWatch : IDisposable
	{
		Task<ListMetricsResponse> ListMetricsAsync(ListMetricsRequest request, CancellationToken cancellationToken = default(CancellationToken));
		Task<GetMetricStatisticsResponse> GetMetricStatisticsAsync(GetMetricStatisticsRequest request, CancellationToken cancellationToken = default(CancellationToken));
	}

	public class StandardUnit : ConstantClass
	{
		public static readonly StandardUnit Percent = new StandardUnit("Percent");
		public static readonly StandardUnit Bytes = new StandardUnit("Bytes");
		public static readonly StandardUnit Count = new StandardUnit("Count");

		public StandardUnit(string value) : base(value)
		{
		}
	}

	public class AmazonCloudWatchClient : IAmazonCloudWatch
	{
		const string Service = "monitoring";

		readonly AWSCredentials credentials;
		readonly RegionEndpoint region;
		readonly Uri endpoint;
		readonly HttpClient http = new HttpClient();

		public AmazonCloudWatchClient(AWSCredentials credentials, RegionEndpoint region)
		{
			this.credentials = credentials;
			this.region = region;
			var url = Environment.GetEnvironmentVariable("AWS_ENDPOINT_URL");
			endpoint = new Uri(string.IsNullOrEmpty(url) ? $"https://{Service}.{region.SystemName}.{region.PartitionDnsSuffix}/" : url);
		}

		public async Task<ListMetricsResponse> ListMetricsAsync(ListMetricsRequest request, CancellationToken cancellationToken = default(CancellationToken))
		{
			var form = new List<KeyValuePair<string, string>>();
			// A null Namespace is stored as it is, and Uri.EscapeDataString in Send then throws an
			// ArgumentNullException; the SDK just omits an unset Namespace.
			Add(form, "Namespace", request.Namespace);
			if (request.NextToken != null)
				Add(form, "NextToken", request.NextToken);

			var reply = await Send("ListMetrics", form, cancellationToken);
			return new ListMetricsResponse
			{
				HttpStatusCode = reply.Item1,
				NextToken = reply.Item2.Descendants().FirstOrDefault(e => e.Name.LocalName == "NextToken")?.Value,
				Metrics = Members(reply.Item2, "Metrics").Select(m => new Model.Metric
				{
					MetricName = Text(m, "MetricName"),
					Dimensions = Members(m, "Dimensions")
						.Select(d => new Dimension { Name = Text(d, "Name"), Value = Text(d, "Value") })
						.ToList(),
				}).ToList(),
			};
		}

		public async Task<GetMetricStatisticsResponse> GetMetricStatisticsAsync(GetMetricStatisticsRequest request, CancellationToken cancellationToken = default(CancellationToken))
		{
			var form = new List<KeyValuePair<string, string>>();
			Add(form, "Namespace", request.Namespace);
			Add(form, "MetricName", request.MetricName);
			for (int i = 0; i < request.Dimensions.Count; i++)
			{
				Add(form, $"Dimensions.member.{i + 1}.Name", request.Dimensions[i].Name);
				Add(form, $"Dimensions.member.{i + 1}.Value", request.Dimensions[i].Value);
			}
			for (int i = 0; i < request.Statistics.Count; i++)
				Add(form, $"Statistics.member.{i + 1}", request.Statistics[i]);
			// Unit, Dimensions and Statistics must all be set here, since a null one throws a
			// NullReferenceException; the SDK instead leaves an unset optional field out of the
			// request.
			Add(form, "Unit", request.Unit.Value);
			Add(form, "Period", request.Period.ToString(CultureInfo.InvariantCulture));
			Add(form, "StartTime", request.StartTimeUtc.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
			Add(form, "EndTime", request.EndTimeUtc.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));

			var reply = await Send("GetMetricStatistics", form, cancellationToken);
			return new GetMetricStatisticsResponse
			{
				HttpStatusCode = reply.Item1,
				Datapoints = Members(reply.Item2, "Datapoints").Select(p => new Datapoint
				{
					Timestamp = DateTime.Parse(Text(p, "Timestamp"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal),
					Average = Number(p, "Average"),
					Maximum = Number(p, "Maximum"),
				}).ToList(),
			};
		}

		public void Dispose()
		{
			http.Dispose();
		}

		static void Add(List<KeyValuePair<string, string>> form, string name, string value)
		{
			form.Add(new KeyValuePair<string, string>(name, value));
		}

		/// <summary>
		/// Posts one signed query-protocol action; a reply that is not a success throws.
		/// </summary>
		async Task<Tuple<System.Net.HttpStatusCode, XElement>> Send(string action, List<KeyValuePair<string, string>> form, CancellationToken cancellationToken)
		{
			form.Insert(0, new KeyValuePair<string, string>("Action", action));
			form.Insert(1, new KeyValuePair<string, string>("Version", "2010-08-01"));
			var body = string.Join("&", form.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));

			var message = new HttpRequestMessage(HttpMethod.Post, endpoint)
			{
				Content = new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded"),
			};
			Sign(message, body);

			using (var response = await http.SendAsync(message, cancellationToken))
			{
				var xml = XElement.Parse(await response.Content.ReadAsStringAsync());
				if (!response.IsSuccessStatusCode)
				{
					var error = xml.Descendants().FirstOrDefault(e => e.Name.LocalName == "Error") ?? xml;
					// Failures surface as the base AmazonServiceException with ErrorType.Unknown,
					// not the SDK's AmazonCloudWatchException. The request is sent only once,
					// whereas the SDK retries throttling and server errors by default.
					throw new AmazonServiceException(
						$"CloudWatch {action} failed with HTTP {(int)response.StatusCode}: {Text(error, "Code")} {Text(error, "Message")}".TrimEnd(),
						null, ErrorType.Unknown, Text(error, "Code"), null, response.StatusCode);
				}
				return Tuple.Create(response.StatusCode, xml);
			}
		}

		/// <summary>
		/// Signature Version 4 over the host and date headers and the body.
		/// </summary>
		void Sign(HttpRequestMessage message, string body)
		{
			var keys = credentials.GetCredentials();
			var now = DateTime.UtcNow;
			var amzDate = now.ToString("yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
			var date = now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
			var scope = $"{date}/{region.SystemName}/{Service}/aws4_request";
			message.Headers.Add("X-Amz-Date", amzDate);

			var canonical = string.Join("\n", "POST", endpoint.AbsolutePath, "",
				"host:" + endpoint.Authority, "x-amz-date:" + amzDate, "", "host;x-amz-date", Hex(Sha256(body)));
			var toSign = string.Join("\n", "AWS4-HMAC-SHA256", amzDate, scope, Hex(Sha256(canonical)));

			var key = Encoding.UTF8.GetBytes("AWS4" + keys.SecretKey);
			foreach (var part in new[] { date, region.SystemName, Service, "aws4_request" })
				key = Hmac(key, part);

			message.Headers.TryAddWithoutValidation("Authorization",
				$"AWS4-HMAC-SHA256 Credential={keys.AccessKey}/{scope}, SignedHeaders=host;x-amz-date, Signature={Hex(Hmac(key, toSign))}");
		}

		static byte[] Sha256(string text)
		{
			using (var sha = SHA256.Create())
				return sha.ComputeHash(Encoding.UTF8.GetBytes(text));
		}

		static byte[] Hmac(byte[] key, string text)
		{
			using (var hmac = new HMACSHA256(key))
				return hmac.ComputeHash(Encoding.UTF8.GetBytes(text));
		}

		static string Hex(byte[] bytes)
		{
			return string.Concat(bytes.Select(b => b.ToString("x2")));
		}

		/// <summary>
		/// The member elements of the first list element with this name below the given one.
		/// </summary>
		static IEnumerable<XElement> Members(XElement parent, string list)
		{
			var found = parent.Descendants().FirstOrDefault(e => e.Name.LocalName == list);
			return found == null ? Enumerable.Empty<XElement>() : found.Elements().Where(e => e.Name.LocalName == "member");
		}

		static string Text(XElement parent, string name)
		{
			return parent.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
		}

		static double Number(XElement parent, string name)
		{
			var text = Text(parent, name);
			return text == null ? 0 : double.Parse(text, CultureInfo.InvariantCulture);
		}
	}
}

namespace Amazon.CloudWatch.Model
{
	public class Dimension
	{
		public string Name { get; set; }
		public string Value { get; set; }
	}

	public class Metric
	{
		public string MetricName { get; set; }
		public List<Dimension> Dimensions { get; set; }
	}

	public class Datapoint
	{
		public DateTime Timestamp { get; set; }
		public double Average { get; set; }
		public double Maximum { get; set; }
	}

	public class ListMetricsRequest
	{
		public string Namespace { get; set; }
		public string NextToken { get; set; }
	}

	public class ListMetricsResponse : AmazonWebServiceResponse
	{
		public List<Metric> Metrics { get; set; }
		public string NextToken { get; set; }
	}

	public class GetMetricStatisticsRequest
	{
		public List<Dimension> Dimensions { get; set; }
		public string Namespace { get; set; }
		public string MetricName { get; set; }
		public List<string> Statistics { get; set; }
		public StandardUnit Unit { get; set; }
		public int Period { get; set; }
		public DateTime StartTimeUtc { get; set; }
		public DateTime EndTimeUtc { get; set; }
	}

	public class GetMetricStatisticsResponse : AmazonWebServiceResponse
	{
		public List<Datapoint> Datapoints { get; set; }
	}
}
