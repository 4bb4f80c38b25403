// Runs against the stand-in AWS that test.sh starts and seeds (stubs/moto_server.py, stubs/seed.py).
using System;
using System.Linq;
using System.Threading;
using WsAwsS3Ch;
using Xunit;

public class S3Tests : IDisposable
{
	const string Host = "s3host";
	readonly WsS3Ch s3 = new WsS3Ch();

	public S3Tests()
	{
		s3.AddHost(new ConnectionProperties { Name = Host, AccessKey = "testing", SecretKey = "testing", Region = "us-east-1" });
	}

	public void Dispose()
	{
		s3.StopWork();
	}

	IResult Query(string query, string target)
	{
		var id = s3.PostQuery(Host, target, query, 30);
		for (int i = 0; i < 600 && !s3.IsQueryCompleted(id); i++)
			Thread.Sleep(50);
		return (IResult)s3.GetResult(id);
	}

	static T[] Data<T>(IResult result)
	{
		// Asserting success first makes a failed query report its error message rather than a null
		// Data.
		Assert.True(result.Success, result.ErrorMessage);
		return result.Data.Cast<T>().ToArray();
	}

	[Fact]
	public void AddHostThenEnumBucketsListsTheBuckets()
	{
		// Both seed buckets are expected, each with a creation date that was actually set.
		var buckets = s3.EnumBuckets(Host, 30).Cast<IBucketEntry>().ToList();
		Assert.Equal(new[] { "seed-bucket", "seed-other" }, buckets.Select(b => b.Name).OrderBy(n => n));
		Assert.All(buckets, b => Assert.NotEqual(default(DateTime), b.CreationDate));

		var error = Assert.Throws<InvalidOperationException>(() => s3.EnumBuckets("nohost", 30));
		Assert.Equal("No connection for nohost found", error.Message);
	}

	[Fact]
	public void EnumRegionsListsTheSdksRegions()
	{
		var region = s3.EnumRegions().Cast<IRegionInfo>().Single(r => r.Name == "eu-west-1");
		Assert.Equal("Europe (Ireland)", region.Description);
	}

	[Fact]
	public void ListObjectsGivesEachKeyAndMarksFolders()
	{
		var objects = Data<IObjectInfo>(Query("listobjects", "seed-bucket")).OrderBy(o => o.Key).ToArray();
		// A key ending in "/" is reported as a folder with size 0, and the expected sizes follow
		// the key order.
		Assert.Equal(new[] { "a.txt", "b.txt", "docs/" }, objects.Select(o => o.Key));
		Assert.Equal(new[] { false, false, true }, objects.Select(o => o.IsFolder));
		Assert.Equal(new[] { 14.0, 3, 0 }, objects.Select(o => o.Size));
		Assert.NotEqual(default(DateTime), objects[0].Modified);
	}

	[Fact]
	public void ListVersionsAndObjectInfoTakeBucketColonKey()
	{
		var versions = Data<IVersionInfo>(Query("listversions", "seed-bucket:a.txt")).OrderBy(v => v.Size).ToArray();
		// a.txt has two versions. Ordering by size puts the older 5-byte version first, and only
		// the 14-byte one is the latest.
		Assert.Equal(new[] { 5.0, 14 }, versions.Select(v => v.Size));
		Assert.Equal(new[] { false, true }, versions.Select(v => v.IsLatest));
		Assert.DoesNotContain(versions, v => v.IsDeleted);
		Assert.NotEqual(versions[0].Id, versions[1].Id);
		// seed-other:c.txt has exactly one version, of 4 bytes.
		Assert.Equal(4, Assert.Single(Data<IVersionInfo>(Query("listversions", "seed-other:c.txt"))).Size);

		var info = Assert.Single(Data<IObjectInfo>(Query("objectinfo", "seed-bucket:docs/")));
		Assert.Equal("docs/", info.Key);
		Assert.True(info.IsFolder);
		Assert.Equal(14, Assert.Single(Data<IObjectInfo>(Query("objectinfo", "seed-bucket:a.txt"))).Size);

		foreach (var query in new[] { "listversions", "objectinfo" })
		{
			// A target without a colon is rejected for both queries before any request is made.
			var result = Query(query, "seed-bucket");
			Assert.False(result.Success);
			Assert.Equal("Use bucket:path/to/object format", result.ErrorMessage);
		}
	}

	[Fact]
	public void BucketMetricsComeFromCloudWatch()
	{
		Assert.Equal(new[] { 3.0 }, Data<double>(Query("objectsnumber", "seed-bucket")));
		Assert.Equal(new[] { 2.0 }, Data<double>(Query("objectsnumber", "seed-other")));
		// objectsnumber is expected to give exactly one value per bucket, 3 for seed-bucket and 2
		// for seed-other.
		Assert.True(Assert.Single(Data<double>(Query("bucketsize", "seed-bucket"))) > 0);
		// seed-other has two storage types, so two BucketSizeBytes metrics.
		Assert.True(Assert.Single(Data<double>(Query("bucketsize", "seed-other"))) > 0);

		var result = Query("bucketsize", "no-such-bucket");
		Assert.False(result.Success);
		// A bucket with no BucketSizeBytes metric gives a failed result, not an empty one.
		Assert.Equal("Metric BucketSizeBytes was not found for bucket no-such-bucket", result.ErrorMessage);
	}

	[Fact]
	public void ResultsAreKeptUntilClearedAndStopWorkTakesNoMoreQueries()
	{
		Assert.Equal("Unknown query", Query("unknownquery", "seed-bucket").ErrorMessage);
		// objectinfo on a bare bucket fails for the format, yet its result is stored and counted
		// like the unknown query's.
		Query("objectinfo", "seed-bucket");
		Assert.Equal(2, s3.GetResultsCount());

		s3.ClearResults();
		Assert.Equal(0, s3.GetResultsCount());
		Assert.Throws<InvalidOperationException>(() => s3.GetResult("no-such-id"));

		s3.StopWork();
		// Dispose will call StopWork again after this, so a repeated stop must not throw.
		Assert.Throws<InvalidOperationException>(() => s3.PostQuery(Host, "seed-bucket", "listobjects", 30));
	}
}
