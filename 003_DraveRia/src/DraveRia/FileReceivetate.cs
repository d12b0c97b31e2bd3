/*
 * Stages of receiving a file, numbered from 0: start, header, body, trailer.
 */
namespace DraveRia
{
    enum FileReceivetate
    {
        kFileReceiveOperationStateStart = 0,
        kFileReceiveOperationStateHeader,
        kFileReceiveOperationStateBody,
        kFileReceiveOperationStateTrailer
    }
}
