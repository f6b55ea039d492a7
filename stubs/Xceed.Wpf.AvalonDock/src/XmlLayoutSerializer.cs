// Stand-in for Xceed.Wpf.AvalonDock.Layout.Serialization.XmlLayoutSerializer: writes and reads a docking manager's layout as plain XML.
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock.Layout.Serialization
{
    public class XmlLayoutSerializer
    {
        readonly DockingManager manager;

        public XmlLayoutSerializer(DockingManager manager)
        {
            this.manager = manager;
        }

        // <LayoutRoot><LayoutDocument ContentId=".." Title=".." IsSelected=".." IsActive=".." />...</LayoutRoot>
        public void Serialize(TextWriter writer)
        {
            var root = new XElement("LayoutRoot", manager.LayoutContents().Select(c => new XElement(c.GetType().Name,
                new XAttribute("ContentId", c.ContentId ?? string.Empty),
                new XAttribute("Title", c.Title ?? string.Empty),
                new XAttribute("IsSelected", c.IsSelected),
                new XAttribute("IsActive", c.IsActive))));
            root.Save(writer);
        }

        // Raised for each saved document or pane before it is restored: the handler gives its
        // content (a document's content joins the manager's documents, as the handler opens it)
        // or cancels it.
        public event System.EventHandler<LayoutSerializationCallbackEventArgs> LayoutSerializationCallback;

        // Selects again the documents and panes that were selected or active, found by ContentId
        // among the manager's current contents.
        public void Deserialize(TextReader reader)
        {
            var root = XElement.Load(reader);
            foreach (var element in root.Elements())
            {
                LayoutContent saved;
                if (element.Name == nameof(LayoutDocument)) saved = new LayoutDocument();
                else if (element.Name == nameof(LayoutAnchorable)) saved = new LayoutAnchorable();
                else continue;
                saved.ContentId = (string)element.Attribute("ContentId");
                saved.Title = (string)element.Attribute("Title");
                saved.IsSelected = (bool?)element.Attribute("IsSelected") ?? false;
                saved.IsActive = (bool?)element.Attribute("IsActive") ?? false;
                var handler = LayoutSerializationCallback;
                if (handler != null)
                {
                    var args = new LayoutSerializationCallbackEventArgs(saved);
                    handler(this, args);
                    if (args.Cancel) continue;
                }
                manager.Select(saved);
            }
        }
    }
}

namespace Xceed.Wpf.AvalonDock.Layout.Serialization
{
    public class LayoutSerializationCallbackEventArgs : System.ComponentModel.CancelEventArgs
    {
        public LayoutSerializationCallbackEventArgs(LayoutContent model)
        {
            Model = model;
        }

        public LayoutContent Model { get; private set; }

        public object Content { get; set; }
    }
}
