#!/usr/bin/env python3
"""Fills the stand-in AWS (stubs/moto_server.py) with a small world of known values.

Usage: AWS_ENDPOINT_URL=http://127.0.0.1:PORT python3 stubs/seed.py [REGION]
- EC2: machines web-1, web-2, db-1 (Name tags) and one without a Name tag. Machine k (1-based,
  in that order) has one datapoint a minute ago for each metric j of METRICS (0-based, in
  AWS/EC2), made of two samples, 100*j+10*k and 100*j+10*k+20 (so the average is 100*j+10*k+10
  and the maximum 100*j+10*k+20). The EC2 queries look back 11 minutes: seed just before use.
  Before them come the metrics of 500 machines since removed, so that AWS/EC2's metric list
  spans two pages.
- S3: versioned bucket seed-bucket with docs/ (a folder), a.txt (two versions, 5 then 14
  bytes) and b.txt (3 bytes); bucket seed-other with c.txt (4 bytes) and c.txt.bak (6 bytes),
  and 1000 bytes in StandardIAStorage put into CloudWatch beside moto's own StandardStorage
  figure. AWS/S3 also holds the metrics of 500 buckets since removed, so that its metric list
  spans two pages.
Prints each machine's id and name.
"""
import datetime
import os
import sys

import boto3
from botocore.config import Config

REGION = sys.argv[1] if len(sys.argv) > 1 else "us-east-1"
os.environ.setdefault("AWS_ACCESS_KEY_ID", "testing")
os.environ.setdefault("AWS_SECRET_ACCESS_KEY", "testing")
METRICS = {
    "CPUUtilization": "Percent",
    "NetworkIn": "Bytes", "NetworkOut": "Bytes",
    "NetworkPacketsIn": "Count", "NetworkPacketsOut": "Count",
    "DiskReadBytes": "Bytes", "DiskWriteBytes": "Bytes",
    "DiskReadOps": "Count", "DiskWriteOps": "Count",
}


def client(name):
    # moto can't read the gzip-compressed bodies that boto3 sends for large requests.
    return boto3.client(name, region_name=REGION, endpoint_url=os.environ["AWS_ENDPOINT_URL"],
                        config=Config(disable_request_compression=True))


def put_removed(namespace, metric, dimension, prefix):
    cloudwatch.put_metric_data(Namespace=namespace, MetricData=[
        {"MetricName": metric, "Dimensions": [{"Name": dimension, "Value": f"{prefix}{i}"}],
         "Timestamp": when, "Value": 1} for i in range(500)])


ec2, cloudwatch, s3 = client("ec2"), client("cloudwatch"), client("s3")
image = ec2.describe_images()["Images"][0]["ImageId"]
when = datetime.datetime.now(datetime.timezone.utc) - datetime.timedelta(minutes=1)
put_removed("AWS/EC2", "CPUUtilization", "InstanceId", "i-removed")
put_removed("AWS/S3", "NumberOfObjects", "BucketName", "removed-bucket-")
for k, name in enumerate(["web-1", "web-2", "db-1", None], start=1):
    tags = [{"ResourceType": "instance", "Tags": [{"Key": "Name", "Value": name}]}] if name else []
    vm = ec2.run_instances(ImageId=image, MinCount=1, MaxCount=1, InstanceType="t2.micro",
                           TagSpecifications=tags)["Instances"][0]["InstanceId"]
    cloudwatch.put_metric_data(Namespace="AWS/EC2", MetricData=[
        {"MetricName": metric, "Dimensions": [{"Name": "InstanceId", "Value": vm}],
         "Timestamp": when, "Unit": unit, "Values": [100 * j + 10 * k, 100 * j + 10 * k + 20],
         "Counts": [1, 1]}
        for j, (metric, unit) in enumerate(METRICS.items())])
    print(vm, name or "")

s3.create_bucket(Bucket="seed-bucket")
s3.put_bucket_versioning(Bucket="seed-bucket", VersioningConfiguration={"Status": "Enabled"})
for key, body in [("docs/", b""), ("a.txt", b"first"), ("a.txt", b"second version"), ("b.txt", b"bbb")]:
    s3.put_object(Bucket="seed-bucket", Key=key, Body=body)
s3.create_bucket(Bucket="seed-other")
s3.put_object(Bucket="seed-other", Key="c.txt", Body=b"cccc")
s3.put_object(Bucket="seed-other", Key="c.txt.bak", Body=b"cccold")
cloudwatch.put_metric_data(Namespace="AWS/S3", MetricData=[
    {"MetricName": "BucketSizeBytes", "Unit": "Bytes", "Timestamp": when, "Value": 1000,
     "Dimensions": [{"Name": "StorageType", "Value": "StandardIAStorage"},
                    {"Name": "BucketName", "Value": "seed-other"}]}])
