/*
 * Describes one server feature by its FeatureID and keeps the default NSS server that was current
 * when it was built. Two static helpers translate between the enum and other forms: the ID becomes
 * the bit value sent in commands, and a notification's feature name becomes an ID. Subclasses put
 * feature behaviour in the six empty virtual hooks, which come in start, restart and stop pairs.
 */
using IxroVo;

namespace NSSModel
{
    public class NSSFeature
    {
        /// <summary>
        /// These are internal ordinals (None 0, then 1, 2, 3), not the values sent in commands;
        /// TranslateFeatureID supplies those.
        /// </summary>
        public enum FeatureID
        {
            kNSSServer_Feature_None = 0,
            kNSSServer_Feature_ScreenMirror,
            kNSSServer_Feature_ScreenMultiCast,
            kNSSServer_Feature_Cam
        };

        public FeatureID m_FeatureID; //Feature ID
        public NSSServer m_nSSServer; //NSS伺服器物件

        //==============================================================================//
        //                              Public Method                                   //
        //==============================================================================//
        public static uint TranslateFeatureID(FeatureID id)
        {
            // Maps each ID to a single bit: None gives 0, ScreenMirror 1 (bit 0), Cam 2 (bit 1)
            // and ScreenMultiCast 2048 (bit 11). Any other enum value falls through to 0, the same
            // as None.
            switch(id)
            {
                case FeatureID.kNSSServer_Feature_None:
                    return 0;
                case FeatureID.kNSSServer_Feature_ScreenMirror:
                    return 1;
                case FeatureID.kNSSServer_Feature_ScreenMultiCast:
                    return (1 << 11);
                case FeatureID.kNSSServer_Feature_Cam:
                    return (1<<1);
                default:
                    return 0;
            }
        }

        public static FeatureID TranslateFeatureName(string FeatureName)
        {
            // The match is exact and case-sensitive. Only these two names are recognised, so a
            // null, unknown or multicast name yields None.
            if(FeatureName == "PM_Feature_Desktop")
            {
                return FeatureID.kNSSServer_Feature_ScreenMirror;
            }
            if(FeatureName == "PM_Feature_Cam")
            {
                return FeatureID.kNSSServer_Feature_Cam;
            }

            return FeatureID.kNSSServer_Feature_None;
        }
        
        //==============================================================================//
        //                           Constructor / Destructor                           //
        //==============================================================================//
        public NSSFeature(FeatureID id)
        {
            m_FeatureID = id;
            // The server is looked up once, at construction, not on each use.
            m_nSSServer = NSSServer.GetDefaultNSSServer();
        }

        //==============================================================================//
        //                              Public Method                                   //
        //=============================================================================//
        public virtual void OnFeatureStart()
        {

        }

        public virtual void OnFeatureDidStart()
        { 
        
        }

        public virtual void OnFeatureRestart()
        {
        }

        public virtual void OnFeatureDidRestart()
        { 
        
        }

        public virtual void OnFeatureStop()
        { 
        
        }

        public virtual void OnFeatureDidStop()
        {
        }
    };
}
