/*
 * Reports a VM's EC2 state by listing instances through a client from the connection and matching
 * vmName against instance IDs, not names. The result holds a one-element array with the state
 * name, or a failure message if no ID matches.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Amazon.EC2;

namespace WsAwsEc2Ch.ParamQueries
{
    public class StatusParamQuery : ParamQueryBase
    {
        public StatusParamQuery(AwsConnection connection) : base(connection)
        {
        }

        protected override async Task PerformQuery(string vmName, Result result, CancellationToken cancellationToken)
        {
            // The client is disposed when the block ends, including on the early not-found return.
            using (var client = connection.GetClient())
            {
                var instances = await client.DescribeInstancesAsync(cancellationToken);
                var vms = instances.Reservations.SelectMany(r => r.Instances);
                // Uses a case-insensitive ordinal match, so "I-ABC" finds "i-abc", and the first
                // matching instance wins.
                var vm = vms.FirstOrDefault(inst => inst.InstanceId.Equals(vmName, StringComparison.OrdinalIgnoreCase));
                if (vm == null)
                {
                    result.Success = false;
                    result.ErrorMessage = $"Vm {vmName} was not found";
                    return;
                }
                result.Success = true;
                result.Data = new[] { vm.State.Name.Value };
            }
        }

        public override string Name => "Status";
    }
}
