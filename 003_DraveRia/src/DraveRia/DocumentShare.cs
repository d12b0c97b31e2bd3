/*
 * Holds the data for a list of incoming downloads and drives one list row per download.
 * DownloadCellController links a row's grids and buttons to a DocumentDownloadOperation. Accepting
 * creates a folder under Downloads, named from the joiner and today's date, and starts the
 * operation. Declining cancels it and asks for the row to be removed. Once every file has stopped,
 * an Open button shows the folder in Explorer. Status events update the file name and the progress
 * bar, so the control fields must be assigned before any event arrives.
 */
using System;
using System.Windows.Controls;
using System.IO;
using System.Windows;
using System.Drawing;
using System.Windows.Shapes;


using IxroVo;

namespace DraveRia
{
    public class DroppedFileInfo
    {
        public string FilePath;
        public string FileName;
        public Icon FileIcon;
        public System.Windows.Controls.Image ImageControl;
        public System.Windows.Controls.Label FileLabel;
        public System.Windows.Size FileLabelSize;
    }

    /// <summary>
    /// JoinerName supplies the folder name built when the download is accepted.
    /// </summary>
    public class DownloadInfoForListBox
    {
        public DocumentDownloadOperation DownloadOperation = null;
        public DownloadCellController CellController = null;
        public string JoinerName { get; set; }
    }

    public class DownloadCellController
    {
        public delegate void CellRemoveRequestHandler(object Sender);
        /// <summary>
        /// Raised with this controller as sender on failure, on decline through Button_Click, and
        /// after the folder has been opened.
        /// </summary>
        public event CellRemoveRequestHandler CellRemoveRequest;

        private DocumentDownloadOperation m_DownloadOperation = null;

        public System.Windows.Controls.Grid imReceiverConfirmGrid;
        public System.Windows.Controls.Grid imReceiverOpenGrid;
        public System.Windows.Controls.Grid imReceiverProgressInfoGrid;
        public System.Windows.Controls.Button imReceiverYes;
        public System.Windows.Controls.Button imReceiverNo;
        public System.Windows.Controls.Button imReceiverOpen;
        public System.Windows.Controls.ProgressBar imReceiverProgress;
        public System.Windows.Controls.TextBlock imFileName;

        public string DownloadPath = "";
        public DownloadInfoForListBox DownloadInfo = null;

        public DownloadCellController(DownloadInfoForListBox downLoadInfo)
        {
            this.DownloadInfo = downLoadInfo;
        }

        public void SetDownloadOperation(DocumentDownloadOperation Op)
        {
            // Must be called before the operation starts so that its status events reach this row.
            Op.DownloadStatusChanged += ((s, type) => { this.Op_DownloadStatusChanged(s, type); });
            m_DownloadOperation = Op;
        }

        private void Op_DownloadStatusChanged(object Sender, DocumentDownloadState Type)
        {
            if (Type == DocumentDownloadState.kDDInProgress)
            {
                this.imFileName.Text = System.IO.Path.GetFileName(m_DownloadOperation.CurrentFileName);
                // Percentage of the current file, for example 512 of 2048 bytes gives 0.25 * 100 =
                // 25.
                this.imReceiverProgress.Value = (int)(((float)m_DownloadOperation.WrittenBytes / (float)m_DownloadOperation.CurrentFileSize) * 100);
            }
            else if (Type == DocumentDownloadState.kDDStopped)
            {
                // The open grid is checked for null, so a row without one simply shows nothing at
                // the end.
                if (this.imReceiverOpenGrid != null)
                    this.imReceiverOpenGrid.Visibility = Visibility.Visible;
            }
            else if (Type == DocumentDownloadState.kDDFailed)
            {
                this.CellRemoveRequest(this);
            }
        }

        public void Button_Click(object sender, RoutedEventArgs e)
        {
            if (sender == this.imReceiverYes)
            {
                // For a joiner named "a:b", the folder is Downloads\a_b- followed by today's
                // yyyyMMdd, so all downloads from one joiner on the same day share a folder.
                this.DownloadPath = KnownFolders.GetPath(KnownFolder.Downloads) + "\\" + ToFolderNameSegment(this.DownloadInfo.JoinerName) + "-" + System.DateTime.Now.ToString("yyyyMMdd");
                // CreateDirectory does nothing if the folder already exists, so a second accept on
                // the same day reuses it.
                System.IO.Directory.CreateDirectory(this.DownloadPath);
                m_DownloadOperation.StartDownload(this.DownloadPath);
                this.imReceiverConfirmGrid.Visibility = Visibility.Hidden;
                this.imReceiverProgressInfoGrid.Visibility = Visibility.Visible;
            }
            else if (sender == this.imReceiverNo)
            {
                m_DownloadOperation.Cancel();
                this.CellRemoveRequest(this);
            }
            else if (sender == this.imReceiverOpen)
            {
                // DownloadPath stays empty until Yes is clicked, so Open does nothing before a
                // download has started.
                if (this.DownloadPath != "")
                {
                    if (Directory.Exists(this.DownloadPath))
                    {
                        System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo()
                        {
                            Arguments = this.DownloadPath,
                            FileName = "explorer.exe"
                        };

                        System.Diagnostics.Process.Start(info);

                        this.CellRemoveRequest(this);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each character that is not allowed in a file name with '_', for example "x/y"
        /// becomes "x_y"; null gives "".
        /// </summary>
        private static string ToFolderNameSegment(string name)
        {
            if (name == null)
                return "";

            char[] invalid = System.IO.Path.GetInvalidFileNameChars();
            char[] chars = name.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(invalid, chars[i]) >= 0)
                    chars[i] = '_';
            }
            return new string(chars);
        }

        /// <summary>
        /// Unlike Button_Click, this downloads straight into the Downloads root without a
        /// subfolder, and declining here cancels without asking for the row to be removed.
        /// </summary>
        public void MouseButtonEventHandler(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender == this.imReceiverYes)
            {
                this.DownloadPath = KnownFolders.GetPath(KnownFolder.Downloads);
                m_DownloadOperation.StartDownload(this.DownloadPath);
                this.imReceiverConfirmGrid.Visibility = Visibility.Hidden;
                this.imReceiverProgressInfoGrid.Visibility = Visibility.Visible;
            }
            else if (sender == this.imReceiverNo)
            {
                m_DownloadOperation.Cancel();
            }
        }
    }
}
