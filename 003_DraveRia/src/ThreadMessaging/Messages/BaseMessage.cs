using ThreadMessaging;

namespace ThreadMessaging.Messages
{
	#region Base Message Class

	public partial class BaseMessage
	{
		/// <summary>
		/// The Type that each derived message sets in its constructor, so receivers can switch on
		/// it and cast to the matching derived message.
		/// </summary>
		public MessageType MsgType { get { return Type; } }

		public BaseMessage()
		{
		}

		public BaseMessage(MessageType msgType)
		{
			Type = msgType;
		}
	}

	#endregion
}
