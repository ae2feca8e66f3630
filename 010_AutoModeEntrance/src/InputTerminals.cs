/*
 * Typed observable collection of InputTerminal items that raises change notifications.
 */
using System.Collections.ObjectModel;

namespace AutoModeEntrance
{
    public class InputTerminals : ObservableCollection<InputTerminal>
    {
        public InputTerminals()
        {
        }
    }
}
