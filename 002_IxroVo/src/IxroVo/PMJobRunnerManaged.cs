namespace IxroVo
{
    public sealed partial class PMJobRunnerManaged
    {
        /// <summary>
        /// Frees the job delegate slot and hands the runner back to the engine.
        /// </summary>
        private unsafe void Dealloc()
        {
            if (m_jobDelegateWrapper != null)
            {
                Module1.FreeJobDelegateHandle((NativeValueG*)((byte*)m_jobDelegateWrapper + 4));
                Module1.delete(m_jobDelegateWrapper);
                m_jobDelegateWrapper = null;
            }
            if (m_pExport != null)
            {
                Module1.delete(m_pExport);
                m_pExport = null;
            }
        }
    }
}
