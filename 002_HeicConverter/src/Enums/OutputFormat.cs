/*
 * Output image formats: JPEG has value 0 and PNG has value 1.
 */
namespace HeicConverter.Enums
{
    public enum OutputFormat
    {
        JPEG,
        PNG
    }
}
