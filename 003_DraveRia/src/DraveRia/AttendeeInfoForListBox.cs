using System.Windows.Media;

namespace DraveRia
{
    /// <summary>
    /// One joiner in AdminControlPanel's attendee list; NewAdminControlPanel lists NewAttendeeInfoForListBox.
    /// </summary>
    public class AttendeeInfoForListBox
    {
        public string JoinerName
        { get; set; }

        public string AttendListJoinerName
        { get; set; }

        public ImageSource InfoPicPath
        { get; set; }
    }
}
