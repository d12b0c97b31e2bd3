/*
 * Callbacks a belongings scan makes: a record found, a record dropped, and the scan status.
 */
namespace NSSModel
{
    public interface BelongingsScanObserver
    {
        void addDiscoverBelongingRecord(IxroVo.BelongingsRecordManaged record);
        void delDiscoverBelongingRecord(IxroVo.BelongingsRecordManaged record);
        void OnScanEvent(int status);
    }
}
