/*
 * Window that applies the global font style and registers a static handler for the
 * "Notification_CheckPoints" notification; the handler reads the payload's CHECKPOINT entry as a
 * PMCheckPointType.
 */
using System.Collections.Generic;
using System.Windows;

using IxroVo;

namespace DraveRia
{
    /// <summary>
    /// Interaction logic for ShowVideo.xaml
    /// </summary>
    public partial class ShowVideo : Window
    {
        public ShowVideo()
        {
            this.InitializeComponent();
            object resource = this.FindResource("GlobalFontStyle");
            if (resource != null)
            {
                this.Style = (Style)resource;
            }

            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
            // The registration is made in the constructor, so it happens once for each ShowVideo
            // instance created.
            notificationManager.AddNotification("Notification_CheckPoints", new NotificationHandler(ConnectShowVideo));
        }

        private static void ConnectShowVideo(Dictionary<string, object> theData)
        {
            // The Dictionary indexer throws KeyNotFoundException when CHECKPOINT is absent, and
            // the cast throws when the value is another type.
            PMCheckPointType cp = (PMCheckPointType)theData["CHECKPOINT"];
        }
    }
}
