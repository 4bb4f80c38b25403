#!/usr/bin/env python3
"""Stand-in for AWS: moto's server (EC2, S3, CloudWatch) on 127.0.0.1.

Usage: python3 stubs/moto_server.py [PORT]   (default 5000)
The project's code reaches it with AWS_ENDPOINT_URL=http://127.0.0.1:PORT.
"""
import sys

# moto's server imports flask_cors, which here only Debian's python3-flask-cors provides;
# appended, so that Debian's older Flask does not shadow the installed one.
sys.path.append("/usr/lib/python3/dist-packages")

from moto.server import main

main(["-H", "127.0.0.1", "-p", sys.argv[1] if len(sys.argv) > 1 else "5000"])
