/*
 * Maps an exception to an error category and an array of error details for reporting. A single
 * type-pattern switch tests the arms from top to bottom, so the first matching type wins. Anything
 * unmatched becomes a server error carrying the exception's message.
 */
using System;
using System.Linq;
using FluentValidation;
using Microsoft.AspNetCore.JsonPatch.Exceptions;

/// <summary>
/// TaskCanceledException derives from OperationCanceledException, so its arm must stay above the
/// OperationCanceledException arm; both give Timeout.
/// </summary>
internal static class ExceptionMapping
{
    /// <summary>
    /// ArgumentException also matches its subclasses such as ArgumentNullException. For a
    /// ValidationException the first detail holds the exception message and one more detail follows
    /// per failure, so two failures give three details, the extra ones each carrying the failure's
    /// code, property name and severity.
    /// </summary>
    public static (ErrorCategory, ErrorDetail[]) MapException(Exception exception) =>
        exception switch
        {
            ArgumentException ex =>
                (
                    ErrorCategory.BadRequest,
                    new[] { new ErrorDetail { Code = ErrorCode.BadRequest, Message = ex.Message } }
                ),
            ValidationException ex =>
                (
                    ErrorCategory.ValidationError,
                    new ErrorDetail[] { new ErrorDetail { Code = ErrorCode.BadRequest, Message = ex.Message } }
                        .Concat(
                            ex.Errors.Select(
                                failure =>
                                    new ErrorDetail
                                    {
                                        Code = ErrorCode.BadRequest,
                                        Message = failure.ErrorMessage,
                                        Details = new ErrorRecord<string, string, Severity>(failure.ErrorCode, failure.PropertyName, failure.Severity),
                                    }
                            )
                        )
                        .ToArray()
                ),
            ServiceException patchException =>
                (
                    ErrorCategory.PatchError,
                    new[]
                    {
                        new ErrorDetail
                        {
                            // Only this arm takes its code from the exception itself; every other
                            // arm uses a fixed code.
                            Code = patchException.GetCode(),
                            Message = patchException.Message,
                        },
                    }
                ),
            JsonPatchException jsonPatchEx =>
                (
                    ErrorCategory.ValidationError,
                    new[] { new ErrorDetail { Code = ErrorCode.BadRequest, Message = jsonPatchEx.Message } }
                ),
            System.Threading.Tasks.TaskCanceledException tceEx =>
                (
                    ErrorCategory.Timeout,
                    new[] { new ErrorDetail { Code = ErrorCode.Timeout, Message = tceEx.Message } }
                ),
            OperationCanceledException ocEx =>
                (
                    ErrorCategory.Timeout,
                    new[] { new ErrorDetail { Code = ErrorCode.Timeout, Message = ocEx.Message } }
                ),

            _ =>
                (
                    ErrorCategory.ServerError,
                    new[] { new ErrorDetail { Code = ErrorCode.InternalError, Message = exception.Message } }
                ),
        };
}
