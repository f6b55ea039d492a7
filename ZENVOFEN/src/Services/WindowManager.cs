using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Infrastructure.Services;
using MAMPCore.Model;
using Prism.Events;
using ZENVOFEN.Aggregators;
using ZENVOFEN.Model;
using ZENVOFEN.ViewModels;

namespace ZENVOFEN.Services
{
    /// <summary>
    /// Keeps the editor windows that the control panel opens, one per host (by its GUID): a host's
    /// window is made once and shown again on later requests; closing it only hides it. A change of
    /// an editor setting of the model is passed on to the editors as the option it toggles.
    /// </summary>
    [Export(typeof(IWindowManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WindowManager : IWindowManager, IPartImportsSatisfiedNotification
    {
        [Import]
        private IModel modeldata;

        [Import]
        private IEventAggregator eventAggregator;

        /// <summary>
        /// The editor options each setting of the model sets (as Workspace.ChangeDocumentEditorOptions
        /// reads them).
        /// </summary>
        private static readonly Dictionary<string, ToggleEditorOption[]> optionsOfSetting = new Dictionary<string, ToggleEditorOption[]>
        {
            { "EditorWrapLine", new[] { ToggleEditorOption.WordWrap } },
            { "EditorLineNum", new[] { ToggleEditorOption.LineNumbers } },
            { "EditorShowInv", new[] { ToggleEditorOption.ShowSpaces, ToggleEditorOption.ShowTabs, ToggleEditorOption.ShowEndOfLine } },
            { "EditorCodeFold", new[] { ToggleEditorOption.CodeFold } },
            { "EditorPageGuide", new[] { ToggleEditorOption.PageGuide } },
            { "EditorPageGuideColumn", new[] { ToggleEditorOption.PageGuideColumn } },
            { "EditorIdentSpaces", new[] { ToggleEditorOption.IndentSpaces } },
            { "EditorIndentNewLinesSame", new[] { ToggleEditorOption.IndentWidth } },
            { "EditorIndentWidth", new[] { ToggleEditorOption.IndentSpaceWidth } },
            { "EditorHighlightCurrentLine", new[] { ToggleEditorOption.HighlightCurrentLine } },
            { "EditorEnableRectangularSelection", new[] { ToggleEditorOption.EnableRectangularSelection } },
            { "EditorEnableTextDragDrop", new[] { ToggleEditorOption.EnableTextDragDrop } },
        };

        private readonly Dictionary<string, Window> windows = new Dictionary<string, Window>();

        /// <summary>
        /// The window is made as windowType(model, host, host's GUID, port, event aggregator), the
        /// constructor of the editor window.
        /// </summary>
        public void CreateWindow(Type windowType, VirtualHosts host, int port, IEventAggregator eventAggregator)
        {
            Window window;
            if (!windows.TryGetValue(host.GUID, out window))
            {
                window = (Window)Activator.CreateInstance(windowType, modeldata, host, host.GUID, port, eventAggregator);
                windows.Add(host.GUID, window);
            }
            if (!window.IsVisible) window.Show();
            window.Activate();
        }

        public void OnImportsSatisfied()
        {
            INotifyPropertyChanged model = modeldata as INotifyPropertyChanged;
            if (model != null && eventAggregator != null) model.PropertyChanged += EditorSettingChanged;
        }

        private void EditorSettingChanged(object sender, PropertyChangedEventArgs e)
        {
            ToggleEditorOption[] options;
            if (e.PropertyName == null || !optionsOfSetting.TryGetValue(e.PropertyName, out options)) return;
            foreach (ToggleEditorOption option in options)
            {
                eventAggregator.GetEvent<ToggleEditorOptionsAggregator>().Publish(option);
            }
        }

        public bool CheckIfAnyFileIsDirty()
        {
            return GetFirstWindowUnsaved() != null;
        }

        public Window GetFirstWindowUnsaved()
        {
            return windows.Values.FirstOrDefault(w => DirtyFiles(w).Any());
        }

        public void SaveAllDocuments()
        {
            foreach (Window window in windows.Values)
            {
                foreach (FileViewModel file in DirtyFiles(window).OfType<FileViewModel>().ToList())
                {
                    file.SaveCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Closes every editor window (a hidden window closes for good, after saving its layout)
        /// and forgets its workspace, so a later request for the host makes a new one.
        /// </summary>
        public void UnloadAllWindows()
        {
            foreach (Window window in windows.Values.ToList())
            {
                if (window.IsVisible) window.Hide();
                window.Close();
                Workspace workspace = window.DataContext as Workspace;
                if (workspace != null) Workspace.thisWorkspace.Remove(workspace.hostname);
            }
            windows.Clear();
        }

        private static IEnumerable<ViewModels.Base.FileBaseViewModel> DirtyFiles(Window window)
        {
            Workspace workspace = window.DataContext as Workspace;
            if (workspace == null) return Enumerable.Empty<ViewModels.Base.FileBaseViewModel>();
            return workspace.Files.Where(f => f.IsDirty);
        }
    }
}
