/*
 * Turns a KnownFolder value into a path: the value indexes m_FolderIds, and that id goes to the
 * shell's SHGetKnownFolderPath.
 */
using System;
using System.Runtime.InteropServices;

namespace DraveRia
{
    public enum KnownFolder
    {
        Downloads
    }

    /// <summary>
    /// The paths of the user's known folders (the shell's SHGetKnownFolderPath).
    /// </summary>
    public static class KnownFolders
    {
        /// <summary>
        /// Indexed by the KnownFolder value, so entries must keep the enum's order.
        /// </summary>
        private static readonly Guid[] m_FolderIds = { new Guid("374DE290-123F-4565-9164-39C4925E467B") };

        /// <summary>
        /// PreserveSig = false turns a failing HRESULT into a thrown exception.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode, ExactSpelling = true, PreserveSig = false)]
        private static extern string SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken);

        public static string GetPath(KnownFolder knownFolder)
        {
            // Flags 0 and a zero token ask for the current user's folder.
            return SHGetKnownFolderPath(m_FolderIds[(int)knownFolder], 0, IntPtr.Zero);
        }
    }
}
