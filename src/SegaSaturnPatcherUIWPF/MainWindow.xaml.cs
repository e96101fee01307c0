/*
 * Hosts the shared Xamarin.Forms app in a WPF window and serves it as its IOSMethods. Show sets up
 * the renderers, installs an assembly resolver that loads DLLs from embedded resources, starts
 * Forms, builds the shared App, restores the saved window size and wires input events. Key, mouse
 * and drag events go to that App with window-relative coordinates. The dialog methods return ""
 * when cancelled. OnClosing saves the size. Parse hands command-line work to BuildDisc without
 * calling Show.
 */
using Microsoft.Win32;

using SegaSaturnPatcher;

using Syncfusion.SfDataGrid.XForms.WPF;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Platform.WPF;

namespace Xamarin.Forms.WPF
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : FormsApplicationPage, IOSMethods
    {
        /// <summary>
        /// Assigned only in Show; every forwarding handler below dereferences it.
        /// </summary>
        private global::SegaSaturnPatcher.App app;
        private bool KeyPressed;

        /// <summary>
        /// Serializes reads of embedded resources, since AssemblyResolve can be raised on more than
        /// one thread.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// Set in Show; until then the null-conditional read in LoadAssemblyFromEmbeddedResources
        /// makes every lookup return null.
        /// </summary>
        private static System.Reflection.Assembly MainAssembly { get; set; }
        
        public bool EnablePassword { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public Thread MainThread => Thread.CurrentThread;
        public double WindowWidth => this.Width;
        public double WindowHeight => this.Height;

        /// <summary>
        /// Maps a requested assembly to an embedded resource name: "Foo" becomes "Foo.dll", and a
        /// satellite assembly for culture "de" becomes "de\Foo.dll".
        /// </summary>
        private static System.Reflection.Assembly OnResolveAssembly(object sender, ResolveEventArgs args) {
                   
            AssemblyName name = new AssemblyName(args.Name);
            string path = name.Name + ".dll";
            if (name.CultureInfo != null && !name.CultureInfo.Equals(System.Globalization.CultureInfo.InvariantCulture)) {
                path = string.Format("{0}\\{1}", name.CultureInfo, path);
            }
        
            return LoadAssemblyFromEmbeddedResources(path);
        }

        private static Assembly LoadAssemblyFromEmbeddedResources(string path) {
            lock (_lock) {
                using (var stream = MainAssembly?.GetManifestResourceStream(path)) {
               
                    // Returning null leaves the runtime to fail the load as it would without this
                    // handler.
                    if (stream == null) 
                        return null;
                    byte[] assemblyBytes = new byte[stream.Length];
                    stream.Read(assemblyBytes, 0, assemblyBytes.Length);
                    return System.Reflection.Assembly.Load(assemblyBytes);
                }
            }

        }

        /// <summary>
        /// Hides Window.Show, so only calls made through the MainWindow type, as App makes, run
        /// this setup.
        /// </summary>
        public void Show()
        {
            SfDataGridRenderer.Init();
            Syncfusion.XForms.WPF.Border.SfBorderRenderer.Init();

            MainAssembly = Assembly.GetExecutingAssembly();
            // Registered before InitializeComponent and Forms.Init, so assemblies they load can
            // come from embedded resources.
            AppDomain.CurrentDomain.AssemblyResolve += OnResolveAssembly;

            InitializeComponent();

            List<Assembly> assembliesToInclude = new List<Assembly>();

            // Xamarin.Forms reads these flags only if they are set before Forms.Init.
            Forms.SetFlags("RadioButton_Experimental", "DragAndDrop_Experimental");
            Xamarin.Forms.Forms.Init(assembliesToInclude);

            this.app = new global::SegaSaturnPatcher.App(this, 0);
            // A saved size of 0 means none was stored, so the XAML default stays.
            if (SegaSaturnPatcher.Settings.Width != 0)
                this.Width = SegaSaturnPatcher.Settings.Width;

            if (SegaSaturnPatcher.Settings.Height != 0)
                this.Height = SegaSaturnPatcher.Settings.Height;

            base.LoadApplication(app);

            this.KeyUp += OnKeyUp;
            this.MouseUp += OnMouseUp;
            this.MouseMove += OnMouseMove;

            var version = Assembly.Load("SegaSaturnPatcherCore").GetName().Version;
            this.Title += $" {version}";
            base.Show();
        }

        /// <summary>
        /// Width and height are saved even if another handler set e.Cancel.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            SegaSaturnPatcher.Settings.Width = this.Width;
            SegaSaturnPatcher.Settings.Height = this.Height;
            SegaSaturnPatcher.Settings.Save();
        }

        /// <summary>
        /// Runs with the window as IOSMethods but without Show, so app stays null and Forms is not
        /// started.
        /// </summary>
        public Task<bool> Parse(string[] args) =>
            BuildDisc.Parse(args, this);

        protected void OnKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            OnKeyUp(e);
            KeyPressed = true;
            // The Key enum's numeric value is passed as the char, not the typed character.
            app.OnKeyUp(e, (char)e.Key);
        }

        protected void OnMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            OnMouseMove(e);
            app.OnMouseMove(sender, (float)e.GetPosition(this).X, (float)e.GetPosition(this).Y);

        }

        protected void OnMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OnMouseUp(e);
            app.OnMouseUp(sender, (float)e.GetPosition(this).X, (float)e.GetPosition(this).Y);
        }

        public string FolderDialog(string defaultFileName, string defaultPath)
        {
            // defaultFileName becomes the dialog's default folder.
            var folderDialog = new FolderBrowserEx.FolderBrowserDialog()
            {
                DefaultFolder = defaultFileName,
                InitialFolder = defaultPath,
            };

            if (folderDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return "";
            }

            return folderDialog.SelectedFolder;
        }


        public string SaveFileDialog(string defaultFileName, string defaultPath, string filter = null, string extension = null)
        {
            SaveFileDialog fileDialog = new SaveFileDialog()
            {
                Filter = filter,
                RestoreDirectory = string.IsNullOrEmpty(defaultPath),
                DefaultExt = extension?.Trim('.') ?? ""
            };

            //Determine the index based off the extension in the filter
            fileDialog.FilterIndex = 1;
            //Note, (not thoroughly tested), should work with binary and index based filtering
            if (!string.IsNullOrEmpty(filter))
            {
                // For "Images (*.cue)|*.cue|All (*.*)|*.*", the entries without '(' are "*.cue"
                // and "*.*", giving ".cue" and ".*"; extension ".cue" is at index 0, so
                // FilterIndex is 1. An unmatched or dot-less extension gives IndexOf -1, so 0.
                fileDialog.FilterIndex = filter.Split("|").Where(w => !w.Contains('(')).ToList().Select(s => Path.GetExtension(s)).ToList().IndexOf(extension) + 1;
            }

            if (!string.IsNullOrEmpty(defaultPath))
            {
                fileDialog.InitialDirectory = defaultPath;
            }

            fileDialog.FileName = defaultFileName;
            if (fileDialog.ShowDialog() != true)
                return "";

            return fileDialog.FileName;
        }

        public string OpenFileDialog(string defaultFileName, string defaultPath, string filter = null)
        {
            var fileDialog = new OpenFileDialog()
            {
                Filter = "Zip files (*.zip)|*.zip",
            };
            // The zip filter set in the initializer is replaced here by the filter argument.
            fileDialog.Filter = filter;
            fileDialog.RestoreDirectory = string.IsNullOrEmpty(defaultPath);

            if (!string.IsNullOrEmpty(defaultPath))
            {
                fileDialog.InitialDirectory = defaultPath;
            }

            fileDialog.FileName = defaultFileName;
            if (fileDialog.ShowDialog() != true)
                return "";

            return fileDialog.FileName;
        }

        public string GetPassword()
        {
            throw new NotImplementedException();
        }

        private void FormsApplicationPage_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // The as cast yields null when the dropped data is not a list of file paths.
            app.OnDrop(sender, e.Data.GetData(System.Windows.DataFormats.FileDrop, true) as string[], e.GetPosition(this).X, e.GetPosition(this).Y);
        }

        private void FormsApplicationPage_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            app.OnDragOver(sender, e.Data.GetData(System.Windows.DataFormats.FileDrop, true) as string[], e.GetPosition(this).X, e.GetPosition(this).Y);
        }

        /// <summary>
        /// async void lets callers fire the alert without awaiting it.
        /// </summary>
        public async void DisplayAlert(string title, string message)
        {
            await this.Application.MainPage.DisplayAlert(title, message, "OK");
        }

        public async Task<bool> DisplayAlert(string title, string message, string yes, string no)
        {
            return await this.Application.MainPage.DisplayAlert(title, message, yes, no);
        }

        public Task OpenWindowAsync(Uri uri)
        {
            // A null uri gives a task whose result is null; otherwise the URI is opened through
            // the shell on a thread-pool thread.
            return Task.Run(() => uri == null ? null : System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri.ToString()) { UseShellExecute = true }));
        }

        private void FormsApplicationPage_DragLeave(object sender, System.Windows.DragEventArgs e)
        {
            // Forwards unless the key state is exactly the left button alone.
            if (e.KeyStates != System.Windows.DragDropKeyStates.LeftMouseButton)
            {
                app.OnDragOver(sender, e.Data.GetData(System.Windows.DataFormats.FileDrop, true) as string[], e.GetPosition(this).X, e.GetPosition(this).Y);
            }
        }

        private void FormsApplicationPage_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Reports a drag-over with no files at the pointer's last position.
            app.OnDragOver(sender, null, e.GetPosition(this).X, e.GetPosition(this).Y);
        }
    }
}
