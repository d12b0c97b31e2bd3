using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace IxroVo
{
    public sealed partial class PMPBCManaged
    {
        /// <summary>
        /// Detaches the GUI delegate and hands the controller back to the engine.
        /// </summary>
        private unsafe void Dealloc()
        {
            if (m_pPBCWin_Export != null)
            {
                Module1.PBC_SetGUIDelegate(m_pPBCWin_Export, null);
                Module1.delete(m_pPBCWin_Export);
                m_pPBCWin_Export = null;
            }
            FreeDelegateWrapper();
        }

        private unsafe void FreeDelegateWrapper()
        {
            if (m_delegateWrapper != null)
            {
                Module1.FreeFeatureDelegateHandle((NativeValueD*)((byte*)m_delegateWrapper + 4));
                Module1.delete(m_delegateWrapper);
                m_delegateWrapper = null;
            }
        }

        /// <summary>
        /// A one-shot native call-back slot holding the reply handler; the engine frees it after
        /// the last reply.
        /// </summary>
        internal static unsafe void* CreateReturnCall(PBCReturnHandler ReturnHandler, object userData)
        {
            if (ReturnHandler == null)
            {
                return null;
            }
            void* call = Module1.CreateReturnCall_Export();
            Module1.AllocPbcReturnCallHandle((NativeValueE*)((byte*)call + 4), new PBCReturnCallManaged(ReturnHandler, userData));
            return call;
        }

        /// <summary>
        /// A command to the controller itself (PM_PBC_CMD_*); its reply reaches ReturnHandler.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Command(string CommandName, Dictionary<string, object> InData, PBCReturnHandler ReturnHandler)
        {
            ParamDictHandle* dict = WrapperUtil.CreateParamDict(InData);
            bool result;
            fixed (byte* name = WrapperUtil.ToNative(CommandName))
            {
                result = Module1.PBC_Command(m_pPBCWin_Export, (sbyte*)name, dict, CreateReturnCall(ReturnHandler, null));
            }
            WrapperUtil.ReleaseParamDict(dict);
            return result;
        }

        /// <summary>
        /// A command to the receiver; userData comes back in the reply's InData as "UserData".
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IssueCommand2Peer(string CommandName, Dictionary<string, object> InData, PBCReturnHandler ReturnHandler, uint ExchangeID, object userData)
        {
            ParamDictHandle* dict = WrapperUtil.CreateParamDict(InData);
            bool result;
            fixed (byte* name = WrapperUtil.ToNative(CommandName))
            {
                result = Module1.PBC_IssueCommand2Peer(m_pPBCWin_Export, (sbyte*)name, dict, CreateReturnCall(ReturnHandler, userData), ExchangeID);
            }
            WrapperUtil.ReleaseParamDict(dict);
            return result;
        }

        /// <summary>
        /// Starts a job on the receiver; each job event reaches EventHandler. Returns null when the
        /// job could not be sent.
        /// </summary>
        public unsafe PMJobManaged IssueJob2Peer(string JobName, Dictionary<string, object> InData, JobEventHandler EventHandler)
        {
            ParamDictHandle* dict = WrapperUtil.CreateParamDict(InData);
            PMJobWin_Export* job;
            PBCReturnHandler handler = EventHandler == null ? null : new PBCReturnHandler((i, o) => EventHandler(i, o));
            fixed (byte* name = WrapperUtil.ToNative(JobName))
            {
                job = Module1.PBC_IssueJob2Peer(m_pPBCWin_Export, (sbyte*)name, dict, CreateReturnCall(handler, null));
            }
            WrapperUtil.ReleaseParamDict(dict);
            return job == null ? null : new PMJobManaged(job);
        }

        /// <summary>
        /// Value is left as given when the receiver has no such property.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetProperty(string PropertyName, ref object Value)
        {
            byte* value = stackalloc byte[24];
            *(IntPtr*)value = IntPtr.Zero;
            bool result;
            fixed (byte* name = WrapperUtil.ToNative(PropertyName))
            {
                result = Module1.PBC_GetProperty(m_pPBCWin_Export, (sbyte*)name, (Obj*)value);
            }
            if (result)
            {
                Value = WrapperUtil.ConvertObject((Obj*)value);
            }
            Module1.crw((Obj*)value);
            return result;
        }

        /// <summary>
        /// "PMCom_DataService" gives a DataServiceManaged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetServiceProvider(string ServiceName, ref object Service)
        {
            void* provider;
            fixed (byte* name = WrapperUtil.ToNative(ServiceName))
            {
                provider = Module1.PBC_GetServiceProvider(m_pPBCWin_Export, (sbyte*)name);
            }
            if (provider == null)
            {
                return false;
            }
            Service = new DataServiceManaged((DataServiceWin_Export*)provider);
            return true;
        }

        /// <summary>
        /// The handle the engine passes as PBCHandle to the GUI delegate.
        /// </summary>
        public unsafe object GetHandle()
        {
            return new IntPtr(m_pPBCWin_Export);
        }

        public unsafe void SetGUIDelegate(IPMPBCGUIDelegate Delegate)
        {
            Module1.PBC_SetGUIDelegate(m_pPBCWin_Export, null);
            FreeDelegateWrapper();
            if (Delegate == null)
            {
                return;
            }
            m_delegateWrapper = (PMPBCGUIDelegateWrapper*)Module1.CreateGUIDelegate_Export();
            Module1.AllocFeatureDelegateHandle((NativeValueD*)((byte*)m_delegateWrapper + 4), new PMPBCGUIDelegateManaged(Delegate));
            Module1.PBC_SetGUIDelegate(m_pPBCWin_Export, m_delegateWrapper);
        }

        /// <summary>
        /// Binds a feature of this controller (e.g. "PM_FEATURE_DocumentShare") to its GUI bridge.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool BindFeature(string FeatureName, PMGUIBridgeManaged Feature)
        {
            PMGUIBridgeWin_Export* bridge;
            fixed (byte* name = WrapperUtil.ToNative(FeatureName))
            {
                bridge = Module1.PBC_BindFeature(m_pPBCWin_Export, (sbyte*)name);
            }
            return bridge != null && Feature.Init(bridge);
        }
    }
}
