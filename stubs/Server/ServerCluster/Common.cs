// Stand-in for the PELDEBEX server (cannot be had): messages to clients.
namespace PELDEBEX.ServerCluster.Common
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The kinds of messages sent to clients.
    /// </summary>
    public enum MessageType
    {
        ScanClientRecord
    }

    /// <summary>
    /// A message for users: its type, its content and the receiving users.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(MessageType messageType, object data)
        {
            MessageType = messageType;
            Data = data;
        }

        public MessageType MessageType { get; set; }

        public object Data { get; set; }

        public List<Guid> ToUserIds { get; set; } = new List<Guid>();
    }
}
