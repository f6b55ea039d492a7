/*
 * Fills a menu collection with one language entry per highlighting definition, each pointing at
 * the same file view model, followed by a None entry that has no definition behind it.
 */
namespace ZENVOFEN.Edit.Languages
{
    using System.Collections.Generic;
    using System.Windows;

    using ICSharpCode.AvalonEdit.Folding;
    using ICSharpCode.AvalonEdit.Highlighting;
    using ICSharpCode.AvalonEdit.Document;
    using System.Collections.ObjectModel;
    using ZENVOFEN.ViewModels;
    using ZENVOFEN.Model;

    public static class EditorLangaugesManager
    {
        public static bool InitializeLanguages(ICollection<IHighlightingDefinition> HighlightingDefinitions, ObservableCollection<IMenuItemEx> EditorLanguages, FileViewModel fileVM)
        {
            // Entries are appended in the enumeration order of HighlightingDefinitions, after
            // anything already in EditorLanguages, so None ends up last.
            foreach (IHighlightingDefinition highlightingDefinition in HighlightingDefinitions)
            {
                IMenuItemEx menuitem = new LangaugeMenuItem();
                menuitem.Header = highlightingDefinition.Name;
                menuitem.fmv = fileVM;
                EditorLanguages.Add(menuitem);
            }
            // Separator line
            IMenuItemEx separatorline = new LangaugeMenuItem();
            separatorline.Header = "Separator";
            separatorline.IsSeparator = true;
            separatorline.fmv = fileVM;
            // add a menu entry, so that we can remove highlighting. This has no underlying definition
            IMenuItemEx noneItem = new LangaugeMenuItem();
            noneItem.Header = "None";
            noneItem.fmv = fileVM;
            EditorLanguages.Add(noneItem);
            // The result is false in every case, including an empty definitions collection.
            return false;
        }
    }
}
