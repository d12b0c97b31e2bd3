using System;
using System.Runtime.InteropServices;

namespace IxroVo
{
    public sealed partial class OperationManaged
    {
        /// <summary>
        /// Hands the operation back to the engine once it is no longer referenced.
        /// </summary>
        private unsafe void Dealloc()
        {
            if (m_pOperationExport != null)
            {
                Module1.delete(m_pOperationExport);
                m_pOperationExport = null;
            }
        }

        /// <summary>
        /// True when the operation names its own executor rather than the GUI thread.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool DoesExecutorDef()
        {
            return Module1.Operation_HasExecutor(m_pOperationExport);
        }

        public unsafe string GetOperationName()
        {
            return WrapperUtil.ConvertString(Module1.Operation_GetName(m_pOperationExport));
        }

        public unsafe void ExecOperation()
        {
            Module1.Operation_Exec(m_pOperationExport);
        }
    }
}
