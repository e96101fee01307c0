/*
 * Runs the patcher from the command line. It prints a banner with the core assembly's version,
 * passes the arguments and this host object to BuildDisc.Parse, and blocks until the returned task
 * ends. Then it prints any failure message and "Finished.". As a host it offers no dialogs,
 * password, window size or prompts; those members throw NotSupportedException.
 */
using System;
using SegaSaturnPatcher;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Consolez
{
    public class Program : IOSMethods
    {
        /// <summary>
        /// Static so that Main can create the host and pass it to Parse.
        /// </summary>
        private static Program Instance;
        public bool EnablePassword { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        /// <summary>
        /// Returns the thread that reads the property, not a stored thread.
        /// </summary>
        public Thread MainThread => Thread.CurrentThread;

        public double WindowWidth => throw new System.NotSupportedException();
        public double WindowHeight => throw new System.NotSupportedException();

        private static void Main(string[] args)
        {
            var banner = "Sega Saturn Patcher (C) 2020 Example Author author@mail.example";
            // Loads the core assembly by name only to read its version.
            var version = Assembly.Load("SegaSaturnPatcherCore").GetName().Version;
            Console.WriteLine(banner + $" {version}");

            Instance = new Program();
            var task = BuildDisc.Parse(args, Instance);
            ((IAsyncResult)task).AsyncWaitHandle.WaitOne();
            if (task.IsFaulted || task.Exception != null)
            {
                // GetBaseException unwraps the AggregateException to its innermost cause. A
                // cancelled task has no Exception, so it prints only "Finished.".
                Console.WriteLine(task.Exception.GetBaseException().Message);
            }
            Console.WriteLine("Finished.");
            
        }

        public string OpenFileDialog(string defaultFileName, string defaultPath, string filter = null)
        {
            throw new NotSupportedException();
        }

        public string SaveFileDialog(string defaultFileName, string defaultPath, string filter = null, string extension = null)
        {
            throw new NotSupportedException();
        }

        public string FolderDialog(string defaultFileName, string defaultPath)
        {
            throw new NotSupportedException();
        }
        public string GetPassword()
        {
            throw new NotSupportedException();
        }

        public void DisplayAlert(string title, string message)
        {
            // The message is written before the throw, so it still reaches the console.
            Console.WriteLine(message);
            throw new NotSupportedException();
        }

        public Task<bool> DisplayAlert(string title, string message, string yes, string no)
        {
            throw new NotSupportedException();
        }

        public Task OpenWindowAsync(Uri uri)
        {
            throw new NotSupportedException();
        }
    }
}
