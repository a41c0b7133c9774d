/*
 * Kinds of project a task may hold, as IProject.ProjectType.
 */
namespace CyneRex.TaskCore.Common.Enums
{
    public enum ProjectType
    {
        Assembly,
        ZenvalorPosterProject,
        ZenvalorBoxProject,
        CodeCreatorProject,
        PackedProject
    }
}
