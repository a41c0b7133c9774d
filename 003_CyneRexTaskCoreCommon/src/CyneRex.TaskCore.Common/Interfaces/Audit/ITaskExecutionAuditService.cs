/*
 * Returns audit records for the given task, unit-of-work and port; each argument is nullable.
 */
using System;
using System.Collections.Generic;
using CyneRex.TaskCore.Common.Dtos;

namespace CyneRex.TaskCore.Common.Interfaces.Audit
{
    public interface ITaskExecutionAuditService
    {
        IReadOnlyCollection<TaskExecutionAuditDto> Get(Guid? taskId, Guid? uowId, int? port);
    }
}
