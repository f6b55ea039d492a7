/*
 * Holds OS version numbers and the tooOldOS and VistaOrNewer flags as plain settable properties;
 * nothing here computes them.
 */
namespace checkMAMPservers
{
    public class OSDetails
    {
        public int Major
        {
            get;
            set;
        }
        public int Minor
        {
            get;
            set;
        }
        public bool tooOldOS
        {
            get;
            set;
        }
    
        public bool VistaOrNewer
        {
            get;
            set;
        }
        public OSDetails()
        {
        }
    }
}
