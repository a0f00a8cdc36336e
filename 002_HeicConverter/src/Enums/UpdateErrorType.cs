/*
 * Update failure kinds: checking, downloading, verification, or unknown.
 */
namespace HeicConverter.Enums
{
    public enum UpdateErrorType
    {
        CheckingError,
        DownloadingError,
        VerificationError,
        UnknownError
    }
}
