using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SegaSaturnPatcher
{
    /// <summary>
    /// The window's page: the disc's details and files, and the same jobs as the command line,
    /// run by the same core code (BuildDisc, SelectedCDInfo) through the window's dialogs.
    /// </summary>
    public class DiscPage : ContentPage
    {
        private static readonly Dictionary<OutputType, string> Extensions = new Dictionary<OutputType, string>
        {
            [OutputType.ISO] = ".iso",
            [OutputType.BIN] = ".cue",
            [OutputType.CCD] = ".ccd",
            [OutputType.SSCD] = ".sscd"
        };

        private readonly IOSMethods methods;
        private readonly Label dropTarget = new Label();
        private readonly Label details = new Label { FontFamily = "Consolas" };
        private readonly Syncfusion.SfDataGrid.XForms.SfDataGrid files = new Syncfusion.SfDataGrid.XForms.SfDataGrid();
        private readonly Picker outputType = new Picker { ItemsSource = Enum.GetNames(typeof(OutputType)) };

        public DiscPage(IOSMethods methods, OutputType type)
        {
            this.methods = methods;
            outputType.SelectedIndex = (int)type;
            var buttons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    JobButton("Open", Open),
                    JobButton("Region free", () => Patch(info => info.RegionFree())),
                    JobButton("Fast boot", () => Patch(info => info.FastBoot())),
                    JobButton("Replace IP.BIN", ReplaceIPBin),
                    outputType,
                    JobButton("Build", Build),
                    JobButton("Extract", Extract)
                }
            };
            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            grid.Children.Add(buttons, 0, 0);
            grid.Children.Add(dropTarget, 0, 1);
            grid.Children.Add(new ScrollView { Content = details }, 0, 2);
            grid.Children.Add(files, 0, 3);
            Content = grid;
        }

        private Button JobButton(string text, Func<Task> job)
        {
            var button = new Button { Text = text };
            button.Clicked += async (sender, e) => await Run(job);
            return button;
        }

        private async Task Run(Func<Task> job)
        {
            try
            {
                await job();
            }
            catch (Exception e)
            {
                methods.DisplayAlert("Error", e.GetBaseException().Message);
            }
        }

        private static SelectedCDInfo Selected => SelectedCDInfo.Instance ?? throw new InvalidOperationException("Open a disc first.");

        public void ShowDropTarget(string file) => dropTarget.Text = file == null ? "" : $"Drop to open {Path.GetFileName(file)}";

        public async void OpenDisc(string file) => await Run(() => Load(file));

        private async Task Load(string file)
        {
            Show(await Task.Run(() => BuildDisc.Open(file)));
        }

        private void Show(SelectedCDInfo info)
        {
            dropTarget.Text = "";
            details.Text = BuildDisc.Details(info);
            files.ItemsSource = info.DriveFileOrder;
        }

        private async Task Open()
        {
            var file = methods.OpenFileDialog("", Settings.ImageDirectory, "Saturn discs (*.cue;*.ccd;*.iso;*.sscd)|*.cue;*.ccd;*.iso;*.sscd");
            if (!string.IsNullOrEmpty(file))
                await Load(file);
        }

        private Task Patch(Action<SelectedCDInfo> patch)
        {
            patch(Selected);
            Show(Selected);
            return Task.CompletedTask;
        }

        private Task ReplaceIPBin()
        {
            var info = Selected;
            var file = methods.OpenFileDialog("IP.BIN", Settings.IPBinDirectory, "IP.BIN (*.bin)|*.bin");
            if (!string.IsNullOrEmpty(file))
            {
                info.UpdateIPBin(File.ReadAllBytes(file));
                Show(info);
            }
            return Task.CompletedTask;
        }

        private async Task Build()
        {
            var info = Selected;
            var type = (OutputType)outputType.SelectedIndex;
            var extension = Extensions[type];
            var file = methods.SaveFileDialog(info.Volume + extension, Settings.ImageDirectory, $"{type} (*{extension})|*{extension}", extension);
            if (string.IsNullOrEmpty(file))
                return;
            var written = await Task.Run(() => BuildDisc.Build(info, file, type));
            methods.DisplayAlert("Built", string.Join("\n", written));
        }

        private async Task Extract()
        {
            var info = Selected;
            var folder = methods.FolderDialog("", Settings.ImageDirectory);
            if (string.IsNullOrEmpty(folder))
                return;
            await Task.Run(() => info.Extract(folder));
            methods.DisplayAlert("Extracted", folder);
        }
    }
}
