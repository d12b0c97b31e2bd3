/*
 * COM interop declarations for enumerating the Text Services Framework's language profiles.
 */
using System;
using System.Runtime.InteropServices;

namespace TSF
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("3d61bf11-ac5f-42c8-a4cb-931bcc28c744")]
    internal interface IEnumTfLanguageProfiles
    {
        void Clone(out IEnumTfLanguageProfiles enumIPP);

        /// <summary>
        /// PreserveSig returns the HRESULT as an int instead of throwing; SizeParamIndex 2 makes
        /// the fetched count set the returned array's size.
        /// </summary>
        [PreserveSig]
        int Next(int count, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] TF_LANGUAGEPROFILE[] profiles, out int fetched);

        void Reset();

        void Skip(int count);
    }

    /// <summary>
    /// Field order and types must match the native structure; fActive is marshalled as a 4-byte
    /// BOOL.
    /// </summary>
    internal struct TF_LANGUAGEPROFILE
    {
        internal Guid clsid;
        internal short langid;
        internal Guid catid;
        [MarshalAs(UnmanagedType.Bool)]
        internal bool fActive;
        internal Guid guidProfile;
    }
}
