// Stand-in for AvalonEdit's highlighting definitions (HighlightingManager, IHighlightingDefinition): the built-in languages by name; they colour nothing.
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    /// <summary>
    /// Offers a fixed list of language definitions found by name; each holds only its name and no
    /// rules, so nothing gets coloured, unlike AvalonEdit's built-ins, which carry highlighting
    /// rules.
    /// </summary>
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    /// <summary>The definitions the editor offers, looked up by name (case-sensitive, as AvalonEdit does).</summary>
    public class HighlightingManager
    {
        private static readonly HighlightingManager instance = new HighlightingManager();

        private readonly ReadOnlyCollection<IHighlightingDefinition> definitions;

        private HighlightingManager()
        {
            string[] names = { "XmlDoc", "C#", "JavaScript", "HTML", "ASP/XHTML", "Boo", "Coco", "CSS", "C++", "Java", "Patch", "PowerShell", "PHP", "TeX", "VB", "XML", "MarkDown" };
            definitions = new ReadOnlyCollection<IHighlightingDefinition>(names.Select(n => (IHighlightingDefinition)new NamedDefinition(n)).ToList());
        }

        public static HighlightingManager Instance
        {
            get { return instance; }
        }

        public ReadOnlyCollection<IHighlightingDefinition> HighlightingDefinitions
        {
            get { return definitions; }
        }

        /// <summary>The definition with that name, or null.</summary>
        public IHighlightingDefinition GetDefinition(string name)
        {
            return definitions.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.Ordinal));
        }

        private sealed class NamedDefinition : IHighlightingDefinition
        {
            public NamedDefinition(string name)
            {
                Name = name;
            }

            public string Name { get; private set; }

            public override string ToString()
            {
                return Name;
            }
        }
    }
}
