/*
 * Image-and-label button whose look comes from five image slots and two text brushes. The mouse
 * handlers on the inner image update two flags, isPressed and isEntered, according to Type, and
 * then call ChangeBtnState, which alone chooses the image and the label colour: disabled first,
 * then pressed, then hover, then idle. Type is an int compared against eImgBtnType, so its default
 * of 1 is the normal button. A logo button ignores the mouse, a toggle flips and raises Click on
 * press, and a normal button raises Click on release. StartSpin and StopSpin swap the image's
 * style.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using System.Windows.Controls;

namespace DraveRia
{
    /// <summary>
    /// ImageButton.xaml 的互動邏輯
    /// </summary>
    public partial class ImageButton : System.Windows.Controls.UserControl
    {
        public enum eImgBtnType
        {
            LOGO_BUTTON,
            NORMAL_BUTTON,
            TOGGLE_BUTTON
        };

        /// <summary>Type values as ints; a push button is the normal button.</summary>
        public static class ButtonType
        {
            /// <summary>
            /// Equals 1, the value that Type holds by default.
            /// </summary>
            public const int PUSH_BUTTON = (int)eImgBtnType.NORMAL_BUTTON;
        }

        private bool isEnable = true;
        private int isGroup = 1;
        private int isType = 1;
        private string text = "";
        /// <summary>
        /// These flags are read by ChangeBtnState; changing them directly has no visible effect
        /// until it runs.
        /// </summary>
        private bool isPressed = false;
        private bool isEntered = false;
        private System.Windows.Media.ImageSource imageLoad = null;
        private System.Windows.Media.ImageSource imageUp = null;
        private System.Windows.Media.ImageSource imageHover = null;
        private System.Windows.Media.ImageSource imageDown = null;
        private System.Windows.Media.ImageSource imageDisable = null;
        private System.Windows.Media.FontFamily textFamily = null;
        private double textSize = new double();
        private System.Windows.Media.Brush textColor = null;
        private System.Windows.Media.Brush textColorHover = null;
        /// <summary>
        /// Both the toggle path and the normal path raise this with null event args.
        /// </summary>
        public event RoutedEventHandler Click = null;
        private Style m_StillImageStyle;
        private Style m_SpinImageStyle;

        public ImageButton()
        {
            InitializeComponent();
            // Keeps the style set in XAML so that StopSpin can restore it; FindResource throws if
            // the BusyImage resource is not found.
            m_StillImageStyle = ImageBtn.Style;
            m_SpinImageStyle = (Style)FindResource("BusyImage");
        }

        public int Group
        {
            get { return isGroup; }
            set { isGroup = value; }
        }

        public int Type
        {
            get { return isType; }
            set { isType = value; }
        }

        public bool IsEnable
        {
            get { return isEnable; }
            set
            {
                isEnable = value;
                // Re-applies the look at once; false shows ImageDisable with grey text, whatever
                // the other flags are.
                ChangeBtnState();
            }
        }

        public bool IsPressed
        {
            get { return isPressed; }
            set
            {
                isPressed = value;
                ChangeBtnState();
            }
        }

        /// <summary>
        /// Returns a button, including a pressed toggle, to its idle image and text colour without
        /// raising Click.
        /// </summary>
        public void Reset()
        {
            isPressed = false;
            isEntered = false;

            ChangeBtnState();
        }

        public System.Windows.Media.ImageSource ImageLoad
        {
            get { return imageLoad; }
            // Unlike the other image setters, this one repaints at once, because ImageLoad is the
            // image that ChangeBtnState shows in the idle state.
            set
            {
                imageLoad = value;
                ChangeBtnState();
            }
        }

        public System.Windows.Media.ImageSource ImageUp
        {
            get { return imageUp; }
            set { imageUp = value; }
        }

        public System.Windows.Media.ImageSource ImageHover
        {
            get { return imageHover; }
            set { imageHover = value; }
        }

        public System.Windows.Media.ImageSource ImageDown
        {
            get { return imageDown; }
            set { imageDown = value; }
        }

        public System.Windows.Media.ImageSource ImageDisable
        {
            get { return imageDisable; }
            set { imageDisable = value; }
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                LabelBtn.Content = text;
            }
        }

        public System.Windows.Media.FontFamily TextFamily
        {
            get { return textFamily; }
            set
            {
                textFamily = value;
                LabelBtn.FontFamily = textFamily;
            }
        }

        public double TextSize
        {
            get { return textSize; }
            set
            {
                textSize = value;
                LabelBtn.FontSize = textSize;
            }
        }

        public System.Windows.Media.Brush TextColor
        {
            get { return textColor; }
            set
            {
                textColor = value;
                LabelBtn.Foreground = textColor;
            }
        }

        /// <summary>
        /// ChangeBtnState applies this brush for both the hover and the pressed states; the setter
        /// itself does not repaint.
        /// </summary>
        public System.Windows.Media.Brush TextColorHover
        {
            get { return textColorHover; }
            set { textColorHover = value; }
        }

        public void StartSpin()
        {
            ImageBtn.Style = m_SpinImageStyle;
        }

        public void StopSpin()
        {
            ImageBtn.Style = m_StillImageStyle;
        }

        private void ImageBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Type == (int)eImgBtnType.LOGO_BUTTON)
                return;

            if (isEnable)
            {
                // A pressed toggle keeps its down image while the pointer moves over it.
                if (Type == (int)eImgBtnType.TOGGLE_BUTTON && isPressed)
                    return;

                isEntered = true;

                ChangeBtnState();
            }
        }

        private void ImageBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (Type == (int)eImgBtnType.LOGO_BUTTON)
                return;

            if (isEnable)
            {
                // A pressed toggle stays pressed and keeps its hover flag when the pointer leaves.
                if (Type == (int)eImgBtnType.TOGGLE_BUTTON && isPressed)
                    return;

                // Because isPressed is cleared here, a normal button that is pressed and then
                // dragged off raises no Click, since the release handler needs isPressed.
                isPressed = false;
                isEntered = false;

                ChangeBtnState();
            }
        }

        private void ImageBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Type == (int)eImgBtnType.LOGO_BUTTON)
                return;

            if (isEnable)
            {
                if (Type == (int)eImgBtnType.TOGGLE_BUTTON)
                {
                    // A toggle raises Click on press, after flipping, so handlers read the new
                    // IsPressed.
                    isPressed = !isPressed;
                    if (Click != null)
                    {
                        this.Click(this, null);
                    }
                }
                else
                {
                    isPressed = true;
                }

                ChangeBtnState();
            }
        }

        private void ImageBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Type == (int)eImgBtnType.LOGO_BUTTON)
                return;

            if (isEnable)
            {
                // A toggle release changes no state; only the repaint below runs.
                if (Type != (int)eImgBtnType.TOGGLE_BUTTON)
                {
                    if (Type == (int)eImgBtnType.NORMAL_BUTTON)
                    {
                        if (isPressed)
                        {
                            isPressed = false;
                            ImageBtn.Source = imageUp;

                            if (Click != null)
                            {
                                this.Click(this, null);
                            }
                        }
                    }
                }

                // After a click isEntered is still true, so the hover image comes back while the
                // pointer stays over the button.
                ChangeBtnState();
            }
        }

        /// <summary>
        /// Priority order is disabled, then pressed, then hovered, then idle. Example: IsEnable
        /// true, isPressed false and isEntered true give ImageHover with TextColorHover.
        /// </summary>
        public void ChangeBtnState()
        {
            if (!isEnable)
            {
                ImageBtn.Source = imageDisable;
                // A fixed opaque grey of 100,100,100; TextColor is applied again once the button
                // is enabled and idle.
                LabelBtn.Foreground = new SolidColorBrush(Color.FromArgb(255, 100, 100, 100));
            }
            else
            {
                if (isPressed)
                {
                    ImageBtn.Source = imageDown;
                    LabelBtn.Foreground = textColorHover;
                }
                else
                {
                    if (isEntered)
                    {
                        ImageBtn.Source = imageHover;
                        LabelBtn.Foreground = textColorHover;
                    }
                    else
                    {
                        ImageBtn.Source = imageLoad;
                        LabelBtn.Foreground = textColor;
                    }
                }
            }
        }
    }
}
