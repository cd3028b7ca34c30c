/*
 * Carries the outcome of an operation as a status and an optional message, with factory methods
 * for success and failure and a flag for compromised success. A new Result defaults to success.
 * The implicit bool conversion lets a result be tested directly in a condition.
 */
using Priderel.Core.Result;

namespace Priderel.Core.Result
{
    public class Result
    {
        public Result()
        {
            Status = ResultStatus.Success;
        }

		// Implicit conversion because Results are often passed around only to check whether they succeeded
	    public static implicit operator bool(Result result)
		{
		    // Reading IsSuccess from a null result throws, so the conversion needs a non-null
		    // Result.
		    return result.IsSuccess;
		}

        public static Result Success()
        {
            // Gives a success with a null message.
            return Success(null);
        }

        public static Result Success(string message)
        {
            return new Result { Status = ResultStatus.Success, Message = message };
        }

        public static Result Failure(string message)
        {
            return new Result { Status = ResultStatus.Failure, Message = message };
        }

        public string Message { get; set; }

        public ResultStatus Status { get; set; }

        public bool IsSuccess {get { return Status == ResultStatus.Success; }}

        public bool IsCompromisedSuccess { get; set; }
    }
}
