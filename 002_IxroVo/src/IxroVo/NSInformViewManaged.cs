namespace IxroVo
{
    public sealed partial class NSInformViewManaged
    {
        /// <summary>
        /// Hands the view back to the engine.
        /// </summary>
        private unsafe void Dealloc()
        {
            if (m_InformView_Export != null)
            {
                Module1.delete(m_InformView_Export);
                m_InformView_Export = null;
            }
        }
    }
}
