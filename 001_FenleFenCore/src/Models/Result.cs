/*
 * Reports whether an operation worked, with an optional message, error code and exception; static
 * helpers build success and failure results. Members are virtual so subclasses can override them.
 */
using System;

namespace FenleFen.Core.Models
{
    public class Result
    {
        public virtual string Message { get; set; }
        public virtual int ErrorCode { get; set; }
        public virtual Exception Exception { get; set; }
        public virtual bool Success { get; set; }

        public static Result SuccessResult()
        {
            return new Result
            {
                Success = true
            };
        }

        public static Result SuccessResult(string message)
        {
            return new Result
            {
                Success = true,
                Message = message
            };
        }

        public static Result FailedResult(string message)
        {
            return new Result
            {
                Success = false,
                Message = message
            };
        }

        public static Result FailedResult(string message, Exception ex)
        {
            return new Result
            {
                Success = false,
                Message = message,
                Exception = ex
            };
        }

        /// <summary>
        /// The message comes from the exception, and a null exception gives a null message.
        /// </summary>
        public static Result FailedResult(Exception ex)
        {
            return new Result
            {
                Success = false,
                Message = ex?.Message,
                Exception = ex
            };
        }

        /// <summary>
        /// Copies message, exception and error code from another result; Success is not copied and
        /// stays false, so even a successful input becomes a failure. A null input gives null
        /// fields and code 0.
        /// </summary>
        public static Result FailedResult(Result result)
        {
            return new Result
            {
                Message = result?.Message,
                Exception = result?.Exception,
                ErrorCode = result?.ErrorCode ?? 0
            };
        }
    }
}
