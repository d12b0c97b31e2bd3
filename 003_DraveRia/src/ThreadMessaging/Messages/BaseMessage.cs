using ThreadMessaging;

namespace ThreadMessaging.Messages
{
	#region Base Message Class

	public abstract class BaseMessage
	{
		/// <summary>
		/// Readonly and set once in the constructor, so receivers can switch on it and cast to the
		/// matching derived message.
		/// </summary>
		public readonly MessageType MsgType;

		public BaseMessage(MessageType msgType)
		{
			MsgType = msgType;
		}
	}

	#endregion
}
