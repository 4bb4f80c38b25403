/*
 * Internal contract for a named query that runs against one VM and returns an IResult
 * asynchronously.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WsAwsEc2Ch
{
    interface IParamQuery
    {
        Task<IResult> Execute(string vmName, CancellationToken cancellationToken);
        string Name { get; }
    }
}
