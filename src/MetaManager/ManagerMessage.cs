/*
 * A message sent to every ISingletonManager.
 */
namespace MetaManager
{
    public class ManagerMessage
    {
        public MessageType MessageType;

        public ManagerMessage(MessageType type)
        {
            MessageType = type;
        }
    }
}
