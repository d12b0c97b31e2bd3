/*
 * Adapts an IPMOperationExecutor to a disposable wrapper. Its four methods pass their arguments
 * straight to the executor and return its boolean result. The return values and bWait are
 * marshaled as one-byte booleans for interop callers. Disposal has nothing to free.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace IxroVo
{
    public sealed class PMOperationExecutorManaged : IDisposable
    {
        /// <summary>
        /// Public and never null-checked, so a null executor makes every call throw
        /// NullReferenceException.
        /// </summary>
        public IPMOperationExecutor m_Executor;

        public PMOperationExecutorManaged( IPMOperationExecutor Executor)
        {
            m_Executor = Executor;
        }

        private void Dealloc()
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ExecOperation(OperationManaged Operation, [MarshalAs(UnmanagedType.U1)] bool bWait)
        {
            bool result = m_Executor.ExecOperation(Operation, bWait);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ExecSelfOperation(string OperationName, Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            bool result = m_Executor.ExecSelfOperation(OperationName, InData, OutData);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetOperation(OperationManaged Operation, uint BindingID)
        {
            bool result = m_Executor.SetOperation(Operation, BindingID);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool RemoveOperation(uint BindingID)
        {
            bool result = m_Executor.RemoveOperation(BindingID);
            return result;
        }

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Dealloc();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
