/*
 * Category kinds held in ITaskCategoryItem.Kind, covering status, label and scheduler groupings of
 * tasks, including an all-tasks category.
 */
namespace CyneRex.TaskCore.Common.Enums
{
    /// <summary>
    /// Catagory type
    /// </summary>
    public enum TaskCategoryKind
    {
        AllCategory,
        WorkCategory,
        DoneCategory,
        StopedCategory,
        ScheduledCategory,
        LabelCategory,
        UnlabeledCategory,
        ChildLabelCategory,
        SchedulerCategory,
        SchedulerAllCategory,
    }
}
