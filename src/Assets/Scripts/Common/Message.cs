/*
 * Read-only pair of a message kind and an untyped payload; one instance is shared by all handlers
 * of a single post.
 */
namespace Common
{
    /// <summary>
    /// 消息
    /// </summary>
    public class Message
    {
        public readonly MessageType Type;
        public readonly object Data;

        public Message(MessageType type, object data)
        {
            Type = type;
            Data = data;
        }
    }
}
