/*
 * Integration settings tied to a profile container id. The numeric limits are nullable, so each
 * one can be left unset. The interface also exposes Copy, Clone, ToString and LoadFromString.
 */
using System;

namespace CyneRex.TaskCore.Common.Interfaces
{
    public interface IIntegrationSettings
    {
        Guid ProfileContainerId { get; set; }

        int? NumberOfTries { get; set; }
        int? LimitOfThreads { get; set; }
        int? Timeout { get; set; }
        int? MaxNumOfSuccessStop { get; set; }
        int? MaxNumOfFailStop { get; set; }

        void Copy(IIntegrationSettings set);

        string ToString();
        object Clone();
        void LoadFromString(string source);
    }
}
