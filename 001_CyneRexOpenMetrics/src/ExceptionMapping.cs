using System;
using System.Linq;
using FluentValidation;
using Microsoft.AspNetCore.JsonPatch.Exceptions;

internal static class ExceptionMapping
{
    public static (ErrorCategory, ErrorDetail[]) MapException(Exception exception) =>
        exception switch
        {
            ArgumentException ex =>
                (
                    ErrorCategory.BadRequest,
                    new[] { new ErrorDetail { yc = ErrorCode.BadRequest, yd = ex.Message } }
                ),
            ValidationException ex =>
                (
                    ErrorCategory.ValidationError,
                    new ErrorDetail[] { new ErrorDetail { yc = ErrorCode.BadRequest, yd = ex.Message } }
                        .Concat(
                            ex.Errors.Select(
                                failure =>
                                    new ErrorDetail
                                    {
                                        yc = ErrorCode.BadRequest,
                                        yd = failure.ErrorMessage,
                                        ye = new ErrorRecord<string, string, Severity>(failure.ErrorCode, failure.PropertyName, failure.Severity),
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
                            yc = patchException.GetCode(),
                            yd = patchException.Message,
                        },
                    }
                ),
            JsonPatchException jsonPatchEx =>
                (
                    ErrorCategory.ValidationError,
                    new[] { new ErrorDetail { yc = ErrorCode.BadRequest, yd = jsonPatchEx.Message } }
                ),
            System.Threading.Tasks.TaskCanceledException tceEx =>
                (
                    ErrorCategory.Timeout,
                    new[] { new ErrorDetail { yc = ErrorCode.Timeout, yd = tceEx.Message } }
                ),
            OperationCanceledException ocEx =>
                (
                    ErrorCategory.Timeout,
                    new[] { new ErrorDetail { yc = ErrorCode.Timeout, yd = ocEx.Message } }
                ),

            _ =>
                (
                    ErrorCategory.ServerError,
                    new[] { new ErrorDetail { yc = ErrorCode.InternalError, yd = exception.Message } }
                ),
        };
}
