// Does the monitoring host's part: registers a host with one of the two parts, prints what it
// lists, then runs the queries given on the command line as "query target" pairs.
using System;
using System.Threading;

static class Program
{
	const string Host = "example";
	const int Timeout = 30;

	static int Main(string[] args)
	{
		if (args.Length < 2 || (args[0] != "ec2" && args[0] != "s3"))
		{
			Console.Error.WriteLine("Usage: mono Example.exe ec2|s3 REGION [QUERY TARGET]...");
			return 2;
		}

		var key = Environment.GetEnvironmentVariable("AWS_ACCESS_KEY_ID");
		var secret = Environment.GetEnvironmentVariable("AWS_SECRET_ACCESS_KEY");
		dynamic part;
		if (args[0] == "ec2")
		{
			var ec2 = new WsAwsEc2Ch.WsAwsCh();
			ec2.AddHost(new WsAwsEc2Ch.ConnectionProperties { Name = Host, AccessKey = key, SecretKey = secret, Region = args[1] });
			Print("EnumVMs", ec2.EnumVMs(Host, Timeout));
			Print("EnumRegions()", ec2.EnumRegions());
			Print("EnumRegions(host, timeout)", ec2.EnumRegions(Host, Timeout));
			part = ec2;
		}
		else
		{
			var s3 = new WsAwsS3Ch.WsS3Ch();
			s3.AddHost(new WsAwsS3Ch.ConnectionProperties { Name = Host, AccessKey = key, SecretKey = secret, Region = args[1] });
			Print("EnumBuckets", s3.EnumBuckets(Host, Timeout));
			Print("EnumRegions()", s3.EnumRegions());
			part = s3;
		}

		for (int i = 2; i + 1 < args.Length; i += 2)
		{
			string id = part.PostQuery(Host, args[i + 1], args[i], Timeout);
			while (!part.IsQueryCompleted(id))
				Thread.Sleep(100);
			Console.WriteLine($"{args[i]} {args[i + 1]}:");
			Print("  ", (object)part.GetResult(id));
		}

		Console.WriteLine($"GetResultsCount: {part.GetResultsCount()}");
		part.ClearResults();
		Console.WriteLine($"GetResultsCount after ClearResults: {part.GetResultsCount()}");
		part.StopWork();
		return 0;
	}

	static void Print(string title, Array items)
	{
		Console.WriteLine($"{title}: {items.Length}");
		foreach (var item in items)
			Print("  ", item);
	}

	/// <summary>
	/// Prints every property by name, as a late-bound host reads it; arrays one element a line.
	/// </summary>
	static void Print(string indent, object item)
	{
		if (item is string || item.GetType().IsPrimitive)
		{
			Console.WriteLine(indent + item);
			return;
		}

		Console.WriteLine(indent + "-");
		foreach (var property in item.GetType().GetProperties())
		{
			var value = property.GetValue(item);
			Console.WriteLine($"{indent}  {property.Name}: {(value is Array array ? "[" + array.Length + "]" : value)}");
			if (value is Array)
				foreach (var element in (Array)value)
					Print(indent + "    ", element);
		}
	}
}
