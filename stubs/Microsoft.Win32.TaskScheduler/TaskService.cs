// Stand-in for Microsoft.Win32.TaskScheduler (the Windows Task Scheduler); not the real library.
// Registered tasks are kept in the text file .brinera-tasks in the user's folder ($HOME), one a line:
//   <name> TAB <enabled: True or False> TAB <action path> TAB <action arguments>
// (the first action only; description, triggers and run level are taken and not kept). The file goes when the
// last task is deleted. Task names are matched regardless of case.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Win32.TaskScheduler
{
    public class TaskService : IDisposable
    {
        public TaskFolder RootFolder { get; } = new TaskFolder();

        public Task GetTask(string taskPath)
        {
            return TaskFolder.ReadAll().FirstOrDefault(t => t.Name.Equals(taskPath, StringComparison.OrdinalIgnoreCase));
        }

        public TaskDefinition NewTask()
        {
            return new TaskDefinition();
        }

        /// <summary>
        /// Does nothing in this stub; the library's TaskService releases its connection to the Task
        /// Scheduler.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class TaskFolder
    {
        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".brinera-tasks");

        public Task RegisterTaskDefinition(string path, TaskDefinition definition)
        {
            // Every task is registered as enabled here; the library takes that from the
            // definition's settings.
            var task = new Task(path, true, definition.Actions.Path, definition.Actions.Arguments);
            Save(task);
            return task;
        }

        public void DeleteTask(string name, bool exceptionOnNotExists = true)
        {
            var tasks = ReadAll();
            if (tasks.RemoveAll(t => t.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) == 0 && exceptionOnNotExists)
                throw new FileNotFoundException("No task named " + name + " is registered.");
            WriteAll(tasks);
        }

        internal static List<Task> ReadAll()
        {
            if (!File.Exists(FilePath))
                return new List<Task>();

            return File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(f => f.Length == 4)
                .Select(f => new Task(f[0], bool.Parse(f[1]), f[2], f[3])).ToList();
        }

        // Writes the task in place of the one of its name.
        internal static void Save(Task task)
        {
            var tasks = ReadAll();
            tasks.RemoveAll(t => t.Name.Equals(task.Name, StringComparison.OrdinalIgnoreCase));
            tasks.Add(task);
            WriteAll(tasks);
        }

        static void WriteAll(List<Task> tasks)
        {
            if (tasks.Count == 0)
                File.Delete(FilePath);
            else
                File.WriteAllLines(FilePath, tasks.Select(t => string.Join("\t", t.Name, t.Enabled, t.Path, t.Arguments)));
        }
    }

    public class Task
    {
        bool _enabled;

        internal Task(string name, bool enabled, string path, string arguments)
        {
            Name = name;
            _enabled = enabled;
            Path = path;
            Arguments = arguments;
        }

        /// <summary>
        /// Name and Path are internal here, though the library's Task makes them public, and Path
        /// holds the action's program, not the task's path in the scheduler as in the library.
        /// </summary>
        internal string Name { get; }

        internal string Path { get; }

        internal string Arguments { get; }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                TaskFolder.Save(this);
            }
        }
    }

    public class TaskDefinition
    {
        public TaskRegistrationInfo RegistrationInfo { get; } = new TaskRegistrationInfo();

        public TriggerCollection Triggers { get; } = new TriggerCollection();

        public ActionCollection Actions { get; } = new ActionCollection();

        public TaskPrincipal Principal { get; } = new TaskPrincipal();
    }

    public class TaskRegistrationInfo
    {
        public string Description { get; set; }
    }

    public class TaskPrincipal
    {
        public TaskRunLevel RunLevel { get; set; }
    }

    public enum TaskRunLevel
    {
        Highest = 1,
    }

    public abstract class Trigger
    {
    }

    public class LogonTrigger : Trigger
    {
    }

    public class TriggerCollection
    {
        public void Add(Trigger unboundTrigger)
        {
        }
    }

    public class ActionCollection
    {
        internal string Path { get; private set; } = "";

        internal string Arguments { get; private set; } = "";

        public void Add(string path, string arguments = null, string workingDirectory = null)
        {
            if (Path.Length > 0)
                return;
            Path = path ?? "";
            Arguments = arguments ?? "";
        }
    }
}
