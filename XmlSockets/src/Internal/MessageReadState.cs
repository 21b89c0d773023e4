/*
 * Lists the states a message read can reach, including non-XML input.
 */
namespace XmlSockets.Internal
{
    enum MessageReadState
    {
        None,
        Completed,
        NotCompleted,
        NotXmlMessage
    }
}
