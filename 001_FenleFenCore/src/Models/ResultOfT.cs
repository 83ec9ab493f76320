/*
 * Generic result that adds a typed Data payload to the base Result, with factory methods for
 * success and failure. The new static factories hide the base ones, so calls through Result<T>
 * return the typed form. Success factories set Success to true. Failure factories leave Success
 * unset and fill Message, Exception or ErrorCode instead.
 */
using System;

namespace FenleFen.Core.Models;

public class Result<T> : Result
{
    public Result()
    {
    }

    public T Data { get; set; }

    public Result(T data)
    {
        Data = data;
    }

    /// <summary>
    /// Success without data, so Data keeps the default of T.
    /// </summary>
    public new static Result<T> SuccessResult()
    {
        return new Result<T>()
        {
            Success = true
        };
    }

    public static Result<T> SuccessResult(T data)
    {
        return new Result<T>(data)
        {
            Success = true
        };
    }

    public static Result<T> SuccessResult(T data, string message)
    {
        return new Result<T>(data)
        {
            Success = true,
            Message = message
        };
    }

    public new static Result<T> FailedResult(string message)
    {
        return new Result<T>()
        {
            Message = message
        };
    }

    public new static Result<T> FailedResult(string message, Exception exception)
    {
        return new Result<T>()
        {
            Message = message,
            Exception = exception
        };
    }

    public new static Result<T> FailedResult(string message, int errorCode)
    {
        return new Result<T>()
        {
            Message = message,
            ErrorCode = errorCode
        };
    }

    /// <summary>
    /// A null exception yields a null message.
    /// </summary>
    public new static Result<T> FailedResult(Exception exception)
    {
        return new Result<T>()
        {
            Message = exception?.Message,
            Exception = exception
        };
    }

    /// <summary>
    /// Converts a failure of another result type by copying its message, exception and error code.
    /// Data stays default, and a null result gives null fields and error code 0.
    /// </summary>
    public new static Result<T> FailedResult(Result result)
    {
        return new Result<T>()
        {
            Message = result?.Message,
            Exception = result?.Exception,
            ErrorCode = result?.ErrorCode ?? 0
        };
    }
}
