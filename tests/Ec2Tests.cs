// Runs against the stand-in AWS that test.sh starts and seeds (stubs/moto_server.py, stubs/seed.py).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using WsAwsEc2Ch;
using Xunit;

public class Ec2Tests : IDisposable
{
	const string Host = "ec2host";
	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts with a fresh client holding
	/// just the one us-east-1 host.
	/// </summary>
	readonly WsAwsCh ec2 = new WsAwsCh();

	public Ec2Tests()
	{
		ec2.AddHost(Properties("us-east-1"));
	}

	public void Dispose()
	{
		// StopWorkTakesNoMoreQueries has already stopped the client, so this second StopWork call
		// must not throw for that test to pass.
		ec2.StopWork();
	}

	static ConnectionProperties Properties(string region)
	{
		return new ConnectionProperties { Name = Host, AccessKey = "testing", SecretKey = "testing", Region = region };
	}

	List<IVMEntry> VMs()
	{
		return ec2.EnumVMs(Host, 30).Cast<IVMEntry>().ToList();
	}

	string Id(string name)
	{
		return VMs().Single(vm => vm.Name == name).Id;
	}

	/// <summary>
	/// Polls every 50 ms for up to 600 rounds, about 30 seconds. GetResult is called even if the
	/// query never completes, so a hang surfaces through GetResult rather than as a timeout here.
	/// </summary>
	IResult Query(string query, string vm, string host = Host)
	{
		var id = ec2.PostQuery(host, vm, query, 30);
		for (int i = 0; i < 600 && !ec2.IsQueryCompleted(id); i++)
			Thread.Sleep(50);
		return (IResult)ec2.GetResult(id);
	}

	[Fact]
	public void AddHostAgainTakesTheNewProperties()
	{
		// The id is looked up while the host still points at us-east-1, where the machine exists.
		var id = Id("web-1");
		// Adding the same host name again is expected to replace its properties. In us-west-2 the
		// machine has no CPU metric, so the query fails until us-east-1 is restored.
		ec2.AddHost(Properties("us-west-2"));
		var result = Query("cpuavg", id);
		Assert.False(result.Success);
		Assert.Equal("Metric CPUUtilization was not found", result.ErrorMessage);

		ec2.AddHost(Properties("us-east-1"));
		Assert.True(Query("cpuavg", id).Success);
	}

	[Fact]
	public void EnumVMsListsEveryMachineWithItsFields()
	{
		var vms = VMs();
		// One machine has an empty name, which sorts first.
		Assert.Equal(new[] { "", "db-1", "web-1", "web-2" }, vms.Select(vm => vm.Name).OrderBy(n => n));

		var web = vms.Single(vm => vm.Name == "web-1");
		Assert.StartsWith("i-", web.Id);
		Assert.Equal("running", web.State);
		Assert.Equal("t2.micro", web.InstanceType);
		Assert.Equal("x86_64", web.Architecture);
		Assert.NotEmpty(web.PrivateIp);
		Assert.NotEmpty(web.PrivateDnsName);
		var disk = Assert.IsAssignableFrom<IBlockDevice>(Assert.Single(web.BlockDevices));
		Assert.StartsWith("vol-", disk.VolumeId);
		Assert.Equal("attached", disk.State);
		// The listing is expected to report no core count, so CpuCores stays 0.
		Assert.Equal(0, web.CpuCores);

		var error = Assert.Throws<InvalidOperationException>(() => ec2.EnumVMs("nohost", 30));
		Assert.Equal("No connection for nohost found", error.Message);
	}

	[Fact]
	public void EnumRegionsListsTheSdksRegionsAndTheAccountsRegions()
	{
		var known = ec2.EnumRegions().Cast<RegionInfo>().Single(r => r.Name == "us-east-1");
		Assert.Equal("US East (N. Virginia)", known.Description);

		Assert.Contains("eu-west-1", ec2.EnumRegions(Host, 30).Cast<string>());
		Assert.Throws<InvalidOperationException>(() => ec2.EnumRegions("nohost", 30));
	}

	[Fact]
	public void StatusGivesTheMachinesStateOrNotFound()
	{
		var result = Query("Status", Id("web-1"));
		Assert.True(result.Success, result.ErrorMessage);
		// The query is posted as "Status" but reported lower-cased, so query names are matched
		// without regard to case.
		Assert.Equal("status", result.Query);
		Assert.Equal(new object[] { "running" }, result.Data.Cast<object>());

		result = Query("status", "i-0123456789abcdef0");
		Assert.False(result.Success);
		Assert.Equal("Vm i-0123456789abcdef0 was not found", result.ErrorMessage);
	}

	[Fact]
	public void MetricQueriesGiveEachMachinesOwnDatapoints()
	{
		// Query, index of its metric in stubs/seed.py's METRICS, and whether it takes the average.
		var queries = new[]
		{
			Tuple.Create("cpuavg", 0, true), Tuple.Create("cpumax", 0, false),
			Tuple.Create("netbytesin", 1, false), Tuple.Create("netbytesout", 2, false),
			Tuple.Create("netpacketsin", 3, false), Tuple.Create("netpacketsout", 4, false),
			Tuple.Create("diskbytesread", 5, false), Tuple.Create("diskbyteswrite", 6, false),
			Tuple.Create("diskopsread", 7, false), Tuple.Create("diskopswrite", 8, false),
		};
		var expected = new List<string>();
		var actual = new List<string>();
		foreach (var machine in new[] { Tuple.Create("web-1", 1), Tuple.Create("web-2", 2) })
		{
			var id = Id(machine.Item1);
			foreach (var q in queries)
			{
				var result = Query(q.Item1, id);
				// Each expected value is 100 times the metric index, plus 10 times the machine
				// number, plus 10 for an average or 20 for a maximum. For example, cpuavg on web-1
				// gives 0 + 10 + 10 = 20, and netbytesout on web-2 gives 200 + 20 + 20 = 240.
				expected.Add($"{q.Item1} {machine.Item1}: True {100 * q.Item2 + 10 * machine.Item2 + (q.Item3 ? 10 : 20)}");
				// On failure Data may be null, so an empty array stands in. The error message is
				// appended so that a mismatch shows why the query failed.
				actual.Add($"{q.Item1} {machine.Item1}: {result.Success} {string.Join(",", (result.Data ?? new object[0]).Cast<object>())}{result.ErrorMessage}");
			}
		}
		Assert.Equal(expected, actual);
	}

	[Fact]
	public void MetricQueriesReportAMachineWithoutDatapoints()
	{
		var result = Query("netpacketsout", "i-0123456789abcdef0");
		Assert.False(result.Success);
		Assert.Equal("Metric NetworkPacketsOut was not found for instance i-0123456789abcdef0", result.ErrorMessage);
	}

	[Fact]
	public void UnknownQueryOrHostGivesAFailedResult()
	{
		var result = Query("unknownquery", "i-0123456789abcdef0");
		Assert.False(result.Success);
		Assert.Equal("Unknown query", result.ErrorMessage);

		result = Query("status", "i-0123456789abcdef0", "nohost");
		Assert.False(result.Success);
		Assert.Equal("No such host", result.ErrorMessage);
	}

	[Fact]
	public void ResultsAreKeptUntilCleared()
	{
		Query("status", "i-0123456789abcdef0");
		Query("unknownquery", "x");
		// A failed query (unknown VM) and an unknown query each still store a result, so the count
		// is 2.
		Assert.Equal(2, ec2.GetResultsCount());

		ec2.ClearResults();
		Assert.Equal(0, ec2.GetResultsCount());
		Assert.Throws<InvalidOperationException>(() => ec2.GetResult("no-such-id"));
	}

	[Fact]
	public void StopWorkTakesNoMoreQueries()
	{
		ec2.StopWork();
		Assert.Throws<InvalidOperationException>(() => ec2.PostQuery(Host, "x", "status", 30));
	}
}
