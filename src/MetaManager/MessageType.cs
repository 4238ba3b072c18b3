/*
 * What a ManagerMessage tells: LoadingComplete once the theme is read.
 */
namespace MetaManager
{
    public enum MessageType
    {
        LoadingComplete
    }
}
