/*
 * Multicast variant of screen mirroring; it keeps the mirror behaviour but reports the multicast
 * feature ID.
 */
using IxroVo;

namespace NSSModel
{
    public class NSSScreenMultiCast : NSSScreenMirror
    {
        public NSSScreenMultiCast() : base()
        {
            m_FeatureID = FeatureID.kNSSServer_Feature_ScreenMultiCast;
            // Both values equal the enum defaults, so these setters return early and post nothing.
            CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
            CurrentDisplayID = NSSScreenMirror.DisplayID.kSM_MainDisplay;
        }
    }
}
