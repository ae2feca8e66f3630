/*
 * Observable list of SourceDrive items that raises change notifications for binding.
 */
using System.Collections.ObjectModel;

namespace AutoMode
{
    public class SourceDrives : ObservableCollection<SourceDrive> 
    {
    }
}
