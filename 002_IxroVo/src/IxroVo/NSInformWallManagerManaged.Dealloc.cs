namespace IxroVo
{
    public sealed partial class NSInformWallManagerManaged
    {
        /// <summary>
        /// Frees the wall wrapper's slot and hands the manager back to the engine.
        /// </summary>
        private unsafe void Dealloc()
        {
            if (m_InformWallWrapper != null)
            {
                Module1.FreeInformWallHandle((InformWallRef*)((byte*)m_InformWallWrapper + 4));
                Module1.delete(m_InformWallWrapper);
                m_InformWallWrapper = null;
            }
            if (m_InformWallManager_Export != null)
            {
                Module1.delete(m_InformWallManager_Export);
                m_InformWallManager_Export = null;
            }
        }
    }
}
