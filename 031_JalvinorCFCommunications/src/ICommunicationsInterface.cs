/*
 * Transport contract used by the manager: open and close the link, send text, and raise one
 * NewMessageReceived per incoming message. DataPending reports waiting input and may process it as
 * a side effect. IgnoreInBuffer is passed straight through by the manager.
 */
namespace Jalvinor.CF.Communications
{
    public delegate void NewMessageReceivedHandler(ICommunicationsInterface Sender, string MessageReceived);

    public interface ICommunicationsInterface
    {
        void Open();
        void Close();
        void SendCommand(string CommandWithArgs);
        event NewMessageReceivedHandler NewMessageReceived;
        bool DataPending
        {
            get;
        }
        bool Opened
        {
            get;
        }
        bool IgnoreInBuffer
        {
            get;
            set;
        }
        bool Connected
        {
            get;
        }
    }
}
