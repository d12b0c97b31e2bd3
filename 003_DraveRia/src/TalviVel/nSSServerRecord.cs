/*
 * Bundles a BelongingsRecordManaged with the NSSServer and NSSFeature it goes with, all as public
 * fields.
 */
using NSSModel;
using IxroVo;

namespace TalviVel
{
    class nSSServerRecord
    {

        public BelongingsRecordManaged m_Record;
        public NSSServer m_Server;
        public NSSFeature m_Feature;
        public nSSServerRecord(BelongingsRecordManaged record, NSSServer server, NSSFeature feature)
        {
            this.m_Record = record;
            this.m_Server = server;
            this.m_Feature = feature;
        }

        /// <summary>
        /// A null argument returns early, so the current record is kept; any other record replaces
        /// it.
        /// </summary>
        public void setCurrentRecord(BelongingsRecordManaged record)
        {
            if (record == null)
                return;

            if (this.m_Record != null)
                this.m_Record = null;

            this.m_Record = record;
        }
    }

}
