/*
 * Immutable, serializable value that records one task execution: the task id, the unit-of-work id,
 * the port, and whether the execution succeeded.
 */
using System;

namespace CyneRex.TaskCore.Common.Dtos;

[Serializable]
public struct TaskExecutionAuditDto
{
    public TaskExecutionAuditDto(Guid taskId, Guid uowId, int port, bool isSuccessExecution)
    {
        TaskId = taskId;
        UowId = uowId;
        Port = port;
        IsSuccessExecution = isSuccessExecution;
    }

    public Guid TaskId { get; }
    public Guid UowId { get; }
    public int Port { get; }
    public bool IsSuccessExecution { get; }
}
