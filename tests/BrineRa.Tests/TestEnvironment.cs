using System;
using System.IO;
using System.Runtime.CompilerServices;
using BrineRa.Commands;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The compiler recognises this attribute by name, so declaring it here lets
    /// [ModuleInitializer] work on targets that lack it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace BrineRa.Tests
{
    /// <summary>The program keeps static state and a LiteDB file: tests run one at a time, with the database in a folder of their own.</summary>
    internal static class TestEnvironment
    {
        /// <summary>
        /// A fresh GUID per run keeps runs from sharing a database file.
        /// </summary>
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "brinera-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Runs once when the assembly loads, before any test, so every test sees this folder.
        /// </summary>
        [ModuleInitializer]
        internal static void Initialize()
        {
            Directory.CreateDirectory(Folder);
            LiteDbManager.DOCUMENTS_PATH = Folder;
        }

        /// <summary>Path of a file under tests/BrineRa.Tests/Data, copied beside the test assembly.</summary>
        public static string DataFile(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);
        }
    }
}
