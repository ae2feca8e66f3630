/*
 * Observable list of DeviceImageFileInfo entries, so bound views see adds and removals.
 */
using System.Collections.ObjectModel;

namespace Exporter.DeviceCollections
{
    public class DeviceImageCollection :  ObservableCollection<DeviceImageFileInfo>
    {

        public DeviceImageCollection():base()
        { 
        }

    }
}
