/*
 * Presents a file-manager tool pane as a tree of SingleItemViewModel items built from
 * EditorDocumentRoot, and keeps that tree in step with the disk through a FileSystemWatcher.
 * Create, delete and rename events are matched against the loaded tree by path, and collection
 * changes are marshalled onto the UI thread with Application.Current.Dispatcher.Invoke. Renames
 * are also published as NotifyFileObjectRename through the event aggregator. Drag-and-drop copies
 * files and folders into documentRoot after confirmation, and the watcher then reports them back
 * into the tree when documentRoot lies inside the watched folder. Double-clicking a file hands it
 * to the workspace's OpenFileCommand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Media;
using MAMPCore.Model;
using Infrastructure.Services;
using Prism.Events;
using Prism.Modularity;
using Prism.Regions;
using MAMPCore.Utility;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GongSolutions.Wpf.DragDrop;
using System.Collections.ObjectModel;
using ZENVOFEN.Commands;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using ZENVOFEN.ViewModels.Base;
using ZENVOFEN.Aggregators;
using ZENVOFEN.Model;

namespace ZENVOFEN.ViewModels
{
  /// <summary>
  /// Exported for MEF under its own type. The [Import] fields further down are filled only by
  /// composition, not by this constructor.
  /// </summary>
  [Export(typeof(RecentFilesViewModel))]
  public class RecentFilesViewModel : ToolViewModel, IDropTarget
  {
    /// <summary>
    /// Fields are assigned before the tree is built and the watcher is started, because both of
    /// those steps read EditorDocumentRoot and workspace.
    /// </summary>
    public RecentFilesViewModel(string documentroot, Workspace workspace, IEventAggregator eventAggregator, string EditorDocumentRoot) : base("File Manager")
    {

      ContentId = ToolContentId;
      this.documentRoot = documentroot;
      this.workspace = workspace;
      this.eventAggregator = eventAggregator;
      this.EditorDocumentRoot = EditorDocumentRoot;
      // The tree must exist before the watcher starts, because every watcher handler walks
      // Children.
      InitilizeChildrenItems();
      InitilizeFileSystemWatcher();
    }

    /// <summary>
    /// Assigns the backing field directly, so no change notification is raised for Children. A view
    /// already bound keeps showing the earlier collection.
    /// </summary>
    public void InitilizeChildrenItems()
    {
      // The tree shows the host's editor root (its document root unless another folder was
      // chosen for the editor).
      var docRootItems = FileManager.GetFilesDirsWrapped(this.EditorDocumentRoot);
      // Each wrapped entry becomes a top-level item. It gets only the workspace and no parent.
      this._items = new ObservableCollection<SingleItemViewModel>(docRootItems.Select(region => new SingleItemViewModel(region, this.workspace)).ToList());
    }
    [Import]
    Prism.Modularity.IModuleManager moduleManager;
    [Import]
    private Prism.Regions.IRegionManager regionManager;
    [Import]
    private IModel modeldata;
    /// <summary>
    /// The constructor also assigns this field. watcher_Renamed publishes through whichever
    /// aggregator the field holds at that moment.
    /// </summary>
    [Import]
    private IEventAggregator eventAggregator;

    void InitilizeFileSystemWatcher()
    {
      var directory = FileManager.GetDirectoryPathFromFileNamePath(this.EditorDocumentRoot);
      // Handlers are attached before Path is set and before raising is enabled, so no early event
      // is missed.
      this.watcher = new FileSystemWatcher();
      this.watcher.Created += watcher_Created;
      this.watcher.Deleted += watcher_Deleted;
      this.watcher.Renamed += watcher_Renamed;
      // The watcher covers the folder containing the editor root, not the root itself, so a root
      // given without a trailing backslash widens the watch to its parent folder.
      this.watcher.Path = Path.GetDirectoryName(EditorDocumentRoot);

      // Events from every depth under the watched folder arrive here, which is why the handlers
      // search the whole loaded tree rather than only the top level.
      this.watcher.IncludeSubdirectories = true;
      this.watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess;
      // From this point the handlers can run on thread-pool threads while the UI thread also
      // touches the tree.
      this.watcher.EnableRaisingEvents = true;
    }


    /// <summary>
    /// Acts only when an item whose FullPath exactly equals the old path is loaded in the tree.
    /// Renames inside folders whose contents were never loaded publish nothing.
    /// </summary>
    private void watcher_Renamed(object sender, RenamedEventArgs e)
    {
      var itemToUpdate = FindChildForExactPath(e.OldFullPath);
      var itemToUpdateSingle = itemToUpdate as SingleItemViewModel;
      if (itemToUpdateSingle != null)
      {
        // A backslash is appended before the name is taken, the same shape watcher_Created uses
        // for new folders. Here it is applied to files as well.
        var newName = FileManager.GetDirectoryNameFromPath(FileManager.AppendBackSlashOnEndPath(e.FullPath));
        FindObjectAndUpdateFromList(itemToUpdateSingle, e.FullPath, newName);
        // The notice carries the watcher's OldName, which is relative to the watched folder, next
        // to Name, which is the last segment derived above.
        var renameNotice = new NotifyFileObjectRename();
        renameNotice.OldFullPath = e.OldFullPath;
        renameNotice.OldName = e.OldName;
        renameNotice.FullPath = e.FullPath;
        renameNotice.Name = newName;
        eventAggregator.GetEvent<NotifyRenameFileObjectAggregator>().Publish(renameNotice);
      }
    }


    private void watcher_Deleted(object sender, FileSystemEventArgs e)
    {
      // If the path is not loaded, the lookup yields null. The removal walk then matches nothing
      // and the tree is left unchanged.
      var itemToRemove = FindChildForExactPath(e.FullPath);
      FindObjectAndRemoveFromList(itemToRemove);
    }
    private void watcher_Created(object sender, FileSystemEventArgs e)
    {
      // The object may already be gone by the time the event is handled. Such cases are turned
      // into exceptions that the catch below logs.
      try
      {
        // check to see if it exists
        if (FileManager.IsFile(e.FullPath) == true)
        {
          if (FileManager.FileExists(e.FullPath) == false)
          {
            throw new Exception("new file missing!");
          }
        }
        else
        {
          if (FileManager.DoesDirectoryExists(e.FullPath) == false)
          {
            throw new Exception("new directory missing!");
          }
        }
        FileDir fileSystemObject;
        if (FileManager.IsFile(e.FullPath))
        {
          // The third argument is the negation of IsFile, so in this branch it is false.
          fileSystemObject = new FileDir(FileManager.GetFileNameFromPath(e.FullPath), e.FullPath, !FileManager.IsFile(e.FullPath));
        }
        else
        {
          var dirname = e.FullPath;
          // For example, "C:\root\New" becomes "C:\root\New\" only for the name lookup. The
          // FileDir keeps e.FullPath without the backslash.
          if(dirname.EndsWith("\\") == false) dirname += "\\";
          fileSystemObject = new FileDir(FileManager.GetDirectoryNameFromPath(dirname), e.FullPath, !FileManager.IsFile(e.FullPath));
        }
        // Placement in the tree is decided by AddObjectToList. If no matching location is found
        // there, nothing is added.
        AddObjectToList(fileSystemObject);
      }
      catch (Exception ex)
      {
        // Any failure, including one from AddObjectToList or the dispatcher, is swallowed here
        // after logging.
        Debug.WriteLine("File does not exist??");
        SimpleLogger.Add2LogDirectly("Create file exception: " + FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
      }
    }


    /// <summary>
    /// Walks the top-level items in order and stops at the first one that yields a placement. The
    /// new item becomes a top-level sibling, a child of that top-level folder, or a child of a
    /// folder found deeper in its subtree.
    /// </summary>
    private void AddObjectToList(FileDir fileSystemObject)
    {
      foreach (var newitem in Children)
      {
        {

          Debug.WriteLine(newitem.FullPath);

          SingleItemViewModel itemRoot = null;
          // When both are folders they are matched by comparing their parent directories.
          if (newitem.IsDir && fileSystemObject.IsDir)
          {
            // now search if directories are the same
            if (FileManager.GetDirectoryParent(newitem.FullPath) == FileManager.GetDirectoryParent(fileSystemObject.Path))
            {
              itemRoot = new SingleItemViewModel(fileSystemObject, null, fileSystemObject.IsDir, workspace);
            }
          }
          else
          {
            // When either one is a file, the two are matched by comparing their containing
            // directories.
            if (FileManager.GetDirectoryPathFromFileNamePath(newitem.FullPath) == FileManager.GetDirectoryPathFromFileNamePath(fileSystemObject.Path))
            {
              // we already have the directory root, so we create a new object.
              itemRoot = new SingleItemViewModel(fileSystemObject, null, fileSystemObject.IsDir, workspace);
              // When the matched top-level item is a folder, the new item is created with that
              // folder as its parent instead of at the top level.
              if (newitem.IsDir)
                itemRoot = new SingleItemViewModel(fileSystemObject, newitem, fileSystemObject.IsDir, workspace);
            }
          }
          if (itemRoot != null)
          {
            Application.Current.Dispatcher.Invoke(delegate
            {
              // Parentless folders go to the top level. An item with a parent is added to that
              // folder only if the folder is expanded. Anything else also goes to the top level.
              if (itemRoot.IsDir && itemRoot.Parent == null)
              {

                Children.Add(itemRoot);
              }
              else if (newitem.IsDir && itemRoot.Parent != null)
              {
                // If the folder is collapsed, the item is not added at all, yet the method still
                // returns below.
                if (newitem.IsExpanded)
                  newitem.Children.Add(itemRoot);
              }
              else
              {
                Children.Add(itemRoot);
              }
            }); // end of dispatch
            // Returning right after each Invoke means the foreach over Children never resumes
            // after the collection it enumerates has been changed.
            return;
          }
          else
          {
            // With no match beside this top-level item, its subtree is searched for a folder to
            // host the new object.
            var newItemRoot = FindDirectoryRootInChildren(newitem, fileSystemObject.Path);
            if (newItemRoot != null)
            {
              var newItemRootSingle = newItemRoot as SingleItemViewModel;
              // The found folder becomes the parent. It receives the child whether or not it is
              // expanded.
              SingleItemViewModel item = new SingleItemViewModel(fileSystemObject, newItemRootSingle, fileSystemObject.IsDir, workspace);
              Application.Current.Dispatcher.Invoke(delegate
              {
                newItemRootSingle.Children.Add(item);
              } // end of dispatch
              );
              return;
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns the first folder, depth-first, whose path matches the new object. A node with an
    /// empty Children list is tested itself. A node with children only has its children tested.
    /// </summary>
    private TreeViewItemViewModel FindDirectoryRootInChildren(TreeViewItemViewModel item, string path)
    {
      if (item.Children != null && item.Children.Count == 0)
      {
        var itemSingle = item as SingleItemViewModel;
        if (itemSingle != null)
        {
          // The disk path decides whether the new object is treated as a folder.
          if (itemSingle.IsDir && !FileManager.IsFile(path))
          {
            if (FileManager.GetDirectoryPathFromFileNamePath(itemSingle.FullPath) == FileManager.GetDirectoryParent(path))
            {
              return itemSingle;
            }
          }
        }
      }
      else
      {
        foreach (var items in item.Children)
        {
          var itemSingle = items as SingleItemViewModel;
          if (itemSingle != null)
          {
            Debug.WriteLine(itemSingle.FullPath);
            Debug.WriteLine(itemSingle.Name);
            Debug.WriteLine(itemSingle.IsDir);
            // manage folder only
            if (itemSingle.IsDir && !FileManager.IsFile(path))
            {
              // We have a folder and the folder to be created is also a folder - just compare the directory
              if (FileManager.GetDirectoryParent(itemSingle.FullPath) == FileManager.GetDirectoryParent(path))
                return itemSingle;
            }
            else
            {
              if (itemSingle.IsDir)
              {
                // We have a folder and the new item is a file - compare the directory
                if (FileManager.GetDirectoryPathFromFileNamePath(itemSingle.FullPath) == FileManager.GetDirectoryPathFromFileNamePath(path))
                  return itemSingle;
              }
            }
          }
          Debug.WriteLine(items.IsExpanded);
          // Files never match, but the search still descends into every child that has a Children
          // list.
          if (items.Children != null)
          {
            var resultItem = FindDirectoryRootInChildren(items, path);
            if (resultItem != null) return resultItem;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Removes the item from the top level on the UI thread. Otherwise it searches beneath each
    /// top-level item, and the boolean result is ignored, so the walk continues through the
    /// remaining top-level items.
    /// </summary>
    private void FindObjectAndRemoveFromList(TreeViewItemViewModel item)
    {
      foreach (var items in Children)
      {
        if (items == item)
        {
          var singleItem = items as SingleItemViewModel;
          Application.Current.Dispatcher.Invoke(delegate
          {
            Children.Remove(singleItem);
          } // end of dispatch
          );
          return;
        }
        else
        {
          FindObjectAndRemove(items, item);
        }
      }
    }

    /// <summary>
    /// Returns true as soon as one removal happens, so the enumeration is not resumed over the
    /// modified collection.
    /// </summary>
    private bool FindObjectAndRemove(TreeViewItemViewModel itemList, TreeViewItemViewModel item)
    {
      if (itemList.Children != null)
        foreach (var items in itemList.Children)
        {
          if (items == item)
          {
            Application.Current.Dispatcher.Invoke(delegate
            {
              itemList.Children.Remove(items);
            } // end of dispatch
            );
            return true;
          }
          else
          {
            if(FindObjectAndRemove(items, item))
              return true;
          }
        }
      return false;
    }

    /// <summary>
    /// Only a top-level match is updated through the dispatcher. Matches found deeper by
    /// FindObjectAndUpdate are changed on the calling thread.
    /// </summary>
    private void FindObjectAndUpdateFromList(TreeViewItemViewModel item, string path, string name)
    {
      foreach (var items in Children)
      {
        if (items == item)
        {
          var singleItem = items as SingleItemViewModel;
          Application.Current.Dispatcher.Invoke(delegate
          {
            if (singleItem != null)
            {
              singleItem.FullPath = path;
              singleItem.Name = name;
              if (singleItem.IsDir)
              {
                // Renaming a folder changes the path prefix of everything loaded beneath it, so
                // descendant paths are rebuilt from the new path.
                UpdateAllModelFilesAndFoldersPaths(singleItem);
              }
            }
          } // end of dispatch
          );
          return;
        }
        else
        {
          FindObjectAndUpdate(items, item, path, name);
        }
      }
    }

    /// <summary>
    /// Rebuilds each loaded descendant's FullPath from its parent's path and its unchanged Name.
    /// For example, a parent renamed to "C:\root\New" gives a child "a.txt" the path
    /// "C:\root\New\a.txt". Children that were never loaded are untouched.
    /// </summary>
    private void UpdateAllModelFilesAndFoldersPaths(SingleItemViewModel parentitem)
    {
      foreach (var items in parentitem.Children)
      {
        SingleItemViewModel singleItemViewModel = items as SingleItemViewModel;
        if (singleItemViewModel != null)
        {
          var newpath = parentitem.FullPath + "\\" +
                           singleItemViewModel.Name;
          // Collapses the doubled separator that appears when the parent path already ends in a
          // backslash.
          newpath = FileManager.ClearExcessBackSlashes(newpath);
          singleItemViewModel.FullPath = newpath;

          // folder?
          if (singleItemViewModel.IsDir)
          {
              UpdateAllModelFilesAndFoldersPaths(singleItemViewModel);
          }
        }
      }
    }

    /// <summary>
    /// Searches every loaded level below itemList, depth-first.
    /// </summary>
    private void FindObjectAndUpdate(TreeViewItemViewModel itemList, TreeViewItemViewModel item, string path, string name)
    {
      // Does not stop at a match. Every sibling after it is still visited.
      foreach (var items in itemList.Children)
      {
        if (items == item)
        {
          var singleItem = items as SingleItemViewModel;
          if (singleItem != null)
          {
            singleItem.FullPath = path;
            singleItem.Name = name;
            if (singleItem.IsDir)
            {
              UpdateAllModelFilesAndFoldersPaths(singleItem);
            }
          }
        }
        else if (items.Children != null)
        {
          FindObjectAndUpdate(items, item, path, name);
        }
      }
    }

    /// <summary>
    /// Matches by containing directory rather than exact path, so the first item in the same folder
    /// as the path is returned.
    /// </summary>
    private TreeViewItemViewModel FindChildForPath(string path)
    {
      foreach (var items in Children)
      {
        Debug.WriteLine(items.FullPath);
        if (FileManager.GetDirectoryPathFromFileNamePath(items.FullPath) ==
            FileManager.GetDirectoryPathFromFileNamePath(path))
          return items;
        // If the top-level item's directory differs, the item's direct children are tested next.
        var item2 = FindInChildren(items, path);
        if (item2 != null)
          return item2;
      }
      return null;
    }

    /// <summary>
    /// Depth-first search for an item whose FullPath equals the path exactly. The watcher handlers
    /// use it, so trailing separators must match for a hit.
    /// </summary>
    private TreeViewItemViewModel FindChildForExactPath(string path)
    {
      foreach (var items in Children)
      {
        Debug.WriteLine(items.FullPath);
        if (items.FullPath ==path)
          return items;
        var item2 = FindChildWithPath(items, path);
        if (item2 != null)
          return item2;
      }
      return null;
    }

    /// <summary>
    /// Tests each child and then recurses into it before moving on to the next sibling, returning
    /// the first exact match.
    /// </summary>
    private TreeViewItemViewModel FindChildWithPath(TreeViewItemViewModel item, string path)
    {
      if (item.Children != null)
      {
        foreach (var items in item.Children)
        {
          var singleItemViewModel = items as SingleItemViewModel;
          if (singleItemViewModel != null)
          {
            Debug.WriteLine(singleItemViewModel.FullPath);
            if (singleItemViewModel.FullPath == path)
              return singleItemViewModel;
          }
          var item2 = FindChildWithPath(items, path);
          if (item2 != null)
            return item2;
        }
      }
      return null;
    }

    /// <summary>
    /// Only direct children are compared. For deeper levels it calls GetAllChildren, which only
    /// writes debug output and returns null, so grandchildren are never matched.
    /// </summary>
    private TreeViewItemViewModel FindInChildren(TreeViewItemViewModel item, string path)
    {
      foreach (var items in item.Children)
      {
        var singleItemViewModel = items as SingleItemViewModel;
        if (singleItemViewModel != null)
        {
          Debug.WriteLine(singleItemViewModel.FullPath);
          Debug.WriteLine(singleItemViewModel.Name);
          Debug.WriteLine(singleItemViewModel.IsDir);
          if (FileManager.GetDirectoryPathFromFileNamePath(singleItemViewModel.FullPath) ==
              FileManager.GetDirectoryPathFromFileNamePath(path))
            return singleItemViewModel;
        }
        Debug.WriteLine(items.IsExpanded);
        if (items.Children != null)
        {
          GetAllChildren(items);
        }
      }
      return null;
    }

    /// <summary>
    /// Walks the whole tree on a background task, writing each node to debug output. The
    /// continuation does nothing.
    /// </summary>
    private void GetRootElements()
    {
      Task task1 = Task.Factory.StartNew(() =>
      {
        foreach (var item in Children)
        {
          Debug.WriteLine(item.FullPath);
          Debug.WriteLine(item.Name);
          Debug.WriteLine(item.IsDir);
          Debug.WriteLine(item.IsExpanded);
          GetAllChildren(item);
        }
      });

      Task task2 = task1.ContinueWith((continuation) =>
      {
      });
    }


    /// <summary>
    /// Recursively visits every node that has a Children list, writing debug output. It returns
    /// null in every case.
    /// </summary>
    private TreeViewItemViewModel GetAllChildren(TreeViewItemViewModel item)
    {
      foreach (var items in item.Children)
      {
        var singleItemViewModel = items as SingleItemViewModel;
        if (singleItemViewModel != null)
        {
          Debug.WriteLine(singleItemViewModel.FullPath);
          Debug.WriteLine(singleItemViewModel.Name);
          Debug.WriteLine(singleItemViewModel.IsDir);
        }

        Debug.WriteLine(items.IsExpanded);
        if (items.Children != null)
        {
          GetAllChildren(items);
        }
      }
      return null;
    }

    public override ImageSource IconSource
    {
      get
      {
        // A new ImageSource is converted from the pack URI on every read.
        return ISC.ConvertFromInvariantString("pack://application:,,,/Images/filemanager.png") as ImageSource;
      }
    }

    /// <summary>
    /// One shared converter serves every instance.
    /// </summary>
    private static ImageSourceConverter ISC = new ImageSourceConverter();

    public ObservableCollection<SingleItemViewModel> Children
    {
      get { return _items; }
      // Replacing the collection raises no change notification.
      set
      {
        _items = value;
      }
    }

    ICommand _selectItemCommand;
    ICommand _DoubleClickCommand;
    ICommand _SearchItemCommand;

    public ICommand selectItemCommand
    {
      get
      {
        // Created on first read and cached afterward. LoadPage does nothing.
        return _selectItemCommand ?? (_selectItemCommand = new RelayCommand(param => this.LoadPage(param)));
      }
    }

    public ICommand DoubleClickCommand
    {
      get
      {
        return _DoubleClickCommand
               ?? (_DoubleClickCommand = new RelayCommand(param => this.OpenPage(param)));
      }
    }

    void LoadPage(object selectedMenuItem)
    {
    }

    /// <summary>
    /// Only a SingleItemViewModel that is not a folder is opened, and the view model itself is
    /// passed to the workspace command. Folders and other parameters are ignored.
    /// </summary>
    void OpenPage(object selectedMenuItem)
    {
      var s = selectedMenuItem as SingleItemViewModel;
      if (s == null) return;
      Debug.WriteLine(s.Name);
      Debug.WriteLine(s.FullPath);
      Debug.WriteLine(s.IsDir);
      if (s.IsDir == false)
      {
        workspace.OpenFileCommand.Execute(s);
      }
    }

    internal void PerformSearch()
    {
      // First() throws InvalidOperationException when the tree has no top-level items.
      var item =_items.First();
      item.IsSelected = true;
      item.IsExpanded = true;
    }

    public ICommand SearchItemCommand
    {
      get
      {
        return _SearchItemCommand
               ??
               (_SearchItemCommand =
                 new RelayCommand(param => SelectSearchItem(param)));
      }
    }

    /// <summary>
    /// Only the first top-level item is selected and expanded. The parameter is cast but not
    /// otherwise used.
    /// </summary>
    void SelectSearchItem(object selectedMenuItem)
    {
      PerformSearch();
      var s = selectedMenuItem as SingleItemViewModel;
    }

    public ICommand ItemsDropCommand
    {
      get
      {
        return _itemsDropCommand
               ??
               (_itemsDropCommand =
                 new RelayCommand(param => this.ItemsDropHandler(param)));
      }
    }

    /// <summary>
    /// The drop command does nothing and returns null. Actual drops arrive through
    /// IDropTarget.Drop.
    /// </summary>
    object ItemsDropHandler(object param)
    {
      return null;
    }

    public ICommand ItemsDragCommand
    {
      get
      {
        return _itemsDragCommand
               ??
               (_itemsDragCommand =
                 new RelayCommand(param => this.ItemsDragHandler(param)));
      }
    }

    object ItemsDragHandler(object param)
    {
      return null;
    }

    ICommand _itemsDropCommand;
    ICommand _itemsDragCommand;

    /// <summary>
    /// Recognises the same three payload shapes as Drop, in the same order. Copy is offered for any
    /// non-empty collection of Assets, for a single Assets object, or for a non-empty file drop
    /// list.
    /// </summary>
    public void DragOver(IDropInfo dropInfo)
    {
      var droppedItems = dropInfo.Data is IEnumerable<Assets>
        ? ((IEnumerable<Assets>)dropInfo.Data).Cast<Assets>().ToList()
        : null;
      if (droppedItems != null)
      {
        // Any(item => true) is true exactly when the list is non-empty.
        dropInfo.Effects = droppedItems.Any(item => true) ? DragDropEffects.Copy : DragDropEffects.None;
      }
      else
      {
        if (dropInfo.Data is Assets)
        {
          dropInfo.Effects = DragDropEffects.Copy;
          return;
        }
        // Any other payload is assumed to be a DataObject. The cast throws if it is not one.
        var fileList = ((DataObject) dropInfo.Data).GetFileDropList().Cast<string>();
        // The extension is read but does not affect the result.
        dropInfo.Effects = fileList.Any(item =>
        {
          var extension = System.IO.Path.GetExtension(item);
          return true;
        })
          ? DragDropEffects.Copy
          : DragDropEffects.None;
      }
    }

    /// <summary>
    /// The host's document root, where dropped files are copied, and the folder the tree shows.
    /// </summary>
    public string documentRoot { get; set; }

    /// <summary>
    /// The folder the tree is built from and whose parent the watcher covers. Changing it later
    /// does not rebuild the tree or move the watcher.
    /// </summary>
    public string EditorDocumentRoot { get; set; }

    public string HostName
    {
      // With no workspace this is null, and the copy prompt then shows an empty host name.
      get { return workspace != null ? workspace.hostname : null; }
    }

    public Workspace workspace
    {
      get { return _workspace; }
      set
      {
        // Raises a notification only on an actual change. The constructor's assignment goes
        // through this setter.
        if (_workspace != value)
        {
          _workspace = value;
          this.RaisePropertyChanged("workspace");
        }
      }
    }

    /// <summary>
    /// Each payload shape gets one confirmation for the whole batch, then copies each item into
    /// documentRoot. Answering No to any overwrite prompt returns at once, abandoning the remaining
    /// items while keeping those already copied.
    /// </summary>
    public void Drop(IDropInfo dropInfo)
    {
      if (dropInfo.Data is IEnumerable<Assets>)
      {
        var droppedData = ((IEnumerable<Assets>)dropInfo.Data).Cast<Assets>().ToList();
        if (droppedData.Count() > 0)
        {
          if (MessageBox.Show("Are you sure you want to copy?", "Confirm copy",
            MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
          {
            return;
          }
        }
        dropInfo.Effects = DragDropEffects.Copy;
        foreach (Assets item in droppedData)
        {
          // The destination is documentRoot with a trailing backslash followed by the last segment
          // of the asset's Name. The source is the asset's Path, so the two fields may differ.
          string destfile = FileManager.AppendBackSlashOnEndPath(documentRoot) + FileManager.GetFileNameFromPath(item.Name);
          if (!item.IsFolder)
          {
            if (FileManager.FileExists(destfile))
            {
              if (MessageBox.Show("Are you sure you want to overwrite file " + destfile + " ?", "Confirm overwrite",
            MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
              {
                return;
              }
            }

            // Copy the file and overwrite it if it exists  
            FileManager.CopyFile(item.Path, destfile, true);
          }
          else
          {
            // An existing folder is copied into after confirmation. A missing one is created
            // first.
            if (FileManager.DoesDirectoryExists(destfile))
            {
              if (MessageBox.Show("Are you sure you want to overwrite folder " + destfile + " ?", "Confirm overwrite",
              MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
              {
                return;
              }
            }
            else FileManager.CheckAndCreateDirectory(destfile, false);
            FileManager.CopyAllFilesFromSourceToDestination(item.Path, destfile, true);
          }
        }
      }
      else if (dropInfo.Data is Assets)
      {
        // Wraps the single asset in a list so the same per-item loop as the collection case
        // applies.
        var droppedData = new List<Assets>();
        if (dropInfo.Data is Assets)
        {
          droppedData.Add(dropInfo.Data as Assets);
        }
        else
        {
          droppedData = dropInfo.Data as List<Assets>;
        }

        if (droppedData.Count() > 0)
        {
          if (MessageBox.Show("Are you sure you want to copy?", "Confirm copy",
            MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
          {
            return;
          }
        }
        dropInfo.Effects = DragDropEffects.Copy;
        foreach (Assets item in droppedData)
        {
          string destfile = FileManager.AppendBackSlashOnEndPath(documentRoot) + FileManager.GetFileNameFromPath(item.Name);
          if (!item.IsFolder) 
          { 
            if (FileManager.FileExists(destfile))
            {
              if(MessageBox.Show("Are you sure you want to overwrite " + destfile + " ?", "Confirm overwrite",
            MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
              {
                return;
              }
            }

            // Copy the file and overwrite it if it exists  
            FileManager.CopyFile(item.Path, destfile, true);
          }
          else
          {
            if (FileManager.DoesDirectoryExists(destfile))
            {
              if (MessageBox.Show("Are you sure you want to overwrite " + destfile + " ?", "Confirm overwrite",
              MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
              {
                return;
              }
            }
            else FileManager.CheckAndCreateDirectory(destfile, false);
            FileManager.CopyAllFilesFromSourceToDestination(item.Path, destfile, true);
          }
        }
      }
      else
      { 
      // Paths dropped from the shell. Whether each one is a file or a folder is decided from the
      // disk below.
      var fileList = ((DataObject) dropInfo.Data).GetFileDropList().Cast<string>().ToList();
        if (fileList.Count() > 0)
        {
          // Unlike the Assets branches, this prompt names the host.
          if (MessageBox.Show(
            "Are you sure you want to copy files to document root of the host " + HostName + " ?", "Confirm copy",
            MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
          {
            return;
          }
        }
        dropInfo.Effects = DragDropEffects.Copy;
        foreach (string item in fileList)
        {
          var extension = System.IO.Path.GetExtension(item);
          string destfile = FileManager.AppendBackSlashOnEndPath(documentRoot) + FileManager.GetFileNameFromPath(item);
          // Anything that is not a file is handled as a folder and copied recursively.
          if (FileManager.IsFile(item))
          {
            if (FileManager.FileExists(destfile))
            {
              if (MessageBox.Show("Are you sure you want to overwrite file " + destfile + " ?", "Confirm overwrite",
            MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
              {
                return;
              }
            }

            // Copy the file and overwrite it if it exists  
            FileManager.CopyFile(item, destfile, true);
          }
          else
          {
            if (FileManager.DoesDirectoryExists(destfile))
            {
              if (MessageBox.Show("Are you sure you want to overwrite folder " + destfile + " ?", "Confirm overwrite",
              MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
              {
                return;
              }
            }
            else FileManager.CheckAndCreateDirectory(destfile, false);
            FileManager.CopyAllFilesFromSourceToDestination(item, destfile, true);
          }
        }
      }
    }

    /// <summary>
    /// Passed to ContentId in the constructor.
    /// </summary>
    public const string ToolContentId = "RecentFilesTool";
    ObservableCollection<SingleItemViewModel> _items;
    Workspace _workspace;
    /// <summary>
    /// Held for the life of the view model. Nothing in this class stops or disposes it.
    /// </summary>
    FileSystemWatcher watcher;
  } // end of class
}
