using System;
using System.Threading;
using System.Threading.Tasks;

namespace SegaSaturnPatcher
{
    /// <summary>
    /// What the core asks of the front that runs it (the console or the window).
    /// </summary>
    public interface IOSMethods
    {
        bool EnablePassword { get; set; }
        Thread MainThread { get; }
        double WindowWidth { get; }
        double WindowHeight { get; }

        string OpenFileDialog(string defaultFileName, string defaultPath, string filter = null);
        string SaveFileDialog(string defaultFileName, string defaultPath, string filter = null, string extension = null);
        string FolderDialog(string defaultFileName, string defaultPath);
        string GetPassword();
        void DisplayAlert(string title, string message);
        Task<bool> DisplayAlert(string title, string message, string yes, string no);
        Task OpenWindowAsync(Uri uri);
    }
}
