/*
 * Extends Result with a typed Content payload. Its factories set Status and then either the
 * content or the failure message.
 */
namespace Priderel.Core.Result
{
    /// <summary>
    /// A Result that also carries what was produced.
    /// </summary>
    public class Result<T> : Result
    {
        public T Content { get; set; }

        /// <summary>
        /// Hides the base factory with new so that callers of Result&lt;T&gt; get a typed result
        /// whose Content is left at default.
        /// </summary>
        public static new Result<T> Success()
        {
            return new Result<T> { Status = ResultStatus.Success };
        }

        public static Result<T> Success(T content)
        {
            return new Result<T> { Status = ResultStatus.Success, Content = content };
        }

        public static new Result<T> Failure(string message)
        {
            return new Result<T> { Status = ResultStatus.Failure, Message = message };
        }
    }
}
