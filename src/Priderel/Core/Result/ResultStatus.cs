/*
 * The two outcomes a Result can report: success or failure.
 */
namespace Priderel.Core.Result
{
    public enum ResultStatus
    {
        Success,
        Failure
    }
}
