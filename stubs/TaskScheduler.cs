// Stand-in for the TaskScheduler package (Microsoft.Win32.TaskScheduler), the wrapper of the
// Windows Task Scheduler that Startups reads logon and boot tasks from. There is no Task Scheduler
// here, and the package's TaskService ends a Mono process from its finalizer when it cannot find
// one, so builds off Windows use this instead: the root folder holds no tasks.
using System;
using System.Collections.Generic;

namespace Microsoft.Win32.TaskScheduler
{
    public class TaskService : IDisposable
    {
        public TaskFolder RootFolder { get; } = new TaskFolder();

        public void Dispose()
        {
        }
    }

    public class TaskFolder
    {
        public List<Task> Tasks { get; } = new List<Task>();
    }

    public class Task
    {
        public TaskDefinition Definition { get; } = new TaskDefinition();
    }

    public class TaskDefinition
    {
        public TriggerCollection Triggers { get; } = new TriggerCollection();
        public List<string> Actions { get; } = new List<string>();
    }

    public class TriggerCollection : List<Trigger>
    {
    }

    public class Trigger
    {
    }

    public class LogonTrigger : Trigger
    {
    }

    public class BootTrigger : Trigger
    {
    }
}
