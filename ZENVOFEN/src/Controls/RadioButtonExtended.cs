using System.Windows.Controls;

namespace ZENVOFEN.Controls
{
    /// <summary>
    /// The radio button of the hosts page's directory options.
    /// </summary>
    public class RadioButtonExtended : RadioButton
    {
    }
}
