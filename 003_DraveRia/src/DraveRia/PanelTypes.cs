namespace DraveRia
{
    public partial class PanelForm
    {
        /// <summary>ContrlPanel values ([MenuMode] ConferencePanel in Functions.ini).</summary>
        public enum PannelControlMode
        {
            /// <summary>The conference menu keeps both sub-items, basic and admin panel.</summary>
            kControlPanel_Conference = 0
        }
    }

    /// <summary>The receiver's "RadioBand" reply.</summary>
    public enum RadioBand
    {
        NotAvaiable = 0,
        Band24Ghz = 2,
        Band5Ghz = 5
    }

    /// <summary>NewAdminControlPanel's StreamingModeChanged values, as AppSetting.StreamMode gives them.</summary>
    public enum StreamingMode
    {
        PresentationMode = 0,
        VideoMode = 1
    }

    /// <summary>AppSetting.MirrorDisplay values.</summary>
    public enum MirrorDisplay
    {
        MainDisplay = Utility.eDisplaySelect.MainDisplay,
        ExtendedDisplay = Utility.eDisplaySelect.ExtendDisplay
    }

    /// <summary>AppSetting.MirrorMode values.</summary>
    public enum DisplayMode
    {
        MirrorMode = Utility.eMirrorMode.Mirror,
        ExtendMode = Utility.eMirrorMode.ExtendMode
    }

    /// <summary>NSSServer.FeatureStatus values.</summary>
    public enum FeatureStatusType
    {
        PLAY = NSSModel.NSSServer.FEATURE_STATUS_PLAYING
    }

    /// <summary>The Type of NSSServer.DocumentShareEvent: a new share session, or one seen.</summary>
    public enum DocumentShareNotificationType
    {
        DST_NEW = 0,
        DST_DISCOVERED = 1
    }

    /// <summary>AppSetting.ResolutionIndex values, the receiver's output resolutions.</summary>
    public enum DeviceCaps_Resolution
    {
        CAP_NTSC = 1,
        CAP_PAL = 2,
        CAP_480P = 3,
        CAP_576P = 4,
        CAP_720P_50 = 5,
        CAP_720P_60 = 6,
        CAP_1080i_50 = 7,
        CAP_1080i_60 = 8,
        CAP_1080P_50 = 9,
        CAP_1080P_60 = 10,
        CAP_800X600 = 11,
        CAP_1024X768 = 12,
        CAP_1280X800 = 13,
        CAP_1280X1024 = 14,
        CAP_1366X768 = 15
    }
}
