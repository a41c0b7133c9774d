/*
 * Cloneable description of a task's project, holding its file location and ProjectType, with
 * string conversion.
 */
using System;
using System.IO;
using CyneRex.TaskCore.Common.Enums;
namespace CyneRex.TaskCore.Common.Interfaces
{
    public interface IProject : ICloneable
    {
        FileInfo ProjectFileLocation { get; set; }


        ProjectType ProjectType { get; set; }

        string ToString();

        void LoadFromString(string source);
    }
}
