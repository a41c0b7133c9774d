using System;
using System.Collections.Generic;
using CyneRex.TaskCore.Common.Enums;

namespace CyneRex.TaskCore.Common.Interfaces
{
    public interface ITaskCategoryItem
    {
        /// <summary>
        /// Id родителя
        /// </summary>
        Guid ParentTaskId { get; set; }

        /// <summary>
        /// Id категории
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Вид категории
        /// </summary>
        TaskCategoryKind Kind { get; set; }

        /// <summary>
        /// Источник наименновая категории
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Количество записей
        /// </summary>
        int Count { get; set; }

        /// <summary>
        /// Наименнование категории
        /// </summary>
        string NameString { get; }

        int ImageIndex { get; }

        List<ITaskCategoryItem> Childs { get; set; }
    }
}
