/*
 * Application stages; with implicit values, Start is 0 and Done is 4.
 */
namespace HeicConverter.Enums
{
    public enum ApplicationState
    {
        Start,
        Processing,
        Preview,
        Converting,
        Done
    }
}
