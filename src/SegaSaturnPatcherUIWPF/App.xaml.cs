/*
 * Starts the WPF app: it prints the core assembly's version, creates the main window, then either
 * shows it or, given command-line arguments, runs the parse task and shuts down once it finishes.
 */
using System;
using System.Reflection;
using System.Windows;

using Xamarin.Forms;

namespace Xamarin.Forms.WPF
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            var version = Assembly.Load("SegaSaturnPatcherCore").GetName().Version;
            Console.WriteLine("Sega Saturn Patcher (C) 2022 BrinoRex author@example.com" + $" {version}");

            var mainWindow = new MainWindow();
            MainWindow = mainWindow;

            Console.WriteLine("XXXXXXXXXXXXXXXXX");
            if (e.Args.Length != 0)
            {
                var task = mainWindow.Parse(e.Args);
                uint counter = 0;
                // Spins until the task finishes; the 28-bit mask wraps the counter from 0x10000000
                // back to 0, so a dot is printed once every 2^28 iterations.
                while (!task.IsCompleted)
                {
                    if (counter++ == 0)
                        Console.Write(".");
                    counter &= 0xFFFFFFF;
                }
                System.Windows.Application.Current.MainWindow = mainWindow;
                System.Windows.Application.Current.Shutdown();
            }
            else
                mainWindow.Show();

        }
    }
}
