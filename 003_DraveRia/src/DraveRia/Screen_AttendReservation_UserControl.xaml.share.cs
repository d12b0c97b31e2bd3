/*
 * Declares two plain property containers with no logic: one holds an attendee's two names and a
 * picture, the other holds colour strings and integer sizes.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DraveRia
{
    #region - NewAttendeeInfoForListBox class -

    public class NewAttendeeInfoForListBox
    {
        public string JoinerName
        { get; set; }

        public string AttendListJoinerName
        { get; set; }

        /// <summary>
        /// Typed as an ImageSource, so it carries a loaded image rather than a path string.
        /// </summary>
        public ImageSource InfoPicPath
        { get; set; }
    }

    #endregion

    #region - UIInfoForListBox class -

    public class UIInfoForListBox
    {
        /// <summary>
        /// Colours are kept as unchecked strings; nothing here parses or validates them.
        /// </summary>
        public string SelectedBorder
        { get; set; }

        public string SelectedBackground
        { get; set; }

        public string MouseOverBorder
        { get; set; }

        public string MouseOverBackground
        { get; set; }

        public string TextColor
        { get; set; }

        /// <summary>
        /// Whole numbers only, so fractional sizes cannot be stored.
        /// </summary>
        public int BorderCornerRadius
        { get; set; }

        public int BorderThickness
        { get; set; }
    }

    #endregion
}
