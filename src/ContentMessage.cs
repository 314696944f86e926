	/// <summary>
	/// Holds a message string and optional sender data, set through constructors or the read-write
	/// properties, with no validation.
	/// </summary>
	public class ContentMessage
	{
		string _message;
		string _senderData;
		
		/// <summary>
		/// Both fields stay null until assigned.
		/// </summary>
		public ContentMessage()
		{
		}
		
		/// <summary>
		/// SenderData stays null here.
		/// </summary>
		public ContentMessage( string message )
		{
			_message = message;
		}
		
		public ContentMessage( string message, string senderData )
		{
			_message = message;
			_senderData = senderData;
		}
		
		public string Message
		{
			get{ return _message; }
			set{ _message = value; }
		}
		
		public string SenderData
		{
			get{ return _senderData; }
			set{ _senderData = value; }
		}
		
	}
