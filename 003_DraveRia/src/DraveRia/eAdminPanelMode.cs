namespace DraveRia
{
    /// <summary>
    /// The values of InitWindow.m_AdminPanelMode, as InitWindow.ChangeAdminPanelMode takes them:
    /// 0 the admin control panel, 1 the new admin control panel.
    /// </summary>
    public static class eAdminPanelMode
    {
        public const int AdmControlPanel = 0;
        public const int AdmControlPanel_New = 1;
    }
}
