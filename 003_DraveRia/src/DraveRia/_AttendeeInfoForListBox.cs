/*
 * Binding data for one attendee row in a list: the joiner's name, a picture and a selection flag.
 */
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using UserControl = System.Windows.Controls.UserControl;
using Path = System.Windows.Shapes.Path;

namespace DraveRia
{
    class _AttendeeInfoForListBox
    {
        public string JoinerName
        {
            set;
            get;
        }

        /// <summary>
        /// An ImageSource rather than a path string, so it can be bound directly to an image.
        /// </summary>
        public ImageSource InfoPicPath
        {
            set;
            get;
        }

        public bool IsSelected
        {
            set;
            get;
        }
    }
}
