/*
 * Holds one install parameter's name, default value, and editable and shown flags.
 */
namespace ZENVOFEN.Model
{
    class InstallParameter
    {

        public InstallParameter()
        {

        }

        public string name;
        public string @default;
        public bool editable;
        public bool show;
    }
}
