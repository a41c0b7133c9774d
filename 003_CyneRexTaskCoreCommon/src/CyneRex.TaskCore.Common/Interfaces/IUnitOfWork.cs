/*
 * Unit of work belonging to a parent ITask, with a Guid id, a settable UnitOfWorkStatus and Clone.
 */
using System;
using CyneRex.TaskCore.Common.Enums;

namespace CyneRex.TaskCore.Common.Interfaces
{
    public interface IUnitOfWork
    {
        ITask ParentTask { get; set; }
        Guid Id { get; }
        UnitOfWorkStatus Status { get; set; }
        object Clone();
    }
}
