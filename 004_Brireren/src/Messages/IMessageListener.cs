/*
 * Generic contract for receiving messages of one type through a single callback.
 */
namespace Brireren.Messages
{
    public interface IMessageListener<TMessage>
    {
        void OnMessage(TMessage message);
    }
}
