/*
 * Drives the native player: Init, domain login, host name, and connections that produce
 * PMPBCManaged controllers. The manager wrappers are created on first request and cached, so every
 * later call returns the same wrapper around the player's borrowed manager. Connect sends the
 * record as a temporary parameter dictionary and wraps the returned controller only when the
 * connection succeeds.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace IxroVo
{
    public sealed partial class PMPlayerManaged
    {
        /// <summary>
        /// Hands the player back to the engine, which ends its sessions.
        /// </summary>
        private unsafe void Dealloc()
        {
            if (m_pPMPlayer != null)
            {
                // Only the player is deleted; the cached manager wrappers are not disposed here.
                Module1.delete(m_pPMPlayer);
                m_pPMPlayer = null;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Init()
        {
            return Module1.PMPlayer_Init(m_pPMPlayer);
        }

        public unsafe BelongingsManagerManaged GetBelongingsManager()
        {
            // The first result is cached whatever it is, so a wrapper built around a null export
            // is also kept.
            if (m_pBelongingsManager == null)
            {
                m_pBelongingsManager = new BelongingsManagerManaged(Module1.PMPlayer_GetBelongingsManager(m_pPMPlayer));
            }
            return m_pBelongingsManager;
        }

        public unsafe CommandManagerManaged GetCommandManager()
        {
            if (m_pCommandManager == null)
            {
                m_pCommandManager = new CommandManagerManaged(Module1.PMPlayer_GetCommandManager(m_pPMPlayer));
            }
            return m_pCommandManager;
        }

        /// <summary>
        /// The domain's status changes are posted under NotificationName.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool LoginDomain(string DomainName, string UserName, string Password, string NotificationName)
        {
            // All four strings are pinned together for the one call; a null argument reaches the
            // engine as a null pointer, since ToNative returns null and fixed on a null array
            // yields a null pointer.
            fixed (byte* d = WrapperUtil.ToNative(DomainName), u = WrapperUtil.ToNative(UserName), p = WrapperUtil.ToNative(Password), n = WrapperUtil.ToNative(NotificationName))
            {
                return Module1.PMPlayer_LoginDomain(m_pPMPlayer, (sbyte*)d, (sbyte*)u, (sbyte*)p, (sbyte*)n);
            }
        }

        public unsafe void SetHostName(string HostName)
        {
            fixed (byte* h = WrapperUtil.ToNative(HostName))
            {
                Module1.PMPlayer_SetHostName(m_pPMPlayer, (sbyte*)h);
            }
        }

        /// <summary>
        /// Connects to the receiver of the record; outPBC is set only when kPM_ERR_OK is returned.
        /// </summary>
        public unsafe PMPlayerError Connect(BelongingsRecordManaged Record, string ServiceName, ref PMPBCManaged outPBC)
        {
            // Starts as null, so the engine's out parameter has a known value before the call.
            PMPBCWin_Export* pbc = null;
            ParamDictHandle* record = WrapperUtil.CreateParamDict(Record.ToDictionary());
            int error;
            fixed (byte* s = WrapperUtil.ToNative(ServiceName))
            {
                error = Module1.PMPlayer_Connect(m_pPMPlayer, record, (sbyte*)s, &pbc);
            }
            // Released whatever the error is, because the caller owns the dictionary.
            WrapperUtil.ReleaseParamDict(record);
            // Any other code leaves outPBC as the caller passed it, for example still null.
            if (error == (int)PMPlayerError.kPM_ERR_OK)
            {
                outPBC = new PMPBCManaged(pbc);
            }
            // The native int is cast directly, so a code that PMPlayerError does not define comes
            // back as that bare number.
            return (PMPlayerError)error;
        }

        /// <summary>
        /// The end of the session is reported to the GUI delegate's OnPBCStatusChanged.
        /// </summary>
        public unsafe void Disconnect(PMPBCManaged PBC)
        {
            // A null controller makes the call a no-op.
            if (PBC != null)
            {
                Module1.PMPlayer_Disconnect(m_pPMPlayer, PBC.GetPBC());
            }
        }
    }
}
