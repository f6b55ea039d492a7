/*
 * Holds one latest-version string in a settable auto-property.
 */
namespace ZENVOFEN.Model
{
    public class LatestBridatiaVersion
    {
        public string latestVersion { get; set; }
    }
}
