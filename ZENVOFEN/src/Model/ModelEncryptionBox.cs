using Infrastructure.Services;

namespace ZENVOFEN.Model
{
    /// <summary>
    /// The cloud encryption window's data: the settings that keep the key, and the key as typed
    /// twice.
    /// </summary>
    public class ModelEncryptionBox
    {
        public ModelEncryptionBox(IModel dataMAMP)
        {
            this.dataMAMP = dataMAMP;
        }

        public IModel dataMAMP { get; private set; }

        public string FirstCode { get; set; }

        public string SecondCode { get; set; }
    }
}
